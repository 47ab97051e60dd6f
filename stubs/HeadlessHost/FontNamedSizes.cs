// Stands in for the Android platform's named font sizes (MAUI's IFontNamedSizeService, which only
// the platform builds register): XAML such as FontSize="Small" asks it for the size in points.
using Microsoft.Maui.Controls.Internals;

namespace HeadlessHost;

sealed class FontNamedSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => useOldSizes ? 9 : 10,
        NamedSize.Small => useOldSizes ? 11 : 14,
        NamedSize.Medium => useOldSizes ? 14 : 17,
        NamedSize.Large => useOldSizes ? 18 : 22,
        NamedSize.Body => 16,
        NamedSize.Caption => 12,
        NamedSize.Header => 96,
        NamedSize.Subtitle => 16,
        NamedSize.Title => 24,
        _ => 14,
    };
}
