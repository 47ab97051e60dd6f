/*
 * Code-behind for a Frame cell whose content is defined in XAML.
 */
namespace Eldetec.Pages.Dashboard.Cells;

public partial class ConnectionRequestCell : Frame
{
    public ConnectionRequestCell()
    {
        // Loads the XAML layout; named elements are null before this.
        InitializeComponent();
    }
}
