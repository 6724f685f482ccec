/*
 * Shows a compatibility result: the constructor stores this page's name in clsGen.CurrentPage, and
 * appear sets the heading through clsLanguage and the body to the given text.
 */
using torsaTro.Gen_Classes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMatchbynameCompatibility : ContentPage
    {
        public pgMatchbynameCompatibility()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pgMatchbynameCompatibility";
        }
        public void appear(string res)
        {
            lblh.Text = clsLanguage.getLanguageString("Compatibility");
            lbltext.Text = res;
        }
    }
}
