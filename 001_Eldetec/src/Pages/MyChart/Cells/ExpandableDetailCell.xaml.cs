/*
 * A Frame cell that toggles its bound view model's IsExpanded flag on each tap.
 */
using Eldetec.ViewModels.MyChart.Cells;

namespace Eldetec.Pages.MyChart.Cells;

public partial class ExpandableDetailCell : Frame
{
	public ExpandableDetailCell()
	{
		InitializeComponent();
	}

    void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Taps do nothing unless the binding context is that view model.
        if (BindingContext is ExpandableDetailCellViewModel viewModel)
        {
            viewModel.IsExpanded = !viewModel.IsExpanded;
        }
    }
}
