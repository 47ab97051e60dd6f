// Stand-in for CommunityToolkit.Maui.Alerts' Snackbar and DisplaySnackbar. Nothing renders here:
// showing a snackbar keeps it as Snackbar.LastShown and writes it to the console.
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Alerts;

public class Snackbar
{
    /// <summary>The snackbar shown last (null before any); tests may read or reset it.</summary>
    public static Snackbar? LastShown { get; set; }

    public string Text { get; init; } = string.Empty;
    public Action? Action { get; init; }
    public string ActionButtonText { get; init; } = "OK";
    public TimeSpan Duration { get; init; } = TimeSpan.FromSeconds(3);
    public SnackbarOptions VisualOptions { get; init; } = new();
    public VisualElement? Anchor { get; init; }

    public Task Show(CancellationToken token = default)
    {
        token.ThrowIfCancellationRequested();
        LastShown = this;
        Console.WriteLine($"[snackbar] {Text} [{ActionButtonText}]");
        return Task.CompletedTask;
    }
}

public static class SnackbarVisualElementExtension
{
    public static Task DisplaySnackbar(this VisualElement? visualElement, string message, Action? action = null,
        string actionButtonText = "OK", TimeSpan? duration = null, SnackbarOptions? visualOptions = null, CancellationToken token = default) =>
        new Snackbar
        {
            Text = message,
            Action = action,
            ActionButtonText = actionButtonText,
            Duration = duration ?? TimeSpan.FromSeconds(3),
            VisualOptions = visualOptions ?? new SnackbarOptions(),
            Anchor = visualElement
        }.Show(token);
}
