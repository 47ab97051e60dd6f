/*
 * Backs a collapsible detail cell that shows a font glyph, a title and a description on a colored
 * background. Each constructor chains into a shorter one: card to isExpanded, isExpanded to font,
 * and font to the base constructor that sets the title, description, background and a FontIcon in
 * the "FontAwesomeRegular" font. The font-taking constructor then replaces that icon, so FontIcon
 * can be set twice during construction.
 */
using Eldetec.Models.Data;
using Microsoft.Maui.Graphics;

namespace Eldetec.ViewModels.MyChart.Cells;
public class ExpandableDetailCellViewModel : BaseCellViewModel
{
    private FontIcon _fontIcon;
    private string _description;
    private bool _isExpanded;

    public FontIcon FontIcon
    {
        get => _fontIcon;
        set
        {
            // Whether a new FontIcon counts as a change depends on how FontIcon defines equality.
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

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded == value)
            {
                return;
            }

            _isExpanded = value;
            OnPropertyChanged(nameof(IsExpanded));
        }
    }

    public ExpandableDetailCellViewModel(string icon, string title, string description, Color iconColor, Color backgroundColor)
    {
        Title = title;
        Description = description;
        BackgroundColor = backgroundColor;
        // This default font stays in place only when this constructor is called directly, because
        // chained constructors overwrite FontIcon afterwards.
        FontIcon = new FontIcon(icon, "FontAwesomeRegular", iconColor);
    }

    public ExpandableDetailCellViewModel(string icon, string font, string title, string description, Color iconColor, Color backgroundColor) :
        this(icon, title, description, iconColor, backgroundColor)
    {
        // Runs after the chained constructor and replaces the default-font icon with one built
        // from the given font.
        FontIcon = new FontIcon(icon, font, iconColor);
    }

    public ExpandableDetailCellViewModel(string icon, string font, string title, string description, bool isExpanded, Color iconColor, Color backgroundColor) :
        this(icon, font, title, description, iconColor, backgroundColor)
        {
            IsExpanded = isExpanded;
        }

    /// <summary>
    /// card must not be null; its Icon, Font, Title and Content become the icon, font, title and
    /// description.
    /// </summary>
    public ExpandableDetailCellViewModel(MyChartCard card, bool isExpanded, Color iconColor, Color backgroundColor) : 
        this(card.Icon, card.Font, card.Title, card.Content, isExpanded, iconColor, backgroundColor)
        {
        }
}
