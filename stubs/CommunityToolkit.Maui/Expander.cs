// Stand-in for CommunityToolkit.Maui.Views.Expander.
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Views;

/// <summary>
/// A header over a content that shows only while IsExpanded. A tap on the header toggles
/// IsExpanded; every change of IsExpanded runs Command(CommandParameter) and raises ExpandedChanged.
/// </summary>
[ContentProperty(nameof(Content))]
public class Expander : ContentView
{
    public static readonly BindableProperty HeaderProperty =
        BindableProperty.Create(nameof(Header), typeof(IView), typeof(Expander), propertyChanged: (b, _, n) => ((Expander)b).headerHost.Content = n as View);

    public static new readonly BindableProperty ContentProperty =
        BindableProperty.Create(nameof(Content), typeof(IView), typeof(Expander), propertyChanged: (b, _, n) => ((Expander)b).bodyHost.Content = n as View);

    public static readonly BindableProperty IsExpandedProperty =
        BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(Expander), false, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((Expander)b).OnIsExpandedChanged());

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Expander));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Expander));

    readonly ContentView headerHost = new();
    readonly ContentView bodyHost = new() { IsVisible = false };

    public Expander()
    {
        headerHost.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => IsExpanded = !IsExpanded) });
        // The header always sits above the body; the toolkit's Expander also has a Direction
        // property that can put the header below.
        base.Content = new VerticalStackLayout { Spacing = 0, Children = { headerHost, bodyHost } };
    }

    public event EventHandler<ExpandedChangedEventArgs>? ExpandedChanged;

    public IView? Header
    {
        get => (IView?)GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public new IView? Content
    {
        get => (IView?)GetValue(ContentProperty);
        set => SetValue(ContentProperty, value);
    }

    public bool IsExpanded
    {
        get => (bool)GetValue(IsExpandedProperty);
        set => SetValue(IsExpandedProperty, value);
    }

    public ICommand? Command
    {
        get => (ICommand?)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public object? CommandParameter
    {
        get => GetValue(CommandParameterProperty);
        set => SetValue(CommandParameterProperty, value);
    }

    void OnIsExpandedChanged()
    {
        bodyHost.IsVisible = IsExpanded;
        if (Command?.CanExecute(CommandParameter) == true)
        {
            Command.Execute(CommandParameter);
        }
        ExpandedChanged?.Invoke(this, new ExpandedChangedEventArgs(IsExpanded));
    }
}
