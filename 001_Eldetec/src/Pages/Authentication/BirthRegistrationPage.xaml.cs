/*
 * Runs the view model's first-name command once the user pauses typing, attaching that behavior
 * only while the page is visible.
 */
using CommunityToolkit.Maui.Behaviors;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Authentication;

namespace Eldetec.Pages.Authentication;

public partial class BirthRegistrationPage : BaseContentPage
{
	public BirthRegistrationPage()
	{
		InitializeComponent();
        this.SetBindingContext<BirthRegistrationViewModel>();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (BindingContext is BirthRegistrationViewModel vm)
        {
            // Fires after 1000 ms without typing, and only once the text has at least 3
            // characters; the keyboard stays open.
            FirstNameEntry.ValidationEntry.Behaviors.Add(new UserStoppedTypingBehavior
            {
                Command = vm.FirstNameCommand,
                MinimumLengthThreshold = 3,
                ShouldDismissKeyboardAutomatically = false,
                StoppedTypingTimeThreshold = 1000
            });

        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Each appearance adds a new behavior, so clearing here stops repeated visits from
        // stacking duplicate triggers.
        FirstNameEntry.ValidationEntry.Behaviors.Clear();
    }
}
