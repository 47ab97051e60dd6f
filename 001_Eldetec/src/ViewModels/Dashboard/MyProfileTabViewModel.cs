/*
 * Backs a profile dashboard tab. The first successful InitAsync loads the user profile, stores it
 * in the cache under "UserProfile", works out birth-time and sneak-peek flags, and builds two cell
 * lists that pair each chart body with its sign and house. It then starts a chart-content fetch
 * without awaiting it, and passes the wheel chart to whatever callback is assigned to
 * OnWheelChartUpdated. Commands open the birth-time popup, navigate to chart detail or settings,
 * or toggle expansion. Each property setter skips notification when the value is unchanged, and
 * load failures go through OnError.
 */
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using RGPopup.Maui.Services;
using Eldetec.Pages.Popup;
using Eldetec.Services.Cache;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard.Cells;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Utilities.Helpers;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Profile;
using Eldetec.Services.Subscription;
using Eldetec.Services.Transit;
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.ViewModels.MyChart;
using Eldetec.ViewModels.UserProfile;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Eldetec.ViewModels.Dashboard;

public partial class MyProfileTabViewModel(
    ICacheService cache,
    IDialogService dialog,
    ILoadingService loading,
    ILoggingService logging,
    IPlatformService platform,
    INavigationService navigation,
    ILocalNotificationService localNotification,
    IProfileService profile,
    ITransitService transit,
    ISubscriptionService subscription) : BaseViewModel(cache, dialog, loading, logging, platform, navigation, localNotification)
{
    private readonly IProfileService _profile = profile;
    private readonly ITransitService _transit = transit;
    private readonly ISubscriptionService _subscription = subscription;
    bool isExpanded;
    bool isBirthTimeNull;
    bool isInSneakPeekMode;
    bool initialized;
    string profileName;
    List<PlanetCellViewModel> planetItems;
    List<PrimalTriadCellViewModel> primalItems;
    Action<WheelChartContent> onWheelChartUpdated;

    /// <summary>
    /// Raises a change for ExpandedCommand as well as for IsExpanded, so bindings to the generated
    /// command re-read it whenever the toggle flips.
    /// </summary>
    public bool IsExpanded
    {
        get => isExpanded;
        set
        {
            if (isExpanded == value)
                return;

            isExpanded = value;
            OnPropertyChanged(nameof(ExpandedCommand));
            OnPropertyChanged(nameof(IsExpanded));
        }
    }
    
    public bool IsBirthTimeNull
    {
        get => isBirthTimeNull;
        set
        {
            if (isBirthTimeNull == value)
                return;

            isBirthTimeNull = value;
            OnPropertyChanged(nameof(IsBirthTimeNull));
        }
    }

    public bool IsInSneakPeekMode
    {
        get => isInSneakPeekMode;
        set
        {
            if (isInSneakPeekMode == value)
                return;

            isInSneakPeekMode = value;
            OnPropertyChanged(nameof(IsInSneakPeekMode));
        }
    }

    public bool Initialized
    {
        get => initialized;
        set
        {
            if (initialized == value)
                return;

            initialized = value;
            OnPropertyChanged(nameof(Initialized));
        }
    }

    public string ProfileName
    {
        get => profileName;
        set
        {
            // Ordinal comparison; two nulls compare equal, so assigning null twice raises only one
            // notification.
            if (string.Equals(profileName, value, StringComparison.Ordinal))
                return;

            profileName = value;
            OnPropertyChanged(nameof(ProfileName));
        }
    }

    public List<PlanetCellViewModel> PlanetItems
    {
        get => planetItems;
        set
        {
            // Equals on lists compares references, so assigning a new list with the same contents
            // still notifies, while changing the current list in place does not.
            if (Equals(planetItems, value))
                return;

            planetItems = value;
            OnPropertyChanged(nameof(PlanetItems));
        }
    }

    public List<PrimalTriadCellViewModel> PrimalItems
    {
        get => primalItems;
        set
        {
            if (Equals(primalItems, value))
                return;

            primalItems = value;
            OnPropertyChanged(nameof(PrimalItems));
        }
    }

    public Action<WheelChartContent> OnWheelChartUpdated
    {
        get => onWheelChartUpdated;
        set
        {
            // Delegate equality compares target and method, so reassigning an equal delegate
            // raises no notification.
            if (Equals(onWheelChartUpdated, value))
                return;

            onWheelChartUpdated = value;
            OnPropertyChanged(nameof(OnWheelChartUpdated));
        }
    }
    
    public override async Task InitAsync()
    {
        // Initialized only becomes true at the end of a successful load, so a call that failed
        // earlier lets the next InitAsync try again.
        if (Initialized)
            return;

        await GetFromApiAsync(async () =>
        {
            var profile = await _profile.GetUserProfileAsync();

            await _cache.InsertObjectAsync(key: "UserProfile", value: profile);

            // Both a null and an empty BirthTime count as missing; for example "" gives true.
            IsBirthTimeNull = string.IsNullOrEmpty(profile?.BirthTime);
            var isSubscriptionActive = await _subscription.IsAppSubscriptionActive();
            // Sneak-peek mode needs both the profile flag and no active app subscription; a null
            // profile gives false.
            IsInSneakPeekMode = (profile?.IsInSneakPeekMode ?? false) && !isSubscriptionActive;
            ProfileName = profile?.FirstName?.ToDisplayName();
            // Each house is the first matching entry, or 0 when none matches. The Sun always
            // passes true as its fourth argument, while the Moon and Ascendant pass
            // !IsBirthTimeNull. The Ascendant's house is found by matching a house's sign text to
            // the Ascendant sign's text.
            PrimalItems =
            [
                new(Planet.Sun, profile.UserZodiac.Sun,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Sun)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Moon, profile.UserZodiac.Moon,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Moon)?.House ?? 0, !IsBirthTimeNull, !IsBirthTimeNull),
                new(Planet.Ascendant, profile.UserZodiac.Ascendant,
                    profile.Horoscope.Houses.FirstOrDefault(x => x.Sign == profile.UserZodiac.Ascendant.ToText())?.HouseId ?? 0,
                    !IsBirthTimeNull, !IsBirthTimeNull)
            ];

            // SouthNode is looked up by comparing its name text rather than the Planet value.
            // Midheaven takes its house from the Houses list, the same way as the Ascendant.
            PlanetItems =
            [
                new(Planet.Mercury, profile.UserZodiac.Mercury,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Mercury)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Venus, profile.UserZodiac.Venus,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Venus)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Mars, profile.UserZodiac.Mars,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Mars)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Jupiter, profile.UserZodiac.Jupiter,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Jupiter)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Saturn, profile.UserZodiac.Saturn,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Saturn)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Uranus, profile.UserZodiac.Uranus,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Uranus)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Neptune, profile.UserZodiac.Neptune,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Neptune)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Pluto, profile.UserZodiac.Pluto,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Planet == Planet.Pluto)?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.SouthNode, profile.UserZodiac.SouthNode,
                    profile.Horoscope.Planets.FirstOrDefault(x => x.Name == Planet.SouthNode.ToText())?.House ?? 0, true, !IsBirthTimeNull),
                new(Planet.Midheaven, profile.UserZodiac.Midheaven,
                    profile.Horoscope.Houses.FirstOrDefault(x => x.Sign == profile.UserZodiac.Midheaven.ToText())?.HouseId ?? 0,
                    !IsBirthTimeNull, !IsBirthTimeNull)
            ];
            
            // The returned task is not awaited, so Initialized becomes true while chart content
            // may still be loading.
            GetMyChartContentAsync().ConfigureAwait(false);

            Initialized = true;

        }, onError: OnError);
    }
    
    /// <summary>
    /// TargetInvocationException is dropped without any message; every other exception is turned
    /// into a readable error toast.
    /// </summary>
    private void OnError(Exception ex)
    {
        if (ex is System.Reflection.TargetInvocationException)
        {
            return;
        }
        
        // Show user friendly error messages
        _dialog.ShowToast(ExceptionHelper.GetReadableErrorMessage(ex), ToastType.Error);
    }
    
    /// <summary>
    /// A cell without a birth time opens the birth-time popup instead of navigating. Otherwise the
    /// route carries the planet's text and the cell's Zodiac as query parameters.
    /// </summary>
    [RelayCommand]
    private Task PlanetAsync(IPlanetCell cell)
    {
        if (!cell.HasBirthTime)
        {
            return PopupNavigation.Instance.PushAsync(new BirthTimePopupPage());
        }

        var url = $"{nameof(MyChartDetailViewModel)}?Planet={cell.Planet.ToText()}&Zodiac={cell.Zodiac}";

        return _navigation.GoToAsync(url);
    }
    
    /// <summary>
    /// Opens the same popup that PlanetAsync shows for cells with no birth time.
    /// </summary>
    [RelayCommand]
    private Task SelectBirthTimeAsync() => PopupNavigation.Instance.PushAsync(new BirthTimePopupPage());

    [RelayCommand]
    private Task SettingsAsync() => _navigation.GoToAsync(nameof(ProfileSettingsViewModel));

    /// <summary>
    /// Flips the flag; the IsExpanded setter raises both notifications.
    /// </summary>
    [RelayCommand]
    void Expanded() => IsExpanded = !IsExpanded;
    
    /// <summary>
    /// Fetches three cache keys one after another, each through the cache with its service method.
    /// Only the wheel chart result is used here, and it reaches the view only if
    /// OnWheelChartUpdated has been assigned; otherwise it is dropped.
    /// </summary>
    Task GetMyChartContentAsync()
    {
        return GetFromApiAsync(async () =>
        {
            await _cache.GetAndFetchLatest("MyChartContent", _profile.GetMyChartContentsAsync);
            await _cache.GetAndFetchLatest("NatalAspectContent", _transit.GetNatalAspectsAsync);
            var chart = await _cache.GetAndFetchLatest("WheelChartContent", _profile.GetWheelChartAsync);
            OnWheelChartUpdated?.Invoke(chart);
        }, false);
    }
}
