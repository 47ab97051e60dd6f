/*
 * Grid subclass whose constructor only builds the layout declared in its XAML.
 */
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
namespace Eldetec.Pages.Dashboard.Cells;
public partial class TransitReminderCell : Grid
{
	public TransitReminderCell()
	{
		InitializeComponent();
	}
}
