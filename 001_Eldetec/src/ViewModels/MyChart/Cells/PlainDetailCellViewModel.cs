/*
 * Backs a non-expandable detail cell with a title, a description, a background color and an
 * optional font glyph. The shortest constructor leaves FontIcon null and Icon empty. The longer
 * constructors chain into it and then add the icon, and the card constructor maps the card's
 * fields onto them.
 */
using Eldetec.Models.Data;
using Microsoft.Maui.Graphics;

namespace Eldetec.ViewModels.MyChart.Cells;
public class PlainDetailCellViewModel : BaseCellViewModel
{
    private FontIcon _fontIcon;
    private string _description;

    public FontIcon FontIcon
    {
        get => _fontIcon;
        set
        {
            if (Equals(_fontIcon, value))
            {
                return;
            }

            _fontIcon = value;
            OnPropertyChanged(nameof(FontIcon));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            if (string.Equals(_description, value, StringComparison.Ordinal))
            {
                return;
            }

            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    /// <summary>
    /// Get-only, so only constructors can assign it; it stays empty when the title-only constructor
    /// is used.
    /// </summary>
    public string Icon { get; } = string.Empty;

    public PlainDetailCellViewModel(string title, string description, Color backgroundColor)
    {
        Title = title;
        Description = description;
        BackgroundColor = backgroundColor;
    }

    public PlainDetailCellViewModel(string icon, string font, string title, string description, Color iconColor, Color backgroundColor) :
        this(title, description, backgroundColor)
    {
        // Keeps the raw glyph string next to the FontIcon built from it.
        Icon = icon;
        FontIcon = new FontIcon(icon, font, iconColor);
    }

    public PlainDetailCellViewModel(MyChartCard card, Color iconColor, Color backgroundColor) :
        this(card.Icon, card.Font, card.Title, card.Content, iconColor, backgroundColor)
    {
    }
}
