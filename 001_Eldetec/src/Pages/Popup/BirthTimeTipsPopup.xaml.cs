/*
 * Popup page that loads its XAML layout, binds to BirthTimeTipsViewModel through an extension
 * helper, and opts out of analytics.
 */
namespace Eldetec.Pages.Popup;

using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Popup;

public partial class BirthTimeTipsPopup : BasePopupPage
{
    protected override bool IsAnalyticsEnabled => false;

    public BirthTimeTipsPopup()
    {
        InitializeComponent();
        MauiAppBuilderExtension.SetBindingContext<BirthTimeTipsViewModel>(this);
    }
}
