/*
 * Shows a month-based lookup of Amrit Siddhi and Vish yog periods for a chosen place and date.
 * When the page appears, it localises its labels and copies a place into the shared request object
 * `bd`. Generate sends `bd` as JSON to a muhurta web service on a background thread. The reply is
 * read as two lists of dictionaries, each mapping a label to a time. The finally block fills one
 * grid per list and toggles the sections and the no-result label by which lists came back
 * non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
// ReSharper disable InconsistentNaming

namespace torsaTro.Pages.Muhurta
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgAmratSiddhiYog : ContentPage
    {
        private bool appear;
        /// <summary>
        /// One request object lives for the whole page, so the place set on appearing and the date
        /// fields set in setData build up in the same instance.
        /// </summary>
        readonly torsatro bd = new torsatro();
        public pgAmratSiddhiYog()
        {
            InitializeComponent();
            Title = clsLanguage.getLanguageString("Amrit Siddhi");
            // The name of the current page is kept in shared static state.
            clsGen.CurrentPage = "pgAmratSiddhiYog";
        }

        protected override void OnAppearing()
        {
            btnGenerate.Text = clsLanguage.getLanguageString("Show Yog");
            lblNoResult.Text = clsLanguage.getLanguageString("No Result Found");
            lblVishYog.Text =clsLanguage.getLanguageString("Vish Yog");
            lblAmritSiddhi.Text = clsLanguage.getLanguageString("Amrit Siddhi");

            btnPrevious.Text = clsLanguage.getLanguageString("Previous");
            btnNext.Text = clsLanguage.getLanguageString("Next");
            // With no connection the method returns before base.OnAppearing and before loading a
            // place, so `bd` keeps whatever place it held before.
            if (!clsGen.NetConnected)
            {              
                DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                return;
            }
            base.OnAppearing();
            // OnAppearing also runs when this page comes back from the place search, so the place
            // is re-read and the button caption refreshed each time.
            placeList p = setPlace(bd);
            bd.WartimeSign = p.wtSign;
            bd.WarTimeHour = p.wtHour;
            bd.WarTimeMin = p.wtMinute;
            btnSearchPlace.Text = bd.Place + "," + bd.City + "," + bd.Country;
            appear = true;
        }
        /// <summary>
        /// Puts the place of the muhurta pages (also Sarvarth Siddhi and Hindu Parv) into the request.
        /// </summary>
        internal static placeList setPlace(torsatro bd)
        {
            placeList p;
            // The Hora place wins but is removed once read, so it applies to one appearance only;
            // later appearances fall back to the stored transit place, then the default place.
            if (Application.Current.Properties.ContainsKey("HoraPlace"))
            {
                p = ((placeList)Application.Current.Properties["HoraPlace"]);
                Application.Current.Properties.Remove("HoraPlace");
            }
            else if (Preferences.ContainsKey("TransitPlace"))
            {
                p = JsonConvert.DeserializeObject<placeList>(Preferences.Get("TransitPlace", ""));
            }
            else
            {
                p = clsGen.GetDefaultPlace();
            }
            // Latitude and longitude are built by joining the numeric text with its sign text.
            bd.Lattitude = p.latitude + p.latsign;
            bd.Longitude = p.longitude + p.longsign;
            bd.Place = p.placename;
            bd.Country = p.country;
            bd.TimeZone = p.Timezone;
            bd.City = p.cityname;
            return p;
        }
        public async void setData()
        {
            // Rows and children are cleared first so that repeated generations replace the grids
            // instead of adding to them.
            gridVish.Children.Clear();
            gridVish.RowDefinitions.Clear();
            gridAmrit.Children.Clear();
            gridAmrit.RowDefinitions.Clear();
            bd.Date = datePick.Date.Day.ToString();
            bd.Month = datePick.Date.Month.ToString();
            bd.Year = datePick.Date.Year.ToString();
            // The request always asks for midnight of the picked date.
            bd.Hour = "0";
            bd.Minutes = "0";
            bd.Seconds = "0";
            // These overwrite the war-time values copied from the place in OnAppearing, so every
            // request is sent with a zero offset.
            bd.WartimeSign = "+";
            bd.WarTimeHour = "0";
            bd.WarTimeMin = "0";
            bd.ayanmasa = clsAppSettings.Ayanamsha;
            List<List<Dictionary<string, DateTime>>> amritsidhi = new List<List<Dictionary<string, DateTime>>>();
            try
            {
                DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
                await System.Threading.Tasks.Task.Run(() =>
                {
                    string bj = JsonConvert.SerializeObject(bd);
                    string result = clsApi.PostApijson("Muhurta/amratsiddhi?lang=" + clsGen.getselectLangIndex().ToString(), bj, "http://service.example/");
                    // The reply is parsed only when the first element of the status check is "1";
                    // otherwise the list stays empty and the no-result path is taken.
                    if (clsApi.chkErrstatus(result)[0] == "1")
                    {
                        amritsidhi = JsonConvert.DeserializeObject<List<List<Dictionary<string, DateTime>>>>(result);
                    }
                });
            }
            catch
            {
            }
            finally
            {
                // Index 0 holds the Amrit Siddhi periods and index 1 the Vish periods;
                // ElementAtOrDefault and ?. turn a null or short reply into an empty list.
                List<Dictionary<string, DateTime>> amrit = amritsidhi?.ElementAtOrDefault(0) ?? new List<Dictionary<string, DateTime>>();
                if (amrit.Count > 0)
                {
                    showResultInGrid(amrit,gridAmrit);
                    lblNoResult.IsVisible = false;
                    spAmritYog.IsVisible = true;
                    spVishYog.IsVisible = false;
                }
                List<Dictionary<string, DateTime>> vish = amritsidhi?.ElementAtOrDefault(1) ?? new List<Dictionary<string, DateTime>>();
                if (vish.Count > 0)
                {
                    showResultInGrid(vish, gridVish);
                    lblNoResult.IsVisible = false;
                    // Both sections stay visible when both lists have entries, while a Vish-only
                    // result hides the Amrit section.
                    spAmritYog.IsVisible = amrit.Count > 0;
                    spVishYog.IsVisible = true;
                }
                if (vish.Count <= 0 && amrit.Count <= 0)
                {
                    lblNoResult.IsVisible = true;
                    spVishYog.IsVisible = false;
                    spAmritYog.IsVisible = false;
                }
                spMain.IsEnabled = true;
                DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
            }
        }
        /// <summary>
        /// Each dictionary in the list becomes one block: a header row, then one row per entry,
        /// with the label in column 0 and the time in column 1.
        /// </summary>
        internal static void showResultInGrid(List<Dictionary<string, DateTime>> result,Grid grid)
        {
            for (int i = 0; i < result.Count; i++)
            {
                Dictionary<string, DateTime> row = result[i];
                Label lbl = new Label();
                lbl.FontSize = 18;
                lbl.TextColor = (Color)new ColorTypeConverter().ConvertFromInvariantString("#0068eb");
                lbl.HorizontalOptions = LayoutOptions.Center;
                // The header shows the date and weekday of the dictionary's first value, taken in
                // its enumeration order.
                lbl.Text = clsLanguage.getDateofBirthString(result[i].ElementAt(0).Value, true) + " " + clsLanguage.getDayOfWeekNameString(result[i].ElementAt(0).Value);

                grid.RowDefinitions.Add(new RowDefinition());
                // Count - 1 is the row that was just added, so each label lands on its own new
                // row.
                Grid.SetRow(lbl, grid.RowDefinitions.Count - 1);
                Grid.SetColumnSpan(lbl, 2);
                grid.Children.Add(lbl);
                for (int j = 0; j < row.Count; j++)
                {
                    Label lbl1 = new Label();
                    lbl1.FontSize = 16;
                    lbl1.HeightRequest = 25;
                    DateTime date = row.ElementAt(j).Value;
                    lbl1.Text = row.ElementAt(j).Key+":";
                    Label lbl2 = new Label();
                    lbl2.FontSize = 18;
                    lbl2.HeightRequest = 25;
                    lbl2.HorizontalOptions = LayoutOptions.FillAndExpand;
                    lbl2.VerticalTextAlignment = TextAlignment.Center;
                    lbl2.TextColor = Color.Black;
                    lbl2.Text = date.ToString("hh:mm:ss tt");
                    if (j == 1)
                    {
                        // The second entry gets the month and day as well when it falls on a
                        // different calendar date from the first; for example, if the first is
                        // 23:10 on the 5th and the second is 01:20 on the 6th, the text becomes
                        // the month name, then "06  01:20:00 AM".
                        if (date.Date != row.ElementAt(j-1).Value.Date)
                        {
                            lbl2.Text = clsLanguage.getMonthNameString(date)+", "+ date.ToString("dd  hh:mm:ss tt");
                        }
                        else
                        {
                            lbl2.Text = date.ToString("hh:mm:ss tt");
                        }
                    }
                    else
                    {
                        lbl2.Text = date.ToString("hh:mm:ss tt");
                    }
                    grid.RowDefinitions.Add(new RowDefinition());
                    Grid.SetRow(lbl1, grid.RowDefinitions.Count - 1);
                    Grid.SetColumn(lbl1, 0);
                    grid.Children.Add(lbl1);

                    Grid.SetRow(lbl2, grid.RowDefinitions.Count - 1);
                    Grid.SetColumn(lbl2, 1);
                    grid.Children.Add(lbl2);
                }
            }

        }
        private void datePick_DateSelected(object sender, DateChangedEventArgs e)
        {

        }

        /// <summary>
        /// Changing the month only moves the picker; the grids refresh only when Generate is
        /// pressed.
        /// </summary>
        private void btnPrevious_Clicked(object sender, EventArgs e)
        {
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
        private void btnGenerate_Clicked(object sender, EventArgs e)
        {
            setData();
        }
    }
}
