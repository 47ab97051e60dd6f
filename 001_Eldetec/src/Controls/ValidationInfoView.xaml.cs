/*
 * Code-behind for a XAML content view whose constructor only loads its markup.
 */
namespace Eldetec.Controls;

public partial class ValidationInfoView : ContentView
{
    public ValidationInfoView()
	{
        InitializeComponent();
    }
}
