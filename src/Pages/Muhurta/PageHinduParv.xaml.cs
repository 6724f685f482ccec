/*
 * Lists the Hindu festivals of one year at a chosen place. The page keeps one request object, bd,
 * and reads its place from the shared place setting on each appearance. setData overwrites its
 * date fields with 1 January 00:00:00 of the selected year before posting it. The request runs on
 * a worker thread, and the rows are then laid out as a date and festival-name pair in a two-column
 * grid. The previous and next buttons change the year and fetch again.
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
    public partial class PageHinduParv : ContentPage
    {
        /// <summary>
        /// Reused across fetches; each setData call rewrites its date fields and each appearance
        /// rewrites its place.
        /// </summary>
        readonly torsatro bd = new torsatro();
        int year = DateTime.Now.Year;
        public PageHinduParv()
        {
            InitializeComponent();
            Title = clsLanguage.getLanguageString("Hindu Parv");
            clsGen.CurrentPage = "PageHinduParv";
            lblNoResult.Text = clsLanguage.getLanguageString("No Result Found");
        }

        /// <summary>
        /// Runs on every appearance, including the return from the place search page, so the place
        /// is read and the list fetched again each time.
        /// </summary>
        protected override void OnAppearing()
        {
            // Without a connection it alerts and returns before base.OnAppearing, leaving the list
            // as it was.
            if (!clsGen.NetConnected)
            {
                DisplayAlert(clsGen.appname, "Internet Required", "Ok");
                return;
            }
            base.OnAppearing();
            // Festival days follow the sunrise at the place.
            pgAmratSiddhiYog.setPlace(bd);
            btnSearchPlace.Text = bd.Place + "," + bd.City + "," + bd.Country;
            setData();
        }
        /// <summary>
        /// Asks for the Hindu festivals of the year at the place and lists them by date: the reply
        /// is a JSON array of {"Parv": festival name, "Date": date}.
        /// </summary>
        async void setData()
        {
            lblYear.Text = year.ToString();
            gridParv.Children.Clear();
            gridParv.RowDefinitions.Clear();
            // The date is fixed at 1 January 00:00:00 with no summer-time offset; only the year,
            // place and ayanamsha vary.
            bd.Date = "1";
            bd.Month = "1";
            bd.Year = year.ToString();
            bd.Hour = "0";
            bd.Minutes = "0";
            bd.Seconds = "0";
            bd.WartimeSign = "+";
            bd.WarTimeHour = "0";
            bd.WarTimeMin = "0";
            bd.ayanmasa = clsAppSettings.Ayanamsha;
            List<Dictionary<string, string>> parv = new List<Dictionary<string, string>>();
            try
            {
                DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
                // Only the request and decoding run off the UI thread. parv stays empty when the
                // status check fails, which then shows the no-result label.
                await System.Threading.Tasks.Task.Run(() =>
                {
                    string result = clsApi.PostApijson("Muhurta/hinduparv?lang=" + clsGen.getselectLangIndex().ToString(), JsonConvert.SerializeObject(bd), "http://service.example/");
                    if (clsApi.chkErrstatus(result)[0] == "1")
                    {
                        parv = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(result);
                    }
                });
                // Each festival adds one grid row: the date and weekday in column 0 and the
                // translated name in column 1, both placed at the row just added.
                foreach (Dictionary<string, string> row in parv)
                {
                    // If a date cannot be parsed, an exception is thrown and the catch ends the
                    // loop; rows already added stay.
                    DateTime date = Convert.ToDateTime(row["Date"]);
                    Label lbldate = new Label() { FontSize = 16, Text = clsLanguage.getDateofBirthString(date, true) + " " + clsLanguage.getDayOfWeekNameString(date) };
                    Label lblparv = new Label() { FontSize = 18, TextColor = Color.Black, Text = clsLanguage.getLanguageString(row["Parv"]) };
                    gridParv.RowDefinitions.Add(new RowDefinition());
                    Grid.SetRow(lbldate, gridParv.RowDefinitions.Count - 1);
                    Grid.SetRow(lblparv, gridParv.RowDefinitions.Count - 1);
                    Grid.SetColumn(lblparv, 1);
                    gridParv.Children.Add(lbldate);
                    gridParv.Children.Add(lblparv);
                }
            }
            catch
            {
            }
            finally
            {
                // Shown when no row was added: the reply was empty, failed its status check or
                // threw before the first row.
                lblNoResult.IsVisible = gridParv.Children.Count == 0;
                DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
            }
        }

        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
            // Only the year changes; the place stays, and setData posts again at once.
            year--;
            setData();
        }

        private void btnNext_Clicked(object sender, EventArgs e)
        {
            year++;
            setData();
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
    }
}
