using Xunit;

namespace MuLauncher.Tests;

public sealed class LauncherConfigTests : IDisposable
{
    /// <summary>
    /// Load reads launcher.json beside the assembly, one file shared by every case. Dispose removes
    /// it.
    /// </summary>
    private readonly string _file = Path.Combine(AppContext.BaseDirectory, "launcher.json");

    public void Dispose() => File.Delete(_file);

    [Theory]
    [InlineData("{\"webUrl\":\"http://web.test/site//\"}", "http://web.test/site")]
    [InlineData(null, "http://localhost:3000")]
    [InlineData("{\"webUrl\":\"\"}", "http://localhost:3000")]
    [InlineData("{\"webUrl\":", "http://localhost:3000")]
    public void Load_ReadsWebUrlBesideTheAssembly(string? json, string expected)
    {
        if (json != null)
            File.WriteAllText(_file, json);

        Assert.Equal(expected, LauncherConfig.Load().WebUrl);
    }
}
