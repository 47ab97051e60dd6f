// Stand-in for CommunityToolkit.Maui.Behaviors: the behavior base, EventToCommandBehavior,
// IconTintColorBehavior and MaskedBehavior.
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>Takes the attached view's BindingContext so bindings on the behavior resolve.</summary>
public abstract class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView? View { get; private set; }

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        BindingContext = bindable.BindingContext;
        bindable.BindingContextChanged += OnViewBindingContextChanged;
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        bindable.BindingContextChanged -= OnViewBindingContextChanged;
        View = null;
        base.OnDetachingFrom(bindable);
    }

    void OnViewBindingContextChanged(object? sender, EventArgs e) => BindingContext = View?.BindingContext;
}

/// <summary>Runs Command when the view raises the event named EventName.</summary>
public class EventToCommandBehavior : BaseBehavior<VisualElement>
{
    /// <summary>
    /// No property-changed callback is set here, so a change to EventName after the behavior is
    /// attached leaves the first event hooked; the toolkit's EventToCommandBehavior unhooks the old
    /// event and hooks the new one.
    /// </summary>
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    static readonly MethodInfo handlerMethod =
        typeof(EventToCommandBehavior).GetMethod(nameof(OnEventRaised), BindingFlags.Instance | BindingFlags.NonPublic)!;

    EventInfo? eventInfo;
    Delegate? handler;

    public string? EventName
    {
        get => (string?)GetValue(EventNameProperty);
        set => SetValue(EventNameProperty, value);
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

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        eventInfo = bindable.GetType().GetRuntimeEvent(EventName ?? string.Empty)
            ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {bindable.GetType().Name}.");
        handler = handlerMethod.CreateDelegate(eventInfo.EventHandlerType!, this);
        eventInfo.AddEventHandler(bindable, handler);
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        eventInfo?.RemoveEventHandler(bindable, handler);
        eventInfo = null;
        handler = null;
        base.OnDetachingFrom(bindable);
    }

    protected virtual object? ResolveParameter(object? eventArgs) => CommandParameter ?? eventArgs;

    void OnEventRaised(object? sender, object? eventArgs)
    {
        var parameter = ResolveParameter(eventArgs);
        if (Command?.CanExecute(parameter) == true)
        {
            Command.Execute(parameter);
        }
    }
}

/// <summary>Passes the event args to the command as a TType (default when they are another type).</summary>
public class EventToCommandBehavior<TType> : EventToCommandBehavior
{
    protected override object? ResolveParameter(object? eventArgs) =>
        CommandParameter ?? (eventArgs is TType args ? args : default);
}

/// <summary>Keeps the tint colour of an image (nothing renders here).</summary>
public class IconTintColorBehavior : BaseBehavior<View>
{
    public static readonly BindableProperty TintColorProperty =
        BindableProperty.Create(nameof(TintColor), typeof(Color), typeof(IconTintColorBehavior));

    public Color? TintColor
    {
        get => (Color?)GetValue(TintColorProperty);
        set => SetValue(TintColorProperty, value);
    }
}

/// <summary>
/// Formats the text as typed to Mask: each UnmaskedCharacter takes one typed character, any other
/// mask character is put in as a literal before the next typed character.
/// </summary>
public class MaskedBehavior : BaseBehavior<InputView>
{
    public static readonly BindableProperty MaskProperty =
        BindableProperty.Create(nameof(Mask), typeof(string), typeof(MaskedBehavior), propertyChanged: (b, _, _) => ((MaskedBehavior)b).ApplyMask());

    public static readonly BindableProperty UnmaskedCharacterProperty =
        BindableProperty.Create(nameof(UnmaskedCharacter), typeof(char), typeof(MaskedBehavior), 'X');

    public string? Mask
    {
        get => (string?)GetValue(MaskProperty);
        set => SetValue(MaskProperty, value);
    }

    public char UnmaskedCharacter
    {
        get => (char)GetValue(UnmaskedCharacterProperty);
        set => SetValue(UnmaskedCharacterProperty, value);
    }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.TextChanged += OnTextChanged;
        ApplyMask();
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.TextChanged -= OnTextChanged;
        base.OnDetachingFrom(bindable);
    }

    void OnTextChanged(object? sender, TextChangedEventArgs e) => ApplyMask();

    void ApplyMask()
    {
        var text = View?.Text;
        if (View is null || string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(text))
        {
            return;
        }

        var result = new StringBuilder();
        var m = 0;
        foreach (var c in text)
        {
            while (m < Mask.Length && Mask[m] != UnmaskedCharacter && Mask[m] != c)
            {
                result.Append(Mask[m++]);
            }
            if (m >= Mask.Length)
            {
                break;
            }
            result.Append(c);
            m++;
        }

        var masked = result.ToString();
        if (masked != text)
        {
            View.Text = masked;
        }
    }
}
