/*
 * A popup page that collects a relative's name, date and time of birth and place, and writes them
 * into a PersonalDetails object that it then reports back to the caller. The constructor picks the
 * target object, and OnAppearing creates the completion source, sets the heading from reffamily
 * and loads any stored place. Date and time parts can be typed into entries, which check each
 * value and move focus forward, or chosen through picker popups that fill the matching buttons.
 * Save, Close and the place button each resolve PopupClosedTask with a different string and close
 * all popups.
 */
using torsaTro.Gen_Classes;
using torsaTro.DateTimePicker;
using torsaTro.Interfaces;
using torsaTro.Models;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupAstroDetail : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Read only in OnAppearing, so the caller must set it before the page appears; it chooses
        /// the heading and is copied into detail.type.
        /// </summary>
        public torsaTro.Pages.RefType reffamily = Pages.RefType.father;
        bool _blnIsEasyInput;
        public bool blnIsEasyInput
        {
            get { return _blnIsEasyInput; }
            // Passing null to OnPropertyChanged raises a change for every property, so all
            // bindings on the page re-read their values.
            set { _blnIsEasyInput = value; OnPropertyChanged(null); }
        }
        /// <summary>
        /// Created anew in each OnAppearing, so PopupClosedTask is only available once the page has
        /// appeared; it is resolved with "Ok", "Cancel" or "Place".
        /// </summary>
        TaskCompletionSource<String> taskCompletionSource;
        public Task<String> PopupClosedTask => taskCompletionSource.Task;
        /// <summary>
        /// Either the caller's own object, which is then changed in place, or a new one when none
        /// was passed.
        /// </summary>
        public torsaTro.Pages.PersonalDetails detail;
        /// <summary>
        /// Set to true by Save and to false by Close, so the caller can tell the two apart after
        /// awaiting the task.
        /// </summary>
        public bool saved;

        public popupAstroDetail(torsaTro.Pages.PersonalDetails det = null)
        {
            InitializeComponent();
            blnIsEasyInput = true;
            if (det == null)
            {
                detail = new torsaTro.Pages.PersonalDetails();
            }
            else
            {
                detail = det;
            }
        }

        protected override void OnAppearing()
        {
            taskCompletionSource = new TaskCompletionSource<string>();
            if (reffamily == Pages.RefType.father)
            {
                reftype.Text = "Enter Father Details";
            }
            else if (reffamily == Pages.RefType.mother)
            {
                reftype.Text = "Enter Mother Details";
            }
            else if (reffamily == Pages.RefType.brother)
            {
                reftype.Text = "Enter Brother Details";
            }
            else if (reffamily == Pages.RefType.sister)
            {
                reftype.Text = "Enter Sister Details";
            }
            else if (reffamily == Pages.RefType.child)
            {
                reftype.Text = "Enter Children Details";
            }

            detail.type = reffamily;

            // If the application properties hold a placeList under "AstroPlace", it is shown on
            // the button and stored in detail as "place, city, country".
            if (clsGen.CheckPropertiesContains("AstroPlace"))
            {
                placeList pl = (placeList)Application.Current.Properties["AstroPlace"];
                btnPlace.Text = pl.placename + ", " + pl.cityname + ", " + pl.country;
                detail.Place = pl.placename + ", " + pl.cityname + ", " + pl.country;
            }
        }

        /// <summary>
        /// The popup index tells TimePkr which part to start on; the handlers below pass 0 for
        /// hour, 1 for minutes and 2 for seconds. Because this is async void, the click handlers
        /// return straight away without waiting.
        /// </summary>
        async void openTimePicker(int popup = 0)
        {
            TimePkr popdp = new TimePkr(btnHour.Text, btnMinutes.Text, btnSeconds.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp);

            // Wait until the popup is closed
            await popdp.PopupClosedTask;
            // All three buttons are overwritten from the picker, even when only one part was
            // changed.
            btnHour.Text = popdp.hour;
            btnMinutes.Text = popdp.minutes;
            btnSeconds.Text = popdp.seconds;
        }

        private void btnSeconds_Clicked(object sender, EventArgs e)
        {
            openTimePicker(2);
        }

        private void btnMinutes_Clicked(object sender, EventArgs e)
        {
            openTimePicker(1);
        }

        private void btnHour_Clicked(object sender, EventArgs e)
        {
            openTimePicker(0);
        }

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

        /// <summary>
        /// Works like openTimePicker; the handlers pass 0 for day, 1 for month and 2 for year.
        /// </summary>
        async void openDatePicker(int popup = 0)
        {
            DatePkr popdp = new DatePkr(btnDate.Text, btnMonth.Text, btnyear.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp);

            // Wait until the popup is closed
            await popdp.PopupClosedTask;
            btnDate.Text = popdp.date;
            btnMonth.Text = popdp.month;
            btnyear.Text = popdp.year;
        }

        /// <summary>
        /// For example, "3" is kept and waits for a second digit, while "31" is copied to btnDate
        /// and focus moves to the month. "45" shows a toast but stays, because only text longer
        /// than two characters is reverted. Non-numeric text makes Convert.ToInt32 throw, and both
        /// the entry and the button go back to the old text.
        /// </summary>
        private void entDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                int day = Convert.ToInt32(e.NewTextValue);
                if (day > 31)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Date");
                    if (e.NewTextValue.Length > 2)
                    {
                        entDate.Text = e.OldTextValue;
                    }
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnDate.Text = e.NewTextValue;
                    entMonth.Focus();
                }
            }
            catch (Exception)
            {
                entDate.Text = e.OldTextValue;
                btnDate.Text = e.OldTextValue;
            }
        }
        /// <summary>
        /// A value above 12 shows a toast but is left in the entry and is not copied to the button.
        /// </summary>
        private void entMonth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                int day = Convert.ToInt32(e.NewTextValue);
                if (day > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnMonth.Text = e.NewTextValue;
                    entYear.Focus();
                }
            }
            catch (Exception)
            {
                entMonth.Text = e.OldTextValue;
                btnMonth.Text = e.OldTextValue;
            }
        }
        /// <summary>
        /// The text is not parsed as a number here; once it reaches four characters it is copied to
        /// btnyear and focus moves to the hour entry.
        /// </summary>
        private void entYear_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                if (e.NewTextValue.Length > 12)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Month");
                    return;
                }
                if (e.NewTextValue.Length == 4)
                {
                    btnyear.Text = e.NewTextValue;
                    entHour.Focus();
                }
            }
            catch (Exception)
            {
                entYear.Text = e.OldTextValue;
                btnyear.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Accepts hours 0 to 23; two digits copy the value to btnHour and move focus to the
        /// minutes entry.
        /// </summary>
        private void entHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                int day = Convert.ToInt32(e.NewTextValue);
                if (day > 23)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Hour");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnHour.Text = e.NewTextValue;
                    entminutes.Focus();
                }
            }
            catch (Exception)
            {
                btnHour.Text = e.OldTextValue;
                entHour.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Accepts minutes 0 to 59; two digits copy the value to btnMinutes and move focus to the
        /// seconds entry.
        /// </summary>
        private void entminutes_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                int day = Convert.ToInt32(e.NewTextValue);
                if (day > 59)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Minutes");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnMinutes.Text = e.NewTextValue;
                    entsSeconds.Focus();
                }
            }
            catch (Exception)
            {
                entminutes.Text = e.OldTextValue;
                btnMinutes.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// This is the last field, so two valid digits hide the keyboard through the
        /// IKeyboardHelper dependency service.
        /// </summary>
        private void entsSeconds_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) return;

            try
            {
                int day = Convert.ToInt32(e.NewTextValue);
                if (day > 59)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Seconds");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnSeconds.Text = e.NewTextValue;
                    DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                }
            }
            catch (Exception)
            {
                entsSeconds.Text = e.OldTextValue;
                btnSeconds.Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Pushes the place search page onto normal navigation, then resolves the task with "Place"
        /// and closes every popup. The caller therefore sees "Place" while the search page is still
        /// open.
        /// </summary>
        private async void btnPlace_Clicked(object sender, EventArgs e)
        {
            await clsGen.startindicator();
            Pages.searchplace astromap = new Pages.searchplace();
            astromap.blnPopup = true;
            astromap.SavingType = 11;
            await Navigation.PushAsync(astromap);
            taskCompletionSource.SetResult("Place");
            await PopupNavigation.Instance.PopAllAsync(); //Close Popup
            clsGen.stopindicator();
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // TOB and DOB are built from the entry texts only; values chosen with the picker
            // popups change only the buttons. For example, entries 09, 05, 30 give "09:05:30 Hrs",
            // and 07, 03, 1990 give "07-03-1990".
            detail.Place = btnPlace.Text;
            detail.TOB = entHour.Text + ":"+ entminutes.Text + ":"+ entsSeconds.Text + " Hrs";

            detail.DOB = entDate.Text + "-" + entMonth.Text + "-" + entYear.Text;

            detail.Name = entname.Text;

            saved = true;
            // TrySetResult does not throw if the task was already resolved, for example after a
            // second tap.
            taskCompletionSource.TrySetResult("Ok");
            PopupNavigation.Instance.PopAllAsync();
        }

        private async void btnClose_Clicked(object sender, EventArgs e)
        {
            // Leaves detail as it was, apart from the type and place set in OnAppearing.
            saved = false;
            taskCompletionSource.TrySetResult("Cancel");
            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
