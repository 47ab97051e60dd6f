// Stand-in for Sharpnado.Tabs' TabHostView: the tab bar. It lays its tab items out in a row (or a
// column), and a tap on an item selects it; SelectedIndex marks exactly that item IsSelected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Sharpnado.Tabs;

public enum TabType
{
    Fixed = 0,
    Scrollable
}

public enum OrientationType
{
    Horizontal = 0,
    Vertical
}

[ContentProperty(nameof(Tabs))]
public class TabHostView : Grid
{
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), -1, BindingMode.TwoWay,
            propertyChanged: (b, _, _) => ((TabHostView)b).UpdateSelection());

    public static readonly BindableProperty TabTypeProperty =
        BindableProperty.Create(nameof(TabType), typeof(TabType), typeof(TabHostView), TabType.Fixed);

    public static readonly BindableProperty OrientationProperty =
        BindableProperty.Create(nameof(Orientation), typeof(OrientationType), typeof(TabHostView), OrientationType.Horizontal,
            propertyChanged: (b, _, _) => ((TabHostView)b).LayoutTabs());

    public TabHostView()
    {
        ColumnSpacing = RowSpacing = 0;
        Tabs.CollectionChanged += OnTabsChanged;
    }

    public ObservableCollection<TabItem> Tabs { get; } = new();

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public TabType TabType
    {
        get => (TabType)GetValue(TabTypeProperty);
        set => SetValue(TabTypeProperty, value);
    }

    public OrientationType Orientation
    {
        get => (OrientationType)GetValue(OrientationProperty);
        set => SetValue(OrientationProperty, value);
    }

    private void OnTabsChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (TabItem item in e.OldItems ?? Array.Empty<TabItem>())
            item.GestureRecognizers.Remove(item.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => t.CommandParameter == item));
        foreach (TabItem item in e.NewItems ?? Array.Empty<TabItem>())
            item.GestureRecognizers.Add(new TapGestureRecognizer
            {
                CommandParameter = item,
                Command = new Command<TabItem>(tapped => SelectedIndex = Tabs.IndexOf(tapped))
            });
        LayoutTabs();
    }

    private void LayoutTabs()
    {
        Children.Clear();
        ColumnDefinitions.Clear();
        RowDefinitions.Clear();
        var horizontal = Orientation == OrientationType.Horizontal;
        for (var i = 0; i < Tabs.Count; i++)
        {
            // A Scrollable tab bar only gets Auto-width columns here and nothing scrolls, while
            // Sharpnado's Scrollable tab bar can be scrolled when its tabs don't fit.
            if (horizontal)
                ColumnDefinitions.Add(new ColumnDefinition(TabType == TabType.Fixed ? GridLength.Star : GridLength.Auto));
            else
                RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            SetColumn((IView)Tabs[i], horizontal ? i : 0);
            SetRow((IView)Tabs[i], horizontal ? 0 : i);
            Children.Add(Tabs[i]);
        }
        UpdateSelection();
    }

    private void UpdateSelection()
    {
        for (var i = 0; i < Tabs.Count; i++)
            Tabs[i].IsSelected = i == SelectedIndex;
    }
}
