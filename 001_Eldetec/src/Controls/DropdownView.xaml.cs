using System;
using System.Windows.Input;
using Maui.BindableProperty.Generator.Core;
using Eldetec.Utilities.Constants;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Sharpnado.Tabs.Effects;
using static Eldetec.Resources.Strings.Strings;

namespace Eldetec.Controls;

public partial class DropdownView
{
    public DropdownView()
    {
        // Must run before the Update calls, which touch the named elements container, image, entry
        // and titleLabel.
        InitializeComponent();

        // OnChanged fires only when a value changes, so the default IsRequired, IsEnabled and
        // colour values never trigger these methods; run them once here.
        UpdateTitle();
        UpdateColors();
    }
    
    #region clicks
    /// <summary>
    /// The transparent button covers the input box in row 3, so pressing it shows the focused
    /// stroke until release.
    /// </summary>
    private void Button_Pressed(System.Object sender, EventArgs e) => IsFocused = true;
    private void Button_Released(System.Object sender, EventArgs e) => IsFocused = false;
    #endregion
    
    #region BindableProperty and AutoBindable

    #region isRequired/isEnabled
    /// <summary>
    /// Determines whether it is required to select a value or not
    /// </summary>
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateTitle))]
    readonly bool isRequired = true;
    
    /// <summary>
    /// If it is not enabled, the view will not be interactive
    /// </summary>
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateColors))]
    readonly bool isEnabled = true;
    #endregion

    #region hasError
    /// <summary>
    /// Determines whether there is error or not
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))]
    readonly bool hasError;
    #endregion

    #region isFocused
    /// <summary>
    /// Determines whether the view is being interacted or focused
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))]
    readonly bool isFocused;
    #endregion
    
    #region title
    /// <summary>
    /// The Title of the field
    /// </summary>
    [AutoBindable(OnChanged = nameof(UpdateTitle))]
    readonly string title;
    
    /// <summary>
    /// The Text transform of the title
    /// </summary>
    [AutoBindable(DefaultValue = "TextTransform.Uppercase")]
    readonly TextTransform titleTransform = TextTransform.Uppercase;
    #endregion

    #region placeholder
    /// <summary>
    /// The Placeholder of the field
    /// </summary>
    [AutoBindable]
    readonly string placeholder;
    #endregion
    
    #region error/helper
    /// <summary>
    /// The error of the field
    /// </summary>
    [AutoBindable]
    readonly string error;
    
    /// <summary>
    /// The helper of the field
    /// </summary>
    [AutoBindable]
    readonly string helper;
    #endregion
    
    #region command
    /// <summary>
    /// Determines whether the view has a tooltip (information about the field) or not
    /// </summary>
    [AutoBindable]
    readonly bool hasTooltip;
    /// <summary>
    /// Command executed when the view is clicked
    /// </summary>
    [AutoBindable]
    readonly ICommand command;
    /// <summary>
    /// Parameter sent to the command when the view is clicked
    /// </summary>
    [AutoBindable]
    readonly object commandParameter;
    #endregion

    #region selectedItem
    /// <summary>
    /// The current selected item
    /// </summary>
    [AutoBindable(OnChanged = nameof(UpdateSelectedItem))]
    readonly PickerItem selectedItem;
    #endregion
    
    #region tooltipCommand
    /// <summary>
    /// Command for the info button in the title row, which is visible only when HasTooltip is true.
    /// </summary>
    [AutoBindable]
    readonly ICommand tooltipCommand;
    #endregion

    #region primary image
    /// <summary>
    /// Determines whether the primary image is visible or not
    /// </summary>
    [AutoBindable(DefaultValue = "true")]
    readonly bool hasPrimary = true;
    /// <summary>
    /// Glyph icon to change size, color, font family
    /// </summary>
    [AutoBindable(DefaultValue = "\\uE60D")]
    readonly string primaryGlyph = "\uE60D";
    /// <summary>
    /// Image icon
    /// </summary>
    [AutoBindable]
    readonly string primaryImage;
    /// <summary>
    /// Size of the icon
    /// </summary>
    [AutoBindable(DefaultValue = "24d")]
    readonly double primarySize = 24d;
    /// <summary>
    /// primary font family of the icon
    /// </summary>
    [AutoBindable(DefaultValue = "FontAwesomeRegular")]
    readonly string primaryFontFamily = "FontAwesomeRegular";
    /// <summary>
    /// Primary color of the icon
    /// </summary>
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.Gray800", OnChanged = nameof(UpdateColors))]
    readonly Color primaryColor = AppConstants.Gray800;
    #endregion
  
    #endregion
    
    /// <summary>
    /// Precedence is disabled, then error, then focus. Focus changes only the stroke, never the
    /// background or the text colours.
    /// </summary>
    private void UpdateColors()
    {
        container.BackgroundColor = IsEnabled
            ? HasError ? AppConstants.Red100 : AppConstants.White900
            : AppConstants.Gray200;

        // Tints the trailing icon through the Sharpnado effect. An error overrides PrimaryColor
        // with red, and disabled overrides both with gray.
        Sharpnado.Tabs.Effects.ImageEffect.SetTintColor(
            image,
            IsEnabled
                ? HasError
                    ? AppConstants.Red700
                    : PrimaryColor
                : AppConstants.Gray500);

        // Text and placeholder share one colour, so an empty selection reads the same as a filled
        // one.
        entry.TextColor = entry.PlaceholderColor = IsEnabled
            ? HasError ? AppConstants.Red900
                : AppConstants.Gray800
            : AppConstants.Gray600;

        // The stroke is 2 only when enabled, error-free and focused; every other state uses 1.
        container.StrokeThickness = IsEnabled
            ? HasError ? 1
                : IsFocused
                    ? 2
                    : 1
            : 1;
        container.Stroke = IsEnabled
            ? HasError ? AppConstants.Red500
                : IsFocused
                    ? AppConstants.Chartreuse500
                    : AppConstants.Gray800
            : AppConstants.Gray400;
    }

    private void UpdateTitle()
    {
        // With Title "Name" and IsRequired false, this shows "Name (" + Optional + ")". A null
        // Title leaves just the suffix.
        titleLabel.Text = Title + (IsRequired ? string.Empty : $" ({Optional})");
    }

    private void UpdateSelectedItem()
    {
        // Any new selection clears the error. HasError is TwoWay, so the cleared value also
        // reaches the bound source.
        HasError = false;

        // A null item empties the text so the placeholder shows again.
        entry.Text = SelectedItem?.Title ?? string.Empty;
    }
}
