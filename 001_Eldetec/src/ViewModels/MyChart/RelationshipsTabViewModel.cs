/*
 * Fills the relationships tab of a chart detail screen from a Content list that must be assigned
 * before InitAsync runs. InitAsync hands its work as a delegate to the base class's
 * GetFromApiAsync. That work reads the cached user profile and the subscription state to set the
 * sneak-peek and premium flags, and checks whether the first entry's natal planet is the nodes to
 * choose the image and the page-view label. It then builds a header and an ordered list of
 * expandable card cells with duplicate content removed. With null or empty Content it changes
 * nothing.
 */
using Eldetec.Services.Analytics;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using System;

using Eldetec.Pages.MyChart;
using Eldetec.Services.Subscription;
using Eldetec.Models.Data;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.MyChart.Cells;
using Eldetec.Utilities.Constants;

namespace Eldetec.ViewModels.MyChart;
public class RelationshipsTabViewModel : BaseViewModel
{
    private readonly IAnalyticsService _analytics;
    private readonly ISubscriptionService _subscription;
    private bool _isNodes;
    private bool _isPremium;
    private string _header;
    private string _planetImage;
    private bool _isInSneakPeekMode;
    private List<MyChartContent> _content;
    private List<ExpandableDetailCellViewModel> _items;

    public bool IsNodes
    {
        get => _isNodes;
        set
        {
            if (_isNodes == value)
            {
                return;
            }

            _isNodes = value;
            OnPropertyChanged(nameof(IsNodes));
        }
    }

    public bool IsPremium
    {
        get => _isPremium;
        set
        {
            if (_isPremium == value)
            {
                return;
            }

            _isPremium = value;
            OnPropertyChanged(nameof(IsPremium));
        }
    }

    public string Header
    {
        get => _header;
        set
        {
            if (string.Equals(_header, value, StringComparison.Ordinal))
            {
                return;
            }

            _header = value;
            OnPropertyChanged(nameof(Header));
        }
    }

    public string PlanetImage
    {
        get => _planetImage;
        set
        {
            if (string.Equals(_planetImage, value, StringComparison.Ordinal))
            {
                return;
            }

            _planetImage = value;
            OnPropertyChanged(nameof(PlanetImage));
        }
    }

    public bool IsInSneakPeekMode
    {
        get => _isInSneakPeekMode;
        set
        {
            if (_isInSneakPeekMode == value)
            {
                return;
            }

            _isInSneakPeekMode = value;
            OnPropertyChanged(nameof(IsInSneakPeekMode));
        }
    }

    /// <summary>
    /// Nothing in this class fills this list, so whoever opens the tab has to set it before calling
    /// InitAsync.
    /// </summary>
    public List<MyChartContent> Content
    {
        get => _content;
        set
        {
            if (Equals(_content, value))
            {
                return;
            }

            _content = value;
            OnPropertyChanged(nameof(Content));
        }
    }

    public List<ExpandableDetailCellViewModel> Items
    {
        get => _items;
        set
        {
            if (Equals(_items, value))
            {
                return;
            }

            _items = value;
            OnPropertyChanged(nameof(Items));
        }
    }

    public RelationshipsTabViewModel(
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

    public override Task InitAsync()
    {
        return GetFromApiAsync(async () =>
        {
            // The null-conditional with == true treats both null and empty Content as nothing to
            // show, so every property keeps its previous value.
            if (Content?.Any() == true)
            {
                var user = await _cache.GetObjectAsync<EldetecUserModel>("UserProfile");
                var active = await _subscription.IsAppSubscriptionActive();
                // The sneak-peek flag applies only to users without an active subscription, so a
                // subscriber whose cached flag is set still gets false.
                IsInSneakPeekMode = user?.IsInSneakPeekMode == true && !active;
                // With the flag set and no subscription, sneak peek and premium are both true;
                // with no flag and no subscription, both are false; a subscriber is premium either
                // way.
                IsPremium = IsInSneakPeekMode || active;
                // Only the first entry decides the planet; Content is known to be non-empty at
                // this point, so FirstOrDefault returns an item.
                IsNodes = Content.FirstOrDefault().NatalPlanet.IsNodes();
                if (IsNodes)
                {
                    // The nodes get a fixed page label and no PlanetImage assignment, so
                    // PlanetImage keeps whatever value it had before.
                    _analytics.LogPageView($"My Chart Relationship Tab {Planet.Nodes.ToPlanetTitleText()}", typeof(MyChartDetailPage).ToString());
                }
                else
                {
                    PlanetImage = Content.FirstOrDefault().NatalPlanet.PlanetToImageNameLevel2();
                    _analytics.LogPageView($"My Chart Relationship Tab {Content.FirstOrDefault().NatalPlanet}", typeof(MyChartDetailPage).ToString());
                }
                // Only entries with a non-empty transit sign contribute to the header and the
                // cards. The query is deferred and is evaluated again at each use below.
                var values = Content.Where(x => !string.IsNullOrEmpty(x.TransitSign));
                // Duplicate headers drop out, so headers "A", "B", "A" produce one "A" and one "B"
                // joined by a space.
                Header = string.Join(" ", values.Select(x => x.Header).ToList().Distinct());
                // Cards with identical Content text are merged, keeping the first one seen, and
                // the rest are sorted by Index. For example, (2,"x"), (0,"y"), (1,"x") become
                // (0,"y"), (2,"x").
                var cardList = values
                    .SelectMany(x => x.Cards)
                    .GroupBy(g => g.Content)
                    .Select(s => s.FirstOrDefault())
                    .OrderBy(x => x.Index);

                // If no card qualifies, this check fails and Items keeps its previous list.
                if (cardList != null && cardList.Any())
                {
                    // Only the card with Index 0 starts expanded; every cell uses
                    // AppConstants.White for the icon and AppConstants.GulfBlue for the
                    // background.
                    Items = cardList
                        .Select(x => new ExpandableDetailCellViewModel(x, x.Index == 0, AppConstants.White, AppConstants.GulfBlue))
                        .ToList();
                }
            }
        });
    }
}
