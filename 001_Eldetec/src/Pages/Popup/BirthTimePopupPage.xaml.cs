/*
 * Shows a birth-time popup. The constructor stores the caller's options and binds a
 * BirthTimePopupViewModel, then each appearance copies those options into the view model and
 * starts its initialization, and each disappearance notifies it.
 */
using Eldetec.Utilities.Extensions;
using Eldetec.ViewModels.Popup;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Maui.Controls;
using System;

namespace Eldetec.Pages.Popup;

public partial class BirthTimePopupPage
{
    private bool _keepSunArcheType;
    private bool _setBirthTime;
    [AutoBindable(DefaultBindingMode = nameof(BindingMode.OneWay))]
    private readonly bool _allowNullTime;

    public BirthTimePopupPage(bool keepSunArcheType = false, bool setBirthTime = false, bool allowNullTime = true)
    {
        AllowNullTime = allowNullTime;
        InitializeComponent();
        this.SetBindingContext<BirthTimePopupViewModel>();
        _keepSunArcheType = keepSunArcheType;
        _setBirthTime = setBirthTime;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The options are copied on every appearance, not just once, so each showing starts from
        // the constructor's values; any other binding context is ignored.
        if (BindingContext is BirthTimePopupViewModel vm)
        {
            vm.AllowNullTime = AllowNullTime;
            vm.KeepSunArcheType = _keepSunArcheType;
            // With setBirthTime, the current local time of day replaces any birth time the view
            // model already holds.
            if (_setBirthTime)
                vm.BirthTime = DateTime.Now.TimeOfDay;
            vm.InitAsync();
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (BindingContext is BirthTimePopupViewModel vm)
        {
            vm.OnDissappearing();
        }
    }
}
