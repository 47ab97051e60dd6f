/*
 * Wraps a platform date picker behind a read-only text entry, a title label and a bordered
 * container, exposing its settings as bindable properties. The picker's property-changed handler
 * pushes the chosen date into the two-way Date property. Changes to Date, Format, Title,
 * IsRequired or state flags flow back through update methods that rewrite the entry text, picker
 * date, title and colours.
 */
using System.ComponentModel;
using System.Windows.Input;
using Eldetec.Utilities.Constants;
using Eldetec.Resources.Strings;
using Maui.BindableProperty.Generator.Core;
using Sharpnado.Tabs.Effects;

namespace Eldetec.Controls;

public partial class DatePickerView : Grid
{
    #region Controls Initialization

    public DatePickerView()
    {
        // UpdateTitle and UpdateColors run here once so the default property values are applied
        // before any property change fires.
        InitializeComponent();
        UpdateTitle();
        UpdateColors();
    }

    #endregion

    #region Bindable Properties

    /// <summary>
    /// Each annotated field becomes a generated bindable property, and OnChanged names the method
    /// run when its value changes.
    /// </summary>
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateTitle))] private readonly bool _isRequired;
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateColors))] private readonly bool _isEnabled;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))] private readonly bool _hasError;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))] private readonly bool _isFocused;
    [AutoBindable(OnChanged = nameof(UpdateTitle))] private readonly string _title;
    [AutoBindable(DefaultValue = "TextTransform.Uppercase")] private readonly TextTransform _titleTransform;
    [AutoBindable] private readonly string _placeholder;
    [AutoBindable] private readonly string _error;
    [AutoBindable] private readonly string _helper;
    [AutoBindable] private readonly bool _hasTooltip;
    [AutoBindable] private readonly ICommand _tooltipCommand;
    [AutoBindable(DefaultValue = "d", OnChanged = nameof(UpdateFormat))] private readonly string _format;
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.MinimumDate")] private readonly DateTime _minimumDate;
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.MaximumDate")] private readonly DateTime _maximumDate;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateDate))] private readonly DateTime? _date;
    [AutoBindable(DefaultValue = "true")] private readonly bool _hasPrimary;
    [AutoBindable(DefaultValue = "\\uE60D")] private readonly string _primaryGlyph;
    [AutoBindable] private readonly string _primaryImage;
    [AutoBindable(DefaultValue = "24d")] private readonly double _primarySize;
    [AutoBindable(DefaultValue = "FontAwesomeRegular")] private readonly string _primaryFontFamily;
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.Gray800", OnChanged = nameof(UpdateColors))] private readonly Microsoft.Maui.Graphics.Color _primaryColor;

    #endregion

    #region Properties

    /// <summary>
    /// Copies picker changes into the bindable Date and IsFocused, keeping the entry text in step
    /// with the picker.
    /// </summary>
    private void DatePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            // Setting Date here fires UpdateDate, which writes the same value back to the picker
            // and entry.
            case nameof(datePicker.Date):
                HasError = false;
                entry.Text = datePicker.Date?.ToString(Format);
                Date = datePicker.Date;
                break;
            case nameof(datePicker.IsFocused):
                IsFocused = datePicker.IsFocused;
                // Losing focus while Date is still null commits whatever the picker holds, so
                // accepting its preselected date, which raises no Date change, still fills Date.
                if (IsFocused || Date.HasValue)
                    return;
                HasError = false;
                entry.Text = datePicker.Date?.ToString(Format);
                Date = datePicker.Date;
                break;
        }
    }

    #endregion

    #region Methods

    void UpdateColors()
    {
        // Disabled wins over every other state, then error, then focus; for example, enabled, no
        // error and focused gives a 2-wide Chartreuse500 stroke.
        container.BackgroundColor = IsEnabled ? HasError ? AppConstants.Red100 : AppConstants.White900 : AppConstants.Gray200;
        ImageEffect.SetTintColor(image, IsEnabled ? HasError ? AppConstants.Red700 : PrimaryColor : AppConstants.Gray500);
        entry.TextColor = entry.PlaceholderColor = IsEnabled ? HasError ? AppConstants.Red900 : AppConstants.Gray800 : AppConstants.Gray600;
        container.StrokeThickness = IsEnabled ? HasError ? 1 : IsFocused ? 2 : 1 : 1;
        container.Stroke = IsEnabled ? HasError ? AppConstants.Red500 : IsFocused ? AppConstants.Chartreuse500 : AppConstants.Gray800 : AppConstants.Gray400;
    }

    /// <summary>
    /// When not required, the title ends with the localized optional word in parentheses.
    /// </summary>
    void UpdateTitle() => titleLabel.Text = Title + (IsRequired ? string.Empty : $" ({Strings.Optional})");

    void UpdateDate()
    {
        // Any new Date value clears a pending error.
        HasError = false;

        if (Date.HasValue)
        {
            entry.Text = Date.Value.ToString(Format);
            datePicker.Date = Date.Value;
        }
        else
        {
            entry.Text = string.Empty;
            // With no date, the entry is blanked and the picker is reset to the current time so it
            // opens there.
            datePicker.Date = DateTime.Now;
        }

    }

    /// <summary>
    /// Only an existing date is reformatted; a null Date leaves the entry unchanged.
    /// </summary>
    void UpdateFormat()
    {
        if (Date.HasValue)
            entry.Text = Date.Value.ToString(Format);
    }

    #endregion
}
