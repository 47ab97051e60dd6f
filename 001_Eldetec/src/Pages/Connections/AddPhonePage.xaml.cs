/*
 * Page code-behind that builds its XAML layout, sets an AddPhoneViewModel as its binding context,
 * and turns off analytics and iOS safe-area use.
 */
namespace Eldetec.Pages.Connections;

using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;

public partial class AddPhonePage : BaseContentPage
{
    protected override bool IsAnalyticsEnabled => false;
    protected override bool UseSafeAreaForiOS => false;

    public AddPhonePage()
    {
        InitializeComponent();

        this.SetBindingContext<AddPhoneViewModel>();
    }

    /// <summary>
    /// These empty overrides do not call the base methods, so this page takes no action when the
    /// safe-area or keyboard insets change.
    /// </summary>
    protected override void OnSafeAreaInsetsChanged()
    {
    }

    protected override void OnKeyboardInsetsChanged()
    {
    }
}
