/*
 * A page whose only code loads its XAML layout when it is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgNamakshar : ContentPage
    {
        public pgNamakshar()
        {
            InitializeComponent();
        }
    }
}
