/*
 * Backs a two-button popup whose title, message, button captions and two commands are all set by
 * the caller. The action button runs OnActionCommand through the generated TrigerAction command
 * and does not close the popup. Closing pops the topmost popup first and then runs
 * OnCompleteCommand, if one was given. Each property notifies the view only when its value
 * actually differs.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class EldetecMultiButtonPopupViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification)
    : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    string titleText;
    string messageText;
    string leftButtonText;
    string rightButtonText;
    /// <summary>
    /// Optional; it runs only after the popup has been popped.
    /// </summary>
    ICommand onCompleteCommand;
    /// <summary>
    /// Must be set before the action button is used, since TrigerAction executes it directly.
    /// </summary>
    ICommand onActionCommand;

    public string TitleText
    {
        get => titleText;
        set
        {
            if (string.Equals(titleText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            titleText = value;
            OnPropertyChanged(nameof(TitleText));
        }
    }

    public string MessageText
    {
        get => messageText;
        set
        {
            if (string.Equals(messageText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            messageText = value;
            OnPropertyChanged(nameof(MessageText));
        }
    }

    public string LeftButtonText
    {
        get => leftButtonText;
        set
        {
            if (string.Equals(leftButtonText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            leftButtonText = value;
            OnPropertyChanged(nameof(LeftButtonText));
        }
    }

    public string RightButtonText
    {
        get => rightButtonText;
        set
        {
            if (string.Equals(rightButtonText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            rightButtonText = value;
            OnPropertyChanged(nameof(RightButtonText));
        }
    }

    public ICommand OnCompleteCommand
    {
        get => onCompleteCommand;
        set
        {
            // Uses object equality, so assigning the same command instance again raises no
            // notification.
            if (Equals(onCompleteCommand, value))
            {
                return;
            }

            onCompleteCommand = value;
            OnPropertyChanged(nameof(OnCompleteCommand));
        }
    }

    public ICommand OnActionCommand
    {
        get => onActionCommand;
        set
        {
            if (Equals(onActionCommand, value))
            {
                return;
            }

            onActionCommand = value;
            // Also notifies under the generated TrigerActionCommand name, so bindings to that
            // command are read again when the action it wraps is replaced.
            OnPropertyChanged(nameof(TrigerActionCommand));
            OnPropertyChanged(nameof(OnActionCommand));
        }
    }

    [RelayCommand]
    private void TrigerAction()
    {
        // Passes null as the parameter, so the supplied command gets no argument from this popup.
        OnActionCommand.Execute(null);
    }

    [RelayCommand]
    private async Task CloseAsync()
    {
        // Popping comes first, so the complete command runs once this popup is no longer on the
        // popup stack.
        await PopupNavigation.Instance.PopAsync();

        if (OnCompleteCommand is not null)
        {
            OnCompleteCommand.Execute(null);
        }
    }
}
