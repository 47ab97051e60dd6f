/*
 * Holds a cell's title and background colour, and raises a property-change notification only when
 * a value really changes.
 */
using System.Reactive.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;

namespace Eldetec.ViewModels;

public class BaseCellViewModel : ObservableObject
{
    string title;
    public string Title
    {
        get { return title; }
        set
        {
            // The compare is ordinal, so a change in letter case alone still notifies.
            if (string.Equals(title, value, StringComparison.Ordinal))
                return;
            title = value;
            OnPropertyChanged(nameof(Title));
        }
    }
    
    Color backgroundColor;
    public Color BackgroundColor
    {
        get { return backgroundColor; }
        set
        {
            // Object Equals also copes with null on either side.
            if (Equals(backgroundColor, value))
                return;

            backgroundColor = value;
            OnPropertyChanged(nameof(BackgroundColor));
        }
    }
}
