/*
 * Builds a DashboardViewModel as the page's binding context and gives it the view models of its
 * four tab views, so one parent model can reach every tab. While the page is showing, the parent's
 * alert and feedback-options delegates are copied into each tab model. When the page disappears
 * they are set to null, so tabs cannot raise dialogs from a hidden page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Dashboard;

namespace Eldetec.Pages.Dashboard;

public partial class DashboardPage : BaseContentPage
{
    private DashboardViewModel _viewModel =>
        BindingContext as DashboardViewModel;

    protected override bool IsAnalyticsEnabled => false;

    public DashboardPage()
    {
        InitializeComponent();
        this.SetBindingContext<DashboardViewModel>();

        // Must run after SetBindingContext, because _viewModel is null until a DashboardViewModel
        // is the binding context, and these assignments would then throw.
        _viewModel.MyProfileTabViewModel = profileView.ViewModel;
        _viewModel.WeatherTabViewModel = weatherView.ViewModel;
        _viewModel.TransitsTabViewModel = transitView.ViewModel;
        _viewModel.ConnectionsTabViewModel = connectionsView.ViewModel;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (BindingContext is DashboardViewModel bindingContext)
        {
            // The chained assignment takes the parent's delegate, so all four tabs share that same
            // delegate instance.
            bindingContext.MyProfileTabViewModel.DisplayAlertAction = bindingContext.WeatherTabViewModel.DisplayAlertAction = bindingContext.TransitsTabViewModel.DisplayAlertAction = bindingContext.ConnectionsTabViewModel.DisplayAlertAction = bindingContext.DisplayAlertAction;
            bindingContext.MyProfileTabViewModel.DisplayFeedbackOptionsAction = bindingContext.WeatherTabViewModel.DisplayFeedbackOptionsAction = bindingContext.TransitsTabViewModel.DisplayFeedbackOptionsAction = bindingContext.ConnectionsTabViewModel.DisplayFeedbackOptionsAction = bindingContext.DisplayFeedbackOptionsAction;
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is DashboardViewModel bindingContext)
        {
            bindingContext.MyProfileTabViewModel.DisplayAlertAction = bindingContext.WeatherTabViewModel.DisplayAlertAction = bindingContext.TransitsTabViewModel.DisplayAlertAction = bindingContext.ConnectionsTabViewModel.DisplayAlertAction = null;
            bindingContext.MyProfileTabViewModel.DisplayFeedbackOptionsAction = bindingContext.WeatherTabViewModel.DisplayFeedbackOptionsAction = bindingContext.TransitsTabViewModel.DisplayFeedbackOptionsAction = bindingContext.ConnectionsTabViewModel.DisplayFeedbackOptionsAction = null;
        }
    }
}
