/*
 * Records its own name as the current page when constructed. Its OnAppearing override is empty, so
 * nothing is loaded when the page appears.
 */
using torsaTro.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgpratyantrdasha : ContentPage
    {
        public pgpratyantrdasha()
        {
            InitializeComponent();
            Gen_Classes.clsGen.CurrentPage = "pgpratyantrdasha";
        }

        protected override void OnAppearing()
        {

        }

    }
}
