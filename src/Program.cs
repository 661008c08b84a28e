namespace MuLauncher;

internal static class Program
{
    /// <summary>
    /// Windows Forms needs its UI thread in a single-threaded apartment; dialogs and drag-and-drop
    /// depend on it.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        LauncherConfig config = LauncherConfig.Load();
        string configPath = Path.Combine(config.InstallDirectory, "config.ini");
        // GameOptions crea la carpeta al recordar los volumenes.
        string rememberedPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MuLauncher", "volumes.json");
        Application.Run(new LauncherForm(config, configPath, rememberedPath));
    }
}
