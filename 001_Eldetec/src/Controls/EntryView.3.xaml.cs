namespace Eldetec.Controls;

public partial class EntryView : StackLayout
{
}
