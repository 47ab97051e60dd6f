// Stand-in for CommunityToolkit.Maui.Behaviors.UserStoppedTypingBehavior.
using System.ComponentModel;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

/// <summary>
/// Runs Command (with CommandParameter, else the text) once the text has not changed for
/// StoppedTypingTimeThreshold ms and is at least MinimumLengthThreshold long.
/// </summary>
public class UserStoppedTypingBehavior : BaseBehavior<InputView>
{
    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(UserStoppedTypingBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(UserStoppedTypingBehavior));

    public static readonly BindableProperty StoppedTypingTimeThresholdProperty =
        BindableProperty.Create(nameof(StoppedTypingTimeThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 1000);

    public static readonly BindableProperty MinimumLengthThresholdProperty =
        BindableProperty.Create(nameof(MinimumLengthThreshold), typeof(int), typeof(UserStoppedTypingBehavior), 0);

    public static readonly BindableProperty ShouldDismissKeyboardAutomaticallyProperty =
        BindableProperty.Create(nameof(ShouldDismissKeyboardAutomatically), typeof(bool), typeof(UserStoppedTypingBehavior), false);

    CancellationTokenSource? typingCts;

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

    public int StoppedTypingTimeThreshold
    {
        get => (int)GetValue(StoppedTypingTimeThresholdProperty);
        set => SetValue(StoppedTypingTimeThresholdProperty, value);
    }

    public int MinimumLengthThreshold
    {
        get => (int)GetValue(MinimumLengthThresholdProperty);
        set => SetValue(MinimumLengthThresholdProperty, value);
    }

    public bool ShouldDismissKeyboardAutomatically
    {
        get => (bool)GetValue(ShouldDismissKeyboardAutomaticallyProperty);
        set => SetValue(ShouldDismissKeyboardAutomaticallyProperty, value);
    }

    protected override void OnAttachedTo(InputView bindable)
    {
        base.OnAttachedTo(bindable);
        bindable.PropertyChanged += OnViewPropertyChanged;
    }

    protected override void OnDetachingFrom(InputView bindable)
    {
        bindable.PropertyChanged -= OnViewPropertyChanged;
        typingCts?.Cancel();
        base.OnDetachingFrom(bindable);
    }

    void OnViewPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == InputView.TextProperty.PropertyName && sender is InputView view)
        {
            _ = WaitForStopAsync(view);
        }
    }

    async Task WaitForStopAsync(InputView view)
    {
        typingCts?.Cancel();
        var cts = typingCts = new CancellationTokenSource();
        try
        {
            await Task.Delay(StoppedTypingTimeThreshold, cts.Token);
        }
        catch (OperationCanceledException)
        {
            return;
        }

        if ((view.Text?.Length ?? 0) < MinimumLengthThreshold)
        {
            return;
        }

        view.Dispatcher.Dispatch(() =>
        {
            if (cts.IsCancellationRequested)
            {
                return;
            }
            if (ShouldDismissKeyboardAutomatically)
            {
                view.Unfocus();
            }
            var parameter = CommandParameter ?? view.Text;
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        });
    }
}
