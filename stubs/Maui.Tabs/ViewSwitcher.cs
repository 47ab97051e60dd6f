// Stand-in for Sharpnado.Tabs' ViewSwitcher: shows only the child at SelectedIndex, loads a lazy
// child the first time it is shown, and runs OnHideCommand/OnShowCommand with the child's index
// when the selection moves from one child to another (the first selection only shows its child).
using System.Windows.Input;

namespace Sharpnado.Tabs;

public class ViewSwitcher : Grid
{
    public static readonly BindableProperty SelectedIndexProperty =
        BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((ViewSwitcher)b).OnSelectedIndexChanged((int)o, (int)n));

    public static readonly BindableProperty OnShowCommandProperty =
        BindableProperty.Create(nameof(OnShowCommand), typeof(ICommand), typeof(ViewSwitcher));

    public static readonly BindableProperty OnHideCommandProperty =
        BindableProperty.Create(nameof(OnHideCommand), typeof(ICommand), typeof(ViewSwitcher));

    public int SelectedIndex
    {
        get => (int)GetValue(SelectedIndexProperty);
        set => SetValue(SelectedIndexProperty, value);
    }

    public ICommand? OnShowCommand
    {
        get => (ICommand?)GetValue(OnShowCommandProperty);
        set => SetValue(OnShowCommandProperty, value);
    }

    public ICommand? OnHideCommand
    {
        get => (ICommand?)GetValue(OnHideCommandProperty);
        set => SetValue(OnHideCommandProperty, value);
    }

    /// <summary>
    /// This flag is stored but never read, so switching here is instant, while Sharpnado's
    /// ViewSwitcher can animate the change.
    /// </summary>
    public bool Animate { get; set; }

    protected override void OnChildAdded(Element child)
    {
        base.OnChildAdded(child);
        if (child is View view)
            Show(view, Children.IndexOf(view) == SelectedIndex);
    }

    private void OnSelectedIndexChanged(int oldIndex, int newIndex)
    {
        if (oldIndex >= 0 && oldIndex < Children.Count)
        {
            Show((View)Children[oldIndex], false);
            Execute(OnHideCommand, oldIndex);
        }
        if (newIndex >= 0 && newIndex < Children.Count)
            Show((View)Children[newIndex], true);
        if (oldIndex >= 0)
            Execute(OnShowCommand, newIndex);
    }

    private static void Show(View view, bool shown)
    {
        view.IsVisible = shown;
        if (shown && view is ALazyView lazy)
            lazy.LoadView();
    }

    private static void Execute(ICommand? command, int index)
    {
        if (command?.CanExecute(index) == true)
            command.Execute(index);
    }
}
