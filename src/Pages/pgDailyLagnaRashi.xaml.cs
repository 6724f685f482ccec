/*
 * Shows a table of daily Lagna times: the user picks a starting month, year and period, and the
 * page fetches one row of twelve times per day from a remote API for the chosen place. OnAppearing
 * fills the shared bd object with place data, and getResult later adds the date range to bd before
 * posting it. setResult then rebuilds gridLagnaVeiw from the reply, using AddHeadign and addlabel
 * to place each label and its underline in the grid.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgDailyLagnaRashi : ContentPage
    {
        /// <summary>
        /// Rashi names, loaded in the constructor and indexed 0 to 11 by AddHeadign for the column
        /// headings.
        /// </summary>
        string[] arrrashi;

        /// <summary>
        /// Request object shared by OnAppearing, which sets the place, and getResult, which sets
        /// the dates before posting.
        /// </summary>
        torsatro bd = new torsatro();
        /// <summary>
        /// Captured once when the page is built, so the picker defaults use that moment.
        /// </summary>
        DateTime now = DateTime.Now;
        double fontsize = 16;
        public pgDailyLagnaRashi()
        {
            InitializeComponent();
            clsGen.CurrentPage = "pgDailyLagnaRashi";
            btnGenerate.Text = clsLanguage.getLanguageString("Generate");
            arrrashi = AstroClasses.clsAstroCalc.getRashiNames();
            lblstart.Text = clsLanguage.getLanguageString("Starting");

            lblperiod.Text = clsLanguage.getLanguageString("Period") + " :";
            lblheading.Text = clsLanguage.getLanguageString("Daily Lagna");

            // Offers 100 years, from fifty years back to forty-nine years ahead, for example 1974
            // to 2073 when now is 2024.
            for (int i = now.Year - 50; i < now.Year + 50; i++)
            {
                pktYear.Items.Add(i.ToString());
            }

            pktYear.SelectedItem = now.Year.ToString();
            // Index 0 picks the first period length, which is one month according to the lookup
            // table in getResult.
            pktmonths.SelectedIndex = 0;
            pktmonth.SelectedIndex = now.Month - 1;

        }
        /// <summary>
        /// Runs on every appearance, so the place is read again each time the page is shown.
        /// </summary>
        protected override void OnAppearing()
        {
            placeList pd;
            // HoraPlace is read once and then removed, so on later appearances the saved
            // TransitPlace or the default place is used.
            if (Application.Current.Properties.ContainsKey("HoraPlace"))
            {
                pd = (placeList)Application.Current.Properties["HoraPlace"];
                Application.Current.Properties.Remove("HoraPlace");
            }
            else if (Preferences.ContainsKey("TransitPlace"))
            {
                pd = JsonConvert.DeserializeObject<placeList>(Preferences.Get("TransitPlace", ""));
            }
            else
            {
                pd = clsGen.GetDefaultPlace();
            }
            // Each coordinate is the value with its sign field appended.
            bd.Lattitude = pd.latitude + pd.latsign;
            bd.Longitude = pd.longitude + pd.longsign;
            bd.Place = pd.placename;
            bd.Country = pd.country;
            bd.TimeZone = pd.Timezone;
            bd.City = pd.cityname;
            bd.WartimeSign = pd.wtSign;
            bd.WarTimeHour = pd.wtHour;
            bd.WarTimeMin = pd.wtMinute;
            btnSearchPlace.Text = bd.Place + "," + bd.City + "," + bd.Country;
        }
        private async void btnSearch_Clicked(object sender, EventArgs e)
        {
            DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
            // The short await yields to the UI loop so the overlay can appear before the
            // synchronous request in getResult runs.
            await System.Threading.Tasks.Task.Delay(50);
            getResult();
            DependencyService.Get<Interfaces.IActivityIndicator>().HideLoadingPage();
        }

        private void getResult()
        {
            string[] arr = new string[6];
            DateTime dtstart;
            DateTime dtend;
            int startingmonth = pktmonth.SelectedIndex + 1;
            dtstart = new DateTime(Convert.ToInt32(pktYear.SelectedItem.ToString()), startingmonth, 1);
            // The end is the last day of the period. The picker offers 1, 2, 3, 6 and 12 months, so
            // starting March 2024 with "1 Month" runs to 31 March 2024 and "6 Months" to 31 August.
            dtend = dtstart.AddMonths(new int[] { 1, 2, 3, 6, 12 }[pktmonths.SelectedIndex]).AddDays(-1);
            // Slots 0 to 2 hold the start day, month and year, and slots 3 to 5 hold the end day,
            // month and year.
            arr[0] = dtstart.Day.ToString();
            arr[1] = dtstart.Month.ToString();
            arr[2] = dtstart.Year.ToString();
            arr[3] = dtend.Day.ToString();
            arr[4] = dtend.Month.ToString();
            arr[5] = dtend.Year.ToString();



            bd.Date = arr[0];
            bd.Month = arr[1];
            bd.Year = arr[2];
            // The end day, month and year are carried in bd's Hour, Minutes and Seconds fields.
            bd.Hour = arr[3];
            bd.Minutes = arr[4];
            bd.Seconds = arr[5];

            String url = "Horo/getDailyLagnaRashi?date=" + JsonConvert.SerializeObject(arr);
            string result = clsApi.PostApijson(url, JsonConvert.SerializeObject(bd), "http://astro.horoscope-api.example/");
            // Any failure while parsing or building the grid is swallowed. After a bad reply the
            // grid keeps its old content, and after an error in setResult it may be left partly
            // built.
            try
            {
                List<clsDailyPanchang> lst = JsonConvert.DeserializeObject<List<clsDailyPanchang>>(result);
                setResult(lst, 1, startingmonth);
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Each day takes twelve consecutive list entries, so 372 entries give 31 rows and any
        /// leftover entries are ignored. The local col is really a grid row counter that is passed
        /// to addlabel as its row. An empty list throws at lst[0].
        /// </summary>
        void setResult(List<clsDailyPanchang> lst, int Month, int startingmonth)
        {
            gridLagnaVeiw.Children.Clear();
            int row = 0;
            int col = 0;

            int rows = lst.Count / 12;
            int startMonth = lst[0].monthno;
            int endMonth = startMonth;

            gridLagnaVeiw.RowDefinitions.Add(new RowDefinition
            {
                Height = new GridLength(30)
            });
            // Grid row 0 stays empty, and the month heading starts on row 1.
            col++;
            // Language 0 casts the month number to the Months enum. Other languages index
            // monthnameHindi from 0, so 3 becomes element 2.
            string strmm = (int)clsAppSettings.DefaultLanguage == 0 ? ((Months)Convert.ToInt32(startingmonth)).ToString() : clsLanguage.monthnameHindi[Convert.ToInt32(startingmonth) - 1];
            Label lblheading = new Label { Text = strmm, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, -10, 0, 0) };
            Grid.SetColumnSpan(lblheading, 13);


            // A column of -1 leaves the heading in column 0, spanning all 13 columns, and moves
            // the row on.
            addlabel(lblheading, ref col, -1, true);

            AddHeadign(lst[0].rashi, ref col);

            for (int j = 0; j < rows; j++)
            {

                // row indexes lst and moves forward by twelve per day. When the first entry of a
                // day has a new monthno, a gap row, a month heading and a fresh rashi header come
                // first.
                endMonth = lst[row].monthno;
                if (Month > 0 && startMonth != endMonth)
                {
                    col++;
                    startMonth = endMonth;
                    startingmonth++;
                    // Wraps December into January for periods that cross a year.
                    if (startingmonth > 12)
                        startingmonth = 1;
                    string strmmYY = (int)clsAppSettings.DefaultLanguage == 0 ? ((Months)Convert.ToInt32(startingmonth)).ToString() : clsLanguage.monthnameHindi[Convert.ToInt32(startingmonth) - 1];
                    Label lblheading2 = new Label { Text = strmmYY, HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Start, Margin = new Thickness(0, -10, 0, 0) };
                    Grid.SetColumnSpan(lblheading2, 13);
                    addlabel(lblheading2, ref col, -1, true);
                    AddHeadign(lst[row].rashi, ref col);
                }

                // The date comes from the day's first entry. It goes in column 0 without moving
                // the row, so the twelve times share that line.
                Label lblDate = new Label { Text = lst[row].dt.ToString("dd-MM-yy"), LineBreakMode = LineBreakMode.NoWrap, Margin = new Thickness(5, -5, 0, 0) };
                addlabel(lblDate, ref col, 0, false);

                for (int i = 1; i <= 12; i++)
                {
                    clsDailyPanchang p = lst[row];
                    Label lbl = new Label { Text = Convert.ToDateTime(p.dt).ToString("HH:mm"), WidthRequest = 50, LineBreakMode = LineBreakMode.NoWrap, Margin = new Thickness(0, -5, 0, 0) };
                    if (i < 12)
                    {
                        addlabel(lbl, ref col, i, false);
                    }
                    else
                    {
                        // Only the twelfth time moves the row, ending the day's line.
                        addlabel(lbl, ref col, i, true);
                    }
                    row++;
                }
            }

        }
        private void btnSearchPlace_Clicked(object sender, EventArgs e)
        {
            searchplace p = new searchplace();
            p.SavingType = 3;
            Navigation.PushAsync(p);

        }


        /// <summary>
        /// The row is passed by ref and moves forward only when incrementRow is set. Every label
        /// also gets a one-pixel black line across all 13 columns of its row, drawn at the bottom.
        /// </summary>
        void addlabel(Label lbl, ref int row, int col = -1, bool incrementRow = true)
        {
            if (col >= 0)
            {
                Grid.SetColumn(lbl, col);
            }

            Grid.SetRow(lbl, row);
            lbl.FontSize = fontsize;
            Thickness mm = lbl.Margin;
            lbl.Margin = new Thickness(mm.Left, mm.Top, mm.Right, 5);
            gridLagnaVeiw.Children.Add(lbl);
            BoxView bv = new BoxView { BackgroundColor = Color.Black, HeightRequest = 1, VerticalOptions = LayoutOptions.End, HorizontalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(bv, row);
            Grid.SetColumnSpan(bv, 13);
            gridLagnaVeiw.Children.Add(bv);

            if (incrementRow)
                row++;

        }

        private void AddHeadign(int rashino, ref int row)
        {


            // Converts the 1-based rashi number to an array index. From rashi 5 the columns read
            // indices 4 to 11 and then 0 to 3.
            rashino--;



            Label lbl = new Label { Text = "Date" };
            lbl.Margin = new Thickness(5, -7, 0, 0);
            Grid.SetColumn(lbl, 0);
            addlabel(lbl, ref row, 0, false);
            for (int col = 1; col <= 12; col++)
            {
                if (rashino >= 12)
                {
                    rashino -= 12;
                }

                Label lbl1 = new Label { Text = this.arrrashi[rashino] };
                lbl1.Margin = new Thickness(5, -7, 0, 0);
                addlabel(lbl1, ref row, col, false);
                rashino++;
            }
            // Moves past the header row, because addlabel was told not to advance it.
            row++;
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            // Replaces the whole navigation stack, so Back cannot return to this page.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
    }
}
