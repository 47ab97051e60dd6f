/*
 * Shows the page's busy overlay and updates its rising-sign image whenever the view model raises
 * matching property changes.
 */
using Eldetec.ViewModels.Connections;
using System.ComponentModel;

namespace Eldetec.Pages.Connections;

public partial class CompareChartPage : BaseContentPage
{
	CompareChartViewModel avm;
	public CompareChartPage ()
	{
		BindingContext = avm = new CompareChartViewModel();
		InitializeComponent();

		avm.PropertyChanged += new PropertyChangedEventHandler(async (inner, innerE) =>
		{
			if (innerE.PropertyName == nameof(avm.State))
			{
				CompareChartViewModel avm = (inner as CompareChartViewModel);
				// Only State 1 shows the overlay; any other value hides it.
				if (avm.State == 1)
				{

					this.IsBusyView.IsVisible = true;
				}
				else
				{
					this.IsBusyView.IsVisible = false;
				}
			}
			else if (innerE.PropertyName == nameof(avm.Rising.SecondaryZodiac))
			{
				// nameof yields only "SecondaryZodiac", so this branch runs when the view model
				// raises a change with that name.
				CompareChartViewModel avm = (inner as CompareChartViewModel);

				vwRisingSign.Source = avm.Rising.SecondaryZodiacImage;
			}


		});
	}
}
