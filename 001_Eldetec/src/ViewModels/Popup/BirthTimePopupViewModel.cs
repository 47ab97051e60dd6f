/*
 * Lets the user set, change or clear their stored birth time and saves it through the profile
 * service. InitAsync loads the cached profile into BirthTime and IsBirthTimeNull, and TimeChanged
 * keeps those two values in step as the user edits. Submit checks that a time is present unless
 * AllowNullTime is set, then updates or resets the birth time on the profile service. It then
 * clears the whole cache, writing back only the session, the profile and the notification flags,
 * and reschedules notifications. Finally it closes the popup, broadcasts OnBirthTimeUpdatedMessage
 * and flags the dashboard for reload.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Pages.Popup;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Utilities.Constants;
using RGPopup.Maui.Pages;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.Popup;

public partial class BirthTimePopupViewModel : BaseViewModel
{
    #region Properties
    /// <summary>
    /// A null value means no time is chosen, and Submit then calls ResetBirthTimeAsync instead of
    /// UpdateBirthTimeAsync.
    /// </summary>
    private TimeSpan? _birthTime;

    public TimeSpan? BirthTime
    {
        get => _birthTime;
        set
        {
            // Equals treats two nulls as equal, so clearing a time that is already empty raises no
            // PropertyChanged.
            if (Equals(_birthTime, value))
                return;

            _birthTime = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Passed as given to both the update and the reset call in Submit.
    /// </summary>
    private bool _keepSunArcheType;

    public bool KeepSunArcheType
    {
        get => _keepSunArcheType;
        set
        {
            if (_keepSunArcheType == value)
                return;

            _keepSunArcheType = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Set by InitAsync and TimeChanged, and read by Submit's check; it must agree with BirthTime
    /// being null.
    /// </summary>
    private bool _isBirthTimeNull;

    public bool IsBirthTimeNull
    {
        get => _isBirthTimeNull;
        set
        {
            if (_isBirthTimeNull == value)
                return;

            _isBirthTimeNull = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only Submit sets this to true, when a required time is missing, and every TimeChanged call
    /// clears it.
    /// </summary>
    private bool _isBirthTimeError = false;

    public bool IsBirthTimeError
    {
        get => _isBirthTimeError;
        set
        {
            if (_isBirthTimeError == value)
                return;

            _isBirthTimeError = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// When true, Submit accepts a missing time and resets it rather than raising IsBirthTimeError.
    /// </summary>
    private bool _allowNullTime;

    public bool AllowNullTime
    {
        get => _allowNullTime;
        set
        {
            if (_allowNullTime == value)
                return;

            _allowNullTime = value;
            OnPropertyChanged();
        }
    }

    #endregion

    #region Fields

    private readonly IProfileService _profile;
    private readonly WeakReferenceMessenger _messenger;

    #endregion

    #region Constructor

    public BirthTimePopupViewModel(ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IProfileService profile,
        WeakReferenceMessenger messenger) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
    {
        _profile = profile;
        _messenger = messenger;
    }

    #endregion

    #region Methods

    public override async Task InitAsync()
    {
        // A missing profile and an empty BirthTime string both count as no time, because
        // userData?.BirthTime gives null in the first case.
        var userData = await _cache.GetObjectAsync<EldetecUserModel>(CacheKeys.UserProfile);
        IsBirthTimeNull = string.IsNullOrEmpty(userData?.BirthTime);

        if (!IsBirthTimeNull)
        {
            TimeSpan.TryParse(userData.BirthTime, out var result);
            BirthTime = result;
        }
    }
    #endregion

    #region Commands

    [RelayCommand]
    private Task TimeChanged(string value)
    {
        // Any edit drops the previous validation error before the new value is applied.
        IsBirthTimeError = false;

        // A null value means the time was cleared, and each branch sets BirthTime and
        // IsBirthTimeNull so that they agree.
        if (value is not null)
        {
            TimeSpan.TryParse(value, out var timeSpan);
            IsBirthTimeNull = false;
            BirthTime = timeSpan;
        }
        else
        {
            BirthTime = null;
            IsBirthTimeNull = true;
        }

        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task Close() => PopupNavigation.Instance.PopAsync(true);


    /// <summary>
    /// The tips popup is pushed on top of this one, so closing it returns here with the edits kept.
    /// </summary>
    [RelayCommand]
    private Task BirthTimeTips() =>
         PopupNavigation.Instance.PushAsync(new BirthTimeTipsPopup(), true);


    [RelayCommand]
    private async Task Submit()
    {
        await GetFromApiAsync(async () =>
        {
            // The check sits inside the lambda, so the early return skips every profile and cache
            // step.
            if (AllowNullTime is false && IsBirthTimeNull)
            {
                IsBirthTimeError = true;
                return;
            }

            // For example, after TimeChanged("14:30") BirthTime holds 14:30 and
            // UpdateBirthTimeAsync gets 14:30 with the current KeepSunArcheType.
            if (BirthTime.HasValue)
                await _profile.UpdateBirthTimeAsync(BirthTime.Value, KeepSunArcheType);
            else
                await _profile.ResetBirthTimeAsync(KeepSunArcheType);

            // These values are read before InvalidateAll, which would otherwise erase them; they
            // are written back below.
            var data = await _cache.GetObjectAsync<UserLoginResponse>(CacheKeys.AccessToken);
            var userProfile = await _cache.GetObjectAsync<EldetecUserModel>(CacheKeys.UserProfile);
            var collectiveNotificationStatus = await _cache.GetObjectAsync<bool>(CacheKeys.CollectiveWeatherNotifications);
            var weatherNotificationStatus = await _cache.GetObjectAsync<bool>(CacheKeys.PersonalWeatherNotifications);
            var transitsNotificationStatus = await _cache.GetObjectAsync<bool>(CacheKeys.LongTermTransitsEventsNotifications);
            var hasSeenPushPopup = await _cache.GetObjectAsync<bool>(CacheKeys.HasSeenPushPopup);

            // Nullable ToString gives "14:30:00" for 14:30 and an empty string for null, so the
            // next InitAsync reads a reset time as no time.
            userProfile.BirthTime = BirthTime.ToString();

            // Every cache entry is removed, and only the entries written back below survive.
            await _cache.InvalidateAll();

            await _cache.InsertObjectAsync(CacheKeys.UserProfile, userProfile);
            await _cache.InsertObjectAsync(CacheKeys.AccessToken, data);

            // Reset all the notifications
            await _cache.InsertObjectAsync(CacheKeys.CollectiveWeatherNotifications, collectiveNotificationStatus);
            await _cache.InsertObjectAsync(CacheKeys.PersonalWeatherNotifications, weatherNotificationStatus);
            await _cache.InsertObjectAsync(CacheKeys.LongTermTransitsEventsNotifications, transitsNotificationStatus);
            await _cache.InsertObjectAsync(CacheKeys.HasSeenPushPopup, hasSeenPushPopup);

            // Everything is cancelled first so the reschedule cannot double up. Each category is
            // then scheduled only if its saved flag is true and notifications are enabled on the
            // device.
            await _localNotification.CancelAllNotifications();
            if (await _localNotification.AreNotificationsEnabled())
            {
                if (collectiveNotificationStatus)
                   await _localNotification.ScheduleNotifications(CacheKeys.CollectiveWeatherNotifications);

                if (weatherNotificationStatus)
                   await _localNotification.ScheduleNotifications(CacheKeys.PersonalWeatherNotifications);

                if (transitsNotificationStatus)
                   await _localNotification.ScheduleNotifications(CacheKeys.LongTermTransitsEventsNotifications);
            }
            // The popup closes before the update is broadcast to subscribers.
            await PopupNavigation.Instance.PopAsync(true);

            _messenger.Send(AppConstants.OnBirthTimeUpdatedMessage);

            // Ensure dashboard is reloaded once a user data change to new signs.
	        await _cache.InsertObjectAsync(CacheKeys.ReloadDashboard, true);
        }, true, null, true, true);
    }
    #endregion
}
