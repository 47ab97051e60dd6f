#if ANDROID
using Android.Views;
#endif
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using Eldetec.Services.Analytics;
using Eldetec.ViewModels;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using Page = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page;

namespace Eldetec.Pages;

/// <summary>
/// Generic ContentPage that includes supports for: 
///  - Safe area insets
///  - Status bar
/// </summary>
public partial class BaseContentPage : ContentPage
{
    /// <summary>
    /// The generator creates a bindable SafeAreaInsets property from this field; a change calls
    /// OnSafeAreaInsetsChanged, which derived pages override.
    /// </summary>
    [AutoBindable(DefaultValue = "Thickness.Zero", OnChanged = nameof(OnSafeAreaInsetsChanged))]
    private readonly Thickness? _safeAreaInsets;

    [AutoBindable(DefaultValue = "Thickness.Zero", OnChanged = nameof(OnKeyboardInsetsChanged))]
    private readonly Thickness _keyboardInsets;

    /// <summary>
    /// Derived pages override these flags, which are applied on every appearance so each page sets
    /// its own shell and status bar state.
    /// </summary>
    protected virtual bool UseSafeAreaForiOS => true;
    protected virtual bool ShowShellNavigationBar => false;
    protected virtual bool ShowShellTabBar => false;
    protected virtual bool IsAnalyticsEnabled => true;
    protected virtual bool StatusBarHidden => false;

    /// <summary>
    /// Page options are set before base.OnAppearing so they are in place when the page shows.
    /// </summary>
    protected override void OnAppearing()
    {
        On<iOS>().SetUseSafeArea(UseSafeAreaForiOS);
        Shell.SetTabBarIsVisible(this, ShowShellTabBar);
        Shell.SetNavBarIsVisible(this, ShowShellNavigationBar);

        PlatformUpdateStatusBarHidden();

        base.OnAppearing();

        // Check if page has a ViewModel, if yes, assing handler that is called from the viewModel and executes the UI logic
        if (BindingContext is BaseViewModel viewModel)
        {
            viewModel.OnAppearing();
            // Not awaited: the page appears without waiting for the view model to finish
            // initializing.
            viewModel.InitAsync();

            // Track page view in analytics
            if (IsAnalyticsEnabled)
            {
                // GetService returns null if no analytics service is registered, and the next line
                // would then throw.
                var analyticsService = App.ServiceProvider.GetService<IAnalyticsService>();
                analyticsService.LogPageView(GetType());
            }

            // The handlers are reattached on each appearance and cleared on disappearance, so the
            // view model only reaches a page that is on screen.
            viewModel.DisplayFeedbackOptionsAction = DisplayFeedbackOptions;
            viewModel.DisplayAlertAction = DisplayAlert;
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is BaseViewModel viewModel)
        {
            // Clearing the handlers first keeps a hidden page from showing alerts.
            viewModel.DisplayFeedbackOptionsAction = default;
            viewModel.DisplayAlertAction = default;
            viewModel.OnDissappearing();
        }
    }

    /// <summary>
    /// With a view model, its result alone decides whether the back press is handled.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is not BaseViewModel viewModel)
        {
            return base.OnBackButtonPressed();
        }

        return viewModel.OnBackButtonPressed();
    }

    /// <summary>
    /// async void, so an exception from the view model call is not seen by the caller.
    /// </summary>
    private async void DisplayFeedbackOptions(string[] emailOptions, string subject)
    {
        var cancel = "Cancel";
        var chosedOption = await this.DisplayActionSheet("Which email provider would you like to use?", cancel, default, emailOptions);
        // The sheet's cancel button returns the cancel text, which means no provider was chosen.
        if (chosedOption != cancel)
        {
            if (BindingContext is BaseViewModel viewModel)
            {
                await viewModel.OnIOSDisplayChosenEmail(chosedOption, subject);
            }
        }
    }

    /// <summary>
    /// With no accept text only a single-button alert is shown, and the action never runs.
    /// </summary>
    private async void DisplayAlert(string title, string description, string accept, Action method)
    {
        if (!string.IsNullOrEmpty(accept))
        {
            var accepted = await DisplayAlert(title, description, accept, "Cancel");
            if (accepted)
            {
                method?.Invoke();
            }
        }
        else
        {
            await DisplayAlert(title, description, "Cancel");
        }
    }

    protected virtual void OnSafeAreaInsetsChanged() { }
    protected virtual void OnKeyboardInsetsChanged() { }

    /// <summary>
    /// Uses Android window flags only, so this runs only on Android.
    /// </summary>
    protected void PlatformUpdateStatusBarHidden()
    {
#if ANDROID
        if (StatusBarHidden)
        {
            // To hide the status bar, we need to set the Window's Flags.
            Platform.CurrentActivity.Window?.AddFlags(WindowManagerFlags.Fullscreen);
            return;
        }
        // otherwise, to display the status bar, we need to clear the Window's Flags.
        Platform.CurrentActivity.Window?.ClearFlags(WindowManagerFlags.Fullscreen);
#endif
    }
}
