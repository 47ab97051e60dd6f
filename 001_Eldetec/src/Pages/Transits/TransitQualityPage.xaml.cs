/*
 * Loads the transit quality XAML, then passes TransitQualityViewModel to SetBindingContext for
 * this page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Transits;

namespace Eldetec.Pages.Transits;

public partial class TransitQualityPage : BaseContentPage
{
    public TransitQualityPage()
    {
        InitializeComponent();
        this.SetBindingContext<TransitQualityViewModel>();
    }
}
