/*
 * Holds no data of its own: it sets the cream status bar on init and restores the black style
 * before the base back navigation.
 */
using System.Threading.Tasks;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;

namespace Eldetec.ViewModels.Transits;

public class TransitQualityViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    public override Task InitAsync()
    {
        this._platform.SetStatusBarStyle(AppConstants.Cream200, true);

        return base.InitAsync();
    }

    public override Task BackAsync()
    {
        this._platform.SetStatusBarStyle(AppConstants.Black, false);

        return base.BackAsync();
    }
}
