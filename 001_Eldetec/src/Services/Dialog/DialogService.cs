/*
 * Shows toast messages as snackbars, and action sheets, for the app. Each ShowToast overload
 * queues its work on the main thread and shows a snackbar on the current main page. One overload
 * takes explicit colors and action text. The other picks a background color from a toast type and
 * labels the button with the localized OK string. Action sheets are handed to Acr.UserDialogs, and
 * the only shared state is the two duration constants.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Alerts;
using SnackbarOptions = CommunityToolkit.Maui.Core.SnackbarOptions;

using Acr.UserDialogs;
using static Eldetec.Utilities.Constants.AppConstants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Strings = Eldetec.Resources.Strings;

namespace Eldetec.Services.Dialog;

public class DialogService : IDialogService
{
    /// <summary>
    /// Only ToastLength.Short maps to this duration; any other value, including the default Long,
    /// gets LongTimeSpan.
    /// </summary>
    private static readonly TimeSpan ShortTimeSpan = TimeSpan.FromSeconds(2);
    private static readonly TimeSpan LongTimeSpan = TimeSpan.FromSeconds(3.5);

    public void ShowToast(string message, string action, System.Drawing.Color? backgroundColor = null, System.Drawing.Color? messageColor = null, System.Drawing.Color? actionColor = null, ToastLength toastLength = ToastLength.Long)
    {
        // The work is posted to the main thread and not awaited, so ShowToast returns at once and
        // the caller cannot tell when or whether the snackbar appears.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var shell = Application.Current?.MainPage;
            // When no main page exists yet, the toast is dropped without any error.
            if (shell == null)
            {
                return;
            }

            var durationTimeSpan = toastLength == ToastLength.Short ? ShortTimeSpan : LongTimeSpan;

            // A null color falls back to a black background with white text and button. Supplied
            // System.Drawing colors are converted with ToColor, and no callback is attached to the
            // action button.
            await shell.DisplaySnackbar(message, null, action, durationTimeSpan, new SnackbarOptions
            {
                BackgroundColor = backgroundColor.HasValue ? backgroundColor.Value.ToColor() : Black,
                ActionButtonTextColor = actionColor.HasValue ? actionColor.Value.ToColor() : White,
                TextColor = messageColor.HasValue ? messageColor.Value.ToColor() : White
            });
        });
    }

    public void ShowToast(string message, ToastType toastType = ToastType.Error, ToastLength toastLength = ToastLength.Long)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var shell = Application.Current?.MainPage;
            if (shell == null)
            {
                return;
            }

            var durationTimeSpan = toastLength == ToastLength.Short ? ShortTimeSpan : LongTimeSpan;

            await shell.DisplaySnackbar(message, null, Strings.Strings.Ok, durationTimeSpan, new SnackbarOptions
            {
                BackgroundColor = GetToastBackgroundColor(toastType),
                ActionButtonTextColor = White,
                TextColor = White
            });
        });
    }

    public Task<string> ShowActionSheetAsync(string title, string cancelText, string? destructiveText = null, params string[] options)
    {
        // Acr.UserDialogs returns the text of the button the user chose.
        return UserDialogs.Instance.ActionSheetAsync(title, cancelText, destructiveText, null, options);
    }

    private static Color GetToastBackgroundColor(ToastType toastType)
    {
        // Each known toast type maps to a fixed color; any other value gets black, which matches
        // the default of the explicit-color overload.
        return toastType switch
        {
            ToastType.Error => VenetianRed,
            ToastType.Success => ChateauGreen,
            ToastType.Warning => ChetwodeBlue,
            _ => Black
        };
    }
}
