/*
 * Puts a single house-aspects view into the page's stack on first appearance, skipping later
 * appearances while appear stays true.
 */
using torsaTro.ContentViews;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgHouseAspects : ContentPage
	{

		public bool appear;
		public pgHouseAspects()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			if (!appear)
			{
				setData();
				appear = true;
			}
		}

		void setData()
		{
			// Clearing first keeps a repeat call from stacking a duplicate view.
			mainstk.Children.Clear();
			mainstk.Children.Add(new viewAspectsHouse() { VerticalOptions = LayoutOptions.FillAndExpand});
		}
	}
}
