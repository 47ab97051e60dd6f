/*
 * Builds a labelled time-entry field whose bindable properties, generated from the attributed
 * fields below, each push their value into a named XAML element through a matching change handler.
 * Setting SelectedTime passes the value to the time picker and clears IsNull, while a null time
 * sets IsNull so the placeholder can show. TimeChangedCommand is handed to the picker, and
 * TooltipCommand runs when the container is tapped. The handlers touch elements created by
 * InitializeComponent, so they rely on the constructor having run it first.
 */
using System.Windows.Input;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Controls;

public partial class TimeEntryView
{
    [AutoBindable(OnChanged = nameof(TitlePropertyChanged))]
    private readonly string _title;

    [AutoBindable(OnChanged = nameof(TimeChangedCommandPropertyChanged), DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly ICommand _timeChangedCommand;

    /// <summary>
    /// Two-way by default, so the binding source can receive a value written back to this property.
    /// </summary>
    [AutoBindable(OnChanged = nameof(SelectedTimePropertyChanged), DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly TimeSpan? _selectedTime;

    [AutoBindable(OnChanged = nameof(ErrorTextPropertyChanged))]
    private readonly string _errorText;

    [AutoBindable(OnChanged = nameof(IsRequiredPropertyChanged))]
    private readonly bool _isRequired;

    [AutoBindable(OnChanged = nameof(HasTooltipPropertyChanged))]
    private readonly bool _hasTooltip;

    [AutoBindable(OnChanged = nameof(IsOptionalPropertyChanged))]
    private readonly bool _isOptional;

    [AutoBindable(OnChanged = nameof(IsErrorPropertyChanged))]
    private readonly bool _isError;

    [AutoBindable(OnChanged = nameof(IsNullPropertyChanged))]
    private readonly bool _isNull;

    [AutoBindable(OnChanged = nameof(ShowPlaceholderPropertyChanged), DefaultValue = "true")]
    private readonly bool _showPlaceholder;

    [AutoBindable(OnChanged = nameof(ShowUnknownButtonPropertyChanged), DefaultValue = "true")]
    private readonly bool _showUnknownButton;

    [AutoBindable(OnChanged = nameof(ParentMarginPropertyChanged))]
    private readonly Thickness _parentMargin;

    [AutoBindable(OnChanged = nameof(IsDarkModePropertyChanged))]
    private readonly bool _isDarkMode;

    [AutoBindable(OnChanged = nameof(TooltipCommandPropertyChanged), DefaultBindingMode = nameof(BindingMode.TwoWay))]
    private readonly ICommand _tooltipCommand;

    public TimeEntryView() 
    {
        // Must come first, because setting ParentMargin below fires its handler, which writes to
        // ContainerView.
        InitializeComponent();

		// Gives 16 units on the left and right and none at the top and bottom, unless a binding
		// replaces it.
		ParentMargin = new Thickness(16,0);
    }

    private void ParentMarginPropertyChanged()
    {
        ContainerView.Margin = ParentMargin;
    }

    private void TitlePropertyChanged()
    {
        TitleLabel.Text = Title;
    }

    private void SelectedTimePropertyChanged()
    {
        if (SelectedTime is not null)
        {
            // The explicit call below refreshes the placeholder even when IsNull was already
            // false, since a change handler only runs when the value actually changes.
            IsNull = false;
            IsNullPropertyChanged();

            timePicker.Time = SelectedTime.Value;
            timePicker.AssignValue();
        }
        else
            IsNull = true;
    }

    private void TimeChangedCommandPropertyChanged()
    {
        timePicker.OnTimeChangedCommand = TimeChangedCommand;
    }

    private void ErrorTextPropertyChanged()
    {
        ErrorLabel.Text = ErrorText;
    }

    private void ShowPlaceholderPropertyChanged()
    {
        PlaceHolderLabel.IsVisible = ShowPlaceholder;
    }

    private void IsRequiredPropertyChanged()
    {
        AsteriskLabel.IsVisible = IsRequired;
    }

    private void HasTooltipPropertyChanged()
    {
        Tooltip.IsVisible = HasTooltip;
    }

    private void IsOptionalPropertyChanged()
    {
        OptionalLabel.IsVisible = IsOptional;
    }
    
    private void IsErrorPropertyChanged()
    {
        // The message and the red frame share one switch, so they always show together.
        ErrorLabel.IsVisible = IsError;
        RedView.IsVisible = IsError;
    }

	private void IsNullPropertyChanged()
    {
		// When placeholders are turned off, the label is left as ShowPlaceholderPropertyChanged
		// set it, which is hidden.
		if(ShowPlaceholder)
            PlaceHolderLabel.IsVisible = IsNull;
    }

    private void ShowUnknownButtonPropertyChanged()
    {
        timePicker.ShowUnknownButton = ShowUnknownButton;
	}

    private void TooltipCommandPropertyChanged()
    {
        // Tapping anywhere in the container then runs TooltipCommand.
        ContainerView.GestureRecognizers.Add(new TapGestureRecognizer
        {
             Command = TooltipCommand
        });
    }

    private void IsDarkModePropertyChanged()
    {
        // Dark mode uses white text on matt black with no gray border; otherwise the text is
        // silver on white with a silver border.
        if (IsDarkMode)
        {
            timePicker.TextColor = AppConstants.White;
            PlaceHolderLabel.TextColor = AppConstants.White;
            GrayView.BackgroundColor = AppConstants.MattBlack;
            GrayView.BorderColor = AppConstants.Transparent;
            PurpleView.BackgroundColor = AppConstants.MattBlack;
            RedView.BackgroundColor = AppConstants.MattBlack;
        }
        else
        {
            timePicker.TextColor = AppConstants.SonicSilver;
            PlaceHolderLabel.TextColor = AppConstants.SonicSilver;
            GrayView.BackgroundColor = AppConstants.White;
            GrayView.BorderColor = AppConstants.SonicSilver;
            PurpleView.BackgroundColor = AppConstants.White;
            RedView.BackgroundColor = AppConstants.White;
        }
    }
}
