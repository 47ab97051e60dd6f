/*
 * Opens a popup that passes a contact's name, phone, email, birth date and user id into its view
 * model, and keeps the hardware back button from closing it.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Connections;
using RGPopup.Maui.Enums;
using RGPopup.Maui.Pages;

namespace Eldetec.Pages.Connections;

public partial class InviteConnectionPopup : BasePopupPage
{
    
    protected override bool IsAnalyticsEnabled => false;
    
    public InviteConnectionPopup(string name, string phone, string email, DateTime? birthDate, string userId)
    {
        InitializeComponent();
        
        this.SetBindingContext<InviteConnectionViewModel>();
        var vm = BindingContext as InviteConnectionViewModel;
        
        // If the binding context is not an InviteConnectionViewModel, the cast yields null and the
        // passed details are dropped.
        if (vm != null)
        {
            vm.Name = name;
            vm.Phone = phone;
            vm.Email = email;
            vm.UserId = userId;
            vm.BirthDate = birthDate;
        }
    }
    
    protected override bool OnBackButtonPressed() {
        
        // Returning true marks the back press as handled, so the popup stays open.
        return true;
        
    }
}
