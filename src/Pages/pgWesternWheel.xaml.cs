/*
 * Fills three XAML grids with a western chart wheel, an aspects view and a planet-position list,
 * all built from static clsAstroCalc data.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgWesternWheel : ContentPage
	{
        /// <summary>
        /// Set true after the first setData call, so later appearances keep the views built then,
        /// even if the clsAstroCalc data has since changed.
        /// </summary>
        public bool appear = false;
		public pgWesternWheel ()
		{
			InitializeComponent ();
		}
        protected override void OnAppearing()
        {
            // Views are built from the current clsAstroCalc data on the first appearance only.
            if(!appear)
            {
                setData();
                appear = true;
            }
        }
        private void setData()
        {
            // Clearing first leaves each grid with exactly one child, even if setData runs again.
            gridChart.Children.Clear();
            gridPP.Children.Clear();
            gridAspects.Children.Clear();
            var wheel = new ContentViews.westernChart(torsaTro.AstroClasses.clsAstroCalc.lagnachart);
            var aspect = new ContentViews.viewAspects();
            var pp = new ContentViews.PlanetPositions(torsaTro.AstroClasses.clsAstroCalc.lstPP,torsaTro.Gen_Classes.clsLanguage.getLanguageString("Planet Positions"),true);
            gridChart.Children.Add(wheel);
            gridAspects.Children.Add(aspect);
            gridPP.Children.Add(pp);
            
        }
    }
}
