/*
 * A Grid-based view whose children and layout come from companion XAML markup.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Microsoft.Maui.Controls;

namespace Eldetec.Pages.Dashboard.Cells
{
    public partial class SelfCareCell : Grid
    {
        public SelfCareCell ()
        {
            // Builds the XAML-declared children; without this call the grid stays empty.
            this.InitializeComponent();
        }
    }
}
