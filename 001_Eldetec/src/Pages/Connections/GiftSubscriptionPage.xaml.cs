/*
 * Builds the gift subscription page from its XAML, attaches its view model through the
 * SetBindingContext extension, and turns off analytics and the iOS safe area.
 */
using CommunityToolkit.Mvvm.Input;
using Eldetec.Utilities.Constants;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.Connections;

public sealed partial class GiftSubscriptionPage : BaseContentPage
{
    /// <summary>
    /// The overrides of the base page switch these behaviours off for this page only.
    /// </summary>
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;

    public GiftSubscriptionPage()
    {
        InitializeComponent();
        this.SetBindingContext<ViewModels.Connections.GiftSubscriptionViewModel>();
    }
}
