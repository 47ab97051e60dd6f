/*
 * Splash loading page that draws full screen with the status bar hidden and takes its bindings
 * from a LoadingViewModel.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.PlatformConfiguration.AndroidSpecific;
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Splash;
using Microsoft.Maui.Layouts;
using NavigationBar = CommunityToolkit.Maui.PlatformConfiguration.AndroidSpecific.NavigationBar;

namespace Eldetec.Pages.Splash;

public partial class LoadingPage : BaseContentPage
{
    protected override bool UseSafeAreaForiOS => false;
    protected override bool StatusBarHidden => true;

    public LoadingPage()
    {
        InitializeComponent();

        // The binding context is set after InitializeComponent, once the controls declared in the
        // XAML exist.
        this.SetBindingContext<LoadingViewModel>();
    }
}
