/*
 * Fills the finance page once per page instance. On first appearance it checks for a connection,
 * reads the cached "Prediction" JSON from application properties (fetching it first if the entry
 * is missing), and appends each entry whose id contains "finance" to the text label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class pgfinance : ContentPage
	{
		/// <summary>
		/// Set only at the end of a full pass, so an early return for no internet lets a later
		/// appearance try again.
		/// </summary>
		bool appear;
		public pgfinance()
		{
			InitializeComponent();
		}
		protected override void OnAppearing()
		{
			if (!appear)
			{
				if (!Gen_Classes.clsGen.NetConnected)
				{
					DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
					return;
				}
				// A missing "Prediction" entry is the signal to fetch the predictions before reading
				// them again, as the other numerology pages do.
				string result;
				try
				{
					result = Application.Current.Properties["Prediction"].ToString();
				}
				catch (Exception)
				{
					Gen_Classes.clsNumerology.getnumPRedictionres();
					result = Application.Current.Properties["Prediction"].ToString();
				}
				
                try
                {
					Models.bdshort inp = (Models.bdshort)Application.Current.Properties["NumerologyInput"];
					

					lblh.Text = Gen_Classes.clsLanguage.getLanguageString("Finance");

					// Any failure here is caught below, yet appear is still set, so the page does
					// not retry.
					foreach (var item in (JsonConvert.DeserializeObject<List<Models.clsnumprediction>>(result)).Where(x=>x.id.Contains("finance")).ToList())
					{
						lbltext.Text += item.prediction + "\n";
					}
				}
                catch (Exception)
                {

                }
				
				appear = true;
			}
		}
	}
}
