/*
 * A Xamarin.Forms page that shows a chart, a planet positions table and a house positions table,
 * built from data already held in static members of clsAstroCalc. setData reads a JSON-serialized
 * torsatro from the application properties, or fills one from the current time and fixed
 * coordinates, and uses it only for the date-of-birth caption. It then adds a North, South or
 * Bangla chart according to clsAppSettings.ChartStyle. The appear flag stops repeat builds on
 * Appearing, while the symbol toggle and quick-show changes rebuild through setData. Rotating a
 * North chart copies its rotation into the planet and house views and redraws them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using torsaTro.AstroClasses;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.ContentViews;
using torsaTro.Render;
using torsaTro.Interfaces;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class kund : ContentPage
    {
        /// <summary>
        /// Instance used for getpp and getBhavMiddle; the inputs they read (lagnachart, pp, ppF2)
        /// are static on clsAstroCalc.
        /// </summary>
        private clsAstroCalc astro = new clsAstroCalc();
        clsLanguage lang = new clsLanguage();

        NorthChart1 chart;
        SouthChart schart;
        PlanetPositions pp;
        HousePositions hp;

        static double height;
        static double widdth;
        /// <summary>
        /// Becomes true only after a build finishes without an exception, so a failed build is
        /// tried again on the next Appearing.
        /// </summary>
        public bool appear = false;
        List<List<Dictionary<string, string>>> lst = new List<List<Dictionary<string, string>>>();

        private torsatro bd = new torsatro();

        private int lblplnetno = 1;
        double[,] centerpoints;
        string[] plnames;

        bdshort bds = new bdshort();
        string textWhatsapp = string.Empty;

        public kund()
        {
            InitializeComponent();
            clsGen.CurrentPage = "kund";
        }
        /// <summary>
        /// Awaiting the delay hands control back to the UI loop for 200 ms, so the spinner can show
        /// before setData does its blocking work.
        /// </summary>
        private async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            await Task.Delay(200);

        }
        private void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;

        }
        private async void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (!appear)
            {
                setData();

            }
        }
        
        /// <summary>
        /// async void, so callers cannot await it and may return before the views are built.
        /// </summary>
        public async void setData()
        {

            stkPP.Children.Clear();
            gridLagnaChart.Children.Clear();
            await startindicator();
           
            // This local shadows the bd field, so the field is not read or changed here.
            torsatro bd = null;
            // The key is checked first because indexing Properties with a missing key throws.
            if(clsGen.CheckPropertiesContains("bd"))
                bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
            // With no stored data, the current time is used for both the birth and the transit
            // fields, with one fixed set of coordinates and time zone.
            if (bd == null)
            {
                bd = new torsatro();
                var dt = DateTime.Now;
                bd.Date = dt.Day.ToString();
                bd.Month = dt.Month.ToString();
                bd.Year = dt.Year.ToString();
                bd.Hour = dt.Hour.ToString();
                bd.Minutes = dt.Minute.ToString();
                bd.Seconds = dt.Second.ToString();
                bd.Lattitude = "28.40N";
                bd.Longitude = "77.13E";
                bd.TimeZone = "5.30";
                bd.ayanmasa = clsAppSettings.Ayanamsha;
                bd.truerahuketu = clsAppSettings.rahuketu;
                bd.WarTimeHour = "0";
                bd.WarTimeMin = "0";
                bd.WartimeSign = "0";
                bd.TransitDate = dt.Day.ToString();
                bd.TransitMonth = dt.Month.ToString();
                bd.TransitYear = dt.Year.ToString();
                bd.TransitHour = dt.Hour.ToString();
                bd.TransitMinutes = dt.Minute.ToString();
                bd.TransitSeconds = dt.Second.ToString();
                bd.TransitLattitude = "28.40N";
                bd.TransitLongitude = "77.13E";
                bd.TransitTimeZone = "5.30";
            }
            // The torsatro is used only for this caption; the chart data comes from the static
            // lists below.
            string strdob = clsLanguage.getDateofBirthString(bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds, true);
            string str = clsLanguage.getLanguageString("Lagna Chart") + "  (" + strdob + ")";
            try{
                
                // lagnachart must be filled before this page is shown; if it is empty, lstLagna[0]
                // throws and the catch shows the toast.
                List<Dictionary<string, string>> lstLagna = clsAstroCalc.lagnachart;

                // The result is stored back on the static so that chartRotate can reload the
                // planet view from it.
                clsAstroCalc.lstPP = astro.getpp(clsAstroCalc.pp, true);

                
                List<Dictionary<string, string>> lstbhav = astro.getBhavMiddle(clsAstroCalc.ppF2, true);
                {

                    if (clsAppSettings.ChartStyle == chartstyle.North)
                    {
                        // The second argument is the first entry's Rashi plus one, e.g. a Rashi of
                        // "3" passes 4.
                        chart = new ContentViews.NorthChart1(lstLagna, 
                            Convert.ToInt32(lstLagna[0]["Rashi"]) + 1, str, false, 0, 0, 
                            Tooltype.LagnaChartDetailed, false, false);
                        // Rotation is wired only for the North chart, because chartRotate reads
                        // this.chart.
                        chart.rotateChart += chartRotate;

                        gridLagnaChart.Children.Add(chart);
                    }

                    else if (clsAppSettings.ChartStyle == chartstyle.South)
                    {
                        schart = new SouthChart(lstLagna, str, Tooltype.LagnaChartDetailed,false);
                        gridLagnaChart.Children.Add(schart);
                    }
                    else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                    {
                        gridLagnaChart.Children.Add(new BanglaChart(lstLagna, str, Tooltype.LagnaChartDetailed));
                    }


                    // The Ayan enum name is shown with underscores turned into spaces, e.g. a
                    // member A_B reads "A B".
                    var ayan = ((Ayan)clsAppSettings.Ayanamsha).ToString().Replace('_', ' ');
                    pp = new ContentViews.PlanetPositions(
                        clsAstroCalc.lstPP,
                        clsLanguage.getLanguageString("Planet Positions") + " (" + ayan + ")",
                        showSunmoonrahuketu:true);

                    pp.showsymbols += showsymbols;
                    pp.showSignifications += showSignifications;
                    stkPP.Children.Clear();
                    stkPP.Children.Add(pp);


                    hp = new ContentViews.HousePositions(
                        lstbhav, clsAstroCalc.lstPP, "");                    

                    gridpphouse.Children.Clear();
                    gridpphouse.Children.Add(hp);
                    appear = true;
                }
            }
            catch (Exception ex)
            {
                // Every exception ends here, and stopindicator below still runs, so the spinner is
                // hidden on failure too.
                DependencyService.Get<IToastMessage>().Show("Error While Generating Charts");
            }
            stopindicator();
        }
        void showSignifications(object sender,EventArgs e)
        {
            // Flips the house view's flag and asks it to redraw; no rebuild of the page is needed.
            hp.showsignifications = !hp.showsignifications;
            hp.showSignifications();
        }
        void showsymbols(object sender, EventArgs e)
        {
            setData();
        }
        async void chartRotate(object sender, EventArgs e)
        {
            // The 20 ms delay lets the loading page appear before the redraws block the UI thread.
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Rotating..");
            await Task.Delay(20);
            // Both the planet view and the house view take the chart's current rotation so the
            // three stay aligned.
            this.pp.rotate = this.chart.rotate;
            this.pp.loadppres(clsAstroCalc.lstPP);

            this.hp.rotate = this.chart.rotate;
            this.hp.rotationPosition();

            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            
        }

        void loadBhav(List<Dictionary<string, string>> lst)
        {
        }
        public void ClickShare()
        {

        }

        /// <summary>
        /// Places a centered label at row and col. By default its text is the localized str. With
        /// addcolor, str is read as an index into plnames, and the label text and color come from
        /// that planet.
        /// </summary>
        void setLabel(string str, int row, int col, Grid grid, bool addcolor = false)
        {
            Label lbl = new Label { Text = torsaTro.Gen_Classes.clsLanguage.getLanguageString(str), HorizontalTextAlignment = TextAlignment.Center };
            if (addcolor)
            {
                lbl.Text = plnames[Convert.ToInt16(str)];
                lbl.TextColor = clsGen.getPlanetColor(str);
            }
            Grid.SetRow(lbl, row);
            Grid.SetColumn(lbl, col);
            grid.Children.Add(lbl);
        }

        /// <summary>
        /// Sends bd as a JSON body. The query string holds the selected language index, the
        /// short-name setting as an int, the ShowUraNepPlu flag and blnretnum=true. The method
        /// returns the reply of clsApi.PostApijson.
        /// </summary>
        string getResult(torsatro bd)
        {
            string strjson = JsonConvert.SerializeObject(bd);
            return clsApi.PostApijson("Horo/getppPage?lang=" + clsGen.getselectLangIndex().ToString() + "&shortname=" +
                ((int)clsAppSettings.plShortname).ToString() + "&showuranepplu=" + clsAppSettings.ShowUraNepPlu.ToString() + "&blnretnum=true",
                       strjson, "http://horoscope-api.example/");
        }
        /// <summary>
        /// A change in the quick-show data rebuilds all views through setData.
        /// </summary>
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }

        /// <summary>
        /// Removes this page from the navigation stack without awaiting it.
        /// </summary>
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
