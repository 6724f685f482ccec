/*
 * Shows a match-making result as two lagna charts, each with its planet-position table, read from
 * JSON stored in the application properties. OnAppearing checks that the "MatchMakinResult"
 * property exists, loads the language strings for mainGrid and calls setData once behind a loading
 * indicator. setData reads "bdMM" for the two header labels, then the result lists: lists 0 and 2
 * fill the first chart and its grid, lists 5 and 7 the second.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Matchmakingres1 : ContentPage
    {
        /// <summary>
        /// Deserialized from the "bdMM" property on every setData call; it supplies the M-prefixed
        /// and F-prefixed header fields.
        /// </summary>
        public clsTorsatroMM bdMM;
        /// <summary>
        /// Set in OnAppearing's finally block, so setData runs at most once per page instance, even
        /// when it threw.
        /// </summary>
        bool appearing;

        clsLanguage lang = new clsLanguage();
        double[,] centerpointsMale;
        double height;
        double widdth;
        /// <summary>
        /// Each setPP call replaces this, so after setData it holds the view placed in grid2.
        /// </summary>
        private ContentViews.PlanetPositions pp;

        public Matchmakingres1()
        {
            InitializeComponent();
            clsGen.CurrentPage = "Matchmakingres1";
           
        }
        void startindicator()
        {
            var indicator = DependencyService.Get<IActivityIndicator>();
            indicator.ShowLoadingPage("Loading...");
        }

        void stopindicator()
        {
            var indicator = DependencyService.Get<IActivityIndicator>();
            indicator.HideLoadingPage();
        }

        protected override void OnAppearing()
        {
            // With no stored result nothing is drawn and appearing stays false, so a later
            // appearance tries again.
            if (!clsGen.CheckPropertiesContains("MatchMakinResult"))
                return;
            
            if (!appearing)
            {
                try
                {
                    startindicator();

                    // The work touches page controls, so the language load and setData run
                    // directly on the main thread, where OnAppearing is called.
                    lang.LoadLanguage(mainGrid);
                    setData();

                }
                catch (Exception)
                {
                }
                finally
                {
                    // Any exception is swallowed by the empty catch above, and the indicator is
                    // still hidden here.
                    appearing = true;
                    stopindicator();
                }
            }
        }

        public void setData()
        {
            string LagnaChart = clsLanguage.getLanguageString("Lagna Chart");
            // Clearing first keeps a repeated setData call from stacking a second chart in each
            // grid.
            gridchart2.Children.Clear();
            gridChart1.Children.Clear();

            // A missing "bdMM" key throws here, and the exception ends in OnAppearing's catch.
            bdMM = JsonConvert.DeserializeObject<clsTorsatroMM>(Application.Current.Properties["bdMM"].ToString());

            lblmaledetails.Text = $"{bdMM.MName} {clsGen.getFormatedDate(bdMM.MDate, bdMM.MMonth, bdMM.MYear, bdMM.MHour, bdMM.MMinutes, bdMM.MSeconds)}\n{bdMM.MPlace} {bdMM.MCity} {bdMM.MCountry}";
            lblFemaledetails.Text = $"{bdMM.FName} {clsGen.getFormatedDate(bdMM.FDate, bdMM.FMonth, bdMM.FYear, bdMM.FHour, bdMM.FMinutes, bdMM.FSeconds)}\n{bdMM.FPlace} {bdMM.FCity} {bdMM.FCountry}";

            List<List<Dictionary<string, string>>> compResult =
                JsonConvert.DeserializeObject<List<List<Dictionary<string, string>>>>(Application.Current.Properties["MatchMakinResult"].ToString());

            try
            {
                // The first row's "Rashi" string is converted and incremented, so "3" is passed as
                // 4.
                gridChart1.Children.Add(new ContentViews.NorthChart1(compResult[0],
                  Convert.ToInt32(compResult[0][0]["Rashi"]) + 1, LagnaChart, false, 0, 350,
                    Tooltype.LagnaChartDetailed, false, false));

                setPP(compResult[2], grid1);

                gridchart2.Children.Add(new ContentViews.NorthChart1(compResult[5],
                    Convert.ToInt32(compResult[5][0]["Rashi"]) + 1, LagnaChart, false, 0, 350, Tooltype.LagnaChartDetailed, false, false));

                setPP(compResult[7], grid2);
            }
            catch (JsonReaderException)
            {
                return;
            }
        }

        private void setPP(List<Dictionary<string, string>> lst, Grid grid)
        {
            pp = new ContentViews.PlanetPositions(lst, clsLanguage.getLanguageString("Planet Positions"), false);

            grid.Children.Clear();
            grid.Children.Add(pp);
        }

        /// <summary>
        /// Places a centered label with translated text at the given row and column of the grid.
        /// </summary>
        void setLabel(string str, int row, int col, Grid grid)
        {
            Label l = new Label();
            l.Text = clsLanguage.getLanguageString(str);
            l.HorizontalTextAlignment = TextAlignment.Center;
            Grid.SetRow(l, row);
            Grid.SetColumn(l, col);
            grid.Children.Add(l);
        }
    }
}
