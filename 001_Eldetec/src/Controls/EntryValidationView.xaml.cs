/*
 * A labeled text input whose field attributes generate bindable properties; each property's change
 * callback copies the new value onto a named child element. Text flows both ways: setting
 * EntryText writes to the entry, and typing writes back to EntryText. Error state swaps the
 * instruction label for the error label. Focus swaps the gray frame for the purple one.
 */
using Maui.BindableProperty.Generator.Core;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;

namespace Eldetec.Controls;

public partial class EntryValidationView : ContentView
{
    [AutoBindable(OnChanged = nameof(TitlePropertyChanged))]
    private readonly string _title;

    /// <summary>
    /// Two-way, so edits made in the entry reach the bound source through CustomEntry_TextChanged.
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(EntryTextPropertyChanged))]
    private readonly string _entryText;

    [AutoBindable(OnChanged = nameof(PlaceholderPropertyChanged))]
    private readonly string _placeholder;

    [AutoBindable(OnChanged = nameof(InstructionPropertyChanged))]
    private readonly string _instruction;

    [AutoBindable(OnChanged = nameof(ErrorTextPropertyChanged))]
    private readonly string _errorText;

    [AutoBindable(OnChanged = nameof(IsSecureEntryPropertyChanged))]
    private readonly bool _isSecureEntry;

    [AutoBindable(OnChanged = nameof(IsRequiredPropertyChanged))]
    private readonly bool _isRequired;

    [AutoBindable(OnChanged = nameof(IsOptionalPropertyChanged))]
    private readonly bool _isOptional;

    /// <summary>
    /// Two-way, so the reset to false on each text change also reaches the bound source.
    /// </summary>
    [AutoBindable(DefaultBindingMode = "TwoWay", OnChanged = nameof(IsErrorPropertyChanged))]
    private readonly bool _isError;

    [AutoBindable(OnChanged = nameof(AutoFocusPropertyChanged))]
    private readonly bool _autoFocus;

    [AutoBindable(OnChanged = nameof(IsDarkModePropertyChanged))]
    private readonly bool _isDarkMode;

    /// <summary>
    /// Exposes the inner entry so callers can work with it directly.
    /// </summary>
    public Entry ValidationEntry => CustomEntry;

    public EntryValidationView()
    {
        InitializeComponent();
    }

    private void TitlePropertyChanged()
    {
        TitleLabel.Text = Title;
    }

    private void EntryTextPropertyChanged()
    {
        CustomEntry.Text = EntryText;
    }

    private void PlaceholderPropertyChanged()
    {
        CustomEntry.Placeholder = Placeholder;
    }

    private void InstructionPropertyChanged()
    {
        InstructionLabel.Text = Instruction;
    }

    private void ErrorTextPropertyChanged()
    {
        ErrorLabel.Text = ErrorText;
    }

    /// <summary>
    /// The reveal button is shown only for secure entries. Changing this property also resets the
    /// masking to match it, undoing any earlier reveal toggle.
    /// </summary>
    private void IsSecureEntryPropertyChanged()
    {
        CustomEntry.IsPassword = IsSecureEntry;
        RevealButton.IsVisible = IsSecureEntry;
    }

    private void IsRequiredPropertyChanged()
    {
        AsteriskLabel.IsVisible = IsRequired;
    }

    private void IsOptionalPropertyChanged()
    {
        OptionalLabel.IsVisible = IsOptional;
    }

    /// <summary>
    /// The error and instruction labels never show together, and the red frame appears only while
    /// in error.
    /// </summary>
    private void IsErrorPropertyChanged()
    {
        ErrorLabel.IsVisible = IsError;
        InstructionLabel.IsVisible = !IsError;
        RedView.IsVisible = IsError;
    }

    private void IsDarkModePropertyChanged()
    {
        if (IsDarkMode is true)
        {
            CustomEntry.TextColor = AppConstants.White;
            CustomEntry.PlaceholderColor = AppConstants.White;
            GrayView.BackgroundColor = AppConstants.MattBlack;
            GrayView.BorderColor = AppConstants.Transparent;
            PurpleView.BackgroundColor = AppConstants.MattBlack;
            RedView.BackgroundColor = AppConstants.MattBlack;
        }
        else
        {
            CustomEntry.TextColor = AppConstants.Aluminium;
            CustomEntry.PlaceholderColor = AppConstants.Aluminium;
            GrayView.BackgroundColor = AppConstants.White;
            GrayView.BorderColor = AppConstants.SonicSilver;
            PurpleView.BackgroundColor = AppConstants.White;
            RedView.BackgroundColor = AppConstants.White;
        }
    }

    /// <summary>
    /// Only a change to true acts; setting false does not unfocus. The task is started and not
    /// awaited, so the setter returns at once.
    /// </summary>
    private void AutoFocusPropertyChanged()
    {
        if (AutoFocus)
        {
            _ = DelayAndFocusEntryAsync(CustomEntry);
        }
    }

    /// <summary>
    /// The purple frame marks focus and the gray frame marks its absence; exactly one of them is
    /// visible after either handler runs.
    /// </summary>
    private void CustomEntry_Focused(object sender, FocusEventArgs e)
    {
        PurpleView.IsVisible = true;
        GrayView.IsVisible = false;
    }

    private void CustomEntry_Unfocused(object sender, FocusEventArgs e)
    {
        PurpleView.IsVisible = false;
        GrayView.IsVisible = true;
    }

    private static async Task DelayAndFocusEntryAsync(Entry entry)
    {
        await Task.Delay(700);
        entry?.Focus();
    }

    /// <summary>
    /// Flips masking on each click.
    /// </summary>
    private void RevealButton_Clicked(object sender, EventArgs e)
    {
        CustomEntry.IsPassword = !CustomEntry.IsPassword;
    }

    /// <summary>
    /// Any text change clears the error, including one caused by setting EntryText from code with a
    /// different value, because that also changes the entry's text.
    /// </summary>
    private void CustomEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        EntryText = CustomEntry?.Text;
        IsError = false;
    }
}
