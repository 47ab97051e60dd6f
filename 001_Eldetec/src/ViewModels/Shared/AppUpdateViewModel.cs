/*
 * Exposes one generated command, UpdateAppCommand, that opens the app's store listing in the
 * external browser. The constructor only forwards the shared services to BaseViewModel.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;

namespace Eldetec.ViewModels.Shared;

public partial class AppUpdateViewModel : BaseViewModel
{
    public AppUpdateViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification)
        : base(cache, dialog, loading, logging, platform, navigation, localNotification) { }

    /// <summary>
    /// [RelayCommand] generates an UpdateAppCommand property that wraps this method, so views bind
    /// to the command rather than calling the method.
    /// </summary>
    [RelayCommand]
    private async Task UpdateAppAsync()
    {
        await Browser.OpenAsync("https://play.google.com/store/apps/details?id=com.example.app.android", BrowserLaunchMode.External);
    }
}
