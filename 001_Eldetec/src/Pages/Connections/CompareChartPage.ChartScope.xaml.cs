/*
 * Declares ChartScope as a private sealed class nested in the page, with a public parameterless
 * constructor that sets no state.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using SkiaSharp;
using SkiaSharp.Views.Maui;

namespace Eldetec.Pages.Connections
{
    public partial class CompareChartPage : BaseContentPage
    {
        private sealed partial class ChartScope
        {
            public ChartScope()
            {
            }
        }
    }
}
