using Microsoft.Maui.Graphics;

namespace Eldetec.Utilities.Extensions;

/// <summary>
/// Converts between MAUI colours and System.Drawing colours, alpha included.
/// </summary>
public static class ColorExtensions
{
    public static System.Drawing.Color ToColor(this Color color)
    {
        color.ToRgba(out var r, out var g, out var b, out var a);
        return System.Drawing.Color.FromArgb(a, r, g, b);
    }

    public static Color ToColor(this System.Drawing.Color color)
    {
        return Color.FromRgba(color.R, color.G, color.B, color.A);
    }
}
