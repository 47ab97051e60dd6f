/*
 * Adds to ChartPage a private sealed nested class with a parameterless constructor that does
 * nothing.
 */
using LormeMex.Maui;
using Microsoft.Maui;

namespace Eldetec.Pages.Connections;

public partial class ChartPage : BaseContentPage
{
    private sealed partial class ChartHelper
    {

        public ChartHelper()
        {
        }
    }
}
