/*
 * Provides a popup for entering and submitting a person's record of name, date, time, gender,
 * coordinates, time zone, ayanamsa and war-time offset. The constructor picks which submit button
 * is visible from the navigation code and restores the easy-input preference. Each time the page
 * appears, OnAppearing fills the pickers once, loads a record from app properties or a built-in
 * default, and applies any selected place and transit place on top of it. setEntryValues and
 * setLattLongValue copy the record into the controls. Both tap handlers run the same permission
 * check before calling submitBd.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Plugin.Geolocator;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupBD : PopupPage, INotifyPropertyChanged
    {
        /// <summary>
        /// A new instance is created on every OnAppearing, so PopupClosedTask is null-dereferenced
        /// if read before the first appearance, and callers holding an earlier task never see a
        /// later one.
        /// </summary>
        TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask => taskCompletionSource.Task;
        /// <summary>
        /// The record being edited. OnAppearing replaces it with a deserialized or default record,
        /// so values set on it before the page appears are overwritten.
        /// </summary>
        public torsatro bd;
        public string JsoncResult;
        private string Gender = "Male";
        private string Date;
        private string Month;
        private string Year;
        private string Hour;
        private string Mintues;
        private string Seconds;
        public bool blnSecondPerson = false;
        private bool _blnIsEasyInput = false;
        /// <summary>
        /// Raises a change notification because the constructor makes this page its own
        /// BindingContext, so XAML bindings to this property update when it changes.
        /// </summary>
        public bool blnIsEasyInput
        {
            get { return _blnIsEasyInput; }
            set
            {
                _blnIsEasyInput = value;
                OnPropertyChanged("blnIsEasyInput");
            }
        }
        private string torsatrofolder = "";
        /// <summary>
        /// Makes the picker filling in OnAppearing run only once; a second run would append
        /// duplicate items, because addItemsToPIcker only adds.
        /// </summary>
        public bool appear = false;
        List<torsatro> lstRecent = new List<torsatro>();

        clsLanguage lang = new clsLanguage();
        string oldtext = "";
        public int horoscopeIndex;

        int popupPage = 0;


        /// <summary>
        /// navigationPage 1, 2, 8, 11 and 12 show the OK button; every other value reaches the
        /// default branch, where both arms of the if show the show-kundli button. The value is kept
        /// in popupPage.
        /// </summary>
        public PopupBD(int navigationPage)
        {
            InitializeComponent();
            this.BindingContext = this;
            blnIsEasyInput = true;
            popupPage = navigationPage;
            // Casts the stored chart style enum to an index, so the picker's item order must
            // follow the enum order.
            PkrChart.SelectedIndex = (int)clsAppSettings.ChartStyle;

            spOK.IsVisible = false;
            spShowKundli.IsVisible = false;

            switch (navigationPage)
            {
                case 2:
                case 8:
                case 1:
                case 11:
                case 12:
                    {
                        spOK.IsVisible = true;
                    }
                    break;
                default:
                    {
                        if (navigationPage == 4 || navigationPage == 5 || navigationPage == 6 || navigationPage == 7 || navigationPage == 9 || navigationPage == 10)
                            spShowKundli.IsVisible = true;
                        else
                            spShowKundli.IsVisible = true;
                    }
                    break;
            }
            try
            {
                // The preference holds a string, so Convert.ToBoolean accepts "True" or "False".
                // Any other text throws FormatException, which the empty catch swallows, leaving
                // easy input on. The checkbox is set to the opposite of the flag.
                if (Xamarin.Essentials.Preferences.ContainsKey("EasyInput"))
                {
                    blnIsEasyInput = Convert.ToBoolean(Xamarin.Essentials.Preferences.Get("EasyInput", ""));
                    cbeasyinput.IsChecked = blnIsEasyInput ? false : true;
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// BeginInvokeOnMainThread only queues its block, so the awaited Task.Run finishes once the
        /// work is queued. The finally block can therefore stop the indicator before the queued UI
        /// work has run.
        /// </summary>
        protected async override void OnAppearing()
        {


            if (bd == null)
                bd = new torsatro();
            taskCompletionSource = new TaskCompletionSource<string>();
            await clsGen.startindicator();

            torsatrofolder = clsAPItorsatromethods.torsatrofile;
            try
            {
                await Task.Run(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (appear == false)
                        {
                            // End bounds are exclusive, so hours get "0" to "23" and minutes "0"
                            // to "59".
                            addItemsToPIcker(0, 24, pkrWtHours);
                            addItemsToPIcker(0, 60, pkrWtMin);
                            pkrWarSign.SelectedIndex = 0;
                            pkrWtHours.SelectedIndex = 0;
                            pkrWtMin.SelectedIndex = 0;

                            // Fills the date and time buttons with the current time.
                            // setEntryValues overwrites them below whenever a record is loaded.
                            setAllDefaultValues();
                            pkrAyan.SelectedIndex = 0;

                            setTransitData();
                            appear = true;
                        }
                        // Record source precedence: "tempbd" is used once and removed, "bd" stays
                        // in Properties for later appearances, and otherwise a default record from
                        // clsGen.getdefaultBd is used. Both stored records are JSON strings.
                        if (Xamarin.Forms.Application.Current.Properties.ContainsKey("tempbd"))
                        {
                            bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["tempbd"].ToString());
                            Application.Current.Properties.Remove("tempbd");
                            setEntryValues(bd);
                        }
                        else if (Xamarin.Forms.Application.Current.Properties.ContainsKey("bd"))
                        {
                            bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                            setEntryValues(bd);
                        }
                        else
                        {
                            entName.Text = "Asha Verma";
                            bd = clsGen.getdefaultBd();
                            setEntryValues(bd);
                        }
                        // Unlike the records, "selectedPlace" is stored as a placeList object and
                        // cast directly. Its place fields override those of whichever record was
                        // just loaded. Appending latsign and longsign to the numbers gives the
                        // "degrees.minutesSIGN" strings that setLattLongValue expects.
                        if (Xamarin.Forms.Application.Current.Properties.ContainsKey("selectedPlace"))
                        {
                            var result = (placeList)Application.Current.Properties["selectedPlace"];
                            setLattLongValue(result.latitude + result.latsign, result.longitude + result.longsign, result.Timezone);

                            bd.Place = result.placename;
                            bd.Country = result.country;
                            bd.TimeZone = result.Timezone;
                            btnSearchPlace.Text = result.placename + "," + result.cityname + "," + result.country;

                        }
                        try
                        {
                            // Malformed JSON here is swallowed, leaving the record's transit
                            // fields as loaded.
                            if (Preferences.ContainsKey("TransitPlace"))
                            {
                                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<placeList>(Preferences.Get("TransitPlace", ""));
                                bd.TransitLattitude = result.latitude + result.latsign;
                                bd.TransitLongitude = result.longitude + result.longsign;
                                bd.TransitPlace = result.placename;
                                bd.TransitTimeZone = result.Timezone;
                                bd.tWartimeSign = result.wtSign;
                                bd.tWarTimeHour = result.wtHour;
                                bd.tWarTimeMin = result.wtMinute;

                            }
                        }
                        catch (Exception)
                        {

                        }

                        // Runs after the preference block, so a transit place held in Properties
                        // wins over the saved preference.
                        if (Application.Current.Properties.ContainsKey("CurrentTransitPlace"))
                        {
                            var result = (placeList)Application.Current.Properties["CurrentTransitPlace"];
                            bd.TransitLattitude = result.latitude + result.latsign;
                            bd.TransitLongitude = result.longitude + result.longsign;
                            bd.TransitPlace = result.placename;
                            bd.TransitTimeZone = result.Timezone;
                            bd.tWartimeSign = result.wtSign;
                            bd.tWarTimeHour = result.wtHour;
                            bd.tWarTimeMin = result.wtMinute;
                        }

                        if (Preferences.ContainsKey("Recentopen"))
                        {
                            lstRecent = JsonConvert.DeserializeObject<List<torsatro>>(Preferences.Get("Recentopen", ""));
                            // Clearing ItemsSource first makes the list view rebind to the newly
                            // deserialized list.
                            lstviewRecent.ItemsSource = null;
                            lstviewRecent.ItemsSource = lstRecent;

                        }

                    });
                });
            }
            catch (Exception)
            {

            }
            finally
            {
                clsGen.stopindicator();
            }
        }

        private void setAllDefaultValues()
        {
            loadPkrValues();
            lang.LoadLanguage(this.maingrid);
            PkrLang.SelectedIndex = clsGen.getselectLangIndex();
            pkrAyan.SelectedIndex = 0;
        }

        /// <summary>
        /// Expects "degrees.minutesSIGN" strings. For "28.40N", Split gives ["28","40N"], so the
        /// first entry gets "28", the sign picker gets "N" and the second entry gets "40". A value
        /// without a '.', or with nothing after it, throws an index or substring exception. Only
        /// the first two parts are read.
        /// </summary>
        private void setLattLongValue(string latitude, string longitude, string Zone)
        {

            string[] lattarr = latitude.Split(new char[] { '.' });
            string[] lonarr = longitude.Split(new char[] { '.' });
            entZone1.Text = clsGen.zonetoUTC(Zone);
            entLatt1.Text = lattarr[0];
            entLongt1.Text = lonarr[0];
            var latsign = lattarr[1].Substring(lattarr[1].Length - 1, 1);
            var longsign = lonarr[1].Substring(lonarr[1].Length - 1, 1);
            pkrLattSign.SelectedItem = latsign;
            pkrLongSign.SelectedItem = longsign;
            entLong2.Text = lonarr[1].Substring(0, lonarr[1].Length - 1);
            entLatt2.Text = lattarr[1].Substring(0, lattarr[1].Length - 1);

        }

        /// <summary>
        /// Writes the same date and time values to both the button set and the entry set, so the
        /// two sets of controls agree.
        /// </summary>
        private void setEntryValues(torsatro bd)
        {
            CultureInfo provider = new CultureInfo("en-US");

            entName.Text = bd.Name;
            btnyear.Text = bd.Year;
            btnMonth.Text = bd.Month;
            btnDate.Text = bd.Date;
            btnHour.Text = bd.Hour;
            btnMinutes.Text = bd.Minutes;
            btnSeconds.Text = bd.Seconds;
            entDate.Text = bd.Date;
            entMonth.Text = bd.Month;
            entYear.Text = bd.Year;
            entHour.Text = bd.Hour;
            entminutes.Text = bd.Minutes;
            entsSeconds.Text = bd.Seconds;
         
           DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            
            // Any gender other than exactly "Female", including null, selects male.
            if (bd.gender == "Female")
            {
                rbtnFemale.IsChecked = true;

            }
            else rbtnMale.IsChecked = true;

            // Coordinates are applied only when Lattitude is set. Longitude and TimeZone must then
            // be present in the same format.
            if (bd.Lattitude != null)
                setLattLongValue(bd.Lattitude, bd.Longitude, bd.TimeZone);

            // Maps each ayanamsa to its picker position. Any value not listed falls to index 0, so
            // reordering the picker items requires changing these indices.
            switch (bd.ayanmasa) {
                case Ayanamsa.ayanSriSanatan:
                     pkrAyan.SelectedIndex = 1;
                    break;
                case Ayanamsa.ayanKP:
                    pkrAyan.SelectedIndex = 2;
                    break;
                case Ayanamsa.ayanKP2:
                    pkrAyan.SelectedIndex = 3;
                    break;
                case Ayanamsa.ayanBVRaman:
                    pkrAyan.SelectedIndex = 4;
                    break;
                case Ayanamsa.ayanManu:
                    pkrAyan.SelectedIndex = 5;
                    break;
                case Ayanamsa.ayanSayan:
                    pkrAyan.SelectedIndex = 6;
                    break;
                case Ayanamsa.ayanSPS:
                    pkrAyan.SelectedIndex = 7;
                    break;
                default:
                    pkrAyan.SelectedIndex = 0;
                    break;
            
            
            }

            // SelectedItem only selects something if the converted text equals one of the unpadded
            // number strings added by addItemsToPIcker.
            pkrWarSign.SelectedItem = bd.WartimeSign;
            pkrWtHours.SelectedItem = clsGen.getSignleDigitDate(bd.WarTimeHour);
            pkrWtMin.SelectedItem = clsGen.getSignleDigitDate(bd.WarTimeMin);

            // Joins the place with spaces. OnAppearing uses commas when a place comes from
            // "selectedPlace", so the button text format depends on where the place came from.
            btnSearchPlace.Text = bd.Place + " " + bd.City + " " + bd.Country + " ";

        }

        private void setplaceDefaultValues()
        {
            entLatt1.Text = "28";
            entLongt1.Text = "77";
            entLatt2.Text = "40";
            entLong2.Text = "13";
            entZone1.Text = "82.30E";
            pkrLattSign.SelectedItem = "N";
            pkrLongSign.SelectedItem = "E";
            bd.Place = "Delhi";
            bd.Country = "India";
            btnSearchPlace.Text = bd.Place + " " + bd.City + " " + bd.Country + " ";
            bd.TimeZone = "5.30";

            entDate.Text = "";
            entMonth.Text = "";
            entYear.Text = "";
            entHour.Text = "";
            entminutes.Text = "";
            entsSeconds.Text = "";
        }
        private void loadPkrValues()
        {
            // Uses local device time, with unpadded numbers, for example 9 rather than 09.
            DateTime dateTime = DateTime.Now;
            btnDate.Text = dateTime.Day.ToString();
            btnMonth.Text = dateTime.Month.ToString();
            btnyear.Text = dateTime.Year.ToString();
            btnHour.Text = dateTime.Hour.ToString();
            btnMinutes.Text = dateTime.Minute.ToString();
            btnSeconds.Text = dateTime.Second.ToString();
        }
        /// <summary>
        /// Add Numbers To The Pickers
        /// </summary>
        private void addItemsToPIcker(int start, int end, Picker pick)
        {
            for (int i = start; i < end; i++)
            {
                pick.Items.Add(i.ToString());
            }
            // Selects the first item so the picker never starts with no selection.
            pick.SelectedIndex = 0;
        }

        /// <summary>
        /// Shows the loading page and yields for 50 ms before the permission check. On failure it
        /// hides the loading page, alerts and returns. On success the loading page is not hidden
        /// here before submitBd runs.
        /// </summary>
        private async void spOK_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(50);
            bool connection = false;
            connection = await clsGen.checkPermission();
            if (!connection)
            {
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                await DisplayAlert("Kundli Chakra 2021", "Internet Required to continue with torsatro", "Ok");
                return;
            }

            submitBd();
        }




        /// <summary>
        /// Same flow as spOK_Tapped except for the alert text. Both buttons end in submitBd, and
        /// the constructor decides which one is visible.
        /// </summary>
        private async void showKundli_Tapped(object sender, EventArgs e)
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(50);
            bool connection = false;
            connection = await clsGen.checkPermission();
          
            if (!connection)
            {
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                await DisplayAlert("Kundli Chakra 2021", "Permission Required to continue with torsatro", "Ok");
                return;
            }

            submitBd();
        }

    }
}
