/*
 * Builds the About tab of a chart detail page from the MyChartContent list in Content, which must
 * be set before InitAsync runs. InitAsync reads the cached user profile and the subscription state
 * to decide premium and sneak-peek access. It then splits Content into a free part, made of
 * entries that have a transit sign, and a premium part, made of entries that have a transit house.
 * Each part is reduced to unique cards ordered by Index and wrapped in colored cell view models.
 * Node charts show south and north node signs and houses side by side, while other planets show
 * one image and title.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Data;
using Eldetec.Pages.MyChart;
using Eldetec.Pages.Popup;
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Services.Subscription;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.MyChart.Cells;
using RGPopup.Maui.Services;

namespace Eldetec.ViewModels.MyChart;

public partial class AboutTabViewModel : BaseViewModel
{
    readonly IAnalyticsService _analytics;
    readonly ISubscriptionService _subscription;

    bool _isNodes;
    public bool IsNodes
    {
        get => _isNodes;
        set => SetProperty(ref _isNodes, value);
    }

    bool _hasBirthTime;
    public bool HasBirthTime
    {
        get => _hasBirthTime;
        set => SetProperty(ref _hasBirthTime, value);
    }

    bool _hasPremiumItems;
    public bool HasPremiumItems
    {
        get => _hasPremiumItems;
        set => SetProperty(ref _hasPremiumItems, value);
    }

    bool _isPremium;
    public bool IsPremium
    {
        get => _isPremium;
        set => SetProperty(ref _isPremium, value);
    }

    string _primaryZodiac;
    public string PrimaryZodiac
    {
        get => _primaryZodiac;
        set => SetProperty(ref _primaryZodiac, value);
    }

    string _primaryZodiacImage;
    public string PrimaryZodiacImage
    {
        get => _primaryZodiacImage;
        set => SetProperty(ref _primaryZodiacImage, value);
    }

    string _secondaryZodiac;
    public string SecondaryZodiac
    {
        get => _secondaryZodiac;
        set => SetProperty(ref _secondaryZodiac, value);
    }

    string _secondaryZodiacImage;
    public string SecondaryZodiacImage
    {
        get => _secondaryZodiacImage;
        set => SetProperty(ref _secondaryZodiacImage, value);
    }

    string _primaryHouse;
    public string PrimaryHouse
    {
        get => _primaryHouse;
        set => SetProperty(ref _primaryHouse, value);
    }

    string _secondaryHouse;
    public string SecondaryHouse
    {
        get => _secondaryHouse;
        set => SetProperty(ref _secondaryHouse, value);
    }

    bool _isPrimalTriad;
    public bool IsPrimalTriad
    {
        get => _isPrimalTriad;
        set => SetProperty(ref _isPrimalTriad, value);
    }

    string _planetImage;
    public string PlanetImage
    {
        get => _planetImage;
        set => SetProperty(ref _planetImage, value);
    }

    string _freeHeader;
    public string FreeHeader
    {
        get => _freeHeader;
        set => SetProperty(ref _freeHeader, value);
    }

    string _premiumTitle;
    public string PremiumTitle
    {
        get => _premiumTitle;
        set => SetProperty(ref _premiumTitle, value);
    }

    string _premiumIntro;
    public string PremiumIntro
    {
        get => _premiumIntro;
        set => SetProperty(ref _premiumIntro, value);
    }

    string _premiumHeader;
    public string PremiumHeader
    {
        get => _premiumHeader;
        set => SetProperty(ref _premiumHeader, value);
    }

    bool _isInSneakPeekMode;
    public bool IsInSneakPeekMode
    {
        get => _isInSneakPeekMode;
        set => SetProperty(ref _isInSneakPeekMode, value);
    }
    
    List<MyChartContent> _content;
    public List<MyChartContent> Content
    {
        get => _content;
        set => SetProperty(ref _content, value);
    }

    List<PlainDetailCellViewModel> _freeItems;
    public List<PlainDetailCellViewModel> FreeItems
    {
        get => _freeItems;
        set => SetProperty(ref _freeItems, value);
    }

    List<PlainDetailCellViewModel> _freeGroupedItems;
    public List<PlainDetailCellViewModel> FreeGroupedItems
    {
        get => _freeGroupedItems;
        set => SetProperty(ref _freeGroupedItems, value);
    }

    List<PlainDetailCellViewModel> _premiumItems;
    public List<PlainDetailCellViewModel> PremiumItems
    {
        get => _premiumItems;
        set => SetProperty(ref _premiumItems, value);
    }
    
    public AboutTabViewModel(
        ICacheService cache,
        IDialogService dialog,
        ILoadingService loading,
        ILoggingService logging,
        IPlatformService platform,
        INavigationService navigation,
        ILocalNotificationService localNotification,
        IAnalyticsService analytics,
        ISubscriptionService subscription) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
	{
        _analytics = analytics;
        _subscription = subscription;
    }

    /// <summary>
    /// The loading work runs inside GetFromApiAsync with showToastOnError set to false, so errors
    /// raised here show no toast.
    /// </summary>
    public override Task InitAsync() => GetFromApiAsync(async () =>
    {
        // When Content is null or empty, no property is set at all.
        if (Content?.Any() is true)
        {
            var userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            HasBirthTime = !String.IsNullOrEmpty(userProfile?.BirthTime);
            
            bool isSubscriptionActive = await _subscription.IsAppSubscriptionActive();
            // Sneak peek applies only to users flagged for it who have no active subscription, and
            // it grants premium too. Flag true and subscription false gives IsInSneakPeekMode true
            // and IsPremium true; flag true and subscription true gives IsInSneakPeekMode false
            // and IsPremium true.
            IsInSneakPeekMode = userProfile?.IsInSneakPeekMode == true && !isSubscriptionActive;
            IsPremium = IsInSneakPeekMode || isSubscriptionActive;
            
            // Distinct NatalPlanet names keep their first-seen order, so the first entry in
            // Content decides the planet that drives the flags, the image and the titles below.
            var planets = Content.Select(x => x.NatalPlanet).ToList().Distinct();
            IsPrimalTriad = planets.FirstOrDefault().IsPrimalTriadPlanet();
            IsNodes = planets.FirstOrDefault().IsNodes();

            // Only entries with a transit sign feed the free section and the node zodiac signs.
            var items = Content.Where(x => !String.IsNullOrEmpty(x.TransitSign));
            
            if (IsNodes)
            {
                _analytics.LogPageView("My Chart About Tab " + Planet.Nodes.ToPlanetTitleText(), typeof(MyChartDetailPage).ToString());
                // For nodes the south node sign goes in the primary slot and the north node sign
                // in the secondary slot, and the houses below follow the same pairing.
                PrimaryZodiac = items.FirstOrDefault(x => x.NatalPlanet == Planet.SouthNode.ToText()).TransitSign;
                PrimaryZodiacImage = PrimaryZodiac.ToZodiacImageName(true);
                SecondaryZodiac = items.FirstOrDefault(x => x.NatalPlanet == Planet.NorthNode.ToText()).TransitSign;
                SecondaryZodiacImage = SecondaryZodiac.ToZodiacImageName(true);
            }
            else
            {
                _analytics.LogPageView("My Chart About Tab " + planets.FirstOrDefault(), typeof(MyChartDetailPage).ToString());
                PlanetImage = planets.FirstOrDefault().PlanetToImageNameLevel2();
            }
            
            // Headers are de-duplicated before joining, so two entries that share a header add it
            // once.
            FreeHeader = String.Join(" ", items.Select(x => x.Header).Distinct());
            
            // Cards from every entry are flattened, and cards with equal Content are collapsed to
            // the first one, then sorted by Index. Two entries that each hold a card with the same
            // Content at Index 3 yield one card.
            var freeItems = items.SelectMany(x => x.Cards).GroupBy(g => g.Content).Select(s => s.FirstOrDefault()).OrderBy(x => x.Index);
            
            if (freeItems != null && freeItems.Any())
            {
                FreeItems = freeItems.Where(x => !x.Grouped).Select(x => new PlainDetailCellViewModel(x, AppConstants.White, AppConstants.GulfBlue)).ToList();
                // Grouped cards get a colored block look: the first grouped cell uses ChetwodeBlue
                // and every later one uses Eigengrau, all with White.
                FreeGroupedItems = freeItems.Where(x => x.Grouped).Select((x,i) => new PlainDetailCellViewModel(x, AppConstants.White, i == 0 ? AppConstants.ChetwodeBlue : AppConstants.Eigengrau)).ToList();
            }

            // The premium part is filtered from all of Content by TransitHouse, not from the
            // transit-sign entries used above.
            var premiumItems = Content.Where(x => x.TransitHouse.HasValue);

            // The premium texts below are still filled without a birth time; only this flag
            // requires both a birth time and at least one entry with a house.
            HasPremiumItems = HasBirthTime && premiumItems?.Any() == true;
            
            if (premiumItems != null && premiumItems.Any())
            {
                if (IsNodes)
                {
                    PrimaryHouse = $"{premiumItems.FirstOrDefault(x => x.NatalPlanet == Planet.SouthNode.ToText()).TransitHouse.Value.ToFormattedNumber()} House";
                    SecondaryHouse = $"{premiumItems.FirstOrDefault(x => x.NatalPlanet == Planet.NorthNode.ToText()).TransitHouse.Value.ToFormattedNumber()} House";
                }
                else
                {
                    // For a single planet the title joins the planet name, "in the", the formatted
                    // house number of the first premium entry, and "House".
                    PremiumTitle = $"{planets.FirstOrDefault()} in the {premiumItems.FirstOrDefault().TransitHouse.Value.ToFormattedNumber()} House";   
                }
                
                // Empty intros are dropped before joining and the result is trimmed; headers on
                // the next line are joined without that filter.
                PremiumIntro = String.Join(" ", premiumItems.Select(x => x.Intro).Distinct().Where(x => !String.IsNullOrEmpty(x))).Trim();
                PremiumHeader = String.Join(" ", premiumItems.Select(x => x.Header).Distinct());

                var premiumList = premiumItems.SelectMany(x => x.Cards).GroupBy(g => g.Content).Select(s => s.FirstOrDefault()).OrderBy(x => x.Index);

                if (premiumList != null && premiumList.Any())
                {
                    var cells = premiumList.Where(x => !x.Grouped).Select(x => new PlainDetailCellViewModel(x, AppConstants.White, AppConstants.GulfBlue));
                    // Grouped premium cards are never shown; non-premium users get only the first
                    // remaining card by Index.
                    PremiumItems = IsPremium ? cells.ToList() : cells.Take(1).ToList();
                }
            }
        }
    }, showToastOnError: false);
    
    /// <summary>
    /// The toolkit generates UpgradePremiumCommand from this method, which opens the subscription
    /// paywall with animation.
    /// </summary>
    [RelayCommand]
    Task UpgradePremiumAsync() => _navigation.GoToAsync("SubscriptionPaywallViewModel", animate: true);

    /// <summary>
    /// Generates EnterBirthTimeCommand, which pushes a new BirthTimePopupPage onto the popup stack.
    /// </summary>
    [RelayCommand]
    Task EnterBirthTimeAsync() => PopupNavigation.Instance.PushAsync(new BirthTimePopupPage(true, false, false), animate: true);
}
