// Stand-in for Sharpnado.Tabs.Maui's XAML namespace mapping (http://sharpnado.com) and its
// UseSharpnadoTabs builder extension.
[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs")]
[assembly: XmlnsDefinition("http://sharpnado.com", "Sharpnado.Tabs.Effects")]

namespace Sharpnado.Tabs
{
    public static class MauiAppBuilderExtensions
    {
        public static MauiAppBuilder UseSharpnadoTabs(this MauiAppBuilder builder, bool loggerEnable, bool debugLogEnable = false) => builder;
    }
}
