/*
 * Wraps an inner entry in a bordered search box whose fill and stroke follow its enabled and
 * focused state. Focus changes flow from the entry's PropertyChanged handler into IsFocused, whose
 * change handler repaints the border. When Search_Clicked fires, the current search text is handed
 * to the bound command.
 */
using System.ComponentModel;
using System.Windows.Input;
using Eldetec.Resources.Strings;
using Eldetec.Utilities.Constants;
using Microsoft.Maui.Controls;
using System.Diagnostics.CodeAnalysis;
using Maui.BindableProperty.Generator.Core;
using Border = Microsoft.Maui.Controls.Border;

namespace Eldetec.Controls;

public partial class SearchView : Border
{
    [AutoBindable(DefaultValue = "true", OnChanged = nameof(UpdateColors))]
    bool _isEnabled;
    
    /// <summary>
    /// Two-way, so focus reported by the entry flows back to any bound source.
    /// </summary>
    [AutoBindable(DefaultValue = "false", DefaultBindingMode = "TwoWay", OnChanged = nameof(UpdateColors))]
    bool _isFocused;

    [AutoBindable]
    string _placeholder;

    [AutoBindable(DefaultValue = "Keyboard.Default")]
    Keyboard _keyboard;

    [AutoBindable(DefaultBindingMode = "TwoWay")]
    string _search;
        
    [AutoBindable]
    ICommand _searchCommand;

    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.Gray800")]
    Color _primaryColor;

    [AutoBindable(DefaultValue = "LatoBold")]
    string _primaryFontFamily;

    [AutoBindable(DefaultValue = "TextTransform.Uppercase")]
    TextTransform _primaryTransform;

    public SearchView()
    {
        InitializeComponent();

        // Paints once at construction so the border matches the initial state before any property
        // changes.
        UpdateColors();
    }

    /// <summary>
    /// Hides Border's Unfocus so callers remove focus from the inner entry instead.
    /// </summary>
    public new void Unfocus()
    {
        entry.Unfocus();
    }

    private void Entry_Completed(object? sender, EventArgs e)
    {
        entry.Unfocus();
    }

    private void Entry_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(VisualElement.IsFocused))
            return;
        
        IsFocused = entry.IsFocused;
    }

    private void Search_Clicked(object? sender, EventArgs e)
    {
        entry.Unfocus();

        // Unfocusing first clears IsFocused before the command runs; a null command is skipped.
        SearchCommand?.Execute(Search);
    }
    
    private void UpdateColors()
    {
        BackgroundColor = IsEnabled ? AppConstants.White900 : AppConstants.Gray200;
        // Enabled and focused gives 2, enabled and unfocused gives 1; disabled is 1 whatever the
        // focus.
        StrokeThickness = IsEnabled ? IsFocused ? 2 : 1 : 1;
        Stroke = IsEnabled ? IsFocused ? AppConstants.Chartreuse500 : AppConstants.Gray800 : AppConstants.Gray400;
    }
}
