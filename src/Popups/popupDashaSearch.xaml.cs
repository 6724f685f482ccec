/*
 * Collects one search request in a popup: a calendar date, up to four planets for a dasha search,
 * or up to four planets for a combination search. The constructor fills both picker sets from
 * DashaPlanet, sets the date buttons to today and restores the last search from
 * Application.Current.Properties["DashaSearch"], a 1x2 string array holding a type code and a
 * value. search_CLicked sets searchdt, searchType and the plindex fields; date and dasha searches
 * then store the array and complete PopupClosedTask with "true", while a combination search raises
 * combinationalsearch and shows lstdasha inside the popup. The date is entered through day, month
 * and year views that step from one to the next, with CheckValidDateTime checking the three button
 * texts.
 */
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class popupDashaSearch : PopupPage {
        /// <summary>
        /// Index 0 is a placeholder. Picker index i &gt; 0 maps to planet index i - 1, so "Venus"
        /// at picker index 2 is stored as 1.
        /// </summary>
        public static string[] DashaPlanet = new string[] { "-Select-","Ketu", "Venus", "Sun", "Moon", "Mars", "Rahu", "Jupiter", "Saturn", "Mercury" };
        public DateTime searchdt;
        /// <summary>
        /// Raised only by a combination search, after lstdasha is replaced and plindex1-4 are set;
        /// the list is bound after the handler returns.
        /// </summary>
        public EventHandler combinationalsearch;

        /// <summary>
        /// Raised when a row of the combination result list is tapped; the ItemTappedEventArgs are
        /// passed on unchanged.
        /// </summary>
        public event EventHandler SearchTappedDasha;
        /// <summary>
        /// Replaced with a new collection on each combination search and cleared by date and dasha
        /// searches.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ContentViews.dashaFound> lstdasha = new System.Collections.ObjectModel.ObservableCollection<ContentViews.dashaFound>();
        public bool blnSearch;
        /// <summary>
        /// Set to 0 for date, 1 for dasha or 2 for combination; stays -1 until a search runs.
        /// </summary>
        public int searchType = -1;

        /// <summary>
        /// Zero-based DashaPlanet indexes from the last dasha or combination search; -1 marks a
        /// slot left at "-Select-".
        /// </summary>
        public int plindex1 = -1;
        public int plindex2 = -1;
        public int plindex3 = -1;
        public int plindex4 = -1;
        /// <summary>
        /// Completed only by a date or dasha search; Cancel_Click pops the popup without completing
        /// it.
        /// </summary>
        TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask {
            get { return taskCompletionSource.Task; }
        }
        public popupDashaSearch(bool isopenfromYoginiDasha=false) {
            InitializeComponent ();
            taskCompletionSource = new TaskCompletionSource<string>();
            rbtnDate.IsChecked = true;
            // The day, month and year are kept as button text, and search_CLicked and
            // CheckValidDateTime parse them back to integers.
            DateTime dt = Convert.ToDateTime( DateTime.Now);
            btnDate.Text = dt.Day.ToString();
            btnMonth.Text = dt.Month.ToString();
            btnyear.Text = dt.Year.ToString();
            // Hides the three radio options and collapses the first four grid rows. rbtnDate stays
            // checked, so Search runs a date search unless a stored search below checks another
            // option.
            if (isopenfromYoginiDasha)
            {
                rbtnDate.IsVisible = false;
                rbtnCombinationsearch.IsVisible = false;
                rbtnDasha.IsVisible = false;

                row1.Height = new GridLength(0);
                row2.Height = new GridLength(0);
                row3.Height = new GridLength(0);
                row4.Height = new GridLength (0);
            }
            // Both picker sets get the same list, so a picker index always lines up with
            // DashaPlanet.
            foreach (string str in DashaPlanet) {
                pkrDs1.Items.Add(str);
                pkrDs2.Items.Add(str);
                pkrDs3.Items.Add(str);
                pkrDs4.Items.Add(str);

                pkrcs1.Items.Add(str);
                pkrcs2.Items.Add(str);
                pkrcs3.Items.Add(str);
                pkrcs4.Items.Add (str);
            }
            pkrDs1.SelectedIndex = 0;
            pkrDs2.SelectedIndex = 0;
            pkrDs3.SelectedIndex = 0;
            pkrDs4.SelectedIndex = 0;
            pkrcs1.SelectedIndex = 0;
            pkrcs2.SelectedIndex = 0;
            pkrcs3.SelectedIndex = 0;
            pkrcs4.SelectedIndex = 0;

            // A stored type "0" holds a DateTime string. Other types hold four comma-separated
            // indexes, where -1 maps back to picker index 0 and any other value n maps to n + 1.
            // For example, "1,-1,-1,-1" selects Venus in the first picker.
            if (Gen_Classes.clsGen.CheckPropertiesContains ("DashaSearch")) {
                var retvalue = (string[,])Application.Current.Properties["DashaSearch"];
                string searchtype = retvalue[0, 0];
                string str = retvalue[0, 1];
                if (searchtype == "0") {
                    // Parsed with the current culture, the same culture used by
                    // searchdt.ToString() when the value was stored.
                    DateTime dt1 = Convert.ToDateTime (str);
                    btnDate.Text = dt1.Day.ToString ();
                    btnMonth.Text = dt1.Month.ToString ();
                    btnyear.Text = dt1.Year.ToString ();
                } else if (searchtype == "1") {
                    rbtnDasha.IsChecked = true;
                    string[] strar = str.Split (',');
                    pkrDs1.SelectedIndex = (Convert.ToInt32 (strar[0]) == -1) ? 0 : Convert.ToInt32 (strar[0]) + 1;
                    pkrDs2.SelectedIndex = (Convert.ToInt32 (strar[1]) == -1) ? 0 : Convert.ToInt32 (strar[1]) + 1;
                    pkrDs3.SelectedIndex = (Convert.ToInt32 (strar[2]) == -1) ? 0 : Convert.ToInt32 (strar[2]) + 1;
                    pkrDs4.SelectedIndex = (Convert.ToInt32 (strar[3]) == -1) ? 0 : Convert.ToInt32 (strar[3]) + 1;
                } else {
                    rbtnCombinationsearch.IsChecked = true;
                    string[] strar = str.Split (',');
                    pkrcs1.SelectedIndex = (Convert.ToInt32 (strar[0]) == -1) ? 0 : Convert.ToInt32 (strar[0]) + 1;
                    pkrcs2.SelectedIndex = (Convert.ToInt32 (strar[1]) == -1) ? 0 : Convert.ToInt32 (strar[1]) + 1;
                    pkrcs3.SelectedIndex = (Convert.ToInt32 (strar[2]) == -1) ? 0 : Convert.ToInt32 (strar[2]) + 1;
                    pkrcs4.SelectedIndex = (Convert.ToInt32 (strar[3]) == -1) ? 0 : Convert.ToInt32 (strar[3]) + 1;
                }

            }
        }
        /// <summary>
        /// Clears blnSearch and closes the popup. PopupClosedTask is left pending.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e) {
            blnSearch = false;
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            
        }

        /// <summary>
        /// The checked radio button picks the branch. The stored array is written only when a date
        /// or dasha search reaches the end of the method.
        /// </summary>
        private void search_CLicked(object sender, EventArgs e) {
            string[,] retvalue = new string[1, 2];
            if (rbtnDate.IsChecked) {
                blnSearch = true;
                searchdt = new DateTime (Convert.ToInt32 (btnyear.Text), Convert.ToInt32 (btnMonth.Text), Convert.ToInt32 (btnDate.Text));
                searchType = 0;
                retvalue[0, 0] = "0";
                retvalue[0, 1] = searchdt.ToString ();
                this.hidecombinationresut ();
            } else if (rbtnDasha.IsChecked) {
                blnSearch = true;
                // With all four pickers at "-Select-", the method returns without storing or
                // completing anything, although blnSearch has already been set.
                if (pkrDs1.SelectedIndex == 0 && pkrDs2.SelectedIndex == 0 && pkrDs4.SelectedIndex == 0 && pkrDs3.SelectedIndex == 0) {
                    return;
                }
                searchType = 1;
                // Converts picker indexes back to zero-based planet indexes, so picker index 3
                // ("Sun") becomes 2.
                plindex1 = (pkrDs1.SelectedIndex > 0) ? pkrDs1.SelectedIndex - 1 : -1;
                plindex2 = (pkrDs2.SelectedIndex > 0) ? pkrDs2.SelectedIndex - 1 : -1;
                plindex3 = (pkrDs3.SelectedIndex > 0) ? pkrDs3.SelectedIndex - 1 : -1;
                plindex4 = (pkrDs4.SelectedIndex > 0) ? pkrDs4.SelectedIndex - 1 : -1;
                retvalue[0, 0] = "1";
                retvalue[0, 1] = plindex1.ToString () + "," + plindex2.ToString () + "," + plindex3.ToString () + "," + plindex4.ToString ();
                this.hidecombinationresut ();
            } else if (rbtnCombinationsearch.IsChecked) {
                if (pkrcs1.SelectedIndex == 0 && pkrcs2.SelectedIndex == 0 && pkrcs4.SelectedIndex == 0 && pkrcs3.SelectedIndex == 0) {
                    return;
                }
                // A new collection is created before the event is raised, so the handler adds
                // results to this search's list. A row height of 100 reveals the result list.
                this.lstdasha = new System.Collections.ObjectModel.ObservableCollection<ContentViews.dashaFound> ();
                this.rowcombnationresult.Height = new GridLength (100);
                blnSearch = true;
                searchType = 2;
                plindex1 = (pkrcs1.SelectedIndex > 0) ? pkrcs1.SelectedIndex - 1 : -1;
                plindex2 = (pkrcs2.SelectedIndex > 0) ? pkrcs2.SelectedIndex - 1 : -1;
                plindex3 = (pkrcs3.SelectedIndex > 0) ? pkrcs3.SelectedIndex - 1 : -1;
                plindex4 = (pkrcs4.SelectedIndex > 0) ? pkrcs4.SelectedIndex - 1 : -1;
                retvalue[0, 0] = "2";
                retvalue[0, 1] = plindex1.ToString () + "," + plindex2.ToString () + "," + plindex3.ToString () + "," + plindex4.ToString ();
                if (this.combinationalsearch != null) {
                    this.combinationalsearch (sender, e);
                }
                this.lstcombinationalsearch.ItemsSource = this.lstdasha;
                // Returns early, so the popup stays open with its results, PopupClosedTask stays
                // pending and the stored search is not updated.
                return;
            }
            Application.Current.Properties["DashaSearch"] = retvalue;
            blnSearch = true;
            taskCompletionSource.SetResult ("true");
        }

        /// <summary>
        /// Collapses the result row and empties the current list, so no old combination results
        /// remain after a date or dasha search.
        /// </summary>
        private void hidecombinationresut() {
            this.rowcombnationresult.Height = new GridLength(0);
            this.lstdasha.Clear();
        }

        /// <summary>
        /// Opens the first step of the date flow. Choosing a day leads to the month view, and
        /// choosing a month leads to the year view.
        /// </summary>
        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            dateview.IsVisible = true;
        }

        private void btnMonth_Clicked(object sender, EventArgs e)
        {
            Monthview.IsVisible = true;
            // Checks the day, month and year texts as they stand when the month view opens.
            this.CheckValidDateTime();
        }

        private void btnyear_Clicked(object sender, EventArgs e)
        {
            yearview.IsVisible = true;
            this.CheckValidDateTime();
        }
        private void dateview_btnNextChange(object sender, EventArgs e)
        {
            dateview.IsVisible = false;
            Monthview.IsVisible = true;
        }

        private async void Monthview_btnMonthChange(object sender, EventArgs e)
        {
            var btn1 = (Button)sender;
            btnMonth.Text = btn1.ClassId;
            // The half-second pause keeps the chosen month visible before the year view replaces
            // it.
            await Task.Delay(500);

            Monthview.IsVisible = false;
            yearview.IsVisible = true;
            this.CheckValidDateTime();


        }

        private async void dateview_btnDateChange(object sender, EventArgs e)
        {
            var btn1 = (Button)sender;
            // The day is taken from the button's Text, whereas the month handler reads ClassId.
            btnDate.Text = btn1.Text;
            await Task.Delay(500);

            dateview.IsVisible = false;
            Monthview.IsVisible = true;
        }

        private void Monthview_btnPreviousChange(object sender, EventArgs e)
        {
            Monthview.IsVisible = false;
            dateview.IsVisible = true;

        }

        private void Monthview_btnNextChange(object sender, EventArgs e)
        {
            hideAllDtPickers();
            yearview.IsVisible = true;
            this.CheckValidDateTime();
        }
        /// <summary>
        /// Hides all three date views; callers then show the one they need.
        /// </summary>
        private void hideAllDtPickers()
        {
            dateview.IsVisible = false;
            Monthview.IsVisible = false;
            yearview.IsVisible = false;

        }

        private void yearview_btnNextChange(object sender, EventArgs e)
        {
            hideAllDtPickers();
            this.CheckValidDateTime();
        }
        /// <summary>
        /// Builds a DateTime from the three button texts. Any exception, such as non-numeric text
        /// or day 31 in month 4, shows an alert, closes all views and reopens the day view.
        /// </summary>
        private async void CheckValidDateTime()
        {
            try
            {
                 DateTime dt = new DateTime(Convert.ToInt32(btnyear.Text),Convert.ToInt32(btnMonth.Text),Convert.ToInt32(btnDate.Text));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Kundli Chakra 2021 Lite", "Invalid Date", "Ok");
                hideAllDtPickers();
                dateview.IsVisible = true;
            }
        }

        /// <summary>
        /// Stores the chosen year and closes all views. Unlike the close and next handlers, this
        /// step runs no date check.
        /// </summary>
        private void yearview_btnYearChange(object sender, EventArgs e)
        {
            var btn1 = (Button)sender;
            btnyear.Text = btn1.Text;
            hideAllDtPickers();

        }

        private void yearview_btnPreviousChange(object sender, EventArgs e)
        {
            hideAllDtPickers();
            Monthview.IsVisible = true;
        }

        /// <summary>
        /// Passes the tapped combination result to SearchTappedDasha when it has subscribers.
        /// </summary>
        private void lstcombinationalsearch_ItemTapped(object sender, ItemTappedEventArgs e) {
            if (SearchTappedDasha != null) {
                SearchTappedDasha (sender, e);
            }
        }



        /// <summary>
        /// Each close handler hides every date view and then checks the date, so an invalid day,
        /// month and year combination reopens the day view.
        /// </summary>
        private void dateview_btnClose(object sender, EventArgs e)
        {
            this.hideAllDtPickers();
            this.CheckValidDateTime();
        }

        private void Monthview_btnClose(object sender, EventArgs e)
        {
            this.hideAllDtPickers();
            this.CheckValidDateTime();

        }

        private void yearview_btnClose(object sender, EventArgs e)
        {
            this.hideAllDtPickers();
            this.CheckValidDateTime();
        }
    }
}
