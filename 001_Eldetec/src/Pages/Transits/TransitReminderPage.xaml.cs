/*
 * Loads this page's XAML layout, opts out of the iOS safe area, then sets a
 * TransitReminderViewModel binding context.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Transits;

namespace Eldetec.Pages.Transits;

public partial class TransitReminderPage
{
    protected override bool UseSafeAreaForiOS => false;

    public TransitReminderPage()
    {
        InitializeComponent();
        // Comes after InitializeComponent so the XAML-created elements exist when the binding
        // context is applied.
        this.SetBindingContext<TransitReminderViewModel>();
    }
}
