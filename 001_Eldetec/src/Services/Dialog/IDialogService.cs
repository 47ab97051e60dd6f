/*
 * Declares toasts and an action sheet. Color is aliased to System.Drawing.Color, so color
 * arguments use that type and not a MAUI color.
 */
using Eldetec.Utilities.Enums;
using Color = System.Drawing.Color;
using System.Threading.Tasks;

namespace Eldetec.Services.Dialog
{
    public interface IDialogService
    {
        /// <summary>
        /// By default this shows an error toast of long duration.
        /// </summary>
        void ShowToast(string message, ToastType toastType = ToastType.Error, ToastLength toastLength = ToastLength.Long);

        /// <summary>
        /// The color arguments are nullable, and null means the argument was not given.
        /// </summary>
        void ShowToast(string message, string action, Color? backgroundColor = null, Color? messageColor = null, Color? actionColor = null, ToastLength toastLength = ToastLength.Long);

        Task<string> ShowActionSheetAsync(string title, string cancelText, string destructiveText = null, params string[] options);
    }
}
