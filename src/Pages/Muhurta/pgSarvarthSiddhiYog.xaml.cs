/*
 * Shows the Sarvarth Siddhi Yog periods for the date-picker's date at a chosen place. Appearing
 * only refreshes the place; nothing is fetched until the generate button calls setData. The month
 * buttons move the picker but do not fetch. setData posts bd with the picked date at 00:00 and no
 * summer-time offset, and decodes the reply on a worker thread. A non-empty list is handed to the
 * Amrit Siddhi page's grid builder.
 */
using System;
using System.Collections.Generic;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Muhurta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgSarvarthSiddhiYog : ContentPage
    {
        /// <summary>
        /// Reused for every request; its place is refreshed on appearance and its date on each
        /// setData call.
        /// </summary>
        readonly torsatro bd = new torsatro();
        public pgSarvarthSiddhiYog()
        {
            InitializeComponent();
            Title = clsLanguage.getLanguageString("Sarvarth Siddhi");
            clsGen.CurrentPage = "pgSarvarthSiddhiYog";
            btnGenerate.Text = clsLanguage.getLanguageString("Show Yog");
            lblNoResult.Text = clsLanguage.getLanguageString("No Result Found");
            lblSarvarthSiddhi.Text = clsLanguage.getLanguageString("Sarvarth Siddhi");
            btnPrevious.Text = clsLanguage.getLanguageString("Previous");
            btnNext.Text = clsLanguage.getLanguageString("Next");
        }

        /// <summary>
        /// Unlike the festival page, this fetches nothing on appearance; the place shown is
        /// refreshed only.
        /// </summary>
        protected override void OnAppearing()
        {
            if (!clsGen.NetConnected)
            {
                DisplayAlert(clsGen.appname, "Internet Required", "Ok");
                return;
            }
            base.OnAppearing();
            pgAmratSiddhiYog.setPlace(bd);
            btnSearchPlace.Text = bd.Place + "," + bd.City + "," + bd.Country;
        }
        /// <summary>
        /// Asks for the Sarvarth Siddhi Yog periods of the chosen month at the place; the reply is
        /// a list of periods, each an ordered object of labelled times, shown as on the Amrit
        /// Siddhi page.
        /// </summary>
        public async void setData()
        {
            gridSarvarth.Children.Clear();
            gridSarvarth.RowDefinitions.Clear();
            // The picked day, month and year all go into the request.
            bd.Date = datePick.Date.Day.ToString();
            bd.Month = datePick.Date.Month.ToString();
            bd.Year = datePick.Date.Year.ToString();
            bd.Hour = "0";
            bd.Minutes = "0";
            bd.Seconds = "0";
            bd.WartimeSign = "+";
            bd.WarTimeHour = "0";
            bd.WarTimeMin = "0";
            bd.ayanmasa = clsAppSettings.Ayanamsha;
            // Starts empty so a failed status check leaves found false. A reply of JSON null would
            // decode to null, which the found test also covers.
            List<Dictionary<string, DateTime>> sarvarth = new List<Dictionary<string, DateTime>>();
            try
            {
                DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
                // Awaiting returns to the UI thread, so the finally block can touch the grid and
                // labels.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    string bj = JsonConvert.SerializeObject(bd);
                    string result = clsApi.PostApijson("Muhurta/sarvarthsiddhi?lang=" + clsGen.getselectLangIndex().ToString(), bj, "http://service.example/");
                    if (clsApi.chkErrstatus(result)[0] == "1")
                    {
                        sarvarth = JsonConvert.DeserializeObject<List<Dictionary<string, DateTime>>>(result);
                    }
                });
            }
            catch
            {
            }
            finally
            {
                // found is false for null, an empty list or an exception. The yog section and the
                // no-result label are then shown in turn.
                bool found = sarvarth != null && sarvarth.Count > 0;
                if (found)
                {
                    // The grid was cleared at the start of setData, so the builder starts from an
                    // empty grid.
                    pgAmratSiddhiYog.showResultInGrid(sarvarth, gridSarvarth);
                }
                spSarvarthYog.IsVisible = found;
                lblNoResult.IsVisible = !found;
                DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
            }
        }

        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
            // Only the picker date changes in this handler; setData is not called here.
            datePick.Date = datePick.Date.AddMonths(-1);
        }

        private void btnNext_Clicked(object sender, EventArgs e)
        {
            datePick.Date = datePick.Date.AddMonths(1);
        }

        private void btnSearchPlace_Clicked(object sender, EventArgs e)
        {
            searchplace sp = new searchplace();
            sp.SavingType = 3;
            Navigation.PushAsync(sp);
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        /// <summary>
        /// Fetching happens on this tap rather than on appearance or a month change.
        /// </summary>
        private void btnGenerate_Clicked(object sender, EventArgs e)
        {
            setData();
        }
    }
}
