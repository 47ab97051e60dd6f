// Stand-in for Acr.UserDialogs' UserDialogs.Instance / IUserDialogs (action sheet, confirm, alert).
// Each prompt is written to the console and answered by UserDialogs.Responder.
namespace Acr.UserDialogs;

public interface IUserDialogs
{
    Task<string> ActionSheetAsync(string title, string cancel, string? destructive, CancellationToken? cancelToken = null, params string[] buttons);
    Task<bool> ConfirmAsync(string message, string? title = null, string? okText = null, string? cancelText = null, CancellationToken? cancelToken = null);
    IDisposable Alert(string message, string? title = null, string? okText = null);
}

/// <summary>A prompt on screen: its kind ("ActionSheet", "Confirm", "Alert"), texts and buttons in display order.</summary>
public record DialogPrompt(string Kind, string? Title, string? Message, IReadOnlyList<string> Buttons);

public static class UserDialogs
{
    public static IUserDialogs Instance { get; set; } = new UserDialogsImplementation();

    /// <summary>
    /// Answers each prompt with the text of the button the user presses. By default the confirming
    /// choice: an action sheet's first option, a confirm's OK, an alert's OK.
    /// </summary>
    public static Func<DialogPrompt, string?> Responder { get; set; } = prompt => prompt.Buttons.FirstOrDefault();
}

internal class UserDialogsImplementation : IUserDialogs
{
    public Task<string> ActionSheetAsync(string title, string cancel, string? destructive, CancellationToken? cancelToken = null, params string[] buttons)
    {
        cancelToken?.ThrowIfCancellationRequested();
        var shown = buttons.Append(destructive).Append(cancel).OfType<string>().ToList();
        return Task.FromResult(Ask(new DialogPrompt("ActionSheet", title, null, shown)) ?? cancel);
    }

    public Task<bool> ConfirmAsync(string message, string? title = null, string? okText = null, string? cancelText = null, CancellationToken? cancelToken = null)
    {
        cancelToken?.ThrowIfCancellationRequested();
        okText ??= "Ok";
        return Task.FromResult(Ask(new DialogPrompt("Confirm", title, message, [okText, cancelText ?? "Cancel"])) == okText);
    }

    public IDisposable Alert(string message, string? title = null, string? okText = null)
    {
        Ask(new DialogPrompt("Alert", title, message, [okText ?? "Ok"]));
        return new Closed();
    }

    private static string? Ask(DialogPrompt prompt)
    {
        var answer = UserDialogs.Responder(prompt);
        Console.WriteLine($"[dialog] {prompt.Kind} '{prompt.Title}' {prompt.Message} [{string.Join(" | ", prompt.Buttons)}] -> {answer}");
        return answer;
    }

    private class Closed : IDisposable
    {
        public void Dispose() { }
    }
}
