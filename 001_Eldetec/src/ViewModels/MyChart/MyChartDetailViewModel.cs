/*
 * Backs a chart detail screen for one planet, or for the lunar nodes, with three tabs: About,
 * Relationships and Aspects. Navigation sets Planet and Zodiac through query properties. InitAsync
 * then derives the tab titles, subscribes to string messages and calls ReloadDataAsync. That
 * method reads the subscription flags and content list from the cache, filters the content by the
 * planet's sign and house, and hands the result to the tab view models before initialising the tab
 * at SelectedIndex. The filtered list is rebuilt only while it is empty, so a birth-time message
 * clears it first; OnDissappearing ends the subscription.
 */
using Eldetec.Models.Data;
using Eldetec.Resources.Strings;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Reactive.Linq;
using Eldetec.Services.Profile;
using Eldetec.Services.Subscription;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Platform;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.MyChart
{
    [QueryProperty(nameof(Planet), nameof(Planet))]
    [QueryProperty(nameof(Zodiac), nameof(Zodiac))]
    public partial class MyChartDetailViewModel : BaseViewModel, IRecipient<string>
    {
        private readonly IProfileService _profile;
        private readonly WeakReferenceMessenger _messenger;
        private readonly ISubscriptionService _subscription;

        /// <summary>
        /// Holds the same text as the query parameter name that sets Planet.
        /// </summary>
        public const string PlanetKey = "Planet";
        private string _planet;
        public string Planet
        {
            get { return _planet; }
            set
            {
                // Ordinal comparison means assigning identical text raises no change notification.
                if (string.Equals(_planet, value, StringComparison.Ordinal))
                    return;

                _planet = value;
                OnPropertyChanged();
            }
        }

        public const string ZodiacKey = "Zodiac";
        private string _zodiac;
        public string Zodiac
        {
            get { return _zodiac; }
            set
            {
                if (string.Equals(_zodiac, value, StringComparison.Ordinal))
                    return;
                
                _zodiac = value;
                OnPropertyChanged();
            }
        }

        private bool _isNodes;
        public bool IsNodes
        {
            get { return _isNodes; }
            set
            {
                if (_isNodes == value)
                    return;

                _isNodes = value;
                OnPropertyChanged();
            }
        }

        private bool _isPremium;
        public bool IsPremium
        {
            get { return _isPremium; }
            set 
            {
                if (_isPremium == value)
                    return;

                _isPremium = value;
                // HideCommand also gets a change notification, so anything bound to the command
                // re-reads it when the premium state flips.
                OnPropertyChanged(nameof(HideCommand));
                OnPropertyChanged();
            }
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set 
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                
                _title = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Selects the tab: 0 is About, 1 is Relationships and 2 is Aspects, matching the switch at
        /// the end of ReloadDataAsync and the cache key chosen there.
        /// </summary>
        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set 
            { 
                if (_selectedIndex == value)
                    return;

                _selectedIndex = value;
                OnPropertyChanged();
            }
        }

        private bool _isInSneakPeekMode;
        public bool IsInSneakPeekMode
        {
            get { return _isInSneakPeekMode; }
            set
            {
                if (_isInSneakPeekMode == value)
                    return;

                _isInSneakPeekMode = value;
                OnPropertyChanged();
            }
        }

        private string _aboutTabTitle;
        public string AboutTabTitle
        {
            get { return _aboutTabTitle; }
            set
            {
                if (string.Equals(_aboutTabTitle, value, StringComparison.Ordinal))
                    return;

                _aboutTabTitle = value;
                OnPropertyChanged();
            }
        }

        private string _aspectsTabTitle;
        public string AspectsTabTitle
        {
            get { return _aspectsTabTitle; }
            set
            {
                if (string.Equals(_aspectsTabTitle, value, StringComparison.Ordinal))
                    return;

                _aspectsTabTitle = value;
                OnPropertyChanged();
            }
        }

        private string _relationshipTabTitle;
        public string RelationshipTabTitle
        {
            get { return _relationshipTabTitle; }
            set
            {
                if (string.Equals(_relationshipTabTitle, value, StringComparison.Ordinal))
                    return;

                _relationshipTabTitle = value;
                OnPropertyChanged();
            }
        }

        private bool _isRelationshipTabEnabled;
        public bool IsRelationshipTabEnabled
        {
            get { return _isRelationshipTabEnabled; }
            set
            {
                if (_isRelationshipTabEnabled == value)
                    return;

                _isRelationshipTabEnabled = value;
                OnPropertyChanged();
            }
        }

        private AboutTabViewModel _aboutTabViewModel;
        public AboutTabViewModel AboutTabViewModel
        {
            get { return _aboutTabViewModel; }
            set
            {
                if (_aboutTabViewModel == value)
                    return;

                _aboutTabViewModel = value;
                OnPropertyChanged();
            }
        }

        private AspectsTabViewModel _aspectsTabViewModel;
        public AspectsTabViewModel AspectsTabViewModel
        {
            get { return _aspectsTabViewModel; }
            set
            {
                if (_aspectsTabViewModel == value)
                    return;

                _aspectsTabViewModel = value;
                OnPropertyChanged();
            }
        }

        private RelationshipsTabViewModel _relationshipsTabViewModel;
        public RelationshipsTabViewModel RelationshipsTabViewModel
        {
            get { return _relationshipsTabViewModel; }
            set
            {
                if (_relationshipsTabViewModel == value)
                    return;

                _relationshipsTabViewModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the content for the current planet, built once while empty; items with Index 0 go
        /// to the About tab and Index 1 to the Relationships tab.
        /// </summary>
        private List<MyChartContent> _myChartContent = new List<MyChartContent>();

        /// <summary>
        /// The tab view models are stored through their properties, which raise change
        /// notifications for the view.
        /// </summary>
        public MyChartDetailViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, 
            ILoggingService logging, IPlatformService platform, INavigationService navigation, 
            ILocalNotificationService localNotification,
            AboutTabViewModel aboutTabViewModel, AspectsTabViewModel aspectsTabViewModel, RelationshipsTabViewModel relationshipsTabViewModel,
            IProfileService profile, WeakReferenceMessenger messenger, ISubscriptionService subscription)
            : base(cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            AboutTabViewModel = aboutTabViewModel;
            AspectsTabViewModel = aspectsTabViewModel;
            RelationshipsTabViewModel = relationshipsTabViewModel;
            _profile = profile;
            _messenger = messenger;
            _subscription = subscription;
        }

        /// <summary>
        /// Relies on Planet already being set from navigation. For Planet "Mars", AboutTabTitle
        /// becomes "Mars" and RelationshipTabTitle becomes "Mars in " followed by the localized
        /// relationship text; for the nodes, the lunar-nodes text is used instead of the planet
        /// name.
        /// </summary>
        public override Task InitAsync()
        {
            IsNodes = Planet.IsNodes();
            AboutTabTitle = IsNodes ? Strings.Lunar_Nodes : Planet;
            RelationshipTabTitle = $"{AboutTabTitle} in {Strings.Relationship}";
            AspectsTabTitle = Strings.Gifts_and_Challenges;

            // InitAsync can run again each time the page reappears, and WeakReferenceMessenger
            // throws if the same recipient registers twice for one message type, so registration
            // is guarded.
            if (!_messenger.IsRegistered<string>(this))
                _messenger.Register(this);

            return ReloadDataAsync();
        }

        public override void OnDissappearing()
        {
            base.OnDissappearing();

            // Stops birth-time messages from triggering reloads while hidden; InitAsync registers
            // again on return.
            _messenger.Unregister<string>(this);
        }

        [RelayCommand]
        private Task HideAsync()
        {
            return IsPremium ? ReloadDataAsync() : Task.CompletedTask;
        }

        [RelayCommand]
        private async Task ShowAsync()
        {
            if (!IsPremium && SelectedIndex != 0)
            {
                await _navigation.GoToAsync("SubscriptionPaywallViewModel", true);
                SelectedIndex = 0;
            }
        }

        private async Task ReloadDataAsync()
        {
            // fetchFromApi is true when either the subscription status or the tab's content is
            // missing from the cache. Tab 2 checks the aspect content key and the other tabs check
            // the chart content key. The flag is passed to GetFromApiAsync along with the work
            // below.
            var subscriptionExists = await _cache.CheckIfCacheExists("SubscriptionStatus");
            var cacheExists = SelectedIndex != 2 ? 
                    await _cache.CheckIfCacheExists("MyChartContent") :
                    await _cache.CheckIfCacheExists("NatalAspectContent");
            var fetchFromApi = !subscriptionExists || !cacheExists;

            await GetFromApiAsync(async () =>
            {
                var userProfile = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
                var isSubscriptionActive = await _subscription.IsAppSubscriptionActive();
                // Sneak-peek mode needs the profile flag set and no active subscription; a missing
                // profile counts as not in sneak peek.
                IsInSneakPeekMode = userProfile?.IsInSneakPeekMode is true 
                    && !isSubscriptionActive;
                // Either sneak peek or a real subscription makes the screen premium, so sneak peek
                // unlocks the gated tabs.
                IsPremium = IsInSneakPeekMode | isSubscriptionActive;
                // The Midheaven gets no relationship tab; this flag also picks the "MC in" title
                // form below.
                IsRelationshipTabEnabled = Planet != Utilities.Enums.Planet.Midheaven.ToText();

                var myChartContent = await _cache.GetObjectAsync<List<MyChartContent>>("MyChartContent");
                // When cached content is null or empty, it is fetched through the profile service
                // into the cache and then read back.
                if (myChartContent == null || !myChartContent.Any())
                {
                    await _cache.GetAndFetchLatest("MyChartContent", _profile.GetMyChartContentsAsync);
                    myChartContent = await _cache.GetObjectAsync<List<MyChartContent>>("MyChartContent");
                }

                // The list is filled only when it is empty, so repeat reloads, such as a tab
                // change or HideAsync, reuse it. Receive clears it so the next reload rebuilds it.
                if (_myChartContent is not null && !_myChartContent.Any() && myChartContent is not null)
                {
                    if (IsNodes)
                    {
                        // For the nodes, the title names the signs of both nodes from the stored
                        // horoscope. Each node then adds its content matched by sign, followed by
                        // its content matched by house.
                        var southNode = userProfile.Horoscope.Planets.FirstOrDefault(x => x.Name == Utilities.Enums.Planet.SouthNode.ToText());
                        var northNode = userProfile.Horoscope.Planets.FirstOrDefault(x => x.Name == Utilities.Enums.Planet.NorthNode.ToText());
                        Title = $"{Strings.Lunar_Nodes} in {southNode.Sign} and {northNode.Sign}";

                        var southNodeContent = myChartContent.Where(x => x.NatalPlanet == southNode.Name);
                        _myChartContent.AddRange(southNodeContent.Where(x => x.TransitSign == southNode.Sign));
                        _myChartContent.AddRange(southNodeContent.Where(x => x.TransitHouse == southNode.House));

                        var northNodeContent = myChartContent.Where(x => x.NatalPlanet == northNode.Name);
                        _myChartContent.AddRange(northNodeContent.Where(x => x.TransitSign == northNode.Sign));
                        _myChartContent.AddRange(northNodeContent.Where(x => x.TransitHouse == northNode.House));
                    }
                    else
                    {
                        // When IsRising holds, Planet is replaced by the Rising text, so the
                        // title, content matching and house lookup all use that one form.
                        Planet = Planet.IsRising() ? Utilities.Enums.Planet.Rising.ToText() : Planet;
                        // With Zodiac "Libra", Planet "Venus" gives "Venus in Libra", a rising
                        // planet gives "Libra" followed by the rising text, and the Midheaven
                        // gives "MC in Libra".
                        Title = IsRelationshipTabEnabled ?
                            Planet.IsRising() ?
                                $"{Zodiac} {Planet}" :
                                $"{Planet} in {Zodiac}" :
                            $"MC in {Zodiac}";
                        var planetContent = myChartContent.Where(x => x.NatalPlanet == Planet);
                        _myChartContent.AddRange(planetContent.Where(x => x.TransitSign == Zodiac));
                        // -1 marks a planet absent from the horoscope; in that case only
                        // sign-matched content is added and house content is skipped.
                        var houseId = userProfile.Horoscope.Planets.FirstOrDefault(x => x.Name == Planet)?.House ?? -1;
                        if (houseId != -1)
                            _myChartContent.AddRange(planetContent.Where(x => x.TransitHouse == houseId));
                    }

                    // Index separates the content between the About and Relationships tabs.
                    AboutTabViewModel.Content = _myChartContent.Where(x => x.Index == 0).ToList();
                    RelationshipsTabViewModel.Content = _myChartContent.Where(x => x.Index == 1).ToList();
                    // The Aspects tab receives only the planet name and loads its own content when
                    // initialised.
                    AspectsTabViewModel.Planet = Planet;
                }


                // Only the visible tab is initialised on each reload; any index other than 0, 1 or
                // 2 initialises none.
                switch (SelectedIndex)
                {
                    case 0:
                        await AboutTabViewModel.InitAsync();
                        break;
                    case 1:
                        await RelationshipsTabViewModel.InitAsync();
                        break;
                    case 2:
                        await AspectsTabViewModel.InitAsync();
                        break;
                }
            }, fetchFromApi, null, true, true);
        }

        /// <summary>
        /// Messages other than the birth-time update are ignored.
        /// </summary>
        public void Receive(string message)
        {
            if (message.Equals("OnBirthTimeUpdatedMessage"))
            {
                // Clearing the list makes the next reload rebuild it from fresh content using the
                // new birth data.
                _myChartContent.Clear();
                // Receive is synchronous, so the reload is started without being awaited.
                ReloadDataAsync().ConfigureAwait(false);
            }
        }
    }
}
