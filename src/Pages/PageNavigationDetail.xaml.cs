/*
 * Detail page that loads its XAML, then writes its name into the shared current-page field, as the
 * shell does.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageNavigationDetail : ContentPage
    {
        public PageNavigationDetail()
        {
            InitializeComponent();


            torsaTro.Gen_Classes.clsGen.CurrentPage = "PageNavigationDetail";
        }
    }
}
