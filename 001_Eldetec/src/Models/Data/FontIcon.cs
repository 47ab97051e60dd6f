/*
 * An icon name, its font style string and its color; GlyphConverter reads all three to build an
 * image.
 */
namespace Eldetec.Models.Data;

public class FontIcon
{
    public string Font { get; set; }

    public string Icon { get; set; }

    public Color Color { get; set; }

    public FontIcon(string icon, string font, Color color)
    {
        Icon = icon;
        Font = font;
        Color = color;
    }
}
