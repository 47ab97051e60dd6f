/*
 * Backs a single-button message popup whose title, message, button text and completion command are
 * set by the caller. Closing pops the topmost popup and then runs the completion command, if there
 * is one, with a null parameter. A separate command opens a URL passed from the view through the
 * system launcher. CloseWhenBackgroundIsClicked is exposed for binding, and nothing in this class
 * reads it.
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
using Microsoft.Maui.ApplicationModel;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class EldetecPopupViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification)
    : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    string titleText;
    string message;
    /// <summary>
    /// Starts as true, so the bound value stays true unless a caller sets it to false.
    /// </summary>
    bool closeWhenBackgroundIsClicked = true;
    string buttonText;
    ICommand onCompleteAction;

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

    public string Message
    {
        get => message;
        set
        {
            if (string.Equals(message, value, System.StringComparison.Ordinal))
            {
                return;
            }

            message = value;
            OnPropertyChanged(nameof(Message));
        }
    }

    public string ButtonText
    {
        get => buttonText;
        set
        {
            if (string.Equals(buttonText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            buttonText = value;
            OnPropertyChanged(nameof(ButtonText));
        }
    }

    public ICommand OnCompleteAction
    {
        get => onCompleteAction;
        set
        {
            // Uses object equality, so assigning the same command instance again raises no
            // notification.
            if (Equals(onCompleteAction, value))
            {
                return;
            }

            onCompleteAction = value;
            OnPropertyChanged(nameof(OnCompleteAction));
        }
    }

    public bool CloseWhenBackgroundIsClicked
    {
        get => closeWhenBackgroundIsClicked;
        set
        {
            if (closeWhenBackgroundIsClicked == value)
            {
                return;
            }

            closeWhenBackgroundIsClicked = value;
            OnPropertyChanged(nameof(CloseWhenBackgroundIsClicked));
        }
    }

    [RelayCommand]
    private async Task CloseAsync()
    {
        await PopupNavigation.Instance.PopAsync();

        // Thanks to the null check, a popup shown without a completion command simply closes.
        if (OnCompleteAction is not null)
        {
            OnCompleteAction.Execute(null);
        }
    }

    [RelayCommand]
    private Task ClickAsync(string url)
    {
        // TryOpenAsync reports whether the launch succeeded, but this command discards that
        // result, and the popup stays open either way.
        return Launcher.TryOpenAsync(url);
    }
}
