/*
 * Code-behind for a cell view that loads its XAML layout and exposes a bindable command.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using Eldetec.ViewModels.Dashboard.Cells;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Pages.Dashboard.Cells;

public partial class PlanetCell
{
    /// <summary>
    /// The generator attribute turns this field into a bindable property that bindings can set.
    /// </summary>
    [AutoBindable]
    private readonly ICommand _command;

    public PlanetCell()
    {
        InitializeComponent();
    }
}
