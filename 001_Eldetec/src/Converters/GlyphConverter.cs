/*
 * Turns a font icon model into an image source. A custom icon is loaded as a file by its name, and
 * any other icon becomes a 24-unit font glyph in the icon's color. The glyph text comes from
 * reshaping the icon name into a field name and reading that constant from FAGlyphs by reflection.
 * The font string picks a font family alias.
 */
using CommunityToolkit.Maui.Converters;

using Eldetec.Models.Data;
using Eldetec.Utilities.Constants;

using System.Globalization;
using System.Text.RegularExpressions;

namespace Eldetec.Converters;

public class GlyphConverter : BaseConverterOneWay<FontIcon, ImageSource>
{
    private ImageSource _defaultConvertReturnValue;
    public override ImageSource DefaultConvertReturnValue
    {
        get => _defaultConvertReturnValue;
        set
        {
            if (Equals(_defaultConvertReturnValue, value))
            {
                return;
            }
            _defaultConvertReturnValue = value;
            OnPropertyChanged();
        }
    }

    public override ImageSource ConvertFrom(FontIcon value, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        // This runs before the empty-icon check, so a custom font with an empty icon still reaches
        // ImageSource.FromFile.
        if (value.Font is "custom")
        {
            return ImageSource.FromFile(value.Icon);
        }

        if (string.IsNullOrEmpty(value.Icon))
        {
            return null;
        }

        return new FontImageSource
        {
            Size = 24.0,
            Color = value.Color,
            Glyph = GetGlyph(value.Icon),
            FontAutoScalingEnabled = false,
            FontFamily = GetFontFromResource(value.Font)
        };
    }

    /// <summary>
    /// Converts a icon to a string.
    /// </summary>
    /// <param name="icon">The icon.</param>
    private string GetGlyph(string icon)
    {
        var formattedIcon = string.Empty;

        // Drops the first three characters, turns hyphens into word breaks and title-cases each
        // word, so "fa-arrow-up" becomes "ArrowUp". An icon shorter than three characters makes
        // Remove throw.
        foreach (var word in icon.Remove(0, 3).Replace("-", " ").Trim().ToLower().Split(" "))
        {
            if (Regex.IsMatch(word, @"^[0-9].*$"))
            {
                formattedIcon += word;
            }
            else
            {
                formattedIcon += CultureInfo.CurrentCulture.TextInfo.ToTitleCase(word);
            }
        }

        // A field name can't start with a digit, so such names are looked up with a leading
        // underscore.
        var stringWithNumber = Regex.IsMatch(formattedIcon, @"^[0-9].*$");

        // An unknown name gives an empty glyph rather than an error.
        return typeof(FAGlyphs)
            ?.GetField(stringWithNumber ? $"_{formattedIcon}" : formattedIcon)
            ?.GetValue(null)
            ?.ToString() ?? string.Empty;
    }

    private string GetFontFromResource(string font)
    {     
        // Any font string not listed falls back to the regular family.
        return font switch
        {
            "fa-brands" => "FontAwesomeBrands",
            "fa-duotone" => "FontAwesomeDuotone",
            "fa-light" => "FontAwesomeLight",
            "fa-regular" => "FontAwesomeRegular",
            "fa-solid" => "FontAwesomeSolid",
            "fa-thin" => "FontAwesomeThin",
            "fa-sharp fa-light" => "FontAwesomeSharpLight",
            "fa-sharp fa-regular" => "FontAwesomeSharpRegular",
            "fa-sharp fa-solid" => "FontAwesomeSharpSolid",
            _ => "FontAwesomeRegular",
        };
    }
}
