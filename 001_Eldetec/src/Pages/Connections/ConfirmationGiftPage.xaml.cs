/*
 * Page setup that switches off analytics and iOS safe-area use, builds the XAML view, then sets a
 * ConfirmationGiftViewModel binding context.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;

public partial class ConfirmationGiftPage
{
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;

    public ConfirmationGiftPage()
    {
        InitializeComponent();

        this.SetBindingContext<ConfirmationGiftViewModel>();
    }
}
