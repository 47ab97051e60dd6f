/*
 * Loads the natal aspects for one planet from the cache and sorts them into four lists of
 * expandable cells, each with its own section title. InitAsync reads Planet, the cached user
 * profile and the subscription state first, and then fills the lists. The Expanded command
 * collapses every other cell when one opens. ScrolledAsync finds the first list that has an open
 * cell and passes it to MarkAsReadNatalAspect. That method either stores the aspect as read or
 * opens the aspect helper page. The _aspectHelperDisplayed flag is shared between the helper path
 * and InitAsync: when it is set, the next InitAsync call returns without rebuilding the lists.
 */
namespace Eldetec.ViewModels.MyChart
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Threading.Tasks;

    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;

    using Eldetec.Models.Response;
    using Eldetec.Pages.MyChart;
    using Eldetec.Services.Analytics;
    using Eldetec.Services.Cache;
    using Eldetec.Services.Dialog;
    using Eldetec.Services.Loading;
    using Eldetec.Services.Logging;
    using Eldetec.Services.Navigation;
    using Eldetec.Services.Notification;
    using Eldetec.Services.Platform;
    using Eldetec.Services.Subscription;
    using Eldetec.Services.Transit;
    using Eldetec.Utilities.Extensions;
    using Eldetec.ViewModels.MyChart.Cells;

    public partial class AspectsTabViewModel : BaseViewModel
    {
        #region Fields

        private readonly ITransitService _transit;
        private readonly IAnalyticsService _analytics;
        private readonly ISubscriptionService _subscription;
        /// <summary>
        /// Guards ScrolledAsync so a second scroll event is ignored while the first is still
        /// awaiting the cache or navigation. It is reset in a finally block.
        /// </summary>
        private bool _isScrollingActive;
        /// <summary>
        /// Set just before navigating to the aspect helper. The next InitAsync call clears it and
        /// returns early, so the lists and their expanded state stay as they were.
        /// </summary>
        private bool _aspectHelperDisplayed;

        #endregion

        #region Constructors

        public AspectsTabViewModel(
            ICacheService cache,
            IDialogService dialog,
            ILoadingService loading,
            ILoggingService logging,
            IPlatformService platform,
            INavigationService navigation,
            ILocalNotificationService localNotification,
            IAnalyticsService analytics,
            ITransitService transit,
            ISubscriptionService subscription)
            : base(cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            this._analytics = analytics;
            this._transit = transit;
            this._subscription = subscription;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each setter raises PropertyChanged only when the value really changes. String properties
        /// compare with ordinal equality, so a change that only differs in case still counts as a
        /// change.
        /// </summary>
        private bool isNodes;
        public bool IsNodes
        {
            get => isNodes;
            set
            {
                if (isNodes == value)
                {
                    return;
                }

                isNodes = value;
                OnPropertyChanged();
            }
        }

        private bool isPremium;
        public bool IsPremium
        {
            get => isPremium;
            set
            {
                if (isPremium == value)
                {
                    return;
                }

                isPremium = value;
                OnPropertyChanged();
            }
        }

        private string header;
        public string Header
        {
            get => header;
            set
            {
                if (string.Equals(header, value, StringComparison.Ordinal))
                {
                    return;
                }

                header = value;
                OnPropertyChanged();
            }
        }

        private string planet;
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

        private string planetImage;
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

        private string conjunctionsTitle;
        public string ConjunctionsTitle
        {
            get => conjunctionsTitle;
            set
            {
                if (string.Equals(conjunctionsTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                conjunctionsTitle = value;
                OnPropertyChanged();
            }
        }

        private string trinesAndSextilesTitle;
        public string TrinesAndSextilesTitle
        {
            get => trinesAndSextilesTitle;
            set
            {
                if (string.Equals(trinesAndSextilesTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                trinesAndSextilesTitle = value;
                OnPropertyChanged();
            }
        }

        private string squaresTitle;
        public string SquaresTitle
        {
            get => squaresTitle;
            set
            {
                if (string.Equals(squaresTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                squaresTitle = value;
                OnPropertyChanged();
            }
        }

        private string oppositionsTitle;
        public string OppositionsTitle
        {
            get => oppositionsTitle;
            set
            {
                if (string.Equals(oppositionsTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                oppositionsTitle = value;
                OnPropertyChanged();
            }
        }

        private bool isInSneakPeekMode;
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

        /// <summary>
        /// List&lt;T&gt; does not override Equals, so this check compares references. Assigning a
        /// new list always notifies, while changing items inside the same list does not.
        /// ExpandedCommand is also announced so bindings that take it from this view model read it
        /// again.
        /// </summary>
        private List<ExpandableCellViewModel> conjunctions;
        public List<ExpandableCellViewModel> Conjunctions
        {
            get => conjunctions;
            set
            {
                if (Equals(conjunctions, value))
                {
                    return;
                }

                conjunctions = value;
                OnPropertyChanged(nameof(ExpandedCommand));
                OnPropertyChanged();
            }
        }

        private List<ExpandableCellViewModel> trinesAndSextiles;
        public List<ExpandableCellViewModel> TrinesAndSextiles
        {
            get => trinesAndSextiles;
            set
            {
                if (Equals(trinesAndSextiles, value))
                {
                    return;
                }

                trinesAndSextiles = value;
                OnPropertyChanged(nameof(ExpandedCommand));
                OnPropertyChanged();
            }
        }

        private List<ExpandableCellViewModel> squares;
        public List<ExpandableCellViewModel> Squares
        {
            get => squares;
            set
            {
                if (Equals(squares, value))
                {
                    return;
                }

                squares = value;
                OnPropertyChanged(nameof(ExpandedCommand));
                OnPropertyChanged();
            }
        }

        private List<ExpandableCellViewModel> oppositions;
        public List<ExpandableCellViewModel> Oppositions
        {
            get => oppositions;
            set
            {
                if (Equals(oppositions, value))
                {
                    return;
                }

                oppositions = value;
                OnPropertyChanged(nameof(ExpandedCommand));
                OnPropertyChanged();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs inside GetFromApiAsync with the spinner turned off. Planet is read throughout, so
        /// it needs to be set before this runs.
        /// </summary>
        public override Task InitAsync() => GetFromApiAsync(async () =>
        {
            if (_aspectHelperDisplayed)
            {
                _aspectHelperDisplayed = false;
                return;
            }

            var eldetecUser = await _cache.GetObjectAsync<Models.Data.EldetecUserModel>("UserProfile");
            IsNodes = Planet.IsNodes();
            var isSubscriptionActive = await _subscription.IsAppSubscriptionActive();

            // Sneak peek applies only when the cached profile has the flag and there is no active
            // subscription. A missing profile counts as false. For example, flag true with an
            // active subscription gives IsInSneakPeekMode false and IsPremium true. Flag false
            // with no subscription gives false for both.
            IsInSneakPeekMode = (eldetecUser?.IsInSneakPeekMode ?? false) && !isSubscriptionActive;
            IsPremium = IsInSneakPeekMode || isSubscriptionActive;

            // Nodes are logged under one combined title and get no planet image. Other planets log
            // their own name and set PlanetImage.
            if (IsNodes)
            {
                _analytics.LogPageView(
                    $"My Chart Aspects Tab {Utilities.Enums.Planet.Nodes.ToPlanetTitleText()}",
                    typeof(MyChartDetailPage).ToString());
            }
            else
            {
                PlanetImage = Planet.PlanetToImageNameLevel2();
                _analytics.LogPageView(
                    $"My Chart Aspects Tab {Planet}",
                    typeof(MyChartDetailPage).ToString());
            }

            var natalAspectContent = await _cache.GetObjectAsync<List<NatalAspectResponse>>("NatalAspectContent");

            // A missing or empty cached list triggers GetAndFetchLatest with the transit service
            // as the fetch function. The list is then read from the cache again, because the
            // result of that call is not used directly.
            if (natalAspectContent is null || !natalAspectContent.Any())
            {
                await _cache.GetAndFetchLatest<List<NatalAspectResponse>>(
                    "NatalAspectContent",
                    _transit.GetNatalAspectsAsync);

                natalAspectContent = await _cache.GetObjectAsync<List<NatalAspectResponse>>("NatalAspectContent");
            }

            // Keeps only aspects whose NatalPlanet text matches the aspect form of Planet. If the
            // content is still null after the fetch, the empty list below lets every section come
            // out empty instead of failing.
            var natalAspects = natalAspectContent?.Where(x => x.NatalPlanet == Planet.ToPlanetAspect().ToText()).ToList();
            natalAspects ??= new List<NatalAspectResponse>();

            // Uses the first distinct intro text. When no aspects match, Header becomes null.
            Header = natalAspects
                .Select(x => x.PlanetIntro)
                .Distinct()
                .FirstOrDefault();

            // Nodes get their own wording for each section title. Other planets get the general
            // wording.
            ConjunctionsTitle = IsNodes
                ? Resources.Strings.Strings.New_Priorities__New_Future
                : Resources.Strings.Strings.Powerful_Connection;

            Conjunctions = natalAspects
                .Where(x => x.Aspect == Utilities.Enums.AspectType.Conjunct)
                .Select(x => new ExpandableCellViewModel(x, isExpanded: false))
                .ToList();

            TrinesAndSextilesTitle = IsNodes
                ? Resources.Strings.Strings.Recognize_Your_Allies
                : Resources.Strings.Strings.Natural_Gifts;

            // Trines and sextiles share one list and one title.
            TrinesAndSextiles = natalAspects
                .Where(x => x.Aspect is Utilities.Enums.AspectType.Trine or Utilities.Enums.AspectType.Sextile)
                .Select(x => new ExpandableCellViewModel(x, isExpanded: false))
                .ToList();

            Squares = natalAspects
                .Where(x => x.Aspect == Utilities.Enums.AspectType.Square)
                .Select(x => new ExpandableCellViewModel(x, isExpanded: false))
                .ToList();

            // The squares title is empty when there are no squares, so an empty section shows no
            // heading.
            SquaresTitle = Squares.Any()
                ? IsNodes
                    ? Resources.Strings.Strings.The_Bridge_Between_Your_Past_and_Future
                    : Resources.Strings.Strings.Growing_Pains
                : string.Empty;

            Oppositions = natalAspects
                .Where(x => x.Aspect == Utilities.Enums.AspectType.Opposition)
                .Select(x => new ExpandableCellViewModel(x, isExpanded: false))
                .ToList();

            // For a planet that is not a node, squares and oppositions share one heading. With
            // both present, squares get that heading and oppositions get an empty one. With
            // oppositions only, they take the heading themselves. Nodes always give oppositions
            // their own title whenever any exist.
            OppositionsTitle = Oppositions.Any()
                ? IsNodes
                    ? Resources.Strings.Strings.Keep_the_Gifts__Throw_Away_the_Rest
                    : Squares.Any() ? string.Empty : Resources.Strings.Strings.Growing_Pains
                : string.Empty;
        }, showLoadingSpinner: false);

        #endregion

        /// <summary>
        /// Runs when a cell is expanded. It closes every other cell in all four lists, so only the
        /// given cell stays open. Each filter is copied with ToList before ForEach, and a null list
        /// is skipped. If the cell is not expanded, nothing changes.
        /// </summary>
        [RelayCommand]
        private void Expanded(ExpandableCellViewModel cell)
        {
            if (cell.IsExpanded)
            {
                Conjunctions?.Where(s => s != cell).ToList().ForEach(x => x.IsExpanded = false);
                TrinesAndSextiles?.Where(s => s != cell).ToList().ForEach(x => x.IsExpanded = false);
                Squares?.Where(s => s != cell).ToList().ForEach(x => x.IsExpanded = false);
                Oppositions?.Where(s => s != cell).ToList().ForEach(x => x.IsExpanded = false);
            }
        }

        [RelayCommand]
        private void Collapsed(ExpandableCellViewModel cell) => cell.IsExpanded = false;

        [RelayCommand]
        private async Task ScrolledAsync()
        {
            // Overlapping calls return at once instead of queuing.
            if (!_isScrollingActive)
            {
                try
                {
                    _isScrollingActive = true;
                    // Marking as read and the helper page only apply while the HasSeenAspectHelper
                    // cache value is false.
                    if (!await _cache.GetObjectAsync<bool>("HasSeenAspectHelper"))
                    {
                        var readItems = await _cache.GetAllByTypeAsync<NatalAspectModel>();

                        // The lists are checked in order: conjunctions, trines and sextiles,
                        // squares, oppositions. Only the first list that holds an expanded cell is
                        // handled on each scroll.
                        if (Conjunctions?.Any(x => x.IsExpanded) is true)
                        {
                            await MarkAsReadNatalAspect(readItems, Conjunctions);
                            return;
                        }

                        if (TrinesAndSextiles?.Any(x => x.IsExpanded) is true)
                        {
                            await MarkAsReadNatalAspect(readItems, TrinesAndSextiles);
                            return;
                        }

                        if (Squares?.Any(x => x.IsExpanded) is true)
                        {
                            await MarkAsReadNatalAspect(readItems, Squares);
                            return;
                        }

                        if (Oppositions?.Any(x => x.IsExpanded) is true)
                        {
                            await MarkAsReadNatalAspect(readItems, Oppositions);
                            return;
                        }
                    }
                }
                finally
                {
                    // Runs on every exit, including the early returns and any exception from the
                    // cache, so scrolling is never left blocked.
                    _isScrollingActive = false;
                }
            }
        }

        /// <summary>
        /// The first time an expanded aspect is scrolled, it is stored under HasReadNatalAspect. On
        /// a later scroll with a matching stored record, the method sets _aspectHelperDisplayed,
        /// waits 500 milliseconds and navigates to the helper page.
        /// </summary>
        private async Task MarkAsReadNatalAspect(IEnumerable<NatalAspectModel> readItems, List<ExpandableCellViewModel> items)
        {
            if (items is null)
            {
                return;
            }

            // Get Item
            var itemFound = items.FirstOrDefault(x => x.IsExpanded);

            if (itemFound is null)
            {
                return;
            }

            // The cell's Value holds the response object it was built from in InitAsync.
            var aspect = itemFound.Value as NatalAspectResponse;

            // Check wether Item exist in read items
            var hasReadAspect = readItems?.Any(x =>
                x.Title == aspect.Title &&
                x.PlanetContent == aspect.PlanetContent &&
                x.NatalPlanet == aspect.TransitPlanet &&
                x.TransitPlanet == aspect.NatalPlanet) is true;

            if (!hasReadAspect)
            {
                var cachedAspect = new NatalAspectModel(aspect);
                // The stored model is built from the response, so a later scroll over the same
                // aspect finds it in readItems.
                await _cache.InsertObjectAsync("HasReadNatalAspect", cachedAspect);
            }
            else
            {
                // The flag is set before navigating so that the InitAsync call made when this page
                // shows again keeps the current lists.
                _aspectHelperDisplayed = true;
                await Task.Delay(500);
                await _navigation.GoToAsync("AspectHelperViewModel", true);
            }
        }
    }
}
