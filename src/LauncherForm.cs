using System.Diagnostics;

namespace MuLauncher;

/// <summary>
/// Ventana principal, sin borde: muestra las opciones de juego del config.ini del cliente y
/// las guarda al pulsar GUARDAR.
/// </summary>
internal sealed class LauncherForm : Form
{
    private static readonly (int Width, int Height)[] Resolutions = { (800, 600), (1024, 768), (1280, 1024), (1920, 1080) };

    private readonly GameOptions _options;
    private readonly string _configPath;
    private readonly string _rememberedPath;
    private readonly StatusPill _status = new() { Top = 7 };
    private readonly List<CyberButton> _levelButtons = new();

    public LauncherForm(LauncherConfig config, string configPath, string rememberedPath)
    {
        _configPath = configPath;
        _rememberedPath = rememberedPath;
        _options = GameOptions.Load(configPath, rememberedPath);

        FormBorderStyle = FormBorderStyle.None;
        StartPosition = FormStartPosition.CenterScreen;
        ClientSize = new Size(560, 400);
        BackColor = Theme.Bg;
        DoubleBuffered = true;
        Text = "Opciones de juego";

        var windowed = new ToggleSwitch { Text = "Modo ventana", Bounds = new Rectangle(24, 64, 220, 32), Checked = _options.Windowed };
        windowed.CheckedChanged += (_, _) => _options.Windowed = windowed.Checked;
        Controls.Add(windowed);
        for (int i = 0; i < Resolutions.Length; i++)
        {
            var (width, height) = Resolutions[i];
            // Si el tamaño cargado no es ninguno de estos, no se marca ninguno y se guarda tal cual.
            var segment = new SegmentButton
            {
                Text = width + "×" + height,
                Bounds = new Rectangle(24 + i * 130, 104, 122, 36),
                Checked = _options.Width == width && _options.Height == height,
            };
            segment.CheckedChanged += (_, _) =>
            {
                if (segment.Checked) { _options.Width = width; _options.Height = height; }
            };
            Controls.Add(segment);
        }

        var sound = new ToggleSwitch { Text = "Sonido", Bounds = new Rectangle(24, 164, 220, 32), Checked = _options.SoundOn };
        sound.CheckedChanged += (_, _) => { _options.SoundOn = sound.Checked; UpdateLevelButtons(); };
        Controls.Add(sound);
        AddLevelRow("Efectos", 210, () => _options.SoundVolume, v => _options.SoundVolume = v);
        AddLevelRow("Música", 262, () => _options.MusicVolume, v => _options.MusicVolume = v);
        UpdateLevelButtons();

        var link = new BackdropLinkLabel
        {
            Text = config.WebUrl, AutoSize = true, Location = new Point(24, 346),
            Font = Theme.Ui(9.5f), LinkColor = Theme.Ember, ActiveLinkColor = Theme.GoldHi,
        };
        link.LinkClicked += (_, _) => Process.Start(config.WebUrl);
        Controls.Add(link);

        var save = new CyberButton { Text = "GUARDAR", Kind = ButtonKind.Primary, Bounds = new Rectangle(356, 326, 180, 56) };
        save.Click += (_, _) => Save();
        Controls.Add(save);

        var close = new CaptionButton(true) { Location = new Point(ClientSize.Width - 44, 8) };
        close.Click += (_, _) => Close();
        var minimize = new CaptionButton(false) { Location = new Point(close.Left - 38, 8) };
        minimize.Click += (_, _) => WindowState = FormWindowState.Minimized;
        _status.RightEdge = minimize.Left - 8;
        _status.SetStatus("LISTO", Theme.Dim);
        Controls.Add(new BackdropLabel
        {
            Text = Text, AutoSize = true, Location = new Point(20, 14),
            Font = Theme.Ui(12, FontStyle.Bold), ForeColor = Theme.Ink,
        });
        Controls.AddRange(new Control[] { _status, minimize, close });
    }

    /// <summary>Fila de un volumen: nombre, barra con nivel / MaxVolume y botones − y +.</summary>
    private void AddLevelRow(string name, int top, Func<int> get, Action<int> set)
    {
        Controls.Add(new BackdropLabel
        {
            Text = name, AutoSize = true, Location = new Point(24, top + 10),
            Font = Theme.Ui(10), ForeColor = Theme.Muted,
        });
        var bar = new GradientProgress { Bounds = new Rectangle(120, top, 300, 40), Value = (double)get() / GameOptions.MaxVolume };
        Controls.Add(bar);

        void AddStep(string text, int left, int delta)
        {
            var button = new CyberButton { Text = text, Bounds = new Rectangle(left, top - 4, 48, 48) };
            // El 0 es del interruptor de Sonido: los botones se mueven en 1..MaxVolume, y un 0 leido
            // del .ini solo sube con +.
            button.Click += (_, _) =>
            {
                set(Math.Clamp(get() + delta, Math.Min(get(), 1), GameOptions.MaxVolume));
                bar.Value = (double)get() / GameOptions.MaxVolume;
            };
            _levelButtons.Add(button);
            Controls.Add(button);
        }
        AddStep("−", 432, -1);
        AddStep("+", 488, +1);
    }

    /// <summary>Sin sonido los niveles no se tocan: se quedan como estaban para cuando vuelva.</summary>
    private void UpdateLevelButtons()
    {
        foreach (CyberButton button in _levelButtons)
            button.Enabled = _options.SoundOn;
    }

    private void Save()
    {
        try
        {
            _options.Save(_configPath, _rememberedPath);
            _status.SetStatus("GUARDADO", Theme.Gold);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // Save deja pasar los errores del .ini; la ventana sigue abierta y lo cuenta.
            _status.SetStatus("NO SE PUDO GUARDAR", Theme.Bad);
        }
    }
}
