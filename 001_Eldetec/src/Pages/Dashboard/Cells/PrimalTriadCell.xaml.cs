/*
 * A Frame whose Command can be bound from XAML. The value is held by CommandProperty, read through
 * GetValue, written through SetValue and then announced with OnPropertyChanged.
 */
using System.Windows.Input;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class PrimalTriadCell : Frame
{
    readonly ICommand _command;

    public PrimalTriadCell()
    {
        InitializeComponent();
    }

    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set
        {
            if (Equals(_command, value))
                return;
            // SetValue stores the value in the bindable property system, which is where the
            // registered changing and changed callbacks are invoked.
            SetValue(CommandProperty, value);
            OnPropertyChanged(nameof(Command));
        }
    }

    static void __CommandChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (PrimalTriadCell)bindable;
    }

    static void __CommandChanging(BindableObject bindable, object oldValue, object newValue)
    {
        var c = (PrimalTriadCell)bindable;
    }

    /// <summary>
    /// Registered as a one-way bindable property, so a binding pushes its source's command into the
    /// cell and does not write back.
    /// </summary>
    public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
        typeof(ICommand), typeof(PrimalTriadCell), propertyChanged: new BindableProperty.BindingPropertyChangedDelegate(__CommandChanged),
        propertyChanging: new BindableProperty.BindingPropertyChangingDelegate(__CommandChanging), defaultBindingMode: BindingMode.OneWay);
}
