/*
 * Holds the text, icon and expanded state of one collapsible cell, built either from plain strings
 * or from a natal aspect response. Each settable property raises a change notification only when
 * the new value differs (strings are compared ordinally), so bindings refresh only on real
 * changes. Value keeps the source the cell was built from: the title string in one constructor,
 * the whole response object in the other.
 */
using Eldetec.Models.Data;
using Eldetec.Models.Response;
using Eldetec.Utilities.Extensions;

namespace Eldetec.ViewModels.MyChart.Cells;
public class ExpandableCellViewModel : BaseCellViewModel
{
    private string _subtitle;
    private string _description;
    private string _message;
    private string _icon;
    private bool _isExpanded;

    /// <summary>
    /// Set only in the constructors, so its runtime type (string or NatalAspectResponse) tells
    /// which constructor built the cell.
    /// </summary>
    public object Value { get; }

    public string Subtitle
    {
        get => _subtitle;
        set
        {
            // Ordinal comparison counts a case-only difference as a change, and two nulls compare
            // equal, so assigning null twice raises nothing.
            if (string.Equals(_subtitle, value, StringComparison.Ordinal))
            {
                return;
            }

            _subtitle = value;
            OnPropertyChanged(nameof(Subtitle));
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

    public string Message
    {
        get => _message;
        set
        {
            if (string.Equals(_message, value, StringComparison.Ordinal))
            {
                return;
            }

            _message = value;
			OnPropertyChanged(nameof(Message));
        }
    }

    public string Icon
    {
        get => _icon;
        set
        {
            if (string.Equals(_icon, value, StringComparison.Ordinal))
            {
                return;
            }

            _icon = value;
            OnPropertyChanged(nameof(Icon));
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

    /// <summary>
    /// The title is stored in both Value and Title, so a later change to Title leaves Value holding
    /// the original string.
    /// </summary>
    public ExpandableCellViewModel(string title, string subtitle, string description, string icon, string message, bool isExpanded = false)
    {
        Value = title;
        Title = title;
        Subtitle = subtitle;
        Description = description;
        Icon = icon;
        Message = message;
        IsExpanded = isExpanded;
    }

    /// <summary>
    /// natalAspect must not be null; PlanetContent becomes the description, AspectContent the
    /// message, and Aspect is mapped to an image name through ToImageName.
    /// </summary>
    public ExpandableCellViewModel(NatalAspectResponse natalAspect, bool isExpanded = false)
    {
        Value = natalAspect;
        Title = natalAspect.Title;
        Subtitle = natalAspect.Subtitle;
        Description = natalAspect.PlanetContent;
        Icon = natalAspect.Aspect.ToImageName();
        Message = natalAspect.AspectContent;
        // Assigning the default false on a new instance raises no notification, because the field
        // already holds false.
        IsExpanded = isExpanded;
    }
}
