/*
 * Shows antar dasha periods as nine stacked dashaDisplay controls. setData gets a
 * three-dimensional string table either from the JSON cached under the "AntarDasha" application
 * property or, when that key is absent, from a new Dasavimyogini calculation that also stores the
 * other dasha levels in application properties. It then slices the table by its first index and
 * hands each slice, with a start date read from the slice before it, to a new control. The appear
 * flag stops OnAppearing from rebuilding after the first load, while a chart change clears the
 * cache and rebuilds.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using torsaTro.Gen_Classes;
using AstroClass;
using torsaTro.AstroClasses;
using torsaTro.Models;
using torsaTro.ContentViews;
using torsaTro.Interfaces;
namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgAntarDasha : ContentPage
    {

        /// <summary>
        /// The first index picks one of the nine periods; the other two indexes form the table a
        /// dashaDisplay receives.
        /// </summary>
        string[,,] antarDasha;
        string[] DashaPLNames;
        /// <summary>
        /// Set true at the end of setData, so coming back to the page keeps the controls already
        /// built.
        /// </summary>
        public bool appear = false;
        torsatro bd;
        public pgAntarDasha()
        {
            InitializeComponent();
            clsGen.CurrentPage = nameof(pgAntarDasha);

        }
        protected override void OnAppearing()
        {

            if (!appear)
            {
                setData();

            }
        }
        public async void setData()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            // Yields once so the loading indicator can show before the work below runs.
            await Task.Delay(20);
            this.stkmain.Children.Clear();
            if (clsGen.CheckPropertiesContains("AntarDasha"))
            {
                antarDasha = JsonConvert.DeserializeObject<string[, ,]>(Application.Current.Properties["AntarDasha"].ToString());

                // On the cached path the planet names come from the static DashaSPlanet, not from
                // a new calculation.
                DashaPLNames = Dasavimyogini.DashaSPlanet;
            }
            else
            {
                getDashaResult();
            }

            string[,] prevantar = null;
            int index = 0;
            // The three-by-three loop gives nine slices, indexes 0 to 8, so the table's first
            // dimension needs at least nine entries; i and j are passed on, and each control is
            // appended to stkmain in order.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    DateTime start = DateTime.MinValue;
                    // The first period starts at DateTime.MinValue. Each later one starts at the
                    // date in row 8, column 1 of the previous slice, so every slice needs at least
                    // nine rows; for index 3 the start is parsed from slice 2's [8,1].
                    if (prevantar != null)
                    {
                        start = Convert.ToDateTime(prevantar[8, 1]);
                    }
                    prevantar = getArray(index, antarDasha);

                    setUcDashatoGrid(prevantar, i, j, start);
                    index++;
                }
            }
            appear = true;
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
        void getDashaResult()
        {
            // Any failure is swallowed, leaving antarDasha and DashaPLNames as they were, which is
            // null on a first load.
            try
            {
                // Built from the current birth data in clsAstroCalc; kd_ANTAR and the other level
                // arrays are read only after KD_Vimshottari has run.
                Dasavimyogini obj = new Dasavimyogini(AstroClasses.clsAstroCalc.pp, AstroClasses.clsAstroCalc.ppF2, AstroClasses.clsAstroCalc.varga, AstroClasses.clsAstroCalc.currentBirthdta.Date, AstroClasses.clsAstroCalc.currentBirthdta.Month, AstroClasses.clsAstroCalc.currentBirthdta.Year, clsAstroCalc.pp[3]);
                obj.KD_Vimshottari(false, false);
                antarDasha = obj.kd_ANTAR;
                DashaPLNames = obj.DashaPlanets;
                Application.Current.Properties["MahaDasha"] = obj.kd_Maha;
                // Only the antar table is serialized to JSON, matching the JsonConvert read in
                // setData; the other levels are stored as returned.
                Application.Current.Properties["AntarDasha"] = JsonConvert.SerializeObject(antarDasha);
                Application.Current.Properties["PratyantarDasha"] = obj.kd_Pratya;
                Application.Current.Properties["SookshamDasha"] = obj.kd_Sooksh;

            }
            catch (Exception)
            {


            }

        }
        void setUcDashatoGrid(string[,] arr, int row, int col, DateTime startingdate)
        {
            dashaDisplay ucdasha = new dashaDisplay(arr, startingdate, DashaPLNames, false) { Margin = new Thickness(10) };
            this.stkmain.Children.Add(ucdasha);

        }
        string[,] getArray(int index, string[,,] arr3d)
        {
            // Copies one slice: for a table sized [n, y, z], index 4 yields a y-by-z array holding
            // arr3d[4, j, k].
            int y = arr3d.GetLength(1);
            int z = arr3d.GetLength(2);
            string[,] arr2D = new string[y, z];
            for (int j = 0; j < y; j++)
            {
                for (int k = 0; k < z; k++)
                {
                    arr2D[j, k] = arr3d[index, j, k];
                }
            }
            return arr2D;
        }

        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            // The chart changed, so the cached periods are of the old chart.
            Application.Current.Properties.Remove("AntarDasha");
            // Calls setData directly, bypassing the appear check, so the nine controls are rebuilt
            // from a new calculation.
            setData();
        }
    }
}
