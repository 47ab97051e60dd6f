/*
 * Code-behind for a Grid cell whose content is defined in XAML.
 */
using System.Runtime.CompilerServices;

namespace Eldetec.Pages.Subscriptions.Cells;

public partial class SubscriptionTypeCell : Grid
{
	public SubscriptionTypeCell ()
	{
		// Builds the XAML-declared children; without this the grid stays empty.
		InitializeComponent ();
	}
}
