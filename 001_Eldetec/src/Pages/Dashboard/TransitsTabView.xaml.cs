/*
 * Dashboard view that builds its XAML layout, then calls an extension typed to
 * TransitsTabViewModel on itself.
 */
using Eldetec.ViewModels.Dashboard;
using Eldetec.Utilities.Extensions;

namespace Eldetec.Pages.Dashboard
{
    public partial class TransitsTabView : ContentView
    {
        /// <summary>
        /// Null whenever BindingContext is unset or holds another type.
        /// </summary>
        public TransitsTabViewModel ViewModel => BindingContext as TransitsTabViewModel;

        public TransitsTabView()
        {
            InitializeComponent();
            this.SetBindingContext<TransitsTabViewModel>();
        }
    }
}
