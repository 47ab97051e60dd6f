/*
 * Base for popup pages that, when a view model is bound, starts its initialization and logs a page
 * view on appearing, forwards disappearance to it, and lets it decide back-button handling.
 * Safe-area insets are a generated bindable property whose changes call an overridable hook.
 */
using RGPopup.Maui.Pages;
using Maui.BindableProperty.Generator.Core;
using Eldetec.Services.Analytics;
using Microsoft.Extensions.DependencyInjection;
using Eldetec.ViewModels;

namespace Eldetec.Pages;

public partial class BasePopupPage : PopupPage
{
    [AutoBindable(DefaultValue = "Thickness.Zero", OnChanged = nameof(OnSafeAreaInsetsChanged))]
    private readonly Thickness? _safeAreaInsets;

    protected virtual bool IsAnalyticsEnabled => true;

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // Check if popup page has a ViewModel, if yes, assing handler that is called from the viewModel and executes the UI logic
        if (BindingContext is BaseViewModel viewModel)
        {
            // Not awaited, so the popup appears before the view model finishes initializing.
            viewModel.InitAsync();

            // Track page view in analytics
            if (IsAnalyticsEnabled)
            {
                var analyticsService = App.ServiceProvider.GetService<IAnalyticsService>();
                analyticsService.LogPageView(GetType());
            }
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is BaseViewModel viewModel)
        {
            viewModel.OnDissappearing();
        }
    }

    protected override bool OnBackButtonPressed()
    {
        if (BindingContext is not BaseViewModel viewModel)
        {
            return base.OnBackButtonPressed();
        }

        // With a view model bound, its result alone decides whether the back press is handled.
        return viewModel.OnBackButtonPressed();
    }

    /// <summary>
    /// Derived popups override this to react when the safe-area insets change.
    /// </summary>
    protected virtual void OnSafeAreaInsetsChanged() { }
}
