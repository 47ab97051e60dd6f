/*
 * Backs the birth-time tips popup, with one command that closes it and one that opens an external
 * web page in the system handler.
 */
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

public partial class BirthTimeTipsViewModel : BaseViewModel
{
    #region Constructor

    public BirthTimeTipsViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
    }

    #endregion

    #region Commands

    /// <summary>
    /// Pops the topmost popup, which is this tips popup pushed by BirthTimePopupViewModel.
    /// </summary>
    [RelayCommand]
    private Task CloseAsync() => PopupNavigation.Instance.PopAsync(true);


    /// <summary>
    /// TryOpenAsync returns false rather than throwing when no handler can open the link.
    /// </summary>
    [RelayCommand]
    private Task ClickAsync() => Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync("https://www.vitalchek.com/order_main.aspx?eventtype=BIRTH");
    #endregion
}
