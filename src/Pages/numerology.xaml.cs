/*
 * A Xamarin.Forms page collects a name, a gender and a day, month and year, then pushes a
 * NumerologyTabPage. On first appearance it fills the fields from a stored "NumerologyInput"
 * bdshort, else from a JSON "bd" record in Application.Current.Properties, else from fixed
 * defaults. Dates are entered through three overlay views that chain day to month to year, and
 * closing any of them checks that the date exists. Each pick updates both the bound dt object and
 * the button texts, which show_Clicked copies into numero and stores under "NumerologyInput"
 * before navigating.
 */
using torsaTro.DateTimePicker;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Pages.Numerology;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class numerology : ContentPage
    {
        Button btnPrevious;
        Button btnCurrent;
        clsLanguage lang = new clsLanguage();
        /// <summary>
        /// numero is seeded by OnAppearing and then filled and stored by show_Clicked.
        /// </summary>
        bdshort numero = new bdshort();
        DateTime now = DateTime.Now;
        /// <summary>
        /// dt starts at today's date, becomes the BindingContext and is updated by each picker
        /// handler alongside the button texts.
        /// </summary>
        clsDateTime dt = new clsDateTime();
        public numerology()
        {
            InitializeComponent();
            lang.LoadLanguage(stkTitle);
            lang.LoadLanguage(mainGrid);

            dt.Date = now.Day.ToString();
            dt.Month = now.Month.ToString();
            dt.Year = now.Year.ToString();
            clsGen.CurrentPage = "numerology";
        }
        /// <summary>
        /// appear is set after the first fill, so a later OnAppearing, such as on return from
        /// NumerologyTabPage, keeps what the user typed.
        /// </summary>
        public bool appear;

        protected override void OnAppearing()
        {
            this.BindingContext = dt;

            if (!appear)
            {
                // The sources are tried in this order: the last submitted input, then the "bd"
                // record, then the defaults.
                if (clsGen.CheckPropertiesContains("NumerologyInput"))
                {
                    numero = (bdshort)Application.Current.Properties["NumerologyInput"];
                    // Gender "0" means male, as written by show_Clicked; any other value checks
                    // the female button.
                    if (numero.gender == "0")
                    {
                        rbtnMale.IsChecked = true;
                    }
                    else
                    {
                        rbtnFeMale.IsChecked = true;
                    }
                }
                else if (clsGen.CheckPropertiesContains("bd"))
                {
                    // "bd" holds a JSON string whose gender is spelled "Male"; any other value,
                    // null included, selects female.
                    torsatro bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                    numero.Name = bd.Name;
                    numero.Date = bd.Date;
                    numero.Month = bd.Month;
                    numero.Year = bd.Year;
                    if (bd.gender == "Male")
                    {
                        rbtnMale.IsChecked = true;
                    }
                    else
                    {
                        rbtnFeMale.IsChecked = true;
                    }
                }
                else
                {
                    // No gender is set in this branch, so neither radio button is checked by it.
                    numero.Name = "Rahul Verma";
                    numero.Date = "01";
                    numero.Month = "01";
                    numero.Year = "2000";
                }
                EntName.Text = numero.Name;
                btnDate.Text = numero.Date;
                btnMonth.Text = numero.Month;
                btnyear.Text = numero.Year;
                appear = true;
            }
        }

        /// <summary>
        /// Adds start through ending inclusive as strings, so (1, 12) adds "1" to "12", then
        /// selects selecteditem.
        /// </summary>
        void pickerloop(Picker pkr, int start, int ending, string selecteditem)
        {
            for (int i = start; i <= ending; i++)
            {
                pkr.Items.Add(i.ToString());
            }
            pkr.SelectedItem = selecteditem;
        }

        void show_Clicked(System.Object sender, System.EventArgs e)
        {
            // Only the name is checked here; the date was already checked when the picker views
            // closed.
            if (string.IsNullOrEmpty(EntName.Text))
            {
                DependencyService.Get<Interfaces.IToastMessage>().Show("Enter Name First");
                return;
            }
            // The old prediction entries are dropped so none remain beside the new input stored
            // below.
            Application.Current.Properties.Remove("Prediction");
            Application.Current.Properties.Remove("DailyPrediction");
            numero.Name     = EntName.Text;
            numero.Date     = btnDate.Text;
            numero.Month    = btnMonth.Text;
            numero.Year     = btnyear.Text;
            // The time is fixed at zero, and the two flags are always set to Chaldean on and vowel
            // off.
            numero.Hour     = "0";
            numero.Minutes  = "0";
            numero.Seconds  = "0";
            numero.gender = rbtnMale.IsChecked ? "0" : "1";
            numero.MyAPIKey = clsApi.MyAPIKey;
            numero.blnUseChaldean = true;
            numero.blnYasVowel = false;
            // OnAppearing reads this entry first on the next visit to the page.
            Application.Current.Properties["NumerologyInput"] = numero;
            NumerologyTabPage ntp = new NumerologyTabPage();
            Navigation.PushAsync(ntp);
        }

        private void hideAllDtPickers()
        {
            dateview.IsVisible = false;
            Monthview.IsVisible = false;
            yearview.IsVisible = false;
        }

        void imgHome_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// These buttons show their view without hiding the others.
        /// </summary>
        private void btnDate_Clicked(object sender, EventArgs e)
        {
            dateview.IsVisible = true;
           
        }

        private void btnMonth_Clicked(object sender, EventArgs e)
        {
            Monthview.IsVisible = true;
        }

        private void btnyear_Clicked(object sender, EventArgs e)
        {
            yearview.IsVisible = true;
        }

        private void dateview_btnNextChange(object sender, EventArgs e)
        {
            dateview.IsVisible = false;
            Monthview.IsVisible = true;
        }

        /// <summary>
        /// The month comes from ClassId, not from the button's visible text.
        /// </summary>
        private async void Monthview_btnMonthChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            dt.Month = btn.ClassId;
            btnMonth.Text = btn.ClassId;

            // The chosen month stays visible for 500 ms before the year view replaces it.
            await System.Threading.Tasks.Task.Delay(500);

            Monthview.IsVisible = false;
            yearview.IsVisible = true;
        }

        /// <summary>
        /// Because this is async void, callers go on without waiting for the alert.
        /// </summary>
        private async void CheckValidDateTime()
        {
            try
            {
                // The new value is thrown away; only whether it throws matters. For example,
                // 30/02/2000 fails because February 2000 has 29 days, and Convert.ToInt32 throws
                // on text that isn't a number.
                new DateTime(Convert.ToInt32(btnyear.Text), Convert.ToInt32(btnMonth.Text), Convert.ToInt32(btnDate.Text));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Kundli Chakra 2021 Lite", "Invalid Date", "Ok");
                hideAllDtPickers();
                // After the alert, entry restarts at the day view.
                dateview.IsVisible = true;
            }
        }
        private void yearview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void Monthview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void Monthview_btnNextChange(object sender, EventArgs e)
        {
            Monthview.IsVisible = false;
            yearview.IsVisible = true;
        }

        private void Monthview_btnPreviousChange(object sender, EventArgs e)
        {
            Monthview.IsVisible = false;
            dateview.IsVisible = true;
        }

        /// <summary>
        /// The day comes from the button's Text, and the same 500 ms pause follows before the month
        /// view opens.
        /// </summary>
        private async void dateview_btnDateChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            dt.Date = btn.Text;
            btnDate.Text = btn.Text;

            await System.Threading.Tasks.Task.Delay(500);

            dateview.IsVisible = false;
            Monthview.IsVisible = true;
        }

        private void dateview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void yearview_btnNextChange(object sender, EventArgs e)
        {
        }

        private void yearview_btnPreviousChange(object sender, EventArgs e)
        {
            // Previous goes back one step in the day, month, year chain.
            yearview.IsVisible = false;
            Monthview.IsVisible = true;
        }

        /// <summary>
        /// Picking a year closes the chain and runs CheckValidDateTime, as the close buttons do.
        /// </summary>
        private void yearview_btnYearChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            dt.Year = btn.Text;
            btnyear.Text = btn.Text;
            yearview.IsVisible = false;
            CheckValidDateTime();
        }
    }
}
