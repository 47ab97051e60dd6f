/*
 * Shows the main page's built-in dialogs on behalf of callers, so they can show confirmations,
 * alerts, text prompts and action sheets without holding a page reference. Each method passes its
 * arguments to the matching DisplayAlert, DisplayPromptAsync or DisplayActionSheet call on
 * Application.Current.MainPage.
 */
using System.Threading.Tasks;
using ApplicationPage = Microsoft.Maui.Controls.Application;

namespace Eldetec.Services.Alert;

public class AlertService : IAlertService
{
	public Task<bool> ShowConfirmationAsync(string message, string title = "", string okText = "OK", string cancel = "Cancel")
	{
		return ApplicationPage.Current?.MainPage?.DisplayAlert(title, message, okText, cancel);
	}

	public Task ShowAlertAsync(string title, string message, string okText = "OK")
	{
		return ApplicationPage.Current?.MainPage?.DisplayAlert(title, message, okText);
	}

	/// <summary>
	/// A maxLegnth of -1 leaves the prompt's input length unlimited, and a null keyboard lets MAUI
	/// use its default keyboard.
	/// </summary>
	public Task<string> ShowPromptAsync(string title, string message, string okText = "OK", string cancel = "Cancel", string placeholder = null, int maxLegnth = -1, Microsoft.Maui.Keyboard keyboard = null, string initialValue = null)
	{
		return ApplicationPage.Current?.MainPage?.DisplayPromptAsync(title, message, okText, cancel, placeholder, maxLegnth, keyboard, initialValue);
	}

	/// <summary>
	/// The task completes with the text of the button the user tapped, including the cancel or
	/// destruction button.
	/// </summary>
	public Task<string> ShowActionSheetAsync(string title, string cancel, string desctruction, params string[] buttons)
	{
		return ApplicationPage.Current?.MainPage?.DisplayActionSheet(title, cancel, desctruction, buttons);
	}
}
