/*
 * Sets up the app's Shell and registers the pages reached by route rather than by shell items.
 * Each route key is the nameof of a view model class mapped to its page type, so navigation code
 * passes a view model name, as App does with AppUpdateViewModel, and Shell builds the matching
 * page. Routes are plain strings, so renaming a view model class changes its route; callers using
 * nameof follow the rename, but any hard-coded route string would no longer match.
 */
using Eldetec.Pages.Authentication;
using Eldetec.Pages.Connections;
using Eldetec.Pages.Dashboard;
using Eldetec.Pages.MyChart;
using Eldetec.Pages.Shared;
using Eldetec.Pages.Splash;
using Eldetec.Pages.Subscriptions;
using Eldetec.Pages.Transits;
using Eldetec.Pages.UserProfile;
using Microsoft.Maui.Controls.Xaml;

namespace Eldetec;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AppShell : Shell
{
    #region Constructors and Destructors

    /// <summary>
    /// Routes are registered in the constructor, so they exist once an AppShell has been created
    /// and before navigation through it.
    /// </summary>
    public AppShell()
    {
        InitializeComponent();

        RegisterRoutes();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Every route here maps one view model name to one page type; adding a page that is navigated
    /// to by view model name needs a matching line here.
    /// </summary>
    private void RegisterRoutes()
    {
        Routing.RegisterRoute(nameof(ViewModels.Dashboard.DashboardViewModel), typeof(DashboardPage));
        Routing.RegisterRoute(nameof(ViewModels.Splash.LoadingViewModel), typeof(LoadingPage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.ProfilePhotoRegistrationViewModel), typeof(ProfilePhotoRegistrationPage));
        Routing.RegisterRoute(nameof(ViewModels.UserProfile.ProfileSettingsViewModel), typeof(ProfileSettingsPage));
        Routing.RegisterRoute(nameof(ViewModels.UserProfile.AccountSettingsViewModel), typeof(AccountSettingsPage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.AccountRecoveryViewModel), typeof(AccountRecoveryPage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.ResetPasswordViewModel), typeof(ResetPasswordPage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.LoginWithEmailViewModel), typeof(LoginWithEmailPage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.OnboardingStepOneViewModel), typeof(OnboardingStepOnePage));
        Routing.RegisterRoute(nameof(ViewModels.Authentication.BirthRegistrationViewModel), typeof(BirthRegistrationPage));
        Routing.RegisterRoute(nameof(ViewModels.Transits.TransitQualityViewModel), typeof(TransitQualityPage));
        Routing.RegisterRoute(nameof(ViewModels.Transits.TransitPlanetViewModel), typeof(TransitPlanetPage));
        Routing.RegisterRoute(nameof(ViewModels.Transits.TransitReminderViewModel), typeof(TransitReminderPage));
        // App.OnResume refreshes this page's view model when it is the last page.
        Routing.RegisterRoute(nameof(ViewModels.UserProfile.NotificationSettingsViewModel), typeof(NotificationSettingsPage));
        Routing.RegisterRoute(nameof(ViewModels.MyChart.MyChartDetailViewModel), typeof(MyChartDetailPage));
        Routing.RegisterRoute(nameof(ViewModels.MyChart.AspectHelperViewModel), typeof(AspectHelperPage));
        Routing.RegisterRoute(nameof(ViewModels.UserProfile.EditAccountSettingsViewModel), typeof(EditAccountSettingsPage));
        // Three paywalls, for subscriptions, connections and early-bird offers, each have their
        // own route and page.
        Routing.RegisterRoute(nameof(ViewModels.Subscriptions.SubscriptionPaywallViewModel), typeof(SubscriptionPaywallPage));
        Routing.RegisterRoute(nameof(ViewModels.Shared.SupportViewModel), typeof(SupportPage));
        // Target of App.GetTargetAppVersion when the version check returns a negative value.
        Routing.RegisterRoute(nameof(ViewModels.Shared.AppUpdateViewModel), typeof(AppUpdatePage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.AddChartViewModel), typeof(AddChartPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.EditChartViewModel), typeof(EditChartPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.ChartViewModel), typeof(ChartPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.ChartDetailViewModel), typeof(ChartDetailPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.CompareChartViewModel), typeof(CompareChartPage));
        Routing.RegisterRoute(nameof(ViewModels.Subscriptions.ConnectionPaywallViewModel), typeof(ConnectionPaywallPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.AddPhoneViewModel), typeof(AddPhonePage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.ConfirmPhoneViewModel), typeof(ConfirmPhonePage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.AddConnectionViewModel), typeof(AddConnectionPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.ContactsViewModel), typeof(ContactsPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.GiftSubscriptionViewModel), typeof(GiftSubscriptionPage));
        Routing.RegisterRoute(nameof(ViewModels.Connections.ConfirmationGiftViewModel), typeof(ConfirmationGiftPage));
        // Placing a route at the end has no effect on lookup, which goes by name.
        Routing.RegisterRoute(nameof(ViewModels.Subscriptions.EarlyBirdPaywallViewModel), typeof(EarlyBirdPaywallPage));
    }

    #endregion
}
