/*
 * Contract for a selectable subscription option cell with a display price and period.
 */
namespace Eldetec.ViewModels.Subscriptions.Cells;

public interface ISubscriptionTypeCellViewModel
{
    string Identifier { get; set; }
    string Price { get; set; }
    string Period { get; set; }
    bool IsSelected { get; set; }
}
