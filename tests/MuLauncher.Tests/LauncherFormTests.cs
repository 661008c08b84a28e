using Xunit;

namespace MuLauncher.Tests;

/// <summary>La ventana como la crea Program; necesita una pantalla (Xvfb).</summary>
public sealed class LauncherFormTests : IDisposable
{
    private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private string RememberedPath => Path.Combine(_dir, "MuLauncher", "volumes.json");

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Only the form's direct children are searched, and First throws if no text matches.
    /// </summary>
    private static T Find<T>(Form form, string text) where T : Control
        => form.Controls.OfType<T>().First(c => c.Text == text);

    [Fact]
    public void Guardar_WritesTheChosenOptions_AndRemembersTheLevels()
    {
        string configPath = Path.Combine(_dir, "config.ini");
        File.WriteAllLines(configPath, new[] { "[Window]", "Windowed=1", "Width=1024", "Height=768", "[Audio]", "SoundVolume=6", "MusicVolume=4" });
        using var form = new LauncherForm(new LauncherConfig(), configPath, RememberedPath);
        form.Show();

        Find<ToggleSwitch>(form, "Modo ventana").Checked = false;
        Find<SegmentButton>(form, "1920×1080").PerformClick();
        // Find returns the same first "+" both times. It raises sound from 6 to 7, and while sound
        // is off the second press leaves 7.
        Find<CyberButton>(form, "+").PerformClick();
        Find<ToggleSwitch>(form, "Sonido").Checked = false;
        Find<CyberButton>(form, "+").PerformClick();
        Find<CyberButton>(form, "GUARDAR").PerformClick();

        // With sound off, both levels go to the ini as 0 and the real ones to volumes.json.
        Assert.Equal(
            new[] { "[Window]", "Windowed=0", "Width=1920", "Height=1080", "[Audio]", "SoundVolume=0", "MusicVolume=0" },
            File.ReadAllLines(configPath));
        Assert.Equal("{\"soundVolume\":7,\"musicVolume\":4}", File.ReadAllText(RememberedPath));
    }

    [Fact]
    public void OtherLoadedSize_ChecksNoSegment_AndIsSavedUnchanged()
    {
        string configPath = Path.Combine(_dir, "config.ini");
        File.WriteAllLines(configPath, new[] { "[Window]", "Width=1600", "Height=900" });
        using var form = new LauncherForm(new LauncherConfig(), configPath, RememberedPath);
        form.Show();

        // 1600×900 matches no segment, so none is checked and saving keeps the loaded size.
        Assert.DoesNotContain(form.Controls.OfType<SegmentButton>(), s => s.Checked);
        Find<CyberButton>(form, "GUARDAR").PerformClick();
        Assert.Equal(("1600", "900"), (IniFile.TryGetValue(configPath, "Window", "Width"), IniFile.TryGetValue(configPath, "Window", "Height")));
    }

    [Fact]
    public void Guardar_WhenConfigCannotBeWritten_ShowsTheFailure()
    {
        // The "missing" folder does not exist, so the write throws. The form must report it in the
        // pill and stay open.
        using var form = new LauncherForm(new LauncherConfig(), Path.Combine(_dir, "missing", "config.ini"), RememberedPath);
        form.Show();

        Find<CyberButton>(form, "GUARDAR").PerformClick();

        Assert.Equal("NO SE PUDO GUARDAR", form.Controls.OfType<StatusPill>().Single().Text);
        Assert.True(form.Visible);
    }
}
