using Xunit;

// Mono's Windows Forms keeps one X connection: the tests that make controls run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MuLauncher.Tests;

public sealed class IniFileTests : IDisposable
{
    private readonly string _path = Path.GetTempFileName();

    public void Dispose() => File.Delete(_path);

    [Fact]
    public void TryGetValue_MatchesSectionAndKeyIgnoringCase_FirstMatchWins()
    {
        // The key before any section belongs to none, so Window has no Key. Names and values are
        // trimmed, matched ignoring case, and the first Width wins.
        File.WriteAllLines(_path, new[] { "Key=outside", "[window]", " WIDTH = 640 ", "Width=800", "[Other]", "Key=other" });

        Assert.Equal("640", IniFile.TryGetValue(_path, "Window", "width"));
        Assert.Null(IniFile.TryGetValue(_path, "Window", "Key"));
    }

    [Fact]
    public void SetValues_AddsNewKeyAtEndOfSection_AndAppendsMissingSection()
    {
        File.WriteAllLines(_path, new[] { "[A]", "x=1", "[B]", "y=2" });

        IniFile.SetValues(_path, "a", ("X", "5"), ("z", "9"));
        IniFile.SetValues(_path, "C", ("k", "v"));

        // "a" matches [A], and X replaces x on its own line. z goes at the end of A, before [B],
        // and the missing [C] is appended.
        Assert.Equal(new[] { "[A]", "X=5", "z=9", "[B]", "y=2", "[C]", "k=v" }, File.ReadAllLines(_path));
    }
}
