/*
 * Code-behind for a XAML-compiled tabbed page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class planetposition : TabbedPage
	{
		public planetposition ()
		{
			InitializeComponent ();
		}
	}
}
