/*
 * Code-behind for a tappable frame cell that flips its bound view model's IsExpanded flag on each
 * tap.
 */
using CommunityToolkit.Maui.Views;
using Eldetec.ViewModels.Connections.Cells;

namespace Eldetec.Pages.Connections.Cells;

public partial class ExpandablePlainCell : Frame
{
    public ExpandablePlainCell()
    {
        InitializeComponent();
    }
    
    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // A tap does nothing until the BindingContext is this view model.
        if (BindingContext is ExpandablePlainCellViewModel viewModel)
            viewModel.IsExpanded = !viewModel.IsExpanded;
    }
}
