/*
 * Code-behind for a Border-based cell whose content comes from its paired XAML markup.
 */
namespace Eldetec.Pages.Dashboard.Cells;

public partial class ConnectionCell : Border
{
    public ConnectionCell() => InitializeComponent();
}
