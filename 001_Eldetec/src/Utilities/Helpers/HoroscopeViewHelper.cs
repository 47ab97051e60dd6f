/*
 * Draws the natal wheel as layers: a filled disc, the zodiac ring with its sign labels, intercept
 * labels inside that ring, and then house lines and planet dots. Every point goes through At,
 * which reads the static _ascendant. Only CreateOuterZodiacSigns sets _ascendant, so the intercept
 * and planet layers are placed for a chart only after that method has run for the same chart. Each
 * method creates its own paints and fonts and disposes them when it returns.
 */
using Eldetec.Models.Data;
using SkiaSharp;

namespace Eldetec.Utilities.Helpers;

/// <summary>
/// Draws the natal wheel on a Skia canvas: the first house's cusp sits at nine o'clock and degrees
/// run counter-clockwise. Each step returns or takes the radius the next ring is drawn inside.
/// </summary>
public static class HoroscopeViewHelper
{
    /// <summary>
    /// Index i labels the 30° slice that starts at i × 30 zodiac degrees, so Aries covers 0–30 and
    /// Pisces covers 330–360.
    /// </summary>
    static readonly string[] Signs = { "Ari", "Tau", "Gem", "Can", "Leo", "Vir", "Lib", "Sco", "Sag", "Cap", "Aqu", "Pis" };

    static double _ascendant;

    static SKPoint Center(SKImageInfo info) => new(info.Width / 2f, info.Height / 2f);

    static SKPoint At(SKImageInfo info, double degree, double radius)
    {
        // Subtracting the ascendant turns the wheel so that the ascendant's degree comes out at
        // 180°. With an ascendant of 100, degree 100 gives 180°, which is left of centre. Degree
        // 190 gives 270°: cos is 0 and sin is −1, so y becomes center.Y + radius, straight below.
        // The y term is subtracted because screen y grows downward.
        var angle = Math.PI / 180 * (180 + degree - _ascendant);
        var center = Center(info);
        return new SKPoint((float)(center.X + radius * Math.Cos(angle)), (float)(center.Y - radius * Math.Sin(angle)));
    }

    static SKPaint Stroke(SKColor color) => new() { Color = color, Style = SKPaintStyle.Stroke, StrokeWidth = 2, IsAntialias = true };

    public static void CreateChartBackground(SKImageInfo info, SKCanvas canvas, float diameter)
    {
        using var fill = new SKPaint { Color = new SKColor(0x1D, 0x1F, 0x2F), Style = SKPaintStyle.Fill, IsAntialias = true };
        using var ring = Stroke(new SKColor(0x68, 0x71, 0xA5));
        canvas.DrawCircle(Center(info), diameter / 2, fill);
        canvas.DrawCircle(Center(info), diameter / 2 - 1, ring);
    }

    public static double CreateOuterZodiacSigns(SKImageInfo info, SKCanvas canvas, HoroscopeChart? chart, float diameter)
    {
        // With no chart, or no house with id 1, the ascendant is 0, and 0° Aries sits at nine
        // o'clock.
        _ascendant = chart?.Houses?.FirstOrDefault(h => h.HouseId == 1)?.StartDegree ?? 0;
        // The ring spans the outer 18% of the radius. A diameter of 400 gives outer 200 and inner
        // 164, and the inner radius is returned for the next layer.
        double outer = diameter / 2, inner = outer * 0.82;
        using var line = Stroke(new SKColor(0x68, 0x71, 0xA5));
        using var font = new SKFont { Size = diameter / 32 };
        using var text = new SKPaint { Color = new SKColor(0xE6, 0xC3, 0x7D), IsAntialias = true };
        canvas.DrawCircle(Center(info), (float)inner, line);
        for (var sign = 0; sign < 12; sign++)
        {
            canvas.DrawLine(At(info, sign * 30, inner), At(info, sign * 30, outer), line);
            // Each label sits mid-slice (+15°) and halfway across the ring. Text is drawn on its
            // baseline, so adding a third of the font size lowers it to look roughly centred.
            var label = At(info, sign * 30 + 15, (outer + inner) / 2);
            canvas.DrawText(Signs[sign], label.X, label.Y + font.Size / 3, SKTextAlign.Center, font, text);
        }
        return inner;
    }

    public static void CreateOuterSignIntercepts(SKImageInfo info, SKCanvas canvas, List<SignIntercept>? intercepts, double radius)
    {
        using var font = new SKFont { Size = (float)radius / 14 };
        using var text = new SKPaint { Color = new SKColor(0xEE, 0xC4, 0xBA), IsAntialias = true };
        foreach (var intercept in intercepts ?? new List<SignIntercept>())
        {
            // Adding _ascendant here cancels the subtraction in At, so intercepts are placed in
            // equal 30° slices counted from the ascendant, not at the chart's real cusps. House 1
            // lands at 195°, just below nine o'clock, and house 4 at 285°.
            var point = At(info, _ascendant + (intercept.House - 1) * 30 + 15, radius * 0.9);
            canvas.DrawText(intercept.Sign ?? string.Empty, point.X, point.Y, SKTextAlign.Center, font, text);
        }
    }

    public static void CreateInnerPlanetSigns(SKImageInfo info, SKCanvas canvas, WheelChartContent? content, float diameter)
    {
        // This recomputes the zodiac ring's inner radius from the diameter, so house lines reach
        // exactly to that ring.
        var radius = diameter / 2 * 0.82;
        using var line = Stroke(new SKColor(0x45, 0x4A, 0x71));
        using var dot = new SKPaint { Color = new SKColor(0xAA, 0xB1, 0xD9), Style = SKPaintStyle.Fill, IsAntialias = true };
        using var font = new SKFont { Size = diameter / 36 };
        foreach (var house in content?.Chart?.Houses ?? new List<HouseModel>())
            canvas.DrawLine(Center(info), At(info, house.StartDegree, radius), line);
        foreach (var planet in content?.Chart?.Planets ?? new List<PlanetModel>())
        {
            var point = At(info, planet.FullDegree, radius * 0.7);
            canvas.DrawCircle(point, diameter / 80, dot);
            // The name is drawn with the dot's paint, so it shares the dot's colour, and it sits
            // diameter/60 above the dot's centre.
            canvas.DrawText(planet.Name ?? string.Empty, point.X, point.Y - diameter / 60, SKTextAlign.Center, font, dot);
        }
    }
}
