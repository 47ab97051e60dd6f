/*
 * Frame-based cell that exposes two commands as bindable properties generated from its fields.
 */
#nullable enable

using System.Windows.Input;
using Eldetec.ViewModels.MyChart.Cells;
using Maui.BindableProperty.Generator.Core;

namespace Eldetec.Pages.MyChart.Cells;

public partial class ExpandableCell : Frame
{
    public ExpandableCell()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The generator builds the public bindable property from this readonly field.
    /// </summary>
    [AutoBindable]
    readonly ICommand _expandedCommand;

    [AutoBindable]
    readonly ICommand _collapsedCommand;
}
