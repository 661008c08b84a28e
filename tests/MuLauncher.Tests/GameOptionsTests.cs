using Xunit;

namespace MuLauncher.Tests;

public sealed class GameOptionsTests : IDisposable
{
    /// <summary>
    /// Each test gets its own random temp folder, and Dispose deletes it with everything inside.
    /// </summary>
    private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
    private string ConfigPath => Path.Combine(_dir, "config.ini");
    private string RememberedPath => Path.Combine(_dir, "memory", "volumes.json");

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public void Load_MissingFile_GivesDefaults()
    {
        var options = GameOptions.Load(ConfigPath, RememberedPath);

        Assert.Equal((true, 1024, 768, true, 5, 5),
            (options.Windowed, options.Width, options.Height, options.SoundOn, options.SoundVolume, options.MusicVolume));
    }

    [Fact]
    public void Load_ClampsToRanges_AndFallsBackOnNonIntegers()
    {
        File.WriteAllLines(ConfigPath, new[] { "[Window]", "Width=99999", "Height=100", "[Audio]", "SoundVolume=5.0", "MusicVolume=42" });
        var options = GameOptions.Load(ConfigPath, RememberedPath);
        // Width 99999 clamps down to 7680 and Height 100 up to 480. "5.0" is not an integer, so
        // SoundVolume keeps its default 5, and 42 clamps to 10.
        Assert.Equal((7680, 480, 5, 10), (options.Width, options.Height, options.SoundVolume, options.MusicVolume));

        File.WriteAllLines(ConfigPath, new[] { "[Window]", "Width=wide", "[Audio]", "SoundVolume=-3" });
        options = GameOptions.Load(ConfigPath, RememberedPath);
        // "wide" falls back to width 1024, and -3 clamps up to 0.
        Assert.Equal((1024, 0), (options.Width, options.SoundVolume));
    }

    [Theory]
    [InlineData("0", false)]
    [InlineData("FALSE", false)]
    [InlineData("no", true)]
    public void Load_WindowedIsOffOnlyForZeroOrFalse(string value, bool expected)
    {
        File.WriteAllLines(ConfigPath, new[] { "[Window]", "Windowed=" + value });

        Assert.Equal(expected, GameOptions.Load(ConfigPath, RememberedPath).Windowed);
    }

    [Fact]
    public void Load_ZeroVolumes_AreSoundOffWithRememberedLevels_NeverZero()
    {
        File.WriteAllLines(ConfigPath, new[] { "[Audio]", "SoundVolume=0", "MusicVolume=0" });
        Directory.CreateDirectory(Path.GetDirectoryName(RememberedPath)!);
        File.WriteAllText(RememberedPath, "{\"soundVolume\":0,\"musicVolume\":3}");

        var options = GameOptions.Load(ConfigPath, RememberedPath);

        // Zero levels in the ini mean sound off, and the levels come from volumes.json. A
        // remembered 0 becomes 1, so unmuting is never silent.
        Assert.Equal((false, 1, 3), (options.SoundOn, options.SoundVolume, options.MusicVolume));
    }

    [Fact]
    public void Save_ChangesKeysInPlace_AndKeepsEveryOtherLine()
    {
        File.WriteAllLines(ConfigPath, new[] { "; cliente", "[Window]", "Width=800", "Extra=1", "Height=600", "[Audio]", "SoundVolume=3", "MusicVolume=4", "[Other]", "Key = Value" });
        var options = new GameOptions { Windowed = false, Width = 1280, Height = 1024, SoundVolume = 7, MusicVolume = 2 };

        options.Save(ConfigPath, RememberedPath);

        // Windowed was absent, so it goes after the last key of [Window]. The comment, Extra and
        // the spacing in "Key = Value" stay untouched.
        Assert.Equal(
            new[] { "; cliente", "[Window]", "Width=1280", "Extra=1", "Height=1024", "Windowed=0", "[Audio]", "SoundVolume=7", "MusicVolume=2", "[Other]", "Key = Value" },
            File.ReadAllLines(ConfigPath));
    }

    [Fact]
    public void Save_MissingConfig_IsCreatedFromTheDefaultTemplate()
    {
        new GameOptions { Width = 800, Height = 600 }.Save(ConfigPath, RememberedPath);

        string[] lines = File.ReadAllLines(ConfigPath);
        // The template has 20 lines, and its [Window] block starts at the sixth.
        Assert.Equal(20, lines.Length);
        Assert.Equal(new[] { "[Window]", "Width=800", "Height=600", "Windowed=1" }, lines.Skip(5).Take(4));
        Assert.Contains("Font=", lines);
    }

    [Fact]
    public void Save_Muted_WritesZeroLevels_AndRemembersTheRealOnes()
    {
        // Muting writes 0 to the ini and keeps 7 and 3 only in volumes.json, and Load brings them
        // back.
        new GameOptions { SoundOn = false, SoundVolume = 7, MusicVolume = 3 }.Save(ConfigPath, RememberedPath);

        Assert.Equal("0", IniFile.TryGetValue(ConfigPath, "Audio", "SoundVolume"));
        Assert.Equal("0", IniFile.TryGetValue(ConfigPath, "Audio", "MusicVolume"));
        var reloaded = GameOptions.Load(ConfigPath, RememberedPath);
        Assert.Equal((false, 7, 3), (reloaded.SoundOn, reloaded.SoundVolume, reloaded.MusicVolume));
    }

    [Fact]
    public void Save_FailedIniWrite_ThrowsAndRemembersNothing()
    {
        string unreachable = Path.Combine(_dir, "missing", "config.ini");

        // The ini is written before volumes.json, so a failed write leaves nothing remembered.
        Assert.Throws<DirectoryNotFoundException>(() => new GameOptions().Save(unreachable, RememberedPath));
        Assert.False(File.Exists(RememberedPath));
    }
}
