/*
 * Chooses a cell template per list item: AboutChartCellViewModel items get the about-chart cell,
 * and any other item, null included, gets the plain comparison cell.
 */
using Eldetec.Pages.Connections.Cells;
using Eldetec.ViewModels.Connections.Cells;

namespace Eldetec.Pages.Connections.Selectors;

public class ChartSelector : DataTemplateSelector
{
	protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
	{
		if (item is AboutChartCellViewModel)
			return AboutChartCell;
		return CompareChartPlainCell;
	}

	/// <summary>
	/// Each template is built once per selector and reused for every item, so the same instance is
	/// returned each time.
	/// </summary>
	public DataTemplate AboutChartCell { get; } = new DataTemplate(typeof(Eldetec.Pages.Connections.Cells.AboutChartCell));
	public DataTemplate CompareChartPlainCell { get; } = new DataTemplate(typeof(Eldetec.Pages.Connections.Cells.CompareChartPlainCell));

}
