/*
 * Turns a bound color into a one-item list of image transformations that tints the image with that
 * color as a solid fill. The conversion runs one way only, and a null color gives null rather than
 * an empty list.
 */
using CommunityToolkit.Maui.Converters;

using FFImageLoading.Maui;
using FFImageLoading.Transformations;

using System.Globalization;

namespace Eldetec.Converters;

public class ColorSvgConverter : BaseConverterOneWay<Color, List<FFImageLoading.Work.ITransformation>>
{
    private List<FFImageLoading.Work.ITransformation> _defaultConvertReturnValue;
    public override List<FFImageLoading.Work.ITransformation> DefaultConvertReturnValue
    {
        get => _defaultConvertReturnValue;
        set
        {
            // Assigning the same list again returns early, so no change notification is raised.
            if (Equals(_defaultConvertReturnValue, value))
            {
                return;
            }
            _defaultConvertReturnValue = value;
            OnPropertyChanged();
        }
    }

    public override List<FFImageLoading.Work.ITransformation> ConvertFrom(Color value, CultureInfo culture)
    {
        if (value == null)
        {
            return null;
        }

        return new()
        {
            new TintTransformation
            {
                EnableSolidColor = true,
                HexColor = value.ToHex()
            }
        };
    }
}
