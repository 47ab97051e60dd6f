/*
 * Styles a labeled text entry from its enabled, error and focus state, and optionally attaches an
 * input mask. The constructor and the event handlers call the Update methods, which write straight
 * to the named XAML elements. UpdateColors first refreshes the primary button's visibility, so an
 * error hides that button. Typing clears the error state.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using Eldetec.Utilities.Constants;
using Eldetec.Resources.Strings;

namespace Eldetec.Controls
{
    public partial class EntryView : StackLayout
    {
        readonly bool _isReadOnly = false;
        readonly bool _isPassword = false;
        readonly bool _isRequired = false;
        readonly bool _isEnabled = false;
        readonly bool _hasError = false;
        readonly bool _isFocused = false;
        readonly string? _title = null;
        readonly TextTransform _titleTransform = TextTransform.None;
        readonly string? _text = null;
        readonly string? _placeholder = null;
        readonly int _maxLength = 0;
        readonly Keyboard? _keyboard = null;
        readonly ICommand? _returnCommand = null;
        readonly object? _returnCommandParameter = null;
        readonly ReturnType _returnType = ReturnType.Default;
        readonly string? _error = null;
        readonly string? _helper = null;
        readonly int _cursorPosition = 0;
        readonly int _selectionLength = 0;
        readonly bool _hasPrimary = false;
        readonly bool _primaryEnabled = false;
        readonly string? _primaryGlyph = null;
        readonly string? _primaryTitle = null;
        readonly double _primarySize = 0;
        readonly Color? _primaryColor = null;
        readonly string? _primaryFontFamily = null;
        readonly TextTransform _primaryTransform = TextTransform.None;
        readonly ICommand? _primaryCommand = null;
        readonly bool _hasTooltip = false;
        readonly ICommand? _tooltipCommand = null;
        readonly bool _hasMask = false;
        readonly string? _mask = null;
        readonly bool _forceCursorPositionEnd = false;

        public EntryView()
        {
            // Must run before the Update calls, because they write to titleLabel, container, entry
            // and primaryButton, which this call creates.
            InitializeComponent();
            UpdateTitle();
            UpdateColors();
            UpdateHasPrimary();
        }

        void OnCompleted(object sender, EventArgs e)
        {
            entry.Unfocus();
        }

        void OnFocused(object sender, FocusEventArgs e)
        {
            IsFocused = e.IsFocused;
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            HasError = false;
            // Moves the caret past the new text, e.g. "abc" gives position 3. A null new value
            // gives 1.
            if (ForceCursorPositionEnd) entry.CursorPosition = e?.NewTextValue?.Length ?? 1;
        }

        void UpdateColors()
        {
            UpdateHasPrimary();
            // Disabled beats error, and error beats focus. For example, enabled with no error and
            // focused gives a stroke of thickness 2 in Chartreuse500.
            container.BackgroundColor = IsEnabled ? HasError ? AppConstants.Red100 : AppConstants.White900 : AppConstants.Gray200;
            entry.TextColor = entry.PlaceholderColor = IsEnabled ? HasError ? AppConstants.Red900 : AppConstants.Gray800 : AppConstants.Gray600;
            container.StrokeThickness = IsEnabled ? HasError ? 1 : IsFocused ? 2 : 1 : 1;
            container.Stroke = IsEnabled ? HasError ? AppConstants.Red500 : IsFocused ? AppConstants.Chartreuse500 : AppConstants.Gray800 : AppConstants.Gray400;
        }

        void UpdateTitle()
        {
            // A required field shows only Title. Otherwise the Optional resource string is added
            // in parentheses after it.
            titleLabel.Text = Title + (IsRequired ? string.Empty : " (" + Strings.Optional + ")");
        }

        void UpdateMasks()
        {
            // Nothing changes when masking is off or Mask is null or empty, so any behaviors
            // already attached stay.
            if (HasMask && !string.IsNullOrEmpty(Mask)) 
            {
                // Clearing first keeps repeated calls from stacking several mask behaviors.
                entry.Behaviors.Clear();
				if (Keyboard == Keyboard.Numeric || Keyboard == Keyboard.Telephone) 
                {
					entry.Behaviors.Add(new MaskedBehavior { Mask = Mask });
				}

				else 
                {
					entry.Behaviors.Add(new MaskedBehavior { Mask = Mask });
				}
            }
        }

        void UpdateHasPrimary()
        {
            // Shown only when HasPrimary is set and there is no error.
            primaryButton.IsVisible = HasPrimary && !HasError;
        }
    }
}
