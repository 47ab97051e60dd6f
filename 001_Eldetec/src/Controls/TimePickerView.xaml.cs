/*
 * Keeps a nullable Time, an IsNull "unknown" flag and the entry's text in step with a hidden
 * TimePicker. Changes in the picker flow into Time and IsFocused. Setting Time runs UpdateTime,
 * which writes the value back into the picker and redraws the text. Setting IsNull clears Time.
 * UpdateColors and UpdateTitle redraw from the current flags whenever one of those flags changes.
 */
using System.ComponentModel;
using System.Windows.Input;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Controls;

/// <summary>
/// DatePickerView's counterpart for a time: a read-only entry over a hidden TimePicker, and, with
/// HasUnknown, an "Unknown" box that sets IsNull and clears Time.
/// </summary>
public partial class TimePickerView : Grid
{
    #region Controls Initialization

    public TimePickerView()
    {
        // InitializeComponent must run first, because both updates write to the named titleLabel,
        // container and entry.
        InitializeComponent();
        // These calls draw the starting state: IsRequired and IsEnabled start true, and a default
        // value on its own raises no OnChanged.
        UpdateTitle();
        UpdateColors();
    }

    #endregion

    #region Bindable Properties

    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateTitle))] private readonly bool _isRequired;
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateColors))] private readonly bool _isEnabled;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))] private readonly bool _hasError;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))] private readonly bool _isFocused;
    [AutoBindable(OnChanged = nameof(UpdateTitle))] private readonly string _title;
    [AutoBindable(DefaultValue = "TextTransform.Uppercase")] private readonly TextTransform _titleTransform;
    [AutoBindable] private readonly string _placeholder;
    [AutoBindable] private readonly string _error;
    [AutoBindable] private readonly bool _hasTooltip;
    [AutoBindable] private readonly ICommand _tooltipCommand;
    [AutoBindable] private readonly bool _hasUnknown;
    [AutoBindable(DefaultValue = "t", OnChanged = nameof(UpdateText))] private readonly string _format;
    /// <summary>
    /// Null means no time is set; UpdateTime runs on every change, including ones from the picker.
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateTime))] private readonly TimeSpan? _time;
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateIsNull))] private readonly bool _isNull;

    #endregion

    #region Properties

    /// <summary>
    /// A time picked in the picker becomes Time, and its change handler writes it back to the
    /// picker; the picker already holds that value, so no new change comes of it.
    /// </summary>
    private void TimePicker_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(timePicker.Time):
                Time = timePicker.Time;
                break;
            case nameof(timePicker.IsFocused):
                IsFocused = timePicker.IsFocused;
                break;
        }
    }

    #endregion

    #region Methods

    void UpdateColors()
    {
        // Disabled wins over error, and error wins over focus. For example, enabled, no error and
        // focused gives a 2-wide Chartreuse500 stroke; any disabled state gives Gray200 with a
        // 1-wide Gray400 stroke.
        container.BackgroundColor = IsEnabled ? HasError ? AppConstants.Red100 : AppConstants.White900 : AppConstants.Gray200;
        entry.TextColor = entry.PlaceholderColor = IsEnabled ? HasError ? AppConstants.Red900 : AppConstants.Gray800 : AppConstants.Gray600;
        container.StrokeThickness = IsEnabled ? HasError ? 1 : IsFocused ? 2 : 1 : 1;
        container.Stroke = IsEnabled ? HasError ? AppConstants.Red500 : IsFocused ? AppConstants.Chartreuse500 : AppConstants.Gray800 : AppConstants.Gray400;
    }

    void UpdateTitle() => titleLabel.Text = Title + (IsRequired ? string.Empty : $" ({Strings.Optional})");

    /// <summary>
    /// A picked or bound time clears the error and the unknown mark.
    /// </summary>
    void UpdateTime()
    {
        HasError = false;
        if (Time.HasValue)
            IsNull = false;
        // Writing back keeps the picker in line when Time comes from a binding rather than from
        // the picker.
        timePicker.Time = Time;
        UpdateText();
    }

    /// <summary>
    /// Marking the time unknown clears it.
    /// </summary>
    void UpdateIsNull()
    {
        if (IsNull)
        {
            HasError = false;
            Time = null;
        }
        UpdateText();
    }

    /// <summary>
    /// Format "t" is the current culture's short time pattern, so a Time of 14:30 shows "2:30 PM"
    /// in en-US. Today's date is there only so the TimeSpan can be formatted as a DateTime. A value
    /// wins over IsNull.
    /// </summary>
    void UpdateText() => entry.Text = Time.HasValue ? DateTime.Today.Add(Time.Value).ToString(Format) : IsNull ? Strings.Unknown : string.Empty;

    #endregion
}
