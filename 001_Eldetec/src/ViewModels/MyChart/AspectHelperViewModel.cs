/*
 * Marks in the cache that the aspect helper has been seen; initializing this view model is the
 * only step that writes the flag.
 */
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;

namespace Eldetec.ViewModels.MyChart;

public class AspectHelperViewModel : BaseViewModel
{
    public AspectHelperViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
    }

    /// <summary>
    /// Stores true under the "HasSeenAspectHelper" key, so every call writes the same value again.
    /// </summary>
    public override Task InitAsync() => _cache.InsertObjectAsync<bool>("HasSeenAspectHelper", true);
}
