// Stand-in for Sharpnado.Tabs.Effects.ImageEffect: the attached TintColor of an image (kept on the
// element; nothing is drawn here).
namespace Sharpnado.Tabs.Effects;

public static class ImageEffect
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(ImageEffect), null);

    public static Color? GetTintColor(BindableObject element) => (Color?)element.GetValue(TintColorProperty);

    public static void SetTintColor(BindableObject element, Color value) => element.SetValue(TintColorProperty, value);
}
