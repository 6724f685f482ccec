/*
 * A page showing only content declared in its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutUs : ContentPage
    {
        public AboutUs()
        {
            // Builds the XAML-declared controls; without it the page stays empty.
            InitializeComponent();
           
        }
    }
}
