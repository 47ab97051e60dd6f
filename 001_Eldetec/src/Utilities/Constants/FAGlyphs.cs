/*
 * Holds one-character Font Awesome glyph strings as public static fields, so GlyphConverter can
 * find an icon by field name alone. The field's name is the whole lookup key, and its value is the
 * character drawn in the Font Awesome font.
 */
namespace Eldetec.Utilities.Constants;

/// <summary>
/// Font Awesome glyphs by icon name in PascalCase ("fa-arrow-right" is ArrowRight); GlyphConverter
/// reads these fields by reflection, and a name not listed gives no glyph.
/// </summary>
public static class FAGlyphs
{
    /// <summary>
    /// To add an icon, add a public static readonly string field named after it. The fields are
    /// kept in alphabetical order only to make them easier to read; the lookup by reflection does
    /// not depend on order.
    /// </summary>
    public static readonly string ArrowRight = "\uf061";
    public static readonly string Bolt = "\uf0e7";
    public static readonly string Book = "\uf02d";
    public static readonly string Brain = "\uf5dc";
    public static readonly string Check = "\uf00c";
    public static readonly string ChevronDown = "\uf078";
    public static readonly string ChevronUp = "\uf077";
    public static readonly string Circle = "\uf111";
    public static readonly string Comment = "\uf075";
    public static readonly string Compass = "\uf14e";
    public static readonly string Crown = "\uf521";
    public static readonly string Eye = "\uf06e";
    public static readonly string Feather = "\uf52d";
    public static readonly string Fire = "\uf06d";
    public static readonly string Gem = "\uf3a5";
    public static readonly string Handshake = "\uf2b5";
    public static readonly string Heart = "\uf004";
    public static readonly string House = "\uf015";
    public static readonly string Infinity = "\uf534";
    public static readonly string Key = "\uf084";
    public static readonly string Leaf = "\uf06c";
    public static readonly string Lightbulb = "\uf0eb";
    public static readonly string Moon = "\uf186";
    public static readonly string Seedling = "\uf4d8";
    public static readonly string Star = "\uf005";
    public static readonly string Sun = "\uf185";
    public static readonly string Users = "\uf0c0";
}
