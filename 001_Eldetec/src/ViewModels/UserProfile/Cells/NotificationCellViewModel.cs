/*
 * Holds the display state of one notification toggle row: icon text, description and selected
 * flag, each raising a property change only when the new value differs, with the title coming from
 * the base cell type.
 */
namespace Eldetec.ViewModels.UserProfile.Cells;

public partial class NotificationCellViewModel : BaseCellViewModel
{
    private string icon;
    public string Icon
    {
        get => icon;
        set
        {
            // Ordinal comparison means any difference in case or culture-equivalent text still
            // counts as a change and notifies the view.
            if (string.Equals(icon, value, StringComparison.Ordinal))
                return;
            icon = value;
            OnPropertyChanged();
        }
    }

    private string description;
    public string Description
    {
        get => description;
        set
        {
            if (string.Equals(description, value, StringComparison.Ordinal))
                return;
            description = value;
            OnPropertyChanged();
        }
    }

    bool isSelected;
    public bool IsSelected
    {
        get => isSelected;
        set
        {
            if (isSelected == value) return;
            isSelected = value;
            OnPropertyChanged();
        }
    }

    public NotificationCellViewModel(string title, string description, string icon, bool isSelected)
    {
        Icon = icon;
        Title = title;
        Description = description;
        IsSelected = isSelected;
    }
}
