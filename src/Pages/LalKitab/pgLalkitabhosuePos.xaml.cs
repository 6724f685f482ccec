/*
 * Shows the Lal Kitab planet and house tables of the current chart. On each appearance until it
 * succeeds, it posts the birth data to the server and reads the reply as a string dictionary. It
 * then rebuilds both tables, with a loading page shown around the whole step.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.ContentViews.Lalkitab;
using torsaTro.ContentViews.LalKitab;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgLalkitabhosuePos : ContentPage
    {
        /// <summary>
        /// Set only after the request, parsing and both tables succeed, so any exception leaves it
        /// false and the next appearance tries again.
        /// </summary>
        public bool appear;
        public pgLalkitabhosuePos()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgLalkitabhosuePos);
            lblHouseheading.Text = clsLanguage.getLanguageString("House Positions");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                appearPage();
            }
        }
        /// <summary>
        /// The planet table needs the Lal Kitab planet states of the chart (blind, night-blind,
        /// dharmi, confronting, clashing and sleeping planets) from the server; the house table is
        /// built from the chart and the Lal Kitab tables alone.
        /// </summary>
        public void appearPage()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            try
            {
                string request = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                string result = clsApi.PostApijson("LalKitab/getLalkitabGrah?lang=" + clsGen.getselectLangIndex().ToString(), request, "http://astro.example/");
                Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
                // Clearing first keeps a repeated call from stacking a second copy of each table.
                stkPlanetPos.Children.Clear();
                stkHousePos.Children.Clear();
                stkPlanetPos.Children.Add(new planetposLalkitab(dict, clsAstroCalc.lagnachart, clsLanguage.getLanguageString("Planet Position")));
                stkHousePos.Children.Add(new pphouseLalkitab());
                appear = true;
            }
            catch (Exception)
            {
            }
            // Outside the try, so the loading page closes whether the request succeeds or throws.
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
    }
}
