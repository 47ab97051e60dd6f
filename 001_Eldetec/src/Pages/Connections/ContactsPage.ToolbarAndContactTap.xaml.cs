/*
 * Builds the contacts page around its view model: the constructor binds the view model, adds a
 * "more" toolbar item and hides the keyboard on tap, while contact taps are forwarded to the view
 * model together with the tapped cell's visual elements.
 */
using Eldetec.Core;
using Eldetec.ViewModels.Connections;
using Eldetec.ViewModels.Connections.Cells;
using static Eldetec.Utilities.Enums;

namespace Eldetec.Pages.Connections;

public partial class ContactsPage : BaseContentPage {
    public ContactsPage(ContactsViewModel vm) {
        InitializeComponent();
        this.SetBinding(Self.ViewModelProperty, vm.GetBinding());

        var toolbar_more_button = new ToolbarItem {
            Order = ToolbarItemOrder.Primary,
            Priority = 2,
            Text = "more",
            IconImageSource = AppStyles.Icons.OptionsVertical,
            Command = vm.ToolbarMoreCommand
        };
        // The item is its own command parameter, so ToolbarMoreCommand receives the exact toolbar
        // item that invoked it.
        toolbar_more_button.CommandParameter = toolbar_more_button;

        this.ToolbarItems.Add(toolbar_more_button);

        this.AutoHideKeyboardOnTap();
    }

    /// <summary>
    /// Each element is looked up from the tap arguments by its id field, and the cell lookup also
    /// passes a predicate that accepts only TemplatedView elements.
    /// </summary>
    public void OnContactTapped(ContactCellViewModel contact_vm, TappedEventArgs evt_args) =>
        this.VMDo<ContactsViewModel>(vm => vm.OnContactTapped(
            contact_vm: contact_vm,

            contact_image: evt_args.GetVisualElement(in id_contact_image),
            contact_photo: evt_args.GetVisualElement(in id_contact_photo),
            display_initials: evt_args.GetVisualElement(in id_display_initials),

            display_name: evt_args.GetVisualElement(in id_display_name),
            user_connection_status: evt_args.GetVisualElement(in id_user_connection_status),

            planet_image: evt_args.GetVisualElement(in id_planet_image),
            zodiac_symbol: evt_args.GetVisualElement(in id_zodiac_symbol),

            cell: evt_args.GetVisualElement(in id_contacts_cell, f => f is TemplatedView)
        ));
}
