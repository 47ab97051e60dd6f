/*
 * A date-entry control that pairs a placeholder label with a DatePicker and keeps the two-way
 * EntryText string in sync with the chosen date, written as "MM/dd/yyyy" in the invariant culture.
 * Each bindable property's change handler copies its value onto named child views, so what shows
 * follows the last property set. Tapping the placeholder or picking a date writes EntryText back,
 * which reruns the parse handler and sets the picker's date. Focus swaps PurpleView and GrayView,
 * and IsError shows ErrorLabel and RedView together.
 */
using CommunityToolkit.Maui.Core.Extensions;
using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;
using Microsoft.Maui.Controls;
using System;
using System.Globalization;
using System.Threading.Tasks;
using Eldetec.Resources.Strings;

namespace Eldetec.Controls;

public partial class DateEntryView : ContentView
{
    public DateEntryView()
    {
        InitializeComponent();
    }

    #region Bindable Properties

    [AutoBindable(OnChanged = nameof(TitlePropertyChanged))]
    private readonly string _title;

    private void TitlePropertyChanged() => TitleLabel.Text = Title;

    /// <summary>
    /// TwoWay, so the date text written by the tap and selection handlers flows back to the bound
    /// source.
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(EntryTextPropertyChanged))]
    private readonly string _entryText;

    private void EntryTextPropertyChanged()
	{
		// Text that doesn't parse as a date (null or empty included) changes nothing, so the
		// picker keeps its previous date and the placeholder keeps its visibility. Parsing is
		// month-first whatever the culture, like the "MM/dd/yyyy" text this control writes.
		if (DateTime.TryParse(EntryText, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
		{
			PlaceHolderLabel.IsVisible = false;
			DatePickerEntry.IsVisible = true;
			DatePickerEntry.Date = result;
		}
	}

    [AutoBindable(OnChanged = nameof(PlaceholderPropertyChanged))]
    private readonly string _placeholder;

    private void PlaceholderPropertyChanged() => PlaceHolderLabel.Text = Placeholder;

    [AutoBindable(OnChanged = nameof(ErrorTextPropertyChanged))]
    private readonly string _errorText;

    private void ErrorTextPropertyChanged() => ErrorLabel.Text = ErrorText;

    [AutoBindable(OnChanged = nameof(IsRequiredPropertyChanged))]
    private readonly bool _isRequired;

    private void IsRequiredPropertyChanged() => AsteriskLabel.IsVisible = IsRequired;

    [AutoBindable(OnChanged = nameof(IsOptionalPropertyChanged))]
    private readonly bool _isOptional;

    private void IsOptionalPropertyChanged() => OptionalLabel.IsVisible = IsOptional;

    /// <summary>
    /// TwoWay because DatePicker_DateSelected resets IsError to false, and that reset has to reach
    /// the binding source.
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(IsErrorPropertyChanged))]
    private readonly bool _isError;

    private void IsErrorPropertyChanged() => 
        (ErrorLabel.IsVisible, RedView.IsVisible) = (IsError, IsError);

    [AutoBindable(OnChanged = nameof(ShowPlaceholderPropertyChanged))]
    private readonly bool _showPlaceholder;

    /// <summary>
    /// True shows the placeholder and hides the picker; false does the reverse, so exactly one of
    /// the two is visible after this runs.
    /// </summary>
    private void ShowPlaceholderPropertyChanged() =>
        (PlaceHolderLabel.IsVisible, DatePickerEntry.IsVisible) = (ShowPlaceholder, !ShowPlaceholder);

    [AutoBindable(OnChanged = nameof(AutoFocusPropertyChanged))]
    private readonly bool _autoFocus;

    /// <summary>
    /// Only a change to true does anything, and nothing awaits the returned task.
    /// </summary>
    private void AutoFocusPropertyChanged()
    {
        if (AutoFocus)
            _ = DelayAndFocusEntryAsync(DatePickerEntry);
    }

    [AutoBindable(OnChanged = nameof(IsDarkModePropertyChanged))]
    private readonly bool _isDarkMode;

    /// <summary>
    /// Both branches set the same six colors, so switching the mode either way replaces every color
    /// the other branch set.
    /// </summary>
    private void IsDarkModePropertyChanged()
    {
        if (IsDarkMode)
        {
            DatePickerEntry.TextColor = AppConstants.White;
            PlaceHolderLabel.TextColor = AppConstants.White;
            GrayView.BackgroundColor = AppConstants.MattBlack;
            GrayView.BorderColor = AppConstants.Transparent;
            PurpleView.BackgroundColor = AppConstants.MattBlack;
            RedView.BackgroundColor = AppConstants.MattBlack;
        }
        else
        {
            DatePickerEntry.TextColor = AppConstants.Aluminium;
            PlaceHolderLabel.TextColor = AppConstants.SonicSilver;
            GrayView.BackgroundColor = AppConstants.White;
            GrayView.BorderColor = AppConstants.SonicSilver;
            PurpleView.BackgroundColor = AppConstants.White;
            RedView.BackgroundColor = AppConstants.White;
        }
    }

    #endregion

    #region TapGestureRecognizer Events

    /// <summary>
    /// Writes the picker's current date into EntryText, so the binding gets a value even if the
    /// user never changes the date. For example, a picker showing 5 March 2024 writes "03/05/2024".
    /// A null Date writes null, which the parse handler ignores.
    /// </summary>
    void PlaceholderLabel_Tapped(object sender, TappedEventArgs e)
    {
        PlaceHolderLabel.IsVisible = false;
        DatePickerEntry.IsVisible = true;
        DatePickerEntry.Focus();
        EntryText = DatePickerEntry.Date?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
    }

    #endregion

    #region Behaviors

    /// <summary>
    /// Focus shows PurpleView and hides GrayView, and unfocus reverses this, so one of the two is
    /// visible at a time.
    /// </summary>
    void CustomEntry_Focused(object sender, FocusEventArgs e)
	{
		PurpleView.IsVisible = true;
		GrayView.IsVisible = false;
	}

	void CustomEntry_Unfocused(object sender, FocusEventArgs e)
	{
		PurpleView.IsVisible = false;
		GrayView.IsVisible = true;
	}

    /// <summary>
    /// A new selection clears any error state. The placeholder is hidden unless ShowPlaceholder is
    /// true.
    /// </summary>
    private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
    {
        IsError = false;

        if (!ShowPlaceholder)
            PlaceHolderLabel.IsVisible = false;

        EntryText = e.NewDate?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Focus is requested 700 ms after the call. The null-conditional call skips focusing if picker
    /// is null.
    /// </summary>
    private async Task DelayAndFocusEntryAsync(DatePicker picker)
    {
        await Task.Delay(700);
        picker?.Focus();
    }

    #endregion
}
