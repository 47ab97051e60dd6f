/*
 * Maps a bound boolean to a one-item list of solid tint transformations, so an image switches
 * between two colors by state. True uses TintColor and false uses Color. Each color is a plain
 * property on the converter that raises a notification only when its value changes.
 */
using CommunityToolkit.Maui.Converters;

using FFImageLoading.Maui;
using FFImageLoading.Transformations;

using System.Globalization;

namespace Eldetec.Converters;

public class TintSvgImageConverter : BaseConverterOneWay<bool, List<FFImageLoading.Work.ITransformation>>
{
    private Color _color;
    public Color Color
    {
        get => _color;
        set
        {
            if (Equals(_color, value))
            {
                return;
            }
            _color = value;
            OnPropertyChanged();
        }
    }

    private Color _tintColor;
    public Color TintColor
    {
        get => _tintColor;
        set
        {
            if (Equals(_tintColor, value))
            {
                return;
            }
            _tintColor = value;
            OnPropertyChanged();
        }
    }

    private List<FFImageLoading.Work.ITransformation> _defaultConvertReturnValue;
    public override List<FFImageLoading.Work.ITransformation> DefaultConvertReturnValue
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

    public override List<FFImageLoading.Work.ITransformation> ConvertFrom(bool value, CultureInfo culture)
    {
        // A new list is built on every call, and the selected color is read with ToHex here
        // without a null check.
        return new()
        {
            new TintTransformation
            {
                EnableSolidColor = true,
                HexColor = value ? TintColor.ToHex() : Color.ToHex()
            }
        };
    }
}
