/*
 * Sets up a phone confirmation page bound to ConfirmPhoneViewModel, with analytics and the iOS
 * safe area turned off.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

namespace Eldetec.Pages.Connections;
public partial class ConfirmPhonePage : BaseContentPage
{
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;

    public ConfirmPhonePage()
    {
        InitializeComponent();
        this.SetBindingContext<ConfirmPhoneViewModel>();
    }

    /// <summary>
    /// Left empty, so inset changes cause no action on this page.
    /// </summary>
    protected override void OnSafeAreaInsetsChanged()
    {
    }
}
