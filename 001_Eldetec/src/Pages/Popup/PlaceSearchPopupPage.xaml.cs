/*
 * Popup page whose constructor builds the view, then hands its two arguments to the binding
 * context when that context is a PlaceSearchViewModel.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Popup;

namespace Eldetec.Pages.Popup;

public partial class PlaceSearchPopupPage : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public PlaceSearchPopupPage(bool setBirthPlace = true, string birthPlace = "")
    {
        InitializeComponent();
        this.SetBindingContext<PlaceSearchViewModel>();
        // When the context is another type or null, both arguments are silently ignored.
        if (BindingContext is PlaceSearchViewModel vm)
        {
            vm.SetBirthPlace = setBirthPlace;
            vm.BirthPlaceText = birthPlace;
        }
    }
}
