/*
 * Code-behind for a content page that only loads its XAML layout.
 */
namespace Eldetec.Pages.Shared;

public partial class CustomLoadingPage : ContentPage
{
	public CustomLoadingPage()
	{
		// Builds the controls declared in XAML; without it the page shows nothing.
		InitializeComponent();
	}
}
