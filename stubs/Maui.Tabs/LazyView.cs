// Stand-in for Sharpnado.Tabs' lazy views (ALazyView and LazyView<TView>): the view of type TView is
// created the first time it is shown (ViewSwitcher calls LoadView) and inherits the binding context.
namespace Sharpnado.Tabs;

public abstract class ALazyView : ContentView
{
    public static readonly BindableProperty AccentColorProperty =
        BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(ALazyView), Colors.Gray);

    public static readonly BindableProperty UseActivityIndicatorProperty =
        BindableProperty.Create(nameof(UseActivityIndicator), typeof(bool), typeof(ALazyView), false);

    public static readonly BindableProperty AnimateProperty =
        BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ALazyView), false);

    public Color AccentColor
    {
        get => (Color)GetValue(AccentColorProperty);
        set => SetValue(AccentColorProperty, value);
    }

    public bool UseActivityIndicator
    {
        get => (bool)GetValue(UseActivityIndicatorProperty);
        set => SetValue(UseActivityIndicatorProperty, value);
    }

    public bool Animate
    {
        get => (bool)GetValue(AnimateProperty);
        set => SetValue(AnimateProperty, value);
    }

    public abstract void LoadView();
}

public class LazyView<TView> : ALazyView where TView : View, new()
{
    public override void LoadView()
    {
        if (Content is not TView)
            Content = new TView();
    }
}
