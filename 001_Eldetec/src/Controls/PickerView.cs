/*
 * Shows a labeled picker whose bindable properties are generated from the annotated fields and
 * drive its title text and its enabled, error and focus styling. Changes to the required state or
 * the title rerun UpdateTitle, while changes to enabled, error, focus or primary color rerun
 * UpdateColors. The constructor runs both once so the first look matches the defaults. The inner
 * picker's property changes feed back into the control: focus is mirrored into IsFocused and a new
 * selection clears HasError, and each of these restyles the control again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Graphics.Text;
using Sharpnado.Tabs.Effects;
using TextTransform = Microsoft.Maui.TextTransform;

namespace Eldetec.Controls;

public partial class PickerView : StackLayout
{
    [AutoBindable(OnChanged = nameof(UpdateTitle), DefaultValue = "true")]
    private readonly bool _isRequired;
    [AutoBindable(OnChanged = nameof(UpdateColors), DefaultValue = "true")]
    private readonly bool _isEnabled;
    /// <summary>
    /// HasError binds two-way by default, so clearing it when a selection is made also updates the
    /// bound source.
    /// </summary>
    [AutoBindable(OnChanged = nameof(UpdateColors), DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly bool _hasError;
    [AutoBindable(OnChanged = nameof(UpdateColors), DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly bool _isFocused;
    [AutoBindable(OnChanged = nameof(UpdateTitle))]
    private readonly string _title;
    [AutoBindable(DefaultValue = "Microsoft.Maui.TextTransform.Uppercase")]
    private readonly TextTransform _titleTransform;
    [AutoBindable]
    private readonly string _placeholder;
    [AutoBindable]
    private readonly string _error;
    [AutoBindable]
    private readonly string _helper;
    [AutoBindable]
    private readonly bool _hasTooltip;
    [AutoBindable(DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly PickerItem _selectedItem;
    [AutoBindable]
    private readonly IList<PickerItem> _itemsSource;
    [AutoBindable]
    private readonly ICommand _tooltipCommand;
    [AutoBindable(DefaultValue = "true")]
    private readonly bool _hasPrimary;
    [AutoBindable(DefaultValue = "\\uE60D")]
    private readonly string _primaryGlyph;
    [AutoBindable]
    private readonly string _primaryImage;
    [AutoBindable(DefaultValue = "24d")]
    private readonly double _primarySize;
    [AutoBindable(DefaultValue = "FontAwesomeRegular")]
    private readonly string _primaryFontFamily;
    [AutoBindable(OnChanged = nameof(UpdateColors), DefaultValue = "Eldetec.Utilities.Constants.AppConstants.Gray800")]
    private readonly Color _primaryColor;

    public PickerView()
    {
        // Must run before the two updates, which write to titleLabel, container, image and picker.
        InitializeComponent();

        UpdateTitle();
        UpdateColors();
    }

    void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // Taps on a disabled control are ignored, so focus styling can only appear while the
        // control is enabled.
        if (IsEnabled) picker.Focus();
    }

    void Picker_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(Picker.IsFocused):
                // Assigning IsFocused triggers UpdateColors, which switches the border to its
                // focused stroke.
                IsFocused = picker.IsFocused;
                break;

            case nameof(Picker.SelectedItem):
                HasError = false;
                break;
        }
    }

    void UpdateColors()
    {
        // Disabled takes precedence over error, and error over focus: with IsEnabled false and
        // HasError true the control still gets the Gray200 background.
        container.BackgroundColor = IsEnabled ? HasError ? AppConstants.Red100 : AppConstants.White900 : AppConstants.Gray200;
        ImageEffect.SetTintColor(image, IsEnabled ? HasError ? AppConstants.Red700 : PrimaryColor : AppConstants.Gray500);
        picker.TitleColor = picker.TextColor = IsEnabled ? HasError ? AppConstants.Red900 : AppConstants.Gray800 : AppConstants.Gray600;
        // Only an enabled, focused control without an error gets a stroke of 2; every other
        // combination uses 1.
        container.StrokeThickness = IsEnabled ? HasError ? 1 : IsFocused ? 2 : 1 : 1;
        container.Stroke = IsEnabled ? HasError ? AppConstants.Red500 : IsFocused ? AppConstants.Chartreuse500 : AppConstants.Gray800 : AppConstants.Gray400;
    }

    void UpdateTitle()
    {
        // With Title "Name" and IsRequired false, the label reads "Name (" + Strings.Optional +
        // ")"; a required field shows only the title.
        titleLabel.Text = Title + (IsRequired ? string.Empty : " (" + Strings.Optional + ")");
    }
}
