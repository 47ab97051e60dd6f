// Stand-in for Sharpnado.Tabs' tab items: TabItem, TabTextItem, BottomTabItem, SegmentedTabItem and
// BadgeView. They keep their settings and selection; nothing is drawn here.
namespace Sharpnado.Tabs;

/// <summary>
/// This stub's badge is an empty ContentView, while Sharpnado's BadgeView has its own properties,
/// such as its Text.
/// </summary>
public class BadgeView : ContentView
{
}

public abstract class TabItem : ContentView
{
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabItem), false);

    public static readonly BindableProperty SelectedTabColorProperty =
        BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(TabItem), Colors.Transparent);

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public Color SelectedTabColor
    {
        get => (Color)GetValue(SelectedTabColorProperty);
        set => SetValue(SelectedTabColorProperty, value);
    }

    /// <summary>
    /// Nothing in this stub calls this, since its items have no Badge property; Sharpnado's TabItem
    /// calls it when its badge changes.
    /// </summary>
    protected virtual void OnBadgeChanged(BadgeView oldBadge)
    {
    }
}

/// <summary>
/// The label settings are only stored and no label view is built from them, while Sharpnado's text
/// items draw their Label.
/// </summary>
public abstract class TabTextItem : TabItem
{
    public static readonly BindableProperty LabelProperty =
        BindableProperty.Create(nameof(Label), typeof(string), typeof(TabTextItem), string.Empty);

    public static readonly BindableProperty LabelSizeProperty =
        BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(TabTextItem), 14d);

    public static readonly BindableProperty FontFamilyProperty =
        BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(TabTextItem));

    public static readonly BindableProperty UnselectedLabelColorProperty =
        BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(TabTextItem), Colors.Gray);

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }

    public double LabelSize
    {
        get => (double)GetValue(LabelSizeProperty);
        set => SetValue(LabelSizeProperty, value);
    }

    public string? FontFamily
    {
        get => (string?)GetValue(FontFamilyProperty);
        set => SetValue(FontFamilyProperty, value);
    }

    public Color UnselectedLabelColor
    {
        get => (Color)GetValue(UnselectedLabelColorProperty);
        set => SetValue(UnselectedLabelColorProperty, value);
    }
}

public class BottomTabItem : TabTextItem
{
    public static readonly BindableProperty IconImageSourceProperty =
        BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(BottomTabItem));

    public static readonly BindableProperty UnselectedIconColorProperty =
        BindableProperty.Create(nameof(UnselectedIconColor), typeof(Color), typeof(BottomTabItem), Colors.Gray);

    public static readonly BindableProperty IconSizeProperty =
        BindableProperty.Create(nameof(IconSize), typeof(double), typeof(BottomTabItem), 30d);

    public ImageSource? IconImageSource
    {
        get => (ImageSource?)GetValue(IconImageSourceProperty);
        set => SetValue(IconImageSourceProperty, value);
    }

    public Color UnselectedIconColor
    {
        get => (Color)GetValue(UnselectedIconColorProperty);
        set => SetValue(UnselectedIconColorProperty, value);
    }

    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set => SetValue(IconSizeProperty, value);
    }
}

public class SegmentedTabItem : TabTextItem
{
    public static readonly BindableProperty SelectedLabelColorProperty =
        BindableProperty.Create(nameof(SelectedLabelColor), typeof(Color), typeof(SegmentedTabItem), Colors.White);

    public Color SelectedLabelColor
    {
        get => (Color)GetValue(SelectedLabelColorProperty);
        set => SetValue(SelectedLabelColorProperty, value);
    }
}
