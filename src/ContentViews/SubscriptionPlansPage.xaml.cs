/*
 * Code-behind for a view whose XAML layout is compiled at build time and loaded when constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionPlansPage : ContentView
    {
        public SubscriptionPlansPage()
        {
            // Builds the elements declared in the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
