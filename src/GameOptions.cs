using System.Globalization;

namespace MuLauncher;

/// <summary>
/// Opciones de juego: ventana y volumen. Viven en el .ini de configuracion del
/// cliente, con sus mismas claves y valores. Los ultimos volumenes distintos de 0
/// se recuerdan en un fichero propio, para recuperarlos al quitar el silencio.
/// </summary>
internal sealed class GameOptions
{
    public bool Windowed { get; set; } = true;
    public int Width { get; set; } = DefaultWidth;
    public int Height { get; set; } = DefaultHeight;
    public bool SoundOn { get; set; } = true;
    public int SoundVolume { get; set; } = DefaultVolume;
    public int MusicVolume { get; set; } = DefaultVolume;

    public const int DefaultWidth = 1024;
    public const int DefaultHeight = 768;
    public const int DefaultVolume = 5;
    public const int MaxVolume = 10;

    public static GameOptions Load(string configPath, string rememberedPath)
    {
        var remembered = ReadRemembered(rememberedPath);
        // A missing or unparsable volume falls back to 5. Otherwise it is clamped to 0..10, where
        // 0 turns that level off and both at 0 mean muted.
        int soundFile = ParseInt(IniFile.TryGetValue(configPath, "Audio", "SoundVolume"), DefaultVolume, 0, MaxVolume);
        int musicFile = ParseInt(IniFile.TryGetValue(configPath, "Audio", "MusicVolume"), DefaultVolume, 0, MaxVolume);
        bool soundOn = soundFile > 0 || musicFile > 0;
        return new GameOptions
        {
            // El cliente lee "0"/"1" o "false"/"true"; lo que no sea un 0 ni un false deja el modo ventana.
            Windowed = IniFile.TryGetValue(configPath, "Window", "Windowed") is not { } w
                || (w != "0" && !w.Equals("false", StringComparison.OrdinalIgnoreCase)),
            Width = ParseInt(IniFile.TryGetValue(configPath, "Window", "Width"), DefaultWidth, 640, 7680),
            Height = ParseInt(IniFile.TryGetValue(configPath, "Window", "Height"), DefaultHeight, 480, 4320),
            SoundOn = soundOn,
            SoundVolume = soundOn ? soundFile : remembered.Sound,
            MusicVolume = soundOn ? musicFile : remembered.Music,
        };
    }

    public void Save(string configPath, string rememberedPath)
    {
        IniFile.SetValues(configPath, "Window",
            ("Windowed", Windowed ? "1" : "0"),
            ("Width", Width.ToString(CultureInfo.InvariantCulture)),
            ("Height", Height.ToString(CultureInfo.InvariantCulture)));
        // While muted, both levels are written as 0. The real levels survive only in the
        // remembered file.
        IniFile.SetValues(configPath, "Audio",
            ("SoundVolume", (SoundOn ? SoundVolume : 0).ToString(CultureInfo.InvariantCulture)),
            ("MusicVolume", (SoundOn ? MusicVolume : 0).ToString(CultureInfo.InvariantCulture)));
        // IniFile.SetValues does not catch its own errors, so a failed ini write ends here before
        // anything is remembered.
        WriteRemembered(rememberedPath, SoundVolume, MusicVolume);
    }

    /// <summary>
    /// Only plain integers are accepted, so "5.0" gives the fallback.
    /// </summary>
    private static int ParseInt(string? value, int fallback, int min, int max)
        => int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)
            ? Math.Clamp(n, min, max)
            : fallback;

    private static (int Sound, int Music) ReadRemembered(string path)
    {
        try
        {
            if (File.Exists(path))
            {
                using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText(path));
                var root = doc.RootElement;
                int sound = root.TryGetProperty("soundVolume", out var sv) && sv.TryGetInt32(out int s) ? s : DefaultVolume;
                int music = root.TryGetProperty("musicVolume", out var mv) && mv.TryGetInt32(out int m) ? m : DefaultVolume;
                // The lower bound of 1 keeps a remembered level from ever meaning mute.
                return (Math.Clamp(sound, 1, MaxVolume), Math.Clamp(music, 1, MaxVolume));
            }
        }
        catch (Exception ex) when (ex is IOException or System.Text.Json.JsonException or UnauthorizedAccessException)
        {
            // Sin preferencia anterior se usan los valores por defecto.
        }
        return (DefaultVolume, DefaultVolume);
    }

    private static void WriteRemembered(string path, int sound, int music)
    {
        try
        {
            // El nivel 0 lo ocupa el Silenciar, asi que la memoria nunca da 0.
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllText(path, System.Text.Json.JsonSerializer.Serialize(
                new { soundVolume = Math.Max(sound, 1), musicVolume = Math.Max(music, 1) }));
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // No saber recordarlo es mucho menos que no guardar la configuracion.
        }
    }
}
