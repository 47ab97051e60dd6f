/*
 * Declares awaitable modal dialogs: a confirmation, a plain alert, a text prompt and an action
 * sheet. Each takes display strings and has default button labels.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System.Threading.Tasks;


namespace Eldetec.Services.Alert
{
    public interface IAlertService
    {
        /// <summary>
        /// Resolves to a bool, so callers can branch on the user's choice. The title defaults to an
        /// empty string.
        /// </summary>
        Task<bool> ShowConfirmationAsync(string message, string title = "", string okText = "OK", string cancel = "Cancel");

        Task ShowAlertAsync(string title, string message, string okText = "OK");

        /// <summary>
        /// maxLegnth defaults to -1. Placeholder, keyboard and initialValue default to null when
        /// not given.
        /// </summary>
        Task<string> ShowPromptAsync(string title, string message, string okText = "OK", string cancel = "Cancel", string placeholder = null, int maxLegnth = -1, Keyboard keyboard = null, string initialValue = null);

        Task<string> ShowActionSheetAsync(string title, string cancel, string desctruction, params string[] buttons);
    }
}
