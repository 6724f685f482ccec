/*
 * Code-behind for a XAML-compiled content page; its constructor only loads the markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PinchToZoomAndPanContainer : ContentPage
	{
		public PinchToZoomAndPanContainer ()
		{
			InitializeComponent ();
		}
	}
}
