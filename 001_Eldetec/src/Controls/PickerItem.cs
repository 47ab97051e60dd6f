/*
 * Pairs a display title with any value; the title defaults to the value's text.
 */
namespace Eldetec.Controls;

public class PickerItem
{
    public string Title { get; set; }
    public object Value { get; set; }

    public PickerItem() { }

    public PickerItem(object value)
    {
        Value = value;
        // A null value gives an empty title.
        Title = $"{value}";
    }

    public PickerItem(string title, object value) : this(value)
    {
        Title = title;
    }
}
