/*
 * Shows the manglik dosha parihar for the current chart. The text is read from the application
 * property "Parihar" and is fetched from the match service only when that property is missing.
 * OnAppearing calls setData until one call succeeds; after that appear stays true and the page no
 * longer reloads on later appearances.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgManglikParihaar : ContentPage
    {
        public bool appear;
        public pgManglikParihaar()
        {
            InitializeComponent();
            // Set in the constructor, so CurrentPage names this page from the moment it is
            // created, not when it is shown.
            clsGen.CurrentPage = nameof(pgManglikParihaar);
            lblheading.Text = clsLanguage.getLanguageString("Manglik") + " " + clsLanguage.getLanguageString("Dosha") + " " + clsLanguage.getLanguageString("Parihar");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }
        /// <summary>
        /// Shows the parihar that the Manglik Dosha page kept in "Parihar"; when that page has not
        /// been shown for this chart yet, the same manglik reply is asked for here.
        /// </summary>
        public void setData()
        {
            try
            {
                if (!clsGen.CheckPropertiesContains("Parihar"))
                {
                    torsatro bd = clsGen.getCurrnettorsatro();
                    // The query carries the language index, the short-name setting as an int, the
                    // Uranus/Neptune/Pluto flag and blnretnum=true; the body is the current chart
                    // serialized to JSON.
                    string result = clsApi.PostApijson("match/getMatchpp?lang=" + clsGen.getselectLangIndex().ToString() + "&shortname=" + ((int)clsAppSettings.plShortname).ToString() + "&showuranepplu=" + clsAppSettings.ShowUraNepPlu.ToString() + "&blnretnum=true", JsonConvert.SerializeObject(bd), "http://astro.example/");
                    var matchapi = JsonConvert.DeserializeObject<List<List<Dictionary<string, string>>>>(result);
                    // The reply is a list of lists of string dictionaries, and the parihar sits at
                    // outer index 3, inner index 1. A shorter reply or a missing key throws, the
                    // catch swallows it, and appear stays false so the next appearance tries
                    // again.
                    Application.Current.Properties["Parihar"] = matchapi[3][1]["parihar"];
                }
                // Reached on both paths, so a cached value from an earlier fetch is shown without
                // any network call.
                lblParihar.Text = Application.Current.Properties["Parihar"].ToString();
                appear = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
