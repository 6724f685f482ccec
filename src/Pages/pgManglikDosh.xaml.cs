/*
 * Shows the Manglik result for the current chart. On first appearance it posts the chart as JSON
 * to a remote endpoint, parses the reply, and draws Lagna and Moon charts in the style set in app
 * settings. Reply fields fill two labels, an optional prediction array waits for the Show button,
 * and remedy text goes into application Properties. The appear flag limits loading to once per
 * page instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using torsaTro.ContentViews;
using torsaTro.Models;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgManglikDosh : ContentPage
    {
        /// <summary>
        /// Set at the end of setData even after a failure, so later OnAppearing calls skip
        /// reloading.
        /// </summary>
        public bool appear = false;
        string[] prediciontext;

        public pgManglikDosh()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgManglikDosh);
            lblmanglikDetails.Text = clsLanguage.getLanguageString("Details & Remedies");
            manglikPred.Text = clsLanguage.getLanguageString(" Show");
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
                DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
            }
        }

      
        public void setData()
        {
            try
            {
                torsatro bd = clsGen.getCurrnettorsatro();

                string result = getResult(bd);
                // The reply must be an array of arrays of string maps; another shape throws into
                // the catch below, leaving the labels as they were.
                var matchapi = JsonConvert.DeserializeObject<List<List<Dictionary<string, string>>>>(result);

                string title = clsLanguage.getLanguageString("Lagna Chart");
                string Mtitle = clsLanguage.getLanguageString("Moon Chart");

                 gridChartL.Children.Clear();
                gridChartM.Children.Clear();

                var lagnachart = clsAstroCalc.lagnachart;
                // Both rashis come from the lagna rows plus one, so a stored "0" becomes 1; the
                // second uses the row whose Planets is "2", and a missing row throws.
                int Rashi = Convert.ToInt32(lagnachart[0]["Rashi"]) + 1;
                int Rashi2 = Convert.ToInt32(lagnachart.FirstOrDefault(x => x["Planets"] == "2")["Rashi"]) + 1;
                // Only North charts use these numbers; a style not listed here leaves both grids
                // empty.
                if (clsAppSettings.ChartStyle == chartstyle.North)
                {
                    gridChartL.Children.Add(new NorthChart1(lagnachart, Rashi, title, false, 300, 300, Tooltype.lagnachart, false, false));
                    gridChartM.Children.Add(new NorthChart1(lagnachart, Rashi2, Mtitle, false, 300, 300, Tooltype.lagnachart, false, false));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.South)
                {
                    gridChartL.Children.Add(new SouthChart(lagnachart, title, Tooltype.lagnachart, false));
                    gridChartM.Children.Add(new SouthChart(lagnachart, Mtitle, Tooltype.moonchart, false));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
                    gridChartL.Children.Add(new BanglaChart(lagnachart, title, Tooltype.lagnachart));
                    gridChartM.Children.Add(new BanglaChart(lagnachart, Mtitle, Tooltype.moonchart));
                }

                // Group 3 entry 0 feeds the Lagna label and group 4 entry 0 the Moon label, with
                // three translated fields on separate lines.
                LagnaManglik.Text = clsLanguage.getLanguageString(matchapi[3][0]["chart"]) +"\n" + clsLanguage.getLanguageString(matchapi[3][0]["Position"]) +"\n"+ clsLanguage.getLanguageString(matchapi[3][0]["Result"]);
                MoonManglik.Text = clsLanguage.getLanguageString(matchapi[4][0]["chart"]) + "\n" + clsLanguage.getLanguageString(matchapi[4][0]["Position"]) + "\n" + clsLanguage.getLanguageString(matchapi[4][0]["Result"]);

                if (matchapi[3][0].ContainsKey("Prediction"))
                {
                    manglikPred.IsVisible = true;
                    // The Prediction value is itself JSON of a string array, so it is parsed a
                    // second time.
                    prediciontext = JsonConvert.DeserializeObject<string[]>(matchapi[3][0]["Prediction"]);
                }
                else
                {
                    manglikPred.IsVisible = false;
                    lblmanglikDetails.IsVisible = false;
                    prediciontext = null;
                }

                // Read after the labels are set, so a missing entry still leaves them filled.
                string parihar = matchapi[3][1]["parihar"];
                Application.Current.Properties["Parihar"] = parihar;
            }
            catch (Exception)
            {
            }

            appear = true;
        }

        private string getResult(torsatro bd)
        {
            // The chart goes in the body; language, short-name and outer-planet settings go in the
            // query.
            var obj = JsonConvert.SerializeObject(bd);

            return clsApi.PostApijson("match/getMatchpp?lang=" + clsGen.getselectLangIndex().ToString() + "&shortname=" + ((int)clsAppSettings.plShortname).ToString() + "&showuranepplu=" + clsAppSettings.ShowUraNepPlu.ToString() + "&blnretnum=true", obj, "http://astro.example/");
        }

        private void manglikPred_Clicked(object sender, EventArgs e)
        {
            // Without a connection the user gets an alert and stays on this page.
            if (!clsGen.NetConnected) { DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok"); return; }

            Navigation.PushAsync(new Predictions.manglikPrediction(prediciontext));
        }

        private async void btnAsknow_Clicked(object sender, EventArgs e)
        {
            // Users not logged in are sent to login instead.
            if (clsGen.isUserLogin)
            {
                await Application.Current.MainPage.Navigation.PushAsync(new AskQuestions());
            }
            else
            {
                Application.Current.MainPage.Navigation.PushAsync(new loginuser(false));
            }
        }


    }

 }
