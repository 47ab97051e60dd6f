/*
 * Displays a comparison between two users' charts, received as Shell query parameters, as three
 * headline cells and a list of the remaining comparisons. The navigation layer fills PrimaryUser,
 * SecondaryUser and a JSON chart through the QueryProperty keys. InitAsync then sets the status
 * bar and builds Sun, Moon, Rising and Items from the parsed chart's comparisons. BackAsync
 * restores the dark status bar before the base class leaves the page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Eldetec.Models.Response;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Enums;
using Eldetec.ViewModels.Connections.Cells;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Eldetec.ViewModels.Connections
{
    /// <summary>
    /// Each attribute binds a query key to the property of the same name, so the constants below
    /// are the parameter names a route must use to reach these properties.
    /// </summary>
    [QueryProperty(PrimaryUserKey, PrimaryUserKey)]
    [QueryProperty(SecondaryUserKey, SecondaryUserKey)]
    [QueryProperty(ComparisonChartKey, ComparisonChartKey)]
    public class CompareChartViewModel : BaseViewModel
    {
        public const string PrimaryUserKey = "PrimaryUser";
        private string primaryUser;
        public const string SecondaryUserKey = "SecondaryUser";
        private string secondaryUser;
        public const string ComparisonChartKey = "ComparisonChartParam";
        /// <summary>
        /// Holds the chart parsed from ComparisonChartParam; it stays null until a non-empty value
        /// arrives, and InitAsync builds every cell from it.
        /// </summary>
        private CosmicComparisonChart _comparisonChart;
        private readonly IDeviceInfo _deviceInfo;
        private CompareChartCellViewModel sun;
        private CompareChartCellViewModel moon;
        private CompareChartCellViewModel rising;
        private List<CompareChartCellViewModel> items;

        public string PrimaryUser
        {
            get => primaryUser;
            set
            {
                if (!string.Equals(primaryUser, value))
                {
                    primaryUser = value;
                    OnPropertyChanged(nameof(PrimaryUser));
                }
            }
        }

        public string SecondaryUser
        {
            get => secondaryUser;
            set
            {
                if (!string.Equals(secondaryUser, value))
                {
                    secondaryUser = value;
                    OnPropertyChanged(nameof(SecondaryUser));
                }
            }
        }

        /// <summary>
        /// Write-only sink for the query value: the JSON is parsed at once and the property is
        /// never read back. Null or empty input returns early and keeps any chart parsed before.
        /// </summary>
        public string ComparisonChartParam
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                _comparisonChart = JsonConvert.DeserializeObject<CosmicComparisonChart>(value);
            }
        }

        public CompareChartCellViewModel Sun
        {
            get => sun;
            set
            {
                if (Equals(sun, value))
                {
                    return;
                }
                sun = value;
                OnPropertyChanged(nameof(Sun));
            }
        }

        public CompareChartCellViewModel Moon
        {
            get => moon;
            set
            {
                if (Equals(moon, value))
                {
                    return;
                }
                moon = value;
                OnPropertyChanged(nameof(Moon));
            }
        }

        public CompareChartCellViewModel Rising
        {
            get => rising;
            set
            {
                if (Equals(rising, value))
                {
                    return;
                }
                rising = value;
                OnPropertyChanged(nameof(Rising));
            }
        }

        public List<CompareChartCellViewModel> Items
        {
            get => items;
            set
            {
                if (Equals(items, value))
                {
                    return;
                }
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public CompareChartViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading,
            ILoggingService logging, IPlatformService platform, INavigationService navigation,
            ILocalNotificationService localNotification, IDeviceInfo deviceInfo)
            : base(cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            _deviceInfo = deviceInfo;
        }

        public override Task InitAsync()
        {
            // iOS gets a transparent bar and every other platform gets the Chartreuse300 colour.
            _platform.SetStatusBarStyle(
                _deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Chartreuse300,
                true);

            // The headline cells pick comparisons by the fixed indices 0, 1 and 2; a missing
            // chart, list or index passes a null comparison to the cell instead of throwing here.
            Sun = new(Planet.Sun, _comparisonChart?.Comparisons?.FirstOrDefault(x => x.Index == 0));
            Moon = new(Planet.Moon, _comparisonChart?.Comparisons?.FirstOrDefault(x => x.Index == 1));
            Rising = new(Planet.Rising, _comparisonChart?.Comparisons?.FirstOrDefault(x => x.Index == 2));
            // Items skips the three lowest indices after sorting, so comparisons with indices 0
            // through 9 give seven cells for 3 to 9. Items is null when the chart or its
            // comparison list is null.
            Items = _comparisonChart?.Comparisons?
                .OrderBy(x => x.Index)
                .Skip(3)
                .Select(x => new CompareChartCellViewModel(x))
                .ToList();
            return base.InitAsync();
        }

        public override Task BackAsync()
        {
            // Reset the page-specific status bar style before the base class navigates away.
            _platform.SetStatusBarStyle(AppConstants.Black900);

            return base.BackAsync();
        }
    }
}
