/*
 * XAML-compiled page, with analytics and the iOS safe area switched off, that builds its controls
 * and then gets an AddConnectionViewModel as binding context.
 */
using Eldetec.Utilities.Extensions;
using Microsoft.Maui.Controls.Xaml;

namespace Eldetec.Pages.Connections;


[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddConnectionPage
{
    protected override bool IsAnalyticsEnabled => false;

    protected override bool UseSafeAreaForiOS => false;
    
    public AddConnectionPage()
    {
        InitializeComponent();
        this.SetBindingContext<ViewModels.Connections.AddConnectionViewModel>();
    }
}
