/*
 * Shows the Kaal Sarp dosh page: on appearance it asks clsPredictions for a dictionary of JSON
 * strings and fills labels with the dosh text, an optional prediction, a lagna chart in the
 * configured style and a nine-row planet table. The appear flag stops a reload on later
 * appearances. The ask button opens the question page for logged-in users, otherwise the login
 * page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using torsaTro.Models;

namespace torsaTro.Pages.Predictions
{
	public partial class pgKaalsarp : ContentPage
	{
		NorthChart1 lagnachart;
		/// <summary>
		/// Set true at the end of setData even when an exception was swallowed, so later
		/// OnAppearing calls skip reloading unless it is reset.
		/// </summary>
		public bool appear;


		public pgKaalsarp()
		{
			InitializeComponent();
			clsGen.CurrentPage = this.GetType().Name;
		}

		protected override void OnAppearing()
		{
			if (!appear)
				setData();
		}

		public void setData()
		{
			string[] planetnames = clsAstroCalc.getPlanetNames();
			string[] rashinames = clsAstroCalc.getRashiNames();
			clsGen.startindicator();
			try
			{
				clsPredictions kal = new clsPredictions();
				Dictionary<string,string> dict = kal.getKaalSarp(clsAstroCalc.pp);

				// Each row holds a rashi index, a planet index, degree text and value text, read
				// by the loop below.
				string[,] pl = JsonConvert.DeserializeObject<string[,]>(dict["PlanetPosition"]);
				if (dict.ContainsKey("Prediction"))
				{
					string[] Pr = JsonConvert.DeserializeObject<string[]>(dict["Prediction"]);
					// Only the second element of the prediction array is shown.
					lblPrediction.Text = Pr[1];
				}
				else
				{
					lblPrediction.IsVisible = false;
				}
				lbldosh.Text = dict["Dosh"];
				tbKaalSarpgrid.Text = dict["DoshGridHeading"];
				string strlagna = clsLanguage.getLanguageString("Lagna Chart");
				gridLagnaChart.Children.Clear();
				if (clsAppSettings.ChartStyle == chartstyle.North)
				{
					// The ascendant sign is the first row's Rashi plus one, so a stored 3 is
					// passed as 4.
					lagnachart = new NorthChart1(clsAstroCalc.lagnachart, Convert.ToInt32(clsAstroCalc.lagnachart[0]["Rashi"]) + 1,
					   strlagna, false, 0, 330, Tooltype.lagnachart);
					gridLagnaChart.Children.Add(lagnachart);
				}
				else if (clsAppSettings.ChartStyle == chartstyle.South)
				{
					gridLagnaChart.Children.Add(new SouthChart(clsAstroCalc.lagnachart, strlagna, Tooltype.lagnachart,false));
				}
				else if(clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
					gridLagnaChart.Children.Add(new BanglaChart(clsAstroCalc.lagnachart, strlagna, Tooltype.lagnachart));
				}
				// Labels tbrashi1 to tbvalue9 are looked up by name; if pl has fewer than nine
				// rows, the exception is caught and the remaining labels keep their old text.
				for (int i = 0; i < 9; i++)
				{
					((Label)FindByName("tbrashi" + (i + 1).ToString())).Text = rashinames[Convert.ToInt32(pl[i, 0])];
					((Label)FindByName("tbPl" + (i + 1).ToString())).Text = planetnames[Convert.ToInt32(pl[i, 1])];
					((Label)FindByName("tbdms" + (i + 1).ToString())).Text = pl[i, 2];
					((Label)FindByName("tbvalue" + (i + 1).ToString())).Text = pl[i, 3];
				}

			}
			catch (Exception)
			{

			}
			appear = true;
			// Runs after the catch, so the indicator also stops on failure.
			clsGen.stopindicator();
		}
		private async void btnAsknow_Clicked(object sender, EventArgs e)
		{
			if (clsGen.isUserLogin)
				await Application.Current.MainPage.Navigation.PushAsync(new AskQuestions());
			else
			{
				_ = Application.Current.MainPage.Navigation.PushAsync(new loginuser(false));
			}
		}
	}
}
