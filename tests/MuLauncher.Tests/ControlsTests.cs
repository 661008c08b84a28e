using Xunit;

namespace MuLauncher.Tests;

/// <summary>Controles de verdad: necesitan una pantalla (Xvfb).</summary>
public sealed class ControlsTests
{
    [Fact]
    public void StatusPill_SizesToItsText_AndKeepsItsRightSideAtRightEdge()
    {
        using var pill = new StatusPill { RightEdge = 400 };

        pill.SetStatus("OK", Theme.Dim);
        int shortWidth = pill.Width;
        pill.SetStatus("NO SE PUDO GUARDAR", Theme.Bad);

        // Width follows the text, so the longer status must give the wider pill.
        Assert.True(pill.Width > shortWidth && shortWidth > 46);
        // Growing moves Left, never Right: the pill stays anchored at RightEdge.
        Assert.Equal(400, pill.Right);
    }

    [Fact]
    public void LauncherUpdateNotice_ShowNotice_BecomesVisibleRightAligned()
    {
        using var notice = new LauncherUpdateNotice { RightEdge = 300 };
        Assert.False(notice.Visible);

        notice.ShowNotice("Nueva versión", mandatory: true);

        Assert.True(notice.Visible);
        Assert.Equal(300, notice.Right);
    }

    [Fact]
    public void GradientProgress_Value_ClampsToZeroOne()
    {
        // Value is a fraction, so 2.5 clamps to 1 and -1 to 0.
        using var bar = new GradientProgress { Value = 2.5 };
        Assert.Equal(1, bar.Value);
        bar.Value = -1;
        Assert.Equal(0, bar.Value);
    }

    [Fact]
    public void Backdrop_PaintsTheSliceBehindTheControl()
    {
        using var image = new Bitmap(100, 100);
        using (var g = Graphics.FromImage(image)) g.Clear(Color.Blue);
        image.SetPixel(30, 40, Color.Red);
        using var control = new Control { Bounds = new Rectangle(30, 40, 10, 10) };
        using var canvas = new Bitmap(10, 10);
        try
        {
            // Backdrop.Image is static and shared, so finally clears it for the other tests.
            Backdrop.Image = image;
            using (var g = Graphics.FromImage(canvas)) Backdrop.Paint(g, control);
        }
        finally
        {
            Backdrop.Image = null;
        }

        // The control sits at (30,40), so canvas (0,0) is image (30,40), the red pixel, and (5,5)
        // is (35,45), blue.
        Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(0, 0).ToArgb());
        Assert.Equal(Color.Blue.ToArgb(), canvas.GetPixel(5, 5).ToArgb());
    }
}
