/*
 * Shows one of two Kota chakra charts built from clsAstroCalc.pp, chosen by two radio buttons,
 * beside a planet-positions view. On first appearance the first button is selected, and checking
 * either button through its CheckedChanged handler rebuilds the chart.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgKotaChakra : ContentPage
	{
		public bool appear;
		kotaChakra1 kot1;

		public pgKotaChakra()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			if (!appear)
			{
				if (rbtn1.IsChecked) load(true);   // already checked after an edit: no CheckedChanged
				// Setting IsChecked raises rbtn1_CheckedChanged, which loads the first chart, so
				// with the line above the chart is built exactly once.
				rbtn1.IsChecked = true;
				stkpp.Children.Clear();
				stkpp.Children.Add(new PlanetPositions(clsAstroCalc.lstPP, clsLanguage.getLanguageString("Planet Positions"), true));
				appear = true;
			}
		}

		public void load(bool addkotchakra1)
		{
			// Clearing makes each switch replace the chart instead of appending another.
			stkkotchakra.Children.Clear();

			if (addkotchakra1)
			{
				kot1 = new kotaChakra1(clsAstroCalc.pp);

				stkkotchakra.Children.Add(kot1);
			}
			else
			{
				kotaChakra2 kot = new kotaChakra2(clsAstroCalc.pp);
				stkkotchakra.Children.Add(kot);

			}
		}

		void rbtn1_tapped(System.Object sender, System.EventArgs e)
		{
			rbtn1.IsChecked = true;
		}

		void rbtn2_tapped(System.Object sender, System.EventArgs e)
		{
			rbtn2.IsChecked = true;
		}

		void rbtn1_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
		{
			// CheckedChanged also fires on unchecking, so this guard skips the reload then.
			if (rbtn1.IsChecked)
				load(true);
				
		}

		void rbtn2_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
		{
			if (rbtn2.IsChecked)
				load(false);
		}
	}
}
