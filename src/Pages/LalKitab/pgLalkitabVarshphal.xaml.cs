/*
 * Shows the Lal Kitab annual chart and readings for one year of the current chart, starting at the
 * present year. The year buttons move now by one year and call setData. setData clears the old
 * chart and text, posts the birth data with that year, and redraws in the chart style chosen in
 * the settings. OnAppearing calls setData only until one run has succeeded.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgLalkitabVarshphal : ContentPage
    {
        /// <summary>
        /// Only the Year part of this value is sent and shown.
        /// </summary>
        DateTime now = DateTime.Now;
        /// <summary>
        /// Blocks reloads from OnAppearing only; the year buttons call setData regardless.
        /// </summary>
        bool appear;
        public pgLalkitabVarshphal()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgLalkitabVarshphal);
            lblheading.Text = clsLanguage.getLanguageString("Varsh Phal");
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                setData();
            }
        }
        void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        /// <summary>
        /// No reply is stored per year, so every tap posts a new request.
        /// </summary>
        void previousbtn_Clicked(object sender, EventArgs e)
        {
            now = now.AddYears(-1);
            setData();
        }
        void nextbtn_Clicked(object sender, EventArgs e)
        {
            now = now.AddYears(1);
            setData();
        }
        /// <summary>
        /// Asks for the Lal Kitab annual chart (varsh kundli) of the chosen year of the current
        /// chart and its readings, then draws the chart with the first house as sign 1.
        /// </summary>
        void setData()
        {
            lblcurrentYear.Text = now.Year.ToString();
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            // Clearing before the request means a failed request leaves an empty chart and blank
            // readings rather than the previous year's.
            gridVarshChart.Children.Clear();
            lblPrediction.Text = "";
            try
            {
                string request = JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta);
                string result = clsApi.PostApijson("LalKitab/getVarshphal?year=" + now.Year.ToString() + "&lang=" + clsGen.getselectLangIndex().ToString(), request, "http://astro.example/");
                // A JSON object of JSON strings: "chart" holds chart rows like the lagna chart's
                // (row 0 the ascendant), "Prediction" the readings as a string array.
                Dictionary<string, string> dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
                // The chart is itself JSON text inside the reply, so it is decoded a second time.
                List<Dictionary<string, string>> varshchart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dic["chart"]);
                string[] prediction = JsonConvert.DeserializeObject<string[]>(dic["Prediction"]);
                string title = clsLanguage.getLanguageString("Varsh Kundli") + " " + now.Year.ToString();
                // With any other chart style no chart is added, but the readings are still shown.
                if (clsAppSettings.ChartStyle == chartstyle.North)
                {
                    // The second argument is row 0's Rashi plus one, e.g. "0" gives 1.
                    // setRashiNo(1) then labels the first house as sign 1.
                    NorthChart1 chart = new NorthChart1(varshchart, Convert.ToInt32(varshchart[0]["Rashi"]) + 1, title, false, 0, 300, Tooltype.lagnachart, false, true);
                    gridVarshChart.Children.Add(chart);
                    chart.setRashiNo(1);
                }
                else if (clsAppSettings.ChartStyle == chartstyle.South)
                {
                    gridVarshChart.Children.Add(new SouthChart(varshchart, title, Tooltype.lagnachart, false));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
                    gridVarshChart.Children.Add(new BanglaChart(varshchart, title, Tooltype.lagnachart));
                }
                lblPrediction.Text = "⬤ " + string.Join("\n⬤ ", prediction);
                appear = true;
            }
            catch (Exception)
            {
            }
            // Runs after the try/catch so the loading page closes even when the request or
            // decoding fails.
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
    }
}
