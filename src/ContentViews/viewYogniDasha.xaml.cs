using Xamarin.Forms;

namespace torsaTro.ContentViews
{
	public partial class viewYogniDasha : ContentView
	{
		/// <summary>
		/// Color is cleared even when the box isn't in mainGrid; Remove then does nothing.
		/// </summary>
		void cqf(BoxView x) { x.Color = Color.Transparent; mainGrid.Children.Remove(x); }
	}
}
