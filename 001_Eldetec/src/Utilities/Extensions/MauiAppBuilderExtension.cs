/*
 * Registers the app's startup setup on a MAUI builder. It pins the culture to en-US, registers
 * platform APIs, app services and the in-app billing instance as singletons, registers view models
 * as transients, and binds an AppConfig object from an embedded JSON resource. Image-library
 * settings are applied through an IMauiInitializeService, which MAUI runs with the built provider.
 * The SetBindingContext helpers later pull view models from App.ServiceProvider, so they only work
 * once that provider exists and holds these registrations.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.Reflection;
using Eldetec.Services.Authentication;
using Eldetec.Services.Connection;
using Eldetec.Services.Dialog;
using Eldetec.Services.Google;
using Eldetec.Services.Logging;
using Eldetec.Services.Profile;
using Eldetec.Services.Storage;
using Eldetec.Services.Transit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;
using Eldetec.Services.Alert;
using Eldetec.Services.Notification;
using Eldetec.Services.Weather;
using Eldetec.Services.Api;
using Eldetec.Services.Cache;
using Eldetec.Services.App;
using Eldetec.Services.Subscription;
using Eldetec.Services.Sms;
using Eldetec.Services.Loading;
using Eldetec.Services.Platform;
using Eldetec.Services.Analytics;
using Eldetec.Services.Share;
using Eldetec.Services.Contacts;
using Eldetec.Services.Media;
using Eldetec.Services.Navigation;
using Eldetec.ViewModels;
using Eldetec.ViewModels.Authentication;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Dashboard;
using Eldetec.ViewModels.MyChart;
using Eldetec.ViewModels.Popup;
using Eldetec.ViewModels.Shared;
using Eldetec.ViewModels.Splash;
using Eldetec.ViewModels.Subscriptions;
using Eldetec.ViewModels.Transits;
using Eldetec.ViewModels.UserProfile;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Plugin.InAppBilling;
using FFImageLoading;
using FFImageLoading.Config;
using FFImageLoading.Work;
using Eldetec.Models.Configuration;

namespace Eldetec.Utilities.Extensions;

public static class MauiAppBuilderExtension
{
    /// <summary>
    /// Sets both the current thread and the process-wide defaults, so the calling thread and
    /// threads that take the default culture format numbers and dates as en-US whatever the device
    /// locale is.
    /// </summary>
    public static MauiAppBuilder ConfigureCulture(this MauiAppBuilder builder)
    {
        var culture = new System.Globalization.CultureInfo("en-US");
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
        System.Globalization.CultureInfo.DefaultThreadCurrentCulture = culture;
        System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = culture;

        return builder;
    }

    /// <summary>
    /// Every registration here is a singleton: one shared instance per container, so any state a
    /// service keeps is seen by every page and view model that resolves it.
    /// </summary>
    public static MauiAppBuilder ConfigureServices(this MauiAppBuilder builder)
    {
        // The image settings are applied once when the app is built, not here.
        builder.Services.AddSingleton<IMauiInitializeService>(new ImageServiceInitializer(services =>
        {
            // GetRequiredService throws if no IImageService is registered when MAUI runs the
            // initialize services.
            var imageService = services.GetRequiredService<IImageService>();
            // The parallel task limit always lands between 2 and 4: with 8 processors 8/2 gives 4,
            // Max(2,4) is 4 and Min(4,4) is 4; with 2 processors 2/2 gives 1, which Max raises to
            // 2; with 16 processors 16/2 gives 8, which Min caps at 4.
            imageService.Initialize(new Configuration
            {

                MaxMemoryCacheSize = 0,
                BitmapOptimizations = true,
                FadeAnimationEnabled = false,
                FadeAnimationForCachedImages = false,
                FadeAnimationDuration = 500,
                TransformPlaceholders = false,
                DownsampleInterpolationMode = InterpolationMode.Low,
                HttpHeadersTimeout = 30,
                HttpReadTimeout = 30,
                VerbosePerformanceLogging = false,
                VerboseMemoryCacheLogging = false,
                VerboseLoadingCancelledLogging = false,
                VerboseLogging = false,
                SchedulerMaxParallelTasks = Math.Min(4, Math.Max(2, (int)(Environment.ProcessorCount / 2d))),
                DiskCacheDuration = TimeSpan.FromDays(30),
                ExecuteCallbacksOnUIThread = false,
                StreamChecksumsAsKeys = true,
            });
        }));

        // These are existing instances, so the container hands out the same platform objects each
        // time. Each is registered under the declared type of its static property.
        builder.Services.AddSingleton(AppInfo.Current);
        builder.Services.AddSingleton(DeviceInfo.Current);
        // The type argument names IConnectivity explicitly, so consumers must request that
        // interface.
        builder.Services.AddSingleton<IConnectivity>(Connectivity.Current);
        builder.Services.AddSingleton(VersionTracking.Default);
        builder.Services.AddSingleton(Browser.Default);
        builder.Services.AddSingleton(DeviceDisplay.Current);
        builder.Services.AddSingleton(MediaPicker.Default);
        builder.Services.AddSingleton(FilePicker.Default);
        builder.Services.AddSingleton(Launcher.Default);
        builder.Services.AddSingleton(Geocoding.Default);
        builder.Services.AddSingleton(Geolocation.Default);
        builder.Services.AddSingleton(PhoneDialer.Default);
        builder.Services.AddSingleton(Email.Default);
        builder.Services.AddSingleton(Share.Default);
        // Type inference registers this under WeakReferenceMessenger itself, so constructors
        // asking for IMessenger will not receive it from this registration.
        builder.Services.AddSingleton(WeakReferenceMessenger.Default);

        // Interface-to-implementation pairs are built lazily on first resolve, and their
        // constructor dependencies come from the registrations in this method and the rest of the
        // container.
        builder.Services.AddSingleton<ILoggingService, LoggingService>();
        builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
        builder.Services.AddSingleton<IAlertService, AlertService>();
        builder.Services.AddSingleton<IDialogService, DialogService>();
        builder.Services.AddSingleton<IGooglePlacesService, GooglePlacesService>();
        builder.Services.AddSingleton<IS3Service, S3Service>();
        builder.Services.AddSingleton<IProfileService, ProfileService>();
        builder.Services.AddSingleton<IWeatherService, WeatherService>();
        builder.Services.AddSingleton<IApiService, ApiService>();
        builder.Services.AddSingleton<ICacheService, CacheService>();
        builder.Services.AddSingleton<IAppService, AppService>();
        builder.Services.AddSingleton<ITransitService, TransitService>();
        builder.Services.AddSingleton<ISubscriptionService, SubscriptionService>();
        builder.Services.AddSingleton<IConnectionsService, ConnectionsService>();
        builder.Services.AddSingleton<ISmsService, SmsService>();
        builder.Services.AddSingleton<ILoadingService, LoadingService>();
        builder.Services.AddSingleton<IPlatformService, PlatformService>();
        builder.Services.AddSingleton<IAnalyticsService, AnalyticsService>();
        builder.Services.AddSingleton<IShareService, ShareService>();
        builder.Services.AddSingleton<IContactsService, ContactsService>();
        builder.Services.AddSingleton<ILocalNotificationService, LocalNotificationService>();
        builder.Services.AddSingleton<INavigationService, NavigationService>();
        builder.Services.AddSingleton<IMediaService, MediaService>();

        // CrossInAppBilling.Current is registered as a ready instance under its property's
        // declared type.
        builder.Services.AddSingleton(CrossInAppBilling.Current);

        return builder;
    }

    /// <summary>
    /// Transient registration means each resolve builds a new view model, so every page or view
    /// that binds one gets its own state, while the singleton services it receives are shared.
    /// </summary>
    public static MauiAppBuilder ConfigureViewModels(this MauiAppBuilder builder)
    {
        // Splash

        builder.Services.AddTransient<LoadingViewModel>();

        // Authentication

        builder.Services.AddTransient<AccountRecoveryViewModel>();
        builder.Services.AddTransient<BirthRegistrationViewModel>();
        builder.Services.AddTransient<LoginWithEmailViewModel>();
        builder.Services.AddTransient<OnboardingStepOneViewModel>();
        builder.Services.AddTransient<ProfilePhotoRegistrationViewModel>();
        builder.Services.AddTransient<ResetPasswordViewModel>();

        // Dashboard

        builder.Services.AddTransient<DashboardViewModel>();
        builder.Services.AddTransient<MyProfileTabViewModel>();
        builder.Services.AddTransient<WeatherTabViewModel>();
        builder.Services.AddTransient<TransitsTabViewModel>();
        builder.Services.AddTransient<ConnectionsTabViewModel>();

        // Profile

        builder.Services.AddTransient<AccountSettingsViewModel>();
        builder.Services.AddTransient<EditAccountSettingsViewModel>();
        builder.Services.AddTransient<ProfileSettingsViewModel>();
        builder.Services.AddTransient<NotificationSettingsViewModel>();

        // Transits

        builder.Services.AddTransient<TransitQualityViewModel>();
        builder.Services.AddTransient<TransitPlanetViewModel>();
        builder.Services.AddTransient<TransitReminderViewModel>();

        // My Chart

        builder.Services.AddTransient<MyChartDetailViewModel>();
        builder.Services.AddTransient<AboutTabViewModel>();
        builder.Services.AddTransient<AspectsTabViewModel>();
        builder.Services.AddTransient<AspectHelperViewModel>();
        builder.Services.AddTransient<RelationshipsTabViewModel>();

        // Popup

        builder.Services.AddTransient<BirthTimeTipsViewModel>();

        // Shared & Subscriptions

        builder.Services.AddTransient<SupportViewModel>();
        builder.Services.AddTransient<AppUpdateViewModel>();
        builder.Services.AddTransient<SubscriptionPaywallViewModel>();
        builder.Services.AddTransient<ConnectionPaywallViewModel>();
        builder.Services.AddTransient<EarlyBirdPaywallViewModel>();

        // Connections

        builder.Services.AddTransient<AddChartViewModel>();
        builder.Services.AddTransient<EditChartViewModel>();
        builder.Services.AddTransient<ChartViewModel>();
        builder.Services.AddTransient<ChartDetailViewModel>();
        builder.Services.AddTransient<CompareChartViewModel>();
        builder.Services.AddTransient<AddPhoneViewModel>();
        builder.Services.AddTransient<ConfirmPhoneViewModel>();
        builder.Services.AddTransient<ConfirmationPhoneViewModel>();
        builder.Services.AddTransient<ContactsPermissionViewModel>();
        builder.Services.AddTransient<AddConnectionViewModel>();
        builder.Services.AddTransient<ContactsViewModel>();
        builder.Services.AddTransient<ConfirmationInviteViewModel>();
        builder.Services.AddTransient<GiftSubscriptionViewModel>();
        builder.Services.AddTransient<InviteConnectionViewModel>();
        builder.Services.AddTransient<ConfirmationGiftViewModel>();

        // Popup

        builder.Services.AddTransient<BirthTimePopupViewModel>();
        builder.Services.AddTransient<EldetecMultiButtonPopupViewModel>();
        builder.Services.AddTransient<EldetecPopupViewModel>();
        builder.Services.AddTransient<PlaceSearchViewModel>();
        builder.Services.AddTransient<ChangePasswordPopupViewModel>();
        builder.Services.AddTransient<CountryViewModel>();
        builder.Services.AddTransient<OfferCodePopupViewModel>();
        return builder;
    }

    public static MauiAppBuilder ConfigureAppSettings(this MauiAppBuilder builder)
    {
        // The resource name must match the embedded file's manifest name exactly. The using
        // disposes the stream at the end of the method, which is fine because Build reads the JSON
        // immediately.
        using var appSettingsStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Eldetec.appsettings.json");
        // The null-forgiving operator only silences the compiler; no check is made here that the
        // resource was found.
        var appSettingsConfig = new ConfigurationBuilder().AddJsonStream(appSettingsStream!).Build();

        // Merging into builder.Configuration makes these keys visible to anything that reads the
        // builder's configuration, alongside any other sources already added.
        builder.Configuration.AddConfiguration(appSettingsConfig);

        // GetRequiredSection throws InvalidOperationException when the file has no AppConfig
        // section, so a missing section stops startup here rather than later.
        var appConfig = builder.Configuration.GetRequiredSection("AppConfig").Get<AppConfig>();
        // The bound object is registered as one shared instance, so services receive AppConfig
        // directly instead of reading configuration.
        builder.Services.AddSingleton(appConfig);
        return builder;
    }

    /// <summary>
    /// GetService returns null for an unregistered type, so a view model missing from
    /// ConfigureViewModels leaves the page with a null BindingContext instead of throwing. Because
    /// the view models are transient, each page gets a fresh instance.
    /// </summary>
    public static void SetBindingContext<TViewModel>(this ContentPage page) where TViewModel : BaseViewModel
    {
        page.BindingContext = App.ServiceProvider.GetService(typeof(TViewModel));
    }

    /// <summary>
    /// Same resolution as the page overload, for views embedded in pages; each view gets its own
    /// transient instance.
    /// </summary>
    public static void SetBindingContext<TViewModel>(this ContentView contentView) where TViewModel : BaseViewModel
    {
        contentView.BindingContext = App.ServiceProvider.GetService(typeof(TViewModel));
    }

    /// <summary>
    /// Wraps a delegate so code that needs the built service provider can run during MAUI's
    /// initialize-services pass instead of at registration time.
    /// </summary>
    private sealed class ImageServiceInitializer : IMauiInitializeService
    {
        private readonly Action<IServiceProvider> _initialize;

        public ImageServiceInitializer(Action<IServiceProvider> initialize) => _initialize = initialize;

        public void Initialize(IServiceProvider services) => _initialize(services);
    }
}
