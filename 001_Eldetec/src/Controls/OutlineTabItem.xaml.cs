/*
 * Renders a tab as an outlined button whose fill, border and text colors follow the tab's
 * selection state. Generated bindable properties supply the label and outline colors, corner
 * radius and outline width, with defaults. Colors are set once at the end of construction and
 * again whenever a color property or IsSelected changes.
 */
using System.Runtime.CompilerServices;
using Eldetec.Utilities.Constants;
using Maui.BindableProperty.Generator.Core;
using Sharpnado.Tabs;

namespace Eldetec.Controls;

public partial class OutlineTabItem : TabTextItem
{
    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.White")]
    private readonly Color _selectedLabelColor;

    [AutoBindable(DefaultValue = "Eldetec.Utilities.Constants.AppConstants.Black")]
    private readonly Color _selectedOutlineColor;

    [AutoBindable(DefaultValue = "4")]
    private readonly int _cornerRadius;

    [AutoBindable(DefaultValue = "1d")]
    private readonly double _outlineWidth;

    /// <summary>
    /// Stays false while InitializeComponent runs, so property changes raised during that call skip
    /// UpdateColors.
    /// </summary>
    private readonly bool _isInitialized;

    public OutlineTabItem()
    {
        InitializeComponent();
        _isInitialized = true;
        UpdateColors();
    }

    protected override void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        base.OnPropertyChanged(propertyName);

        if (!_isInitialized)
        {
            return;
        }

        if (propertyName is nameof(SelectedLabelColor)
            or nameof(UnselectedLabelColor)
            or nameof(SelectedOutlineColor)
            or nameof(SelectedTabColor)
            or nameof(IsSelected))
        {
            UpdateColors();
        }
    }

    protected override void OnBadgeChanged(BadgeView oldBadge)
    {
        // Any badge change on this item throws.
        throw new NotSupportedException("Badge is not currently supported for OutlineTabItem");
    }

    private void UpdateColors()
    {
        // An unselected tab gets a transparent fill and border, so only its text color sets it
        // apart.
        OutlineButton.BackgroundColor = IsSelected ? SelectedTabColor : AppConstants.Transparent;
        OutlineButton.BorderColor = IsSelected ? SelectedOutlineColor : AppConstants.Transparent;
        OutlineButton.TextColor = IsSelected ? SelectedLabelColor : UnselectedLabelColor;
    }
}
