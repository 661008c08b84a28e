/*
 * Custom-painted WinForms controls: a rounded button with primary and ghost styles, a toggle
 * switch, a segmented radio button, an animated progress bar, a status pill and an update notice.
 * Each one turns on UserPaint with double buffering. Each paints Backdrop.Paint first, in both
 * OnPaintBackground and OnPaint, so it blends with what lies behind it. It then calls
 * Theme.Quality and uses the Theme helpers for rounded paths, colours and fonts. Hover, pressed
 * and checked state live in private fields set by the event overrides, and each change calls
 * Invalidate so OnPaint redraws from that state. The pill and the notice size themselves from
 * measured text and use RightEdge to keep their right side fixed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MuLauncher;

/// <summary>
/// Button drawn as a rounded body: Kind Primary gives a gold fill with an outer glow, any other
/// Kind gives a translucent ember fill with an outline. CornerRadius and TextSize are read on every
/// paint.
/// </summary>
internal sealed class CyberButton : Button
{
    /// <summary>
    /// Set by the mouse overrides below; _pressed shifts the body down one pixel so the click is
    /// visible.
    /// </summary>
    private bool _hover;
    private bool _pressed;

    /// <summary>
    /// Hidden from designer serialization, so these values are not written into generated designer
    /// code and must be set in code.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public ButtonKind Kind { get; set; } = ButtonKind.Ghost;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public float CornerRadius { get; set; } = 14;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public float TextSize { get; set; } = 11;

    public CyberButton()
    {
        // With UserPaint and AllPaintingInWmPaint the whole control is drawn in OnPaint into an
        // off-screen buffer, so there is no separate erase pass to flicker.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        FlatStyle = FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Cursor = Cursors.Hand;
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    /// <summary>
    /// Leaving also clears _pressed, so dragging out while the mouse is held does not leave the
    /// button drawn pressed.
    /// </summary>
    protected override void OnMouseLeave(EventArgs e) { _hover = false; _pressed = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnMouseDown(MouseEventArgs e) { _pressed = true; Invalidate(); base.OnMouseDown(e); }
    protected override void OnMouseUp(MouseEventArgs e) { _pressed = false; Invalidate(); base.OnMouseUp(e); }
    protected override void OnEnabledChanged(EventArgs e) { Invalidate(); base.OnEnabledChanged(e); }
    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        bool primary = Kind == ButtonKind.Primary;
        // The body is inset 6px on every side to leave room for the glow and the focus ring; for
        // example a 120x40 button gives 6,6,108x28, or 6,7 while pressed.
        var body = new RectangleF(6, 6 + (_pressed ? 1 : 0), Width - 12, Height - 12);

        if (primary && Enabled)
        {
            // Five rings are drawn from largest to smallest: i=5 grows the body by 6px with radius
            // +5, and i=1 grows it by 1.2px. The low-alpha fills (15 on hover, 9 otherwise)
            // overlap, so the glow gets denser near the body.
            for (int i = 5; i >= 1; i--)
            {
                using var glow = Theme.RoundRect(RectangleF.Inflate(body, i * 1.2f, i * 1.2f), CornerRadius + i);
                using var gb = new SolidBrush(Theme.WithAlpha(Theme.Gold, _hover ? 15 : 9));
                g.FillPath(gb, glow);
            }
        }

        using var path = Theme.RoundRect(body, CornerRadius);
        Color textColor;
        if (primary)
        {
            if (Enabled)
            {
                using var fb = Theme.GoldBrush(body);
                g.FillPath(fb, path);
                // On hover a white overlay at alpha 34 lightens the gold fill.
                if (_hover) using (var sheen = new SolidBrush(Theme.WithAlpha(Color.White, 34))) g.FillPath(sheen, path);
                textColor = Theme.OnGold;
            }
            else
            {
                using (var disabled = new SolidBrush(Color.FromArgb(46, 34, 50))) g.FillPath(disabled, path);
                using var pen = new Pen(Theme.Line);
                g.DrawPath(pen, path);
                textColor = Theme.Dim;
            }
        }
        else
        {
            // Ghost fill alpha is 36 when enabled and hovered, 16 when enabled, and 6 when
            // disabled; the edge drops from 120 to 40 when disabled.
            using (var ghost = new SolidBrush(Theme.WithAlpha(Theme.Ember, Enabled ? (_hover ? 36 : 16) : 6))) g.FillPath(ghost, path);
            using var edge = new Pen(Theme.WithAlpha(Theme.Ember, Enabled ? 120 : 40), 1.2f);
            g.DrawPath(edge, path);
            textColor = Enabled ? Theme.Ember : Theme.Dim;
        }

        using var font = Theme.Ui(TextSize, FontStyle.Bold);
        using var tb = new SolidBrush(textColor);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        // The text is centred in body, so it moves down with the press offset.
        g.DrawString(Text, font, tb, body, fmt);

        // The dotted ring is drawn only when the button has focus and focus cues are on, 2px
        // outside the body with a matching larger radius.
        if (Focused && ShowFocusCues)
        {
            using var focus = Theme.RoundRect(RectangleF.Inflate(body, 2, 2), CornerRadius + 2);
            using var fp = new Pen(Theme.WithAlpha(Theme.Ember, 200), 1.5f) { DashStyle = DashStyle.Dot };
            g.DrawPath(fp, focus);
        }
    }
}

/// <summary>
/// CheckBox drawn as a 44x24 rail with a 16px knob that sits left when off and right when on, and
/// the label to the right of the rail.
/// </summary>
internal sealed class ToggleSwitch : CheckBox
{
    private bool _hover;
    public ToggleSwitch()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        // AutoSize is off so the control keeps its given size, which the fixed track and label
        // positions below depend on.
        AutoSize = false;
        Cursor = Cursors.Hand;
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnCheckedChanged(EventArgs e) { Invalidate(); base.OnCheckedChanged(e); }
    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        // The track is vertically centred; for example Height 30 gives Y = 3.
        var track = new RectangleF(1, (Height - 24) / 2f, 44, 24);
        using (var rail = Theme.RoundRect(track, 12))
        {
            if (Checked)
            {
                using var tb = new LinearGradientBrush(track, Theme.Ember, Theme.EmberLo, 0f);
                g.FillPath(tb, rail);
            }
            else
            {
                using var off = new SolidBrush(Color.FromArgb(40, 28, 46));
                g.FillPath(off, rail);
                using var pen = new Pen(Theme.Line, 1.2f);
                g.DrawPath(pen, rail);
            }
        }
        float knob = 16;
        // The knob keeps 4px margins: when checked x = 45 - 16 - 4 = 25, otherwise x = 5; Y =
        // track.Y + 4 centres it in the 24px rail.
        float x = Checked ? track.Right - knob - 4 : track.X + 4;
        var knobRect = new RectangleF(x, track.Y + 4, knob, knob);
        using var kb = new SolidBrush(Checked ? Theme.OnGold : Theme.Muted);
        g.FillEllipse(kb, knobRect);
        // A white overlay at alpha 220 makes the checked knob almost white.
        if (Checked)
        {
            using var sheen = new SolidBrush(Theme.WithAlpha(Color.White, 220));
            g.FillEllipse(sheen, knobRect);
        }

        using var font = Theme.Ui(10);
        using var text = new SolidBrush(_hover ? Theme.Ink : Theme.Muted);
        using var fmt = new StringFormat { LineAlignment = StringAlignment.Center };
        // The label starts at x 56, past the rail, and its width Width - 56 reaches the right
        // edge.
        g.DrawString(Text, font, text, new RectangleF(56, 0, Width - 44 - 12, Height), fmt);

        if (Focused && ShowFocusCues)
        {
            using var focus = Theme.RoundRect(RectangleF.Inflate(track, 3, 3), 15);
            using var fp = new Pen(Theme.WithAlpha(Theme.Ember, 200), 1.2f) { DashStyle = DashStyle.Dot };
            g.DrawPath(fp, focus);
        }
    }
}

/// <summary>
/// RadioButton shown as a rounded segment through button Appearance, so sibling segments in one
/// container keep RadioButton's single-choice behaviour. The checked segment is gold with bold
/// text.
/// </summary>
internal sealed class SegmentButton : RadioButton
{
    private bool _hover;
    public SegmentButton()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        Appearance = Appearance.Button;
        FlatStyle = FlatStyle.Flat;
        Cursor = Cursors.Hand;
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnCheckedChanged(EventArgs e) { Invalidate(); base.OnCheckedChanged(e); }
    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        var body = new RectangleF(1, 1, Width - 2, Height - 2);
        using var path = Theme.RoundRect(body, 12);
        Color text;
        if (Checked)
        {
            using var fill = Theme.GoldBrush(body);
            g.FillPath(fill, path);
            text = Theme.OnGold;
        }
        else
        {
            // On hover the red channel rises from 34 to 46 and the border turns ember.
            using (var fill = new SolidBrush(Color.FromArgb(_hover ? 46 : 34, 22, 34))) g.FillPath(fill, path);
            using var pen = new Pen(_hover ? Theme.WithAlpha(Theme.Ember, 110) : Theme.Line, 1.2f);
            g.DrawPath(pen, path);
            text = _hover ? Theme.Ink : Theme.Muted;
        }
        using var font = Theme.Ui(10, Checked ? FontStyle.Bold : FontStyle.Regular);
        using var tb = new SolidBrush(text);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(Text, font, tb, body, fmt);

        if (Focused && ShowFocusCues)
        {
            using var focus = Theme.RoundRect(RectangleF.Inflate(body, 2, 2), 14);
            using var fp = new Pen(Theme.WithAlpha(Theme.Ember, 200), 1.2f) { DashStyle = DashStyle.Dot };
            g.DrawPath(fp, focus);
        }
    }
}

/// <summary>
/// Value stores a target in the 0..1 range, and a 16ms timer eases the displayed value toward it.
/// </summary>
internal sealed class GradientProgress : Control
{
    private double _target;
    private double _shown;
    /// <summary>
    /// A WinForms timer raises Tick on the UI thread, so the handler can change fields and call
    /// Invalidate directly.
    /// </summary>
    private readonly System.Windows.Forms.Timer _animation = new() { Interval = 16 };

    public GradientProgress()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        AccessibleRole = AccessibleRole.ProgressBar;
        AccessibleName = "Progreso";
        _animation.Tick += delegate
        {
            // Each tick covers 22% of the remaining gap and snaps once the gap is under 0.0015.
            // Going from 0 to 1 takes about 27 ticks, roughly 0.43s.
            double delta = _target - _shown;
            if (Math.Abs(delta) < 0.0015) { _shown = _target; _animation.Stop(); }
            else _shown += delta * 0.22;
            Invalidate();
        };
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double Value
    {
        get => _target;
        set
        {
            // Input is clamped to 0..1. A lower value moves _shown straight to it, so the bar
            // drops at once and only increases are animated.
            _target = Math.Clamp(value, 0, 1);
            if (_target < _shown) _shown = _target;
            // The timer is started only if it is stopped; the Tick handler stops it again once it
            // has snapped.
            if (!_animation.Enabled) _animation.Start();
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) _animation.Dispose();
        base.Dispose(disposing);
    }
    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        const float h = 10f;
        var track = new RectangleF(1, (Height - h) / 2f, Width - 2, h);
        using (var trackPath = Theme.RoundRect(track, h / 2))
        using (var trackBrush = new SolidBrush(Color.FromArgb(34, 22, 40)))
            g.FillPath(trackBrush, trackPath);

        // The fill width is raised to at least h, so the rounded ends form a dot. When _shown is 0
        // or less only the track is drawn. Example: Width 202 gives a 200px track, and _shown 0.03
        // gives 6px, raised to 10.
        float fill = (float)(track.Width * _shown);
        if (fill < h) { if (_shown <= 0) return; fill = h; } // un punto mínimo para que se lea el progreso
        var bar = new RectangleF(track.X, track.Y, fill, track.Height);

        // Three glow rings at alpha 14 grow the bar by 3, 2 and 1px.
        for (int i = 3; i >= 1; i--)
        {
            using var gp = Theme.RoundRect(RectangleF.Inflate(bar, i, i), h / 2 + i);
            using var gb = new SolidBrush(Theme.WithAlpha(Theme.Ember, 14));
            g.FillPath(gb, gp);
        }
        using var path = Theme.RoundRect(bar, h / 2);
        // The gradient spans the whole track, so each colour is tied to a position on the track
        // rather than to the bar's length. Math.Max keeps the brush rectangle from having zero
        // width.
        using (var fillBrush = new LinearGradientBrush(new RectangleF(track.X, 0, Math.Max(track.Width, 1), 1), Theme.Ember, Theme.Gold, 0f))
            g.FillPath(fillBrush, path);
        using var sheen = new SolidBrush(Theme.WithAlpha(Color.White, 110));
        // A 6x6 highlight sits 2px inside the right end of the bar.
        g.FillEllipse(sheen, bar.Right - h + 2, bar.Y + 2, h - 4, h - 4);
    }
}

/// <summary>Píldora de estado: puntito + texto ("SINTONIZADO · 77.311 ficheros").</summary>
internal sealed class StatusPill : Control
{
    /// <summary>
    /// Stays Dim until SetStatus supplies a colour.
    /// </summary>
    private Color _dot = Theme.Dim;

    public StatusPill()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        Height = 32;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int RightEdge { get; set; }

    /// <summary>
    /// Sets the dot colour, text and accessible name. The width becomes the measured text plus 46,
    /// covering the 34px before the text and the padding. When RightEdge is positive, Left is moved
    /// so the right side stays fixed: text measuring 150 gives Width 196, and RightEdge 800 gives
    /// Left 604.
    /// </summary>
    public void SetStatus(string text, Color dot)
    {
        _dot = dot;
        Text = text;
        AccessibleName = text;
        using var font = Theme.Ui(9.5f);
        // Width is unbounded and height is 32, so the text is measured as a single line.
        int measured = TextRenderer.MeasureText(text, font, new Size(int.MaxValue, 32),
            TextFormatFlags.NoPadding).Width;
        Width = measured + 46;
        if (RightEdge > 0) Left = RightEdge - Width;
        Invalidate();
    }

    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        // The inset keeps the outline inside the bounds. A radius of half the height gives fully
        // round ends.
        var body = new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f);
        using var path = Theme.RoundRect(body, body.Height / 2);
        using (var fill = new SolidBrush(Theme.WithAlpha(Theme.Bg, 190))) g.FillPath(fill, path);
        using (var pen = new Pen(Theme.WithAlpha(_dot, 90), 1.2f)) g.DrawPath(pen, path);

        float cy = Height / 2f;
        // A 14px halo and a 7px dot share the centre (19, cy).
        using (var halo = new SolidBrush(Theme.WithAlpha(_dot, 46))) g.FillEllipse(halo, 12, cy - 7, 14, 14);
        using (var dot = new SolidBrush(_dot)) g.FillEllipse(dot, 15.5f, cy - 3.5f, 7, 7);

        using var font = Theme.Ui(9.5f);
        using var tb = new SolidBrush(Theme.Ink);
        using var fmt = new StringFormat { LineAlignment = StringAlignment.Center };
        g.DrawString(Text, font, tb, new RectangleF(34, 0, Width - 36, Height), fmt);
    }
}

/// <summary>
/// Aviso discreto de actualización disponible del propio launcher. Dorado en lo normal;
/// en rojo si la versión es obligatoria.
/// </summary>
internal sealed class LauncherUpdateNotice : Button
{
    private bool _hover;
    private Color _accent = Theme.Gold;

    /// <summary>
    /// Starts hidden and outside the tab order; ShowNotice makes it visible.
    /// </summary>
    public LauncherUpdateNotice()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw
                 | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        FlatStyle = FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Cursor = Cursors.Hand;
        Height = 30;
        TabStop = false;
        Visible = false;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int RightEdge { get; set; }

    /// <summary>
    /// A mandatory notice gets the Bad accent. The width is the text plus 32, and Left is always
    /// set to RightEdge - Width, so RightEdge needs to be set before this call.
    /// </summary>
    public void ShowNotice(string text, bool mandatory)
    {
        _accent = mandatory ? Theme.Bad : Theme.Gold;
        Text = text;
        AccessibleName = text;
        using var font = Theme.Ui(9.5f, FontStyle.Bold);
        Width = TextRenderer.MeasureText(text, font, new Size(int.MaxValue, Height), TextFormatFlags.NoPadding).Width + 32;
        Left = RightEdge - Width;
        Visible = true;
        Invalidate();
    }

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnPaintBackground(PaintEventArgs e) => Backdrop.Paint(e.Graphics, this);

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);
        var body = new RectangleF(0.5f, 0.5f, Width - 1.5f, Height - 1.5f);
        using var path = Theme.RoundRect(body, body.Height / 2);
        using (var fill = new SolidBrush(Theme.WithAlpha(_accent, _hover ? 70 : 40))) g.FillPath(fill, path);
        using (var pen = new Pen(Theme.WithAlpha(_accent, 190), 1.2f)) g.DrawPath(pen, path);

        using var font = Theme.Ui(9.5f, FontStyle.Bold);
        // Text colour follows the accent: GoldHi on the gold accent, Ink on any other.
        using var tb = new SolidBrush(_accent == Theme.Gold ? Theme.GoldHi : Theme.Ink);
        using var fmt = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
        g.DrawString(Text, font, tb, new RectangleF(0, 0, Width, Height), fmt);
    }
}
