/*
 * Shows a confirmation message built from a name received as a Shell query parameter, under a
 * status bar styled for this page. InitAsync formats the message from Name. BackAsync restores the
 * black bar and climbs two route levels, while the gift command keeps this page's bar style and
 * climbs only one.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Eldetec.Resources.Strings;
using Eldetec.Services.Cache;
using Eldetec.Services.Dialog;
using Eldetec.Services.Loading;
using Eldetec.Services.Logging;
using Eldetec.Services.Navigation;
using Eldetec.Services.Notification;
using Eldetec.Services.Platform;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace Eldetec.ViewModels.Connections
{
    [QueryProperty(NameKey, NameKey)]
    public partial class ConfirmationGiftViewModel : BaseViewModel
    {
        public const string NameKey = "Name";
        private string name;
        private readonly IDeviceInfo _deviceInfo;
        private bool invited;
        /// <summary>
        /// Starts as the message formatted with an empty name, so the binding has text before
        /// InitAsync inserts the received one.
        /// </summary>
        private string confirmationGiftMessage3 = string.Format(Strings.ConfirmationGiftMessage3, string.Empty);

        public string Name
        {
            get => name;
            set
            {
                if (!string.Equals(name, value))
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        public bool Invited
        {
            get => invited;
            set
            {
                if (invited == value)
                {
                    return;
                }
                invited = value;
                OnPropertyChanged(nameof(Invited));
            }
        }

        public string ConfirmationGiftMessage3
        {
            get => confirmationGiftMessage3;
            set
            {
                if (confirmationGiftMessage3 != value)
                {
                    confirmationGiftMessage3 = value;
                    OnPropertyChanged(nameof(ConfirmationGiftMessage3));
                }
            }
        }

        public ConfirmationGiftViewModel(ICacheService cache, IDialogService dialog, ILoadingService loading, 
            ILoggingService logging, IPlatformService platform, INavigationService navigation,
            ILocalNotificationService localNotification, IDeviceInfo deviceInfo)
            : base (cache, dialog, loading, logging, platform, navigation, localNotification)
        {
            _deviceInfo = deviceInfo;
        }

        public override Task InitAsync()
        {
            // Same platform split as GiftAsync: transparent on iOS, Blue100 elsewhere.
            _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);
            // Reads Name, so the query value has to be in place before this runs for the message
            // to contain it.
            ConfirmationGiftMessage3 = string.Format(Strings.ConfirmationGiftMessage3, Name.WithApostrophe());
            return base.InitAsync();
        }

        public override Task BackAsync()
        {
            // Leaves this page and the one beneath it by going up two route levels, after
            // switching the bar back to black.
            _platform.SetStatusBarStyle(AppConstants.Black);

            return _navigation.GoToAsync("../..");
        }

        [RelayCommand]
        private Task GiftAsync()
        {
            // Re-applies this page's bar style instead of the black one, because this path returns
            // only one level.
            _platform.SetStatusBarStyle(_deviceInfo.Platform == DevicePlatform.iOS ? AppConstants.Transparent : AppConstants.Blue100, true);

            return _navigation.GoToAsync("..");
        }
    }
}
