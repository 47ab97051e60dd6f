/*
 * Models a list cell with a title, a longer description and an expanded flag that the view can
 * bind and toggle.
 */
namespace Eldetec.ViewModels.Connections.Cells;

public class ExpandablePlainCellViewModel : BaseCellViewModel
{
    private bool _isExpanded;
    private string _description;

    public bool IsExpanded
    {
        get => _isExpanded;
        set
        {
            if (_isExpanded == value) return;
            _isExpanded = value;
            OnPropertyChanged(nameof(IsExpanded));
        }
    }

    public string Description
    {
        get => _description;
        set
        {
            if (string.Equals(_description, value, StringComparison.Ordinal)) return;
            _description = value;
            OnPropertyChanged(nameof(Description));
        }
    }

    /// <summary>
    /// Title comes from the base cell type, and the cell starts collapsed because IsExpanded
    /// defaults to false.
    /// </summary>
    public ExpandablePlainCellViewModel(string title, string description)
    {
        Title = title;
        Description = description;
    }
}
