/*
 * Loads the transit planet XAML, then passes TransitPlanetViewModel to SetBindingContext for this
 * page.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Transits;

namespace Eldetec.Pages.Transits;

public partial class TransitPlanetPage : BaseContentPage
{
    public TransitPlanetPage()
    {
        InitializeComponent();
        this.SetBindingContext<TransitPlanetViewModel>();
    }
}
