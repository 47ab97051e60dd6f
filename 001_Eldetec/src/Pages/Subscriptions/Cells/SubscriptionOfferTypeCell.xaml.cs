/*
 * A Grid whose child content is defined in its XAML markup.
 */
using Eldetec.ViewModels.Subscriptions;

namespace Eldetec.Pages.Subscriptions.Cells;

public partial class SubscriptionOfferTypeCell : Grid
{
    public SubscriptionOfferTypeCell()
    {
        // Builds the XAML-declared children; without this the grid stays empty.
        InitializeComponent();
    }
}
