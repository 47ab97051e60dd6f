/*
 * Holds the display text for one subscription cell in a list. Each string property raises a change
 * notification only when the new value differs under ordinal comparison. One constructor fills the
 * glyph form (Glyph, Title, Description) and the other the image form (Image, Title, Header,
 * Content, Footer), so the unused properties stay null.
 */
using Eldetec.Resources.Strings;

namespace Eldetec.ViewModels.Subscriptions.Cells;

public class SubscriptionCellViewModel : BaseCellViewModel
{
    private string glyph;
    private string description;
    private string image;
    private string header;
    private string content;
    private string footer;

    public string Glyph
    {
        get => glyph;
        set
        {
            // With ordinal comparison, assigning null over null or an identical string raises
            // nothing, but values that differ only by case still notify. The other string setters
            // follow the same rule.
            if (string.Equals(glyph, value, StringComparison.Ordinal))
            {
                return;
            }

            glyph = value;
            OnPropertyChanged(nameof(Glyph));
        }
    }

    public string Description
    {
        get => description;
        set
        {
            if (string.Equals(description, value, StringComparison.Ordinal))
            {
                return;
            }

            description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    public string Image
    {
        get => image;
        set
        {
            if (string.Equals(image, value, StringComparison.Ordinal))
            {
                return;
            }

            image = value;
            OnPropertyChanged(nameof(Image));
        }
    }

    public string Header
    {
        get => header;
        set
        {
            if (string.Equals(header, value, StringComparison.Ordinal))
            {
                return;
            }

            header = value;
            OnPropertyChanged(nameof(Header));
        }
    }

    public string Content
    {
        get => content;
        set
        {
            if (string.Equals(content, value, StringComparison.Ordinal))
            {
                return;
            }

            content = value;
            OnPropertyChanged(nameof(Content));
        }
    }

    public string Footer
    {
        get => footer;
        set
        {
            if (string.Equals(footer, value, StringComparison.Ordinal))
            {
                return;
            }

            footer = value;
            OnPropertyChanged(nameof(Footer));
        }
    }

    /// <summary>
    /// Title is declared in BaseCellViewModel. Assigning through the properties here means the
    /// setters' notifications also fire during construction.
    /// </summary>
    public SubscriptionCellViewModel(string glyph, string title, string description)
    {
        Glyph = glyph;
        Title = title;
        Description = description;
    }

    /// <summary>
    /// Used for cells that show an image with three text blocks. Glyph and Description stay null.
    /// </summary>
    public SubscriptionCellViewModel(string image, string title, string header, string content, string footer)
    {
        Image = image;
        Title = title;
        Header = header;
        Content = content;
        Footer = footer;
    }
}
