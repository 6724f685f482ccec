/*
 * Collects two people's names and birth dates, compares their Lo Shu grids and shows which numbers
 * each partner supplies for the other. The first person's fields are filled from a shared app
 * property, and the second person's date defaults to today. Each date part is edited in a DatePkr
 * popup whose result is written back into the button texts. Show Report builds two Loshugrid views
 * from those texts. When the second grid raises generated, the handler compares the nos lists of
 * both grids and fills two labels, hiding each one when its difference is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.ContentViews;
using torsaTro.DateTimePicker;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgCompatibilityPArtner : ContentPage
    {
        bdshort numero = new bdshort();
        #region DateTime Picker Properties
        clsDateTime dt = new clsDateTime();
        clsDateTime dt1 = new clsDateTime();
        #endregion
        #region Views
        Button btnPrevious, btnCurrent, btnPrevious1, btnCurrent1;
        /// <summary>
        /// Created once and reused across reports: each report wraps it in a new Frame, so its old
        /// text stays until the generated handler overwrites it.
        /// </summary>
        Label lbl = new Label() { HorizontalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// Both grids are replaced on every report, and the generated handler reads their nos
        /// lists.
        /// </summary>
        Loshugrid loshu1, loshu2;
        Frame frm;
        #endregion
        /// <summary>
        /// Only sets localized header texts; the controls with the "1" suffix belong to the second
        /// person.
        /// </summary>
        public pgCompatibilityPArtner()
        {
            InitializeComponent();
            Title = clsLanguage.getLanguageString("Compatibility With Partner");
            lblhdate.Text = clsLanguage.getLanguageString("Date");
            lblhmonth.Text = clsLanguage.getLanguageString("Month");
            lblhyear.Text = clsLanguage.getLanguageString("Year");

            lblhname.Text = clsLanguage.getLanguageString("Name");
            lblhmale.Text = clsLanguage.getLanguageString("Male");
            lblhfemale.Text = clsLanguage.getLanguageString("Female");
            lblhfirst.Text = clsLanguage.getLanguageString("First") + " " + clsLanguage.getLanguageString("Person");
            lblhdate1.Text = clsLanguage.getLanguageString("Date");
            lblhmonth1.Text = clsLanguage.getLanguageString("Month");
            lblhyear1.Text = clsLanguage.getLanguageString("Year");

            lblhname1.Text = clsLanguage.getLanguageString("Name");
            lblhmale1.Text = clsLanguage.getLanguageString("Male");
            lblhfemale1.Text = clsLanguage.getLanguageString("Female");
            lblhsecond.Text = clsLanguage.getLanguageString("Second") + " " + clsLanguage.getLanguageString("Person");
            btnshowreport.Text = clsLanguage.getLanguageString("Show Report");
        }
        /// <summary>
        /// Runs on every appearance, so any edits to the first person and the second person's date
        /// are reset. The gender radios are set as opposites: "1" ticks female for the first person
        /// and male for the second, while "0" or any other value does the reverse.
        /// </summary>
        protected override void OnAppearing()
        {
            DateTime now = DateTime.Now;
            // Throws if the key is missing or the value is not a bdshort.
            numero = (bdshort)Application.Current.Properties["NumerologyInput"];
            EntName.Text = numero.Name;
            btnDate.Text = numero.Date;
            btnMonth.Text = numero.Month;
            btnyear.Text = numero.Year;
            if (numero.gender == "0") { rbtnMale.IsChecked = true; rbtnFeMale1.IsChecked = true; }
            else if (numero.gender == "1") { rbtnFeMale.IsChecked = true; rbtnMale1.IsChecked = true; }
            else { rbtnMale.IsChecked = true; rbtnFeMale1.IsChecked = true; }
            btnDate1.Text = now.Day.ToString();
            btnMonth1.Text = now.Month.ToString();
            btnyear1.Text = now.Year.ToString();
        }
        #region datepicker
        /// <summary>
        /// Seeds the popup with the second person's current texts and passes the popup mode
        /// through. Once PopupClosedTask completes, it copies date, month and year back
        /// unconditionally; being async void, callers do not wait for it.
        /// </summary>
        private async void openDatePicker1(int popup = 0)
        {
            DatePkr popdp = new DatePkr(btnDate1.Text, btnMonth1.Text, btnyear1.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp, true);
            await popdp.PopupClosedTask;
            btnDate1.Text = popdp.date;
            btnMonth1.Text = popdp.month;
            btnyear1.Text = popdp.year;
        }
        private async void openDatePicker(int popup = 0)
        {
            DatePkr popdp = new DatePkr(btnDate.Text, btnMonth.Text, btnyear.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp, true);
            await popdp.PopupClosedTask;
            btnDate.Text = popdp.date;
            btnMonth.Text = popdp.month;
            btnyear.Text = popdp.year;
        }
        /// <summary>
        /// Each click handler maps its button to popup mode 0 (date), 1 (month) or 2 (year).
        /// </summary>
        private async void btnDate_Clicked(object sender, EventArgs e)
        {
            openDatePicker(0);

        }
        private void btnMonth_Clicked(object sender, EventArgs e)
        {
            openDatePicker(1);
        }
        private void btnyear_Clicked(object sender, EventArgs e)
        {
            openDatePicker(2);
        }
        private async void btnDate1_Clicked(object sender, EventArgs e)
        {
            openDatePicker1(0);
        }
        private void btnMonth1_Clicked(object sender, EventArgs e)
        {
            openDatePicker1(1);
        }
        private void btnyear1_Clicked(object sender, EventArgs e)
        {
            openDatePicker1(2);
        }
        #endregion datepicker

        /// <summary>
        /// Clears the previous report and builds both grids from the current texts. Only loshu2 is
        /// subscribed to generated, so the comparison runs when the second grid reports. Children
        /// are added as grid 1, then the frame, then grid 2.
        /// </summary>
        private void btnShowReport_Clicked(object sender, EventArgs e)
        {
            showLoshuGrid.Children.Clear();
            loshu1 = new Loshugrid
            {
                dd = btnDate.Text,
                mm = btnMonth.Text,
                yy = btnyear.Text,
                name = EntName.Text,
                showmissingnumbers = true,
                personno = "for 1st person " + EntName.Text + ": "
            };
            loshu2 = new Loshugrid
            {
                dd = btnDate1.Text,
                mm = btnMonth1.Text,
                yy = btnyear1.Text,
                name = EntName1.Text,
                showmissingnumbers = true,
                personno = "for 2nd person " + EntName1.Text + ": "
            };
            loshu2.generated += Loshugridgenerated;
            showLoshuGrid.Children.Add(loshu1);
            frm = new Frame() { HasShadow = true, Padding = new Thickness(5), BackgroundColor = Color.White };
            frm.Content = lbl;
            showLoshuGrid.Children.Add(frm);
            showLoshuGrid.Children.Add(loshu2);
        }

        private void Loshugridgenerated(object sender, EventArgs e)
        {
            // Select(...).ToList() makes new lists, so the RemoveAll calls below change these
            // copies and not the grids' own lists.
            var nos = loshu1.nos.Select(x => x).ToList();
            var nos2 = loshu2.nos.Select(x => x).ToList();
            List<string> no1s = loshu1.nos.Select(x => x).ToList();
            List<string> no2s = loshu2.nos.Select(x => x).ToList();
          
            // Keeps the second grid's entries that are absent from the first grid's, and keeps
            // duplicates. For example, loshu1.nos {"2","5"} and loshu2.nos {"5","8"} give no2s
            // {"8"}, and later nos {"2"}.
            no2s.RemoveAll(p => no1s.Find(p2 => p2 == p) != null);
            if (no2s.Count > 0)
            {
                // This label sits between the two grids and lists the numbers the first person
                // supplies for the second (nos holds the numbers missing from a grid).
                lbl.Text = "Number Fulfilled by Partner " + EntName.Text + " for " + EntName1.Text + " : " + string.Join(",", no2s);
                frm.IsVisible = true;
            }
            else { frm.IsVisible = false; lbl.Text = ""; }
            // The same difference the other way round, using the untouched copy nos2.
            nos.RemoveAll(p => nos2.Find(p2 => p2 == p) != null);

            if (nos.Count > 0)
            {
                framelbl.IsVisible = true;
                // This label sits in the frame below both grids and lists the numbers the second
                // person supplies for the first.
                lblfulfilled.Text = "Number Fulfilled by Partner " + EntName1.Text + " for " + EntName.Text + " : " + string.Join(",", nos);
            }
            else { framelbl.IsVisible = false; lblfulfilled.Text = ""; }
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            // The returned navigation task is not awaited.
            Navigation.PopToRootAsync();
        }
    }
}
