/*
 * Builds the page from its XAML, then records it as the current page.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class review : ContentPage
    {
		#region (De)Constructor

		public review()
		{
			InitializeComponent();

            // Set only after InitializeComponent returns, so a failed build leaves the previous
            // value.
            Gen_Classes.clsGen.CurrentPage = "review";
        }
        #endregion

    }
}
