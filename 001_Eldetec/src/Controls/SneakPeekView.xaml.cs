namespace Eldetec.Controls;

/// <summary>
/// Banner shown over a tab while the user is in sneak-peek mode.
/// </summary>
public partial class SneakPeekView : ContentView
{
    public SneakPeekView()
    {
        InitializeComponent();
    }
}
