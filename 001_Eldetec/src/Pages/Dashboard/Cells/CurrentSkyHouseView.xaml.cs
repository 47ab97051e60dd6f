/*
 * Code-behind for a MAUI StackLayout whose children are declared in XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class CurrentSkyHouseView : StackLayout
{
	public CurrentSkyHouseView()
	{
		// Builds the XAML-declared children; without it the layout stays empty.
		InitializeComponent();
	}
}
