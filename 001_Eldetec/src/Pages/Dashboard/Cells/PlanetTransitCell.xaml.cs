/*
 * Grid subclass whose content comes only from its paired XAML markup.
 */
namespace Eldetec.Pages.Dashboard.Cells;

public partial class PlanetTransitCell : Grid
{
	public PlanetTransitCell()
	{
		// Without this call the cell has none of its XAML-declared children.
		InitializeComponent();
	}
}
