/*
 * Builds the transit page: on its first successful appearance it takes a birth record, either a
 * default made from the current time or one stored in the app properties, and fills in transit
 * time and place. It then posts the record as JSON to a remote service and unpacks a response
 * whose values are themselves JSON strings. From that it adds two lagna charts in the user's
 * chosen chart style and a transit planet-position table. A loading indicator covers the network
 * call and is stopped at the end of every appearance. The appear flag keeps later appearances from
 * fetching and adding the views again.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using System.Runtime.ConstrainedExecution;
using Xamarin.Essentials;
namespace torsaTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransitPage : ContentPage
    {
        /// <summary>
        /// Holds the top-level response; each value is a JSON string that is deserialized a second
        /// time into chart rows or an array.
        /// </summary>
        Dictionary<string, string> lst = new Dictionary<string, string>();
        public bool blnopenDirect;
        torsatro bd = new torsatro();
        clsAstroCalc astro = new clsAstroCalc();
        bdshort numero = new bdshort();
        clsLanguage lang = new clsLanguage();
        /// <summary>
        /// The heading is translated first, then LoadLanguage runs over mainGrid to translate the
        /// remaining UI.
        /// </summary>
        public TransitPage()
        {
            InitializeComponent();
            lblheading.Text = clsLanguage.getLanguageString("Transit on Lagna");
            lang.LoadLanguage(mainGrid);
        }
        /// <summary>
        /// Treats each dictionary as one table row placed at row i + 1, so the first entry lands in
        /// row 1. Every key must be present, or a KeyNotFoundException is thrown. Rashi, SignLord
        /// and SubLord need at least three characters, or Substring throws.
        /// </summary>
        void loadppres(List<Dictionary<string, string>> lst)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                Dictionary<string, string> str = lst[i];
                setLabel((str["Rashi"]).Substring(0, 3), i + 1, 1);
                setLabel(str["Degree"], i + 1, 2);
                setLabel((str["SignLord"]).Substring(0, 3), i + 1, 3, true);
                setLabel(str["Nakshatra"] + "-" + str["Pad"], i + 1, 4);
                setLabel(str["NakshatraLord"], i + 1, 5, true);
                setLabel((str["SubLord"]).Substring(0, 3).ToUpper(), i + 1, 6, true);
                setLabel(str["SubSubLord"], i + 1, 7, true);
            }
        }
        public void ClickShare()
        {
        }
        /// <summary>
        /// The label text is translated, but the colour lookup uses the untranslated str. Row and
        /// column are set as Grid attached properties on the label.
        /// </summary>
        void setLabel(string str, int row, int col, bool addcolor = false)
        {
            Label lbl = new Label { Text = clsLanguage.getLanguageString(str), HorizontalTextAlignment = TextAlignment.Center };
            if (addcolor)
            {
                lbl.TextColor = clsGen.getPlanetColor(str);
            }
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, col);
        }
        /// <summary>
        /// Returns the raw response string synchronously, so the calling appearance handler blocks
        /// until the post completes.
        /// </summary>
        string getResult(torsaTro.Models.torsatro bd)
        {
            // The whole torsatro object, transit fields included, is sent as the JSON request
            // body.
            string jsonContent = JsonConvert.SerializeObject(bd);
            return clsApi.PostApijson("Horo/getTransitPage", jsonContent, "http://api.astro.example/");
        }
        void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
        {
        }
        /// <summary>
        /// Being async void, callers cannot await the 100 ms delay; it only yields after the
        /// loading page is shown.
        /// </summary>
        public async void startindicator()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(100);
        }
        /// <summary>
        /// Set to true only after every view is built. A failed attempt therefore retries on the
        /// next appearance, and a successful one is never repeated, which would stack duplicate
        /// charts.
        /// </summary>
        bool appear;
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            // The time is read once, so all date and transit fields match. Values are not
            // zero-padded: 09:05:07 on 3 March gives Hour "9", Minutes "5" and Month "3".
            DateTime dt = DateTime.Now;
            if (!appear)
            {
                DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                await Task.Delay(100);
                torsatro torsatro = null;
                // With no stored "bd" entry, a default record is built in which the birth moment
                // and the transit moment are both the current time.
                if (!clsGen.CheckPropertiesContains("bd"))
                {
                    torsatro = new torsatro
                    {
                        Date = dt.Day.ToString(),
                        Month = dt.Month.ToString(),
                        Year = dt.Year.ToString(),
                        Hour = dt.Hour.ToString(),
                        Minutes = dt.Minute.ToString(),
                        Seconds = dt.Second.ToString(),
                        Lattitude = "28.40N",
                        Longitude = "77.13E",
                        TimeZone = "5.30",
                        ayanmasa = clsAppSettings.Ayanamsha,
                        truerahuketu = clsAppSettings.rahuketu,
                        WarTimeHour = "0",
                        WarTimeMin = "0",
                        WartimeSign = "0",
                        TransitDate = dt.Day.ToString(),
                        TransitMonth = dt.Month.ToString(),
                        TransitYear = dt.Year.ToString(),
                        TransitHour = dt.Hour.ToString(),
                        TransitMinutes = dt.Minute.ToString(),
                        TransitSeconds = dt.Second.ToString()
                    };
                }
                else
                {
                    // For a stored record, the transit time is filled from now only when
                    // TransitDate is empty. The other transit fields are assumed to be set or
                    // empty together with it.
                    torsatro = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                    if (string.IsNullOrEmpty(torsatro.TransitDate))
                    {
                        torsatro.TransitDate = dt.Day.ToString();
                        torsatro.TransitMonth = dt.Month.ToString();
                        torsatro.TransitYear = dt.Year.ToString();
                        torsatro.TransitHour = dt.Hour.ToString();
                        torsatro.TransitMinutes = dt.Minute.ToString();
                        torsatro.TransitSeconds = dt.Second.ToString();
                    }
                }
                // The transit place gives the Transit* fields; the birth TimeZone stays the birth
                // record's own.
                placeList palce = clsGen.getTransitPlace();
                // The coordinate strings are joined to their sign suffix, so the result is the
                // number text followed by its direction letter.
                torsatro.TransitLongitude = palce.longitude + palce.longsign;
                torsatro.TransitLattitude = palce.latitude + palce.latsign;
                torsatro.TransitCity = palce.cityname;
                torsatro.TransitCountry = palce.country;
                torsatro.TransitTimeZone = palce.Timezone;
                // The formatted transit date appears only in the planet-position heading.
                string strdate = clsLanguage.getDateofBirthString(torsatro.TransitDate, torsatro.TransitMonth, torsatro.TransitYear, torsatro.TransitHour, torsatro.TransitMinutes, torsatro.TransitSeconds, false);
                string strresult = getResult(torsatro);
                try
                {
                    lst = JsonConvert.DeserializeObject<Dictionary<string, string>>(strresult);
                    List<Dictionary<string, string>> TransitLagnaChart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(lst["TransitLagnaChart"]);
                    List<Dictionary<string, string>> lagnachartdetailed = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(lst["lagnachartdetailed"]);
                    double[] Transitpp = JsonConvert.DeserializeObject<double[]>(lst["TransitPlanetPostitions"]);
                    // getpp turns the flat array of positions into row dictionaries for the
                    // PlanetPositions view.
                    List<Dictionary<string, string>> TransitPlanetPostitions = astro.getpp(Transitpp, true);

                    string transitLagnaHeading = clsLanguage.getLanguageString("Transit Chart");
                    string bstransitLagnaHeading = clsLanguage.getLanguageString("Transit on Birth Lagna");
                    string headingTransitPP = clsLanguage.getLanguageString("Transit") + " " + clsLanguage.getLanguageString("Planet Positions") + " (" + strdate + ")";

                    if (clsAppSettings.ChartStyle == chartstyle.North)
                    {
                        // Both North charts draw TransitLagnaChart. The birth-lagna chart is given
                        // the first birth-chart rashi plus one, so Rashi "5" gives 6. The plain
                        // transit chart uses the first transit entry's rashi plus one instead.
                        int rashino = Convert.ToInt32(lagnachartdetailed[0]["Rashi"]);
                        int cell = TransitLagnaChart.IndexOf(TransitLagnaChart.FirstOrDefault(X => X["Rashi"] == rashino.ToString()));
                        gridTransitonLagna.Children.Add(new NorthChart1(TransitLagnaChart, rashino + 1, bstransitLagnaHeading, false, 0, 0, Tooltype.lagnachart));
                        gridTransit.Children.Add(new NorthChart1(TransitLagnaChart, Convert.ToInt32(TransitLagnaChart[0]["Rashi"]) + 1, transitLagnaHeading, false, 0, 0, Tooltype.lagnachart));
                    }
                    else if (clsAppSettings.ChartStyle == chartstyle.South)
                    {
                        gridTransitonLagna.Children.Add(new SouthChart(TransitLagnaChart, bstransitLagnaHeading, Tooltype.lagnachart));
                        gridTransit.Children.Add(new SouthChart(TransitLagnaChart, transitLagnaHeading, Tooltype.lagnachart));
                    }
                    else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                    {
                        gridTransitonLagna.Children.Add(new BanglaChart(TransitLagnaChart, bstransitLagnaHeading, Tooltype.lagnachart));
                        gridTransit.Children.Add(new BanglaChart(TransitLagnaChart, transitLagnaHeading, Tooltype.lagnachart));
                    }
                    // The planet table is added for every chart style, including a style matching
                    // none of the three branches.
                    stkTransitPP.Children.Add(new PlanetPositions(TransitPlanetPostitions, headingTransitPP, true));
                    appear = true;
                }
                catch (Exception ex)
                {
                    DependencyService.Get<IToastMessage>().Show("Error While Generating Charts");
                }
            }
            // This runs on every appearance, even when appear was already true and no loading page
            // was shown.
            clsGen.stopindicator();
        }
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            // The pop is not awaited; the handler returns at once.
            Navigation.PopAsync();
        }
    }
}
