using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Core;
using Eldetec.ViewModels.Connections;
using Microsoft.Extensions.DependencyInjection;

namespace Eldetec.Pages.Connections;

public partial class ChartDetailPage : BaseContentPage
{
    #region Observable properties
    [System.CodeDom.Compiler.GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public Microsoft.Maui.GridLength FooterHeight
    {
        get => (Microsoft.Maui.GridLength)GetValue(FooterHeightProperty);
        set => SetValue(FooterHeightProperty, value);
    }

    [System.CodeDom.Compiler.GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private static void __FooterHeightChanged(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
    {
        var control = (ChartDetailPage)bindable;
    }

    [System.CodeDom.Compiler.GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    private static void __FooterHeightChanging(Microsoft.Maui.Controls.BindableObject bindable, object oldValue, object newValue)
    {
        var control = (ChartDetailPage)bindable;
    }

    [System.CodeDom.Compiler.GeneratedCode("Maui.BindableProperty.Generator.Core.BindableProperty.AutoBindablePropertyGenerator", "0.11.1.0")]
    public static readonly Microsoft.Maui.Controls.BindableProperty FooterHeightProperty = Microsoft.Maui.Controls.BindableProperty.Create("FooterHeight", typeof(Microsoft.Maui.GridLength), typeof(ChartDetailPage), new Microsoft.Maui.GridLength(52d, Microsoft.Maui.GridUnitType.Absolute), Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: __FooterHeightChanged, propertyChanging: __FooterHeightChanging);
    #endregion
    public ChartDetailPage(ChartDetailViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

#if ANDROID
        PositionMainPager.Loaded+= PositionMainPager_Loaded;
#endif

        vm.GetController(() => PositionMainPager, this).Wait();
    }

#if ANDROID
    private void PositionMainPager_Loaded(object? sender, EventArgs e)
    {
        if (sender is Microsoft.Maui.Controls.ScrollView slider)
        {
            slider.Loaded -= PositionMainPager_Loaded;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                slider.ScrollToAsync(1000 * ((ChartDetailViewModel)BindingContext).Index, 0, false);
            });
        }
    }
#endif

    protected override async void OnDisappearing()
    {
        var vm = BindingContext as ChartDetailViewModel;
        await vm!.ReleaseController();
    }

}
