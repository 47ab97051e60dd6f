/*
 * Builds a popup page that opts out of analytics, loads its XAML, then calls SetBindingContext
 * with OfferCodePopupViewModel.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Popup;

namespace Eldetec.Pages.Popup;

public partial class OfferCodePopup : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public OfferCodePopup()
    {
        InitializeComponent();
        this.SetBindingContext<OfferCodePopupViewModel>();
    }
}
