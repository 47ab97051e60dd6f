/*
 * Grid-derived cell whose children are declared in its paired XAML file.
 */
using Microsoft.Maui.Controls;

namespace Eldetec.Pages.Subscriptions.Cells;

public partial class SubscriptionCell : global::Microsoft.Maui.Controls.Grid
{
    public SubscriptionCell()
    {
        // Builds those XAML-declared children into this grid.
        InitializeComponent();
    }
}
