/*
 * Code-behind for a XAML dashboard cell, whose constructor only builds the markup-defined view.
 */
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class CollectiveMoodCell
{
	public CollectiveMoodCell()
	{
		InitializeComponent();
	}
}
