/*
 * Backs a popup shown after a contact request, offering to add a chart and routing the user to the
 * add-chart page, a paywall, or back up the navigation stack. InitAsync reads HasUser and
 * Connection, so both need values first. It then swaps in the found-user texts, checks the
 * subscription, loads the cached connection list and sets a dashboard reload flag. AddChartAsync
 * closes the popup and picks a route from HasUser, premium status and the cached counts. BackAsync
 * and ViewChartAsync share the same exit.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Models.Request;
using Eldetec.Models.Response;
using Eldetec.Resources.Strings;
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
using Eldetec.ViewModels.Subscriptions;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using RGPopup.Maui.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Eldetec.ViewModels.Connections
{
    public partial class ConfirmationInviteViewModel : BaseViewModel
    {
        /// <summary>
        /// Snapshot of the cached connection list taken in InitAsync; AddChartAsync counts a null
        /// snapshot as zero charts.
        /// </summary>
        private ConnectionListResponse _connections;
        private readonly ISubscriptionService _subscription;
        private bool hasUser;
        private bool isPremium;
        private ConnectionRequest connection;
        /// <summary>
        /// These defaults are the texts for the no-user case; InitAsync replaces all three when
        /// HasUser is true.
        /// </summary>
        private string title = Strings.ContactRequestTitle2;
        private string description = Strings.ContactRequestMessage2;
        private string actionTitle = Strings.Add_Chart_Manually;

        public bool HasUser
        {
            get => hasUser;
            set
            {
                if (hasUser == value)
                {
                    return;
                }
                hasUser = value;
                OnPropertyChanged(nameof(HasUser));
            }
        }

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
                OnPropertyChanged(nameof(IsPremium));
            }
        }

        public ConnectionRequest Connection
        {
            get => connection;
            set
            {
                if (Equals(connection, value))
                {
                    return;
                }
                connection = value;
                OnPropertyChanged(nameof(Connection));
            }
        }

        public string Title
        {
            get => title;
            set
            {
                if (!string.Equals(title, value))
                {
                    title = value;
                    OnPropertyChanged(nameof(Title));
                }
            }
        }

        public string Description
        {
            get => description;
            set
            {
                if (!string.Equals(description, value))
                {
                    description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
        }

        public string ActionTitle
        {
            get => actionTitle;
            set
            {
                if (!string.Equals(actionTitle, value))
                {
                    actionTitle = value;
                    OnPropertyChanged(nameof(ActionTitle));
                }
            }
        }

        public ConfirmationInviteViewModel (ICacheService cache, IDialogService dialog, 
            ILoadingService loading, ILoggingService logging, IPlatformService platform, 
            INavigationService navigation, ISubscriptionService subscription, ILocalNotificationService localNotification)
            : base (cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            _subscription = subscription;
        }

        public override async Task InitAsync()
        {
            if (HasUser)
            {
                Title = Strings.ContactRequestTitle1;
                // Connection has to be non-null here, because its first name is read whenever
                // HasUser is set.
                Description = string.Format(Strings.ContactRequestMessage1, Connection.FirstName.WithApostrophe());
                ActionTitle = Strings.Add_Another_Chart;
            }

            IsPremium = await _subscription.IsAppSubscriptionActive();

            _connections = await _cache.GetObjectAsync<ConnectionListResponse>(CacheKeys.GetConnectionsAsync);

            // Stores a cache flag named ReloadDashboard as true on every init, whatever the user
            // picks next.
            await _cache.InsertObjectAsync<bool>("ReloadDashboard", true);
        }

        public override async Task BackAsync()
        {
            // The popup is closed before the Shell route climbs two levels, and the status bar is
            // reset only after both steps finish.
            await PopupNavigation.Instance.PopAsync();
            await _navigation.GoToAsync("../..");

            _platform.SetStatusBarStyle(AppConstants.Black);
        }

        [RelayCommand]
        private async Task AddChartAsync()
        {
            // Every path starts by closing the popup, including the early return for an existing
            // user.
            await PopupNavigation.Instance.PopAsync();
            if (HasUser)
            {
                await _navigation.GoToAsync("..");
                return;
            }

            // Counts active connections that are not Connected but do have a zodiac; a null
            // connection list or null active list gives 0.
            var chartCount = _connections?
                .ActiveConnections?
                .Where(x => x.StatusType != ConnectionStatus.Connected)
                .Count(x => x.UserZodiac != null) ?? 0;
            // Premium users are capped at 10 such charts: with 10 or more they go up two levels
            // and see a toast instead of reaching the add page.
            if (this.IsPremium && chartCount >= 10)
            {
                await _navigation.GoToAsync($"../..");

                _dialog.ShowToast(Strings.Custom_chart_limit__10__reached, Strings.Ok, AppConstants.Blue200.ToColor(), AppConstants.Burgundy900.ToColor(), AppConstants.Burgundy900.ToColor(), ToastLength.Long);
                return;
            }

            var builder = new UriBuilder();
            // The target page receives the connection as JSON under ConnectionParam and this class
            // name under Screen.
            builder.AppendQueryParameter("ConnectionParam", JsonConvert.SerializeObject(Connection));

            // A null _connections makes this comparison false, so a free user with no cached list
            // goes to AddChart. A free user with TotalCount 2 or more sees the paywall, and
            // premium users under the cap reach AddChart.
            if (!IsPremium && _connections?.TotalCount >= 2)
            {
                builder.AppendQueryParameter("Screen", GetType().Name);
                await _navigation.GoToAsync($"{nameof(ConnectionPaywallViewModel)}{builder.Query}", true);
            }
            else
            {
                builder.AppendQueryParameter("Screen", GetType().Name);
                await _navigation.GoToAsync($"{nameof(AddChartViewModel)}{builder.Query}", true);
            }
        }

        [RelayCommand]
        private Task ViewChartAsync() => BackAsync();
    }
}
