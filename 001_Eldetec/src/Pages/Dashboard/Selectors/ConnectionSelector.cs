/*
 * Picks the cell template by item type: connection-request view models get the request cell, and
 * any other item gets the plain connection cell.
 */
using Eldetec.Pages.Dashboard.Cells;
using Eldetec.ViewModels.Dashboard.Cells;

namespace Eldetec.Pages.Dashboard.Selectors;

public class ConnectionSelector : DataTemplateSelector
{
	protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
	{
		if (item is ConnectionRequestCellViewModel)
			return ConnectionRequestCell;
		return ConnectionCell;
	}

	/// <summary>
	/// One template instance per selector, reused for every item.
	/// </summary>
	public DataTemplate ConnectionRequestCell { get; } = new DataTemplate(typeof(ConnectionRequestCell));
	public DataTemplate ConnectionCell { get; } = new DataTemplate(typeof(ConnectionCell));
}
