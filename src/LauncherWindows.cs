/*
 * Custom-painted WinForms controls that imitate transparency over one shared background image.
 * Backdrop.Image holds that image, and every control here paints the slice of it that lies under
 * its own bounds, so it blends into the parent's background. The two buttons draw everything
 * themselves: one draws a close cross or minimize bar from lines, and the other draws a rounded
 * pill with an optional embedded logo and text. The label types only replace their background and
 * leave text to the base class. When no image is set, each control fills with Theme.Bg instead.
 */
using System.Drawing.Drawing2D;
using System.Reflection;

namespace MuLauncher;

/// <summary>Botón de la barra de título, dibujado con líneas (sin depender de glifos).</summary>
internal sealed class CaptionButton : Button
{
    public CaptionButton(bool close)
    {
        IsClose = close;
        // Together these flags let OnPaint draw the whole button in one buffered pass;
        // ResizeRedraw repaints on resize because the glyph is centered on the current size.
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        FlatStyle = FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Cursor = Cursors.Hand;
        Size = new Size(36, 30);
        TabStop = false;
    }

    public bool IsClose { get; }

    private bool _hover;

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
    /// <summary>
    /// Painting the backdrop instead of BackColor makes the button look see-through.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e) { Backdrop.Paint(e.Graphics, this); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);

        if (_hover)
        {
            // The hover fill is inset one pixel so its antialiased rounded edge, radius 8, stays
            // inside the bounds.
            using var path = Theme.RoundRect(new RectangleF(1f, 1f, Width - 2f, Height - 2f), 8f);
            using var fill = new SolidBrush(IsClose ? Theme.WithAlpha(Theme.Bad, 70) : Theme.WithAlpha(Theme.Ember, 30));
            g.FillPath(fill, path);
        }

        using var pen = new Pen(_hover ? Theme.Ink : Theme.Muted, 1.5f) { StartCap = LineCap.Round, EndCap = LineCap.Round };
        // With the default 36x30 size, cx is 18 and cy is 15, so the cross spans x 13 to 23 and y
        // 10 to 20.
        float cx = Width / 2f, cy = Height / 2f;
        if (IsClose)
        {
            g.DrawLine(pen, cx - 5, cy - 5, cx + 5, cy + 5);
            g.DrawLine(pen, cx - 5, cy + 5, cx + 5, cy - 5);
        }
        else
        {
            g.DrawLine(pen, cx - 5, cy + 3, cx + 5, cy + 3);
        }
    }
}

/// <summary>Botón en forma de pastilla con el logo y el texto de Discord.</summary>
internal sealed class DiscordButton : Button
{
    private static readonly Color Blurple = Color.FromArgb(88, 101, 242);
    private static readonly Color BlurpleHover = Color.FromArgb(114, 126, 245);

    /// <summary>
    /// Loaded once, on first use, and shared by all buttons; it is null when the resource is
    /// missing, and the text then starts at x 12.
    /// </summary>
    private static readonly Lazy<Bitmap?> Logo = new(() =>
    {
        // GDI+ reads the bitmap from its stream for as long as the bitmap lives, so the stream
        // stays open.
        Stream? stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MuLauncher.Assets.discord.png");
        return stream == null ? null : new Bitmap(stream);
    });

    public DiscordButton()
    {
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        FlatStyle = FlatStyle.Flat;
        FlatAppearance.BorderSize = 0;
        Cursor = Cursors.Hand;
        Text = "Discord";
        AccessibleName = "Discord oficial";
        TabStop = false;
    }

    private bool _hover;

    protected override void OnMouseEnter(EventArgs e) { _hover = true; Invalidate(); base.OnMouseEnter(e); }
    protected override void OnMouseLeave(EventArgs e) { _hover = false; Invalidate(); base.OnMouseLeave(e); }
    protected override void OnPaintBackground(PaintEventArgs e) { Backdrop.Paint(e.Graphics, this); }

    protected override void OnPaint(PaintEventArgs e)
    {
        var g = e.Graphics;
        Backdrop.Paint(g, this);
        Theme.Quality(g);

        // A radius of half the height gives fully rounded ends.
        using (var path = Theme.RoundRect(new RectangleF(0.5f, 0.5f, Width - 1f, Height - 1f), (Height - 1) / 2f))
        using (var fill = new SolidBrush(_hover ? BlurpleHover : Blurple))
        {
            g.FillPath(fill, path);
        }

        // The logo sits at x 12, 16 pixels square and vertically centered; the text then starts at
        // 35, leaving a 7-pixel gap.
        int x = 12;
        if (Logo.Value is { } logo)
        {
            g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            g.DrawImage(logo, new Rectangle(x, (Height - 16) / 2, 16, 16));
            x += 23;
        }

        using var font = Theme.Ui(9.5f, FontStyle.Bold);
        using var brush = new SolidBrush(Color.White);
        using var format = new StringFormat { LineAlignment = StringAlignment.Center };
        // Text is left-aligned from x and centered vertically over the full height.
        g.DrawString(Text, font, brush, new RectangleF(x, 0f, Width - x, Height), format);
    }
}

/// <summary>Pinta en un control el trozo de la imagen de fondo que queda detrás de él.</summary>
internal static class Backdrop
{
    public static Bitmap? Image { get; set; }

    public static void Paint(Graphics g, Control control)
    {
        if (Image == null)
        {
            g.Clear(Theme.Bg);
            return;
        }
        // The source rectangle uses Left and Top, which are relative to the control's own parent,
        // so the slice lines up only when the image is laid out in that parent's client
        // coordinates.
        g.DrawImage(Image,
            new Rectangle(0, 0, control.Width, control.Height),
            new Rectangle(control.Left, control.Top, control.Width, control.Height),
            GraphicsUnit.Pixel);
    }
}

/// <summary>Corrige el fondo transparente de los controles anidados.</summary>
internal sealed class BackdropLabel : Label
{
    /// <summary>
    /// Only the background is replaced; the base Label still draws the text over it.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
        => Backdrop.Paint(e.Graphics, this);
}

internal sealed class BackdropLinkLabel : LinkLabel
{
    protected override void OnPaintBackground(PaintEventArgs e)
        => Backdrop.Paint(e.Graphics, this);
}
