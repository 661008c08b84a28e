/*
 * Reads and writes single keys in INI-style text files without disturbing the other lines, and
 * loads launcher settings from a JSON file beside the executable. TryGetValue scans the file line
 * by line, tracking the current section, and returns the first matching value or null. SetValues
 * loads the file, or a built-in template when it is absent. It then finds or appends the section,
 * replaces or inserts each key inside it, and rewrites the whole file.
 */
using System.Text.Json;

namespace MuLauncher;

/// <summary>
/// Lectura y escritura de los .ini que entiende el cliente: se cambian claves
/// sueltas de una seccion sin tocar el resto del fichero.
/// </summary>
internal static class IniFile
{
    /// <summary>
    /// Used only when SetValues finds no file; splitting on CRLF with empty entries dropped gives
    /// one list entry per line, so every template section is written out along with the requested
    /// keys.
    /// </summary>
    private const string DefaultContent =
        "[LOGIN]\r\n" +
        "RememberMe=0\r\n" +
        "Language=Eng\r\n" +
        "EncryptedUsername=\r\n" +
        "EncryptedPassword=\r\n" +
        "[Window]\r\n" +
        "Width=1024\r\n" +
        "Height=768\r\n" +
        "Windowed=1\r\n" +
        "[Audio]\r\n" +
        "SoundVolume=5\r\n" +
        "MusicVolume=5\r\n" +
        "[CONNECTION SETTINGS]\r\n" +
        "ServerIP=localhost\r\n" +
        "ServerPort=44405\r\n" +
        "[UI]\r\n" +
        "Locale=en\r\n" +
        "Font=\r\n" +
        "[Render]\r\n" +
        "VSync=1\r\n";

    public static string? TryGetValue(string path, string section, string key)
    {
        if (!File.Exists(path))
            return null;

        // Keys above the first header never match because inSection starts false.
        bool inSection = false;
        foreach (string line in File.ReadLines(path))
        {
            string trimmed = line.Trim();
            // Any line beginning with '[' switches sections. The comparison ignores case, so
            // "[audio]" matches section "Audio".
            if (trimmed.StartsWith('['))
            {
                inSection = trimmed.Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
                continue;
            }
            // eq > 0 skips lines without '=' and lines with an empty key; for "  Width = 1280 "
            // the key is "Width" and the value "1280".
            int eq = trimmed.IndexOf('=');
            if (inSection && eq > 0 && trimmed[..eq].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                return trimmed[(eq + 1)..].Trim();
        }
        return null;
    }

    public static void SetValues(string path, string section, params (string Key, string Value)[] values)
    {
        var lines = File.Exists(path)
            ? File.ReadAllLines(path).ToList()
            : DefaultContent.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).ToList();
        string header = "[" + section + "]";

        // Only the first matching header is used; when none exists the header is appended and
        // start points at it.
        int start = lines.FindIndex(l => l.Trim().Equals(header, StringComparison.OrdinalIgnoreCase));
        if (start < 0)
        {
            lines.Add(header);
            start = lines.Count - 1;
        }

        foreach ((string key, string value) in values)
        {
            // The section end is recomputed for each key because an insertion shifts every later
            // line down by one.
            int end = lines.FindIndex(start + 1, l => l.TrimStart().StartsWith('['));
            if (end < 0)
                end = lines.Count;

            int existing = -1;
            for (int i = start + 1; i < end; i++)
            {
                int eq = lines[i].IndexOf('=');
                // A match rewrites the line with the caller's key casing and no spaces around '='.
                if (eq > 0 && lines[i][..eq].Trim().Equals(key, StringComparison.OrdinalIgnoreCase))
                {
                    existing = i;
                    break;
                }
            }
            if (existing >= 0)
                lines[existing] = key + "=" + value;
            else
                lines.Insert(end, key + "=" + value);
        }

        File.WriteAllLines(path, lines);
    }
}

internal sealed class LauncherConfig
{
    public string WebUrl { get; init; } = "http://localhost:3000";
    public string InstallDirectory { get; init; } = AppContext.BaseDirectory;

    public static LauncherConfig Load()
    {
        string webUrl = "http://localhost:3000";
        try
        {
            string file = Path.Combine(AppContext.BaseDirectory, "launcher.json");
            if (File.Exists(file))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                // A non-string webUrl makes GetString throw InvalidOperationException, which the
                // catch turns into the default; an empty string is ignored.
                if (doc.RootElement.TryGetProperty("webUrl", out JsonElement u) && u.GetString() is { Length: > 0 } s)
                    webUrl = s;
            }
        }
        catch (Exception ex) when (ex is IOException or JsonException or InvalidOperationException or UnauthorizedAccessException)
        {
            // Un launcher.json mal escrito deja el valor por defecto.
        }
        return new LauncherConfig { WebUrl = webUrl.TrimEnd('/') };
    }
}
