/*
 * Builds the page's XAML content, then sets its binding context through a generic extension typed
 * to OnboardingStepOneViewModel.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class OnboardingStepOnePage : BaseContentPage
{
    public OnboardingStepOnePage()
    {
        InitializeComponent();
        this.SetBindingContext<OnboardingStepOneViewModel>();
    }
}
