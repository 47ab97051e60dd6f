/*
 * Lets the support view model ask the user to pick an email provider from an action sheet, then
 * passes the choice back to it. The page attaches that callback while it is visible and detaches
 * it when it leaves.
 */
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Enums;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Shared;

namespace Eldetec.Pages.Shared;
public partial class SupportPage : BaseContentPage
{
	public SupportPage()
	{
        InitializeComponent();
        this.SetBindingContext<SupportViewModel>();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is SupportViewModel viewModel)
            viewModel.DisplayEmailOptionsAction = DisplayFeedbackOptions;
    }

    protected override void OnDisappearing()
    {
        // Detaching here means the view model keeps no reference to this page once it is hidden.
        if (BindingContext is SupportViewModel viewModel)
            viewModel.DisplayEmailOptionsAction = null;
        base.OnDisappearing();
    }

    private async void DisplayFeedbackOptions(string[] emailOptions, EmailTypes emailType)
    {
        string cancel = Strings.Cancel;
        string action = await DisplayActionSheet(Strings.Which_Email_Provider_Would_You_Like_Text, cancel, null, emailOptions);
        // Choosing Cancel returns the cancel label, so nothing is sent to the view model.
        if (action != cancel)
        {
            if (BindingContext is SupportViewModel viewModel)
                await viewModel.DisplayEmailProviderAsync(action, emailType);
        }
    }
}
