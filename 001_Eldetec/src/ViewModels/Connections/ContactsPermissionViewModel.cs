/*
 * Backs a popup about contacts permission. Back only dismisses the popup, with no page navigation,
 * and the ShowSettings command opens this app's page in the system settings through IAppInfo,
 * where the user can change the permission.
 */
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

namespace Eldetec.ViewModels.Connections;

public partial class ContactsPermissionViewModel : BaseViewModel
{
    #region Variables
    private readonly IAppInfo _appInfo;
    #endregion

    #region Constructors
    public ContactsPermissionViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAppInfo appInfo) : base(
        cache,
        dialog,
        loading,
        logging,
        platform,
        navigation,
        localNotification)
    {
        _appInfo = appInfo;
    }
    #endregion

    #region Async functions
    public override Task BackAsync()
    {
        // Only the topmost popup is removed; the pages beneath stay where they were.
        return PopupNavigation.Instance.PopAsync(true);
    }
    #endregion

    #region Commands
    [RelayCommand]
    private void ShowSettings()
    {
        // Hands the user over to the system settings; nothing here checks the permission again
        // when the user comes back.
        _appInfo.ShowSettingsUI();
    }
    #endregion
}
