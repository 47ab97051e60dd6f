/*
 * Shows one planet of a connection's chart as a set of swipeable pages, built from navigation
 * query values, cached content and the connections service. The query setters fill private fields
 * (_house, _zodiac, _planet, _request) and SecondaryUser, which InitAsync reads. InitAsync works
 * out premium and sneak-peek state, fetches chart and comparison content into the cache when
 * missing, then sets the header properties, Pages and the list of page cells. The view reports its
 * carousel position through Position and supplies ScrollTo. Position drives Index, IsLastPosition
 * and Title, and ChangePosition uses Index and Pages to move one page at a time.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Eldetec.Models.Data;
using Eldetec.Models.Request;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Connection;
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
using Eldetec.ViewModels.Connections.Cells;
using Eldetec.ViewModels.MyChart;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;

namespace Eldetec.ViewModels.Connections
{
    [QueryProperty(nameof(HouseParam), HouseKey)]
    [QueryProperty(nameof(ZodiacParam), ZodiacKey)]
    [QueryProperty(nameof(PlanetParam), PlanetKey)]
    [QueryProperty(nameof(ConnectionParam), ConnectionKey)]
    [QueryProperty(nameof(SecondaryUserParam), SecondaryUserKey)]

    public partial class ChartDetailViewModel : BaseViewModel
    {
        #region parameters
        public const string HouseKey = nameof(HouseParam);
        /// <summary>
        /// Filled from the house query value. InitAsync overwrites it from the chart card when
        /// connection content is not yet cached.
        /// </summary>
        int _house;

        public string HouseParam
        {
            set
            {
                // Null or empty query values return early, so each field keeps whatever it held
                // before.
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The parse result is ignored, and a failed parse still writes 0 into _house
                // through the out argument.
                int.TryParse(value, out _house);
            }
        }

        public const string ZodiacKey = nameof(ZodiacParam);
        private Zodiac _zodiac;

        public string ZodiacParam
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _zodiac = value.ToEnum<Zodiac>();
            }
        }

        public const string PlanetKey = nameof(PlanetParam);
        Planet _planet;

        public string PlanetParam
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                _planet = value.ToEnum<Planet>();
            }
        }

        public const string ConnectionKey = nameof(ConnectionParam);
        ConnectionRequest _request;

        public string ConnectionParam
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // Expects the same JSON shape that EditChartAsync serializes. InitAsync replaces
                // this request with one built from the API response when connection content is not
                // cached.
                _request = JsonConvert.DeserializeObject<ConnectionRequest>(value);
            }
        }

        public const string SecondaryUserKey = nameof(SecondaryUserParam);

        public string SecondaryUserParam
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                // The only query setter that writes a bindable property, so it raises a change
                // notification.
                SecondaryUser = value;
            }
        }
        #endregion
        #region properties
        private bool isPremium;
        private bool isSwipeable;
        private bool isInSneakPeekMode;
        private bool isPrimalTriad;
        /// <summary>
        /// Backing field for IsLastPosition.
        /// </summary>
        private bool isLastPage;
        private string title;
        private string planet;
        private string planetImage;
        private string primaryZodiac;
        private string primaryZodiacImage;
        private string secondaryUser;
        private string secondaryZodiac;
        private string secondaryZodiacImage;
        /// <summary>
        /// Pages and index both start at 1, so before InitAsync sets Pages, ChangePosition can
        /// scroll neither back (Index &gt; 1 fails) nor forward (Index &lt; Pages fails).
        /// </summary>
        private int pages = 1;
        private int index = 1;
        private int position;
        private List<BaseCellViewModel> items;
        /// <summary>
        /// Set by the view. ChangePosition calls it with the target zero-based position.
        /// </summary>
        private Action<int> scrollTo;

        public bool IsPremium
        {
            get => isPremium;
            set
            {
                // Each setter here returns early on an equal value, so bindings are notified only
                // on a real change.
                if (isPremium == value)
                {
                    return;
                }

                isPremium = value;
                OnPropertyChanged();
            }
        }

        public bool IsSwipeable
        {
            get => isSwipeable;
            set
            {
                if (isSwipeable == value)
                {
                    return;
                }

                isSwipeable = value;
                OnPropertyChanged();
            }
        }

        public bool IsInSneakPeekMode
        {
            get => isInSneakPeekMode;
            set
            {
                if (isInSneakPeekMode == value)
                {
                    return;
                }

                isInSneakPeekMode = value;
                OnPropertyChanged();
            }
        }

        public bool IsPrimalTriad
        {
            get => isPrimalTriad;
            set
            {
                if (isPrimalTriad == value)
                {
                    return;
                }

                isPrimalTriad = value;
                OnPropertyChanged();
            }
        }

        public bool IsLastPosition
        {
            get => isLastPage;
            set
            {
                if (isLastPage == value)
                {
                    return;
                }

                isLastPage = value;
                OnPropertyChanged();
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal))
                {
                    return;
                }

                title = value;
                OnPropertyChanged();
            }
        }

        public string Planet
        {
            get => planet;
            set
            {
                if (string.Equals(planet, value, StringComparison.Ordinal))
                {
                    return;
                }

                planet = value;
                OnPropertyChanged();
            }
        }

        public string PlanetImage
        {
            get => planetImage;
            set
            {
                if (string.Equals(planetImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                planetImage = value;
                OnPropertyChanged();
            }
        }

        public string PrimaryZodiac
        {
            get => primaryZodiac;
            set
            {
                if (string.Equals(primaryZodiac, value, StringComparison.Ordinal))
                {
                    return;
                }

                primaryZodiac = value;
                OnPropertyChanged();
            }
        }

        public string PrimaryZodiacImage
        {
            get => primaryZodiacImage;
            set
            {
                if (string.Equals(primaryZodiacImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                primaryZodiacImage = value;
                OnPropertyChanged();
            }
        }

        public string SecondaryUser
        {
            get => secondaryUser;
            set
            {
                if (string.Equals(secondaryUser, value, StringComparison.Ordinal))
                {
                    return;
                }

                secondaryUser = value;
                OnPropertyChanged();
            }
        }

        public string SecondaryZodiac
        {
            get => secondaryZodiac;
            set
            {
                if (string.Equals(secondaryZodiac, value, StringComparison.Ordinal))
                {
                    return;
                }

                secondaryZodiac = value;
                OnPropertyChanged();
            }
        }

        public string SecondaryZodiacImage
        {
            get => secondaryZodiacImage;
            set
            {
                if (string.Equals(secondaryZodiacImage, value, StringComparison.Ordinal))
                {
                    return;
                }

                secondaryZodiacImage = value;
                OnPropertyChanged();
            }
        }

        public int Pages
        {
            get => pages;
            set
            {
                if (pages == value)
                {
                    return;
                }

                pages = value;
                // Also notifies for ChangePositionCommand so bindings to the command refresh when
                // the page count changes. Index and ScrollTo do the same.
                OnPropertyChanged(nameof(ChangePositionCommand));
                OnPropertyChanged();
            }
        }

        public int Index
        {
            get => index;
            set
            {
                if (index == value)
                {
                    return;
                }

                index = value;
                OnPropertyChanged(nameof(ChangePositionCommand));
                OnPropertyChanged();
            }
        }

        public int Position
        {
            get => position;
            set
            {
                if (position == value)
                {
                    return;
                }

                // The old value is read through the getter before the field is overwritten, so
                // OnPositionChanged receives both values.
                var oldValue = Position;
                position = value;
                OnPropertyChanged(nameof(ChangePositionCommand));
                var newValue = Position;
                // Runs before Position's own notification, so Index, IsLastPosition and Title are
                // already updated when listeners see Position change.
                OnPositionChanged(oldValue, newValue);
                OnPropertyChanged();
            }
        }

        public List<BaseCellViewModel> Items
        {
            get => items;
            set
            {
                // List equality is by reference here. Assigning a new list always notifies, while
                // mutating the current list does not.
                if (Equals(items, value))
                {
                    return;
                }

                items = value;
                OnPropertyChanged();
            }
        }

        public Action<int> ScrollTo
        {
            get => scrollTo;
            set
            {
                // Delegate equality compares target and method, so re-assigning the same handler
                // does not notify.
                if (Equals(scrollTo, value))
                {
                    return;
                }

                scrollTo = value;
                OnPropertyChanged(nameof(ChangePositionCommand));
                OnPropertyChanged();
            }
        }

        private readonly IDeviceInfo _deviceInfo;

        private readonly IConnectionsService _connections;
        private readonly ISubscriptionService _subscription;
        #endregion
        #region constructor
        /// <summary>
        /// Passes the shared services to the base class and keeps the three this screen uses
        /// directly.
        /// </summary>
        public ChartDetailViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, ILoggingService logging, IPlatformService platform, INavigationService navigation, ILocalNotificationService localNotification, IConnectionsService connections, ISubscriptionService subscription, IDeviceInfo deviceInfo) : base(cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            _deviceInfo = deviceInfo;
            _connections = connections;
            _subscription = subscription;
        }
        #endregion
        #region init
        public override async Task InitAsync()
        {
            // iOS gets a transparent status bar and other platforms get Blue100. BackAsync
            // restores Black900.
            _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);

            var userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
            var isAppSubscriptionActive = await _subscription.IsAppSubscriptionActive();
            // Sneak peek counts only when the cached profile flag is set and no subscription is
            // active. A missing profile gives false. Either sneak peek or a subscription makes the
            // user premium.
            IsInSneakPeekMode = userProfile?.IsInSneakPeekMode == true && !isAppSubscriptionActive;
            IsPremium = IsInSneakPeekMode || isAppSubscriptionActive;

            // Both checks use the request id from the query and run before any fetch. Their
            // results decide which fetches happen and also form the flag passed to
            // GetFromApiAsync, which is true when either content is missing.
            var connectionContentExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionChartContentAsync(_request?.Id));
            var connectionChartComparisonContentExists = await _cache.CheckIfCacheExists(CacheKeys.GetConnectionChartComparisonContentAsync(_request?.Id, _planet.ToText()));
            await GetFromApiAsync(async () =>
            {
                IsPrimalTriad = _planet.IsPrimalTriadPlanet();
                // The type is fully qualified because the Planet property hides the Planet enum
                // inside this class.
                Planet = _planet.IsRising() ? Eldetec.Utilities.Enums.Planet.Rising.ToText() : _planet.ToText();
                PlanetImage = IsPrimalTriad ? _planet.PlanetToIcon() : _planet.PlanetToImageNameLevel2();
                // For example, a first name with an apostrophe followed by the planet text.
                // OnPositionChanged rebuilds this same title for position 0.
                Title = $"{_request?.FirstName?.ToDisplayName()?.WithApostrophe()} {_planet.ToText()}";
                if (!connectionContentExists)
                {
                    // On a cache miss only: load the connection and take its connection card for
                    // this planet. House (0 when HouseId is null) and zodiac are overwritten from
                    // that card, and _request is rebuilt from the response. The chart content is
                    // then fetched into the cache with a one-hour expiry.
                    var response = await _connections.GetConnectionAsync(_request?.Id);
                    var chartData = response.UserZodiacCards.GetCardForPlanetAndCardType(_planet, CardType.Connection);
                    _house = chartData.HouseId ?? 0;
                    _zodiac = chartData.Zodiac;
                    _request = new ConnectionRequest(response);
                    var _ = await _cache.GetAndFetchLatest(CacheKeys.GetConnectionChartContentAsync(_request?.Id), async () => await _connections.GetConnectionChartContentAsync(_request?.Id), DateTimeOffset.Now.AddHours(1));
                }
                // Both paths read the chart content back from the cache, so the value discarded
                // above is never used directly.
                var connectionChartContent = await _cache.GetObjectAsync<ConnectionChartContent>(CacheKeys.GetConnectionChartContentAsync(_request?.Id));
                ConnectionBySignComparisonContent content = null;
                if (!connectionChartComparisonContentExists)
                {
                    // A failed comparison fetch is swallowed. The screen still builds with content
                    // left null, which means no swipe and no comparison pages.
                    try
                    {
                        var _ = await _cache.GetAndFetchLatest(CacheKeys.GetConnectionChartComparisonContentAsync(_request?.Id, _planet.ToText()), async () => await _connections.GetConnectionChartComparisonContentAsync(_request?.Id, _planet.ToText()), DateTimeOffset.Now.AddHours(1));
                    }
                    catch (Exception)
                    {
                        //ignore
                    }
                }
                // Read from the cache whether or not the fetch succeeded. A missing entry gives a
                // null result and so null content.
                var result = await _cache.GetObjectAsync<ConnectionChartComparisonContent>(CacheKeys.GetConnectionChartComparisonContentAsync(_request?.Id, _planet.ToText()));
                content = result?.ChartComparison;

                // Swiping needs both comparison content and premium access. Sneak peek alone is
                // enough because it sets IsPremium.
                IsSwipeable = content != null && IsPremium;
                // Connected status gives two fixed pages plus one per comparison card, so 3 cards
                // gives 5 pages, or only the about page when not swipeable. Any other status, or
                // missing cards, gives 2.
                Pages = _request?.StatusType == ConnectionStatus.Connected ? (IsSwipeable ? content?.Cards?.Count + 2 ?? 2 : 1) : 2;
                // A missing sign shows Strings.Unknown with an empty image name, for both users.
                PrimaryZodiac = string.IsNullOrEmpty(content?.PrimaryUserSign) ? Strings.Unknown : content?.PrimaryUserSign;
                PrimaryZodiacImage = !string.IsNullOrEmpty(content?.PrimaryUserSign) ? content?.PrimaryUserSign.ToZodiacImageName() : string.Empty;
                SecondaryZodiac = string.IsNullOrEmpty(content?.RelatedUserSign) ? Strings.Unknown : content?.RelatedUserSign;
                SecondaryZodiacImage = !string.IsNullOrEmpty(content?.RelatedUserSign) ? content?.RelatedUserSign.ToZodiacImageName() : string.Empty;

                // The about page is always the first cell, so Items is never empty.
                var items = new List<BaseCellViewModel>
                {
                    new AboutChartCellViewModel(_planet, _zodiac, _house, _request?.BirthTime, connectionChartContent)
                };
                if (IsSwipeable)
                {
                    // When swipeable, the comparison intro page is added whatever the status. Only
                    // a Connected status adds one page per card; for example, 3 cards give about,
                    // intro and 3 card pages, 5 items in all.
                    items.Add(new CompareChartPlainCellViewModel(content?.Header, content?.Subheader, content?.Intro, content?.PrimaryUserPlanet));
                    if (_request?.StatusType == ConnectionStatus.Connected)
                    {
                        // The flags mark the first and last card. With 3 cards, index 0 is first
                        // and index 2 is last. Null cards add an empty list.
                        items.AddRange(content?.Cards?.Select((x, i) => new CompareChartPlainCellViewModel(x.Title, x.Description, content?.PrimaryUserPlanet, content?.PrimaryUserSign, content?.RelatedUserPlanet, content?.RelatedUserSign, i == 0, i == (content?.Cards?.Count ?? 1) - 1)).ToList() ?? []);
                    }
                }
                Items = items;
            }, !connectionContentExists || !connectionChartComparisonContentExists);
        }
        #endregion
        /// <summary>
        /// Puts the status bar back to the dark style before the base navigation runs.
        /// </summary>
        public override Task BackAsync()
        {
            _platform.SetStatusBarStyle(AppConstants.Black900, false);
            return base.BackAsync();
        }
        #region relay commands
        [RelayCommand]
        private Task EditChartAsync()
        {
            // Sends the screen name and the current request, serialized under the same key
            // ConnectionParam reads, as query values to the edit screen.
            var builder = new UriBuilder();
            builder.AppendQueryParameter("Screen", nameof(ChartDetailViewModel));
            builder.AppendQueryParameter(ConnectionKey, JsonConvert.SerializeObject(_request));
            return _navigation.GoToAsync($"{nameof(EditChartViewModel)}{builder.Query}");
        }

        [RelayCommand]
        private void ChangePosition(string args)
        {
            // args is compared to the localized Back and Next strings, and any other value does
            // nothing. Bounds use the 1-based Index, while scrolling uses the 0-based Position.
            if (args == Strings.Back)
            {
                if (Index > 1)
                {
                    // With no ScrollTo supplied this does nothing. Position changes only when the
                    // view reports the new position back.
                    ScrollTo?.Invoke(Position - 1);
                }
            }
            else if (args == Strings.Next)
            {
                // For example, with Pages 5 at Position 4, Index is 5, so Next does nothing.
                if (Index < Pages)
                {
                    ScrollTo?.Invoke(Position + 1);
                }
            }
        }

        [RelayCommand]
        private Task ShareAsync()
        {
            return Task.CompletedTask;
        }

        [RelayCommand]
        private async Task HyperlinkAsync()
        {
            // Selects the MyChart tab through the deep-link dictionary, pops two levels without
            // animation, then opens the chart detail. It passes the displayed Planet and
            // PrimaryZodiac texts, which may be the Unknown string.
            App.DeepLinkJson = new Dictionary<string, string> { { "Tab", AppConstants.MyChart } };
            await _navigation.GoToAsync("../..", false);
            await _navigation.GoToAsync($"{nameof(MyChartDetailViewModel)}?Planet={Planet}&Zodiac={PrimaryZodiac}");
        }
        #endregion
        #region functions
        private void OnPositionChanged(int oldValue, int newValue)
        {
            // Converts the 0-based position to the 1-based page number. For example, position 2
            // gives Index 3, and with Pages 3 that makes IsLastPosition true. Position 0 restores
            // the about title, and any later page shows the compare title.
            Index = newValue + 1;
            IsLastPosition = Index == Pages;
            Title = newValue <= 0 ? $"{_request?.FirstName?.ToDisplayName()?.WithApostrophe()} {_planet.ToText()}" : $"{Strings.Compare}: {Planet}+{Planet}";
        }
        #endregion
    }
}
