/*
 * Collects one person's birth data on a form built in code, keeps it in the torsatro record bd,
 * and hands it on for chart generation. bd is the page's BindingContext, so the six date and time
 * buttons show its Date to Seconds properties. setEntryValues copies bd into the other fields, and
 * setBdValues copies the form back after checking the date, filling the transit fields from the
 * current time. Pages pushed for place search or file opening leave their result in
 * Application.Current.Properties, and flags set before each push tell the Appearing handler which
 * result to read. Saved records are kept newest first as JSON under the "Recentopen" preference,
 * while Show posts bd to a remote service, stores the parsed chart values in clsAstroCalc and
 * opens horoscopePage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using torsaTro.Render;
using torsaTro.DateTimePicker;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class bdnew : ContentPage
    {
        /// <summary>
        /// Holds the form and the overlay pickers in one cell, so the pickers draw over the form.
        /// </summary>
        private Grid maingrid;
        private RenderEntry entName;
        private RadioButton rbtnMale;
        private Label lblMale;
        private RadioButton rbtnFemale;
        private Label lblFemale;
        private Label lblDate;
        private Button btnDate;
        private Label lblMonth;
        private Button btnMonth;
        private Label lblYear;
        private Button btnyear;
        private Label lblHour;
        private Button btnHour;
        private Label lblMinutes;
        private Button btnMinutes;
        private Label lblSeconds;
        private Button btnSeconds;
        private Button btnSearchPlace;
        private Label lblLatt;
        private RenderEntry entLatt1;
        private RenderEntry entLatt2;
        private Picker pkrLattSign;
        private Label lblLong;
        private RenderEntry entLongt1;
        private RenderEntry entLong2;
        private Picker pkrLongSign;
        private Label lblZone;
        private RenderEntry entZone1;
        private RenderEntry entZone2;
        private Picker pkrzonesign;
        private Picker pkrWarSign;
        private Picker pkrWtHours;
        private Picker pkrWtMin;
        private Label lblLang;
        private Picker PkrLang;
        private Picker pkrAyan;
        private Label lblNew;
        private Label lblOpen;
        private Label lblSave;
        private StackLayout stkRecent;
        private Label lblRecentTorsatro;
        private ListView lstviewRecent;
        /// <summary>
        /// Overlay pickers for the date parts; they start hidden, and showPicker hides all of them
        /// before showing one.
        /// </summary>
        private Date dateview;
        private Month Monthview;
        private Year yearview;
        private Hour hourview;
        private Minutes minutesview;
        private Seconds secondsview;
        private ActivityIndicator activity;

        /// <summary>
        /// The record the form edits. It is replaced by setNewBd, by a recent entry or by a record
        /// returned from the open-file page, and setBdValues writes the form back into it.
        /// </summary>
        torsatro bd;
        /// <summary>
        /// Recent records, newest first, shown in the list view and persisted under the
        /// "Recentopen" preference.
        /// </summary>
        List<torsatro> lstRecent = new List<torsatro>();
        /// <summary>
        /// Set after the first Appearing so the hour and minute items are not added again each time
        /// the page returns.
        /// </summary>
        bool appear = false;
        /// <summary>
        /// Set just before the place search is pushed, so only that return applies "selectedPlace";
        /// it is cleared at the end of every Appearing.
        /// </summary>
        bool blnPlaceSearch = false;
        /// <summary>
        /// Set just before the open-file page is pushed, so only that return reloads bd from
        /// Properties "bd".
        /// </summary>
        bool blnOpenFile = false;

        /// <summary>
        /// InitializeComponent must run first because it creates every control used here. List rows
        /// show each record's Name, and setNewBd fills the form with the current moment before the
        /// first Appearing.
        /// </summary>
        public bdnew()
        {
            InitializeComponent();
            clsGen.CurrentPage = "bdnew";
            lstviewRecent.ItemTemplate = new DataTemplate(typeof(TextCell));
            lstviewRecent.ItemTemplate.SetBinding(TextCell.TextProperty, "Name");
            setNewBd();
        }

        /// <summary>
        /// Runs on first display and again on each return from a pushed page. Both flags are
        /// cleared at the end, so a leftover Properties entry is ignored on later returns unless
        /// the matching button set its flag again.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            if (!appear)
            {
                for (int i = 0; i < 24; i++)
                    pkrWtHours.Items.Add(i.ToString());
                for (int i = 0; i < 60; i++)
                    pkrWtMin.Items.Add(i.ToString());
                pkrWarSign.SelectedIndex = 0;
                pkrWtHours.SelectedIndex = 0;
                pkrWtMin.SelectedIndex = 0;
                // Index 1 is Hindi, matching the item order English, Hindi used in
                // InitializeComponent.
                PkrLang.SelectedIndex = clsAppSettings.DefaultLanguage == language.Hindi ? 1 : 0;
                // arrAyan lists the same eight ayanamsas in the picker's item order, so a
                // setting's position in the array is its picker index. A setting not in the array
                // gives -1, which leaves nothing selected, and PkrAyan_SelectedIndexChanged
                // ignores that index.
                pkrAyan.SelectedIndex = Array.IndexOf(arrAyan, clsAppSettings.Ayanamsha);
                if (Xamarin.Essentials.Preferences.ContainsKey("Recentopen"))
                {
                    // The stored JSON replaces the empty list; without the key the list stays
                    // empty.
                    lstRecent = JsonConvert.DeserializeObject<List<torsatro>>(Xamarin.Essentials.Preferences.Get("Recentopen", ""));
                    lstviewRecent.ItemsSource = lstRecent;
                }
                loadLabels();
                appear = true;
            }
            // Back from the place search: the chosen place is in Properties "selectedPlace".
            if (blnPlaceSearch && Application.Current.Properties.ContainsKey("selectedPlace"))
            {
                setPlace((placeList)Application.Current.Properties["selectedPlace"]);
            }
            // Back from the file list: the opened birth data is in Properties "bd".
            if (blnOpenFile && Application.Current.Properties.ContainsKey("bd"))
            {
                // Here the key holds a JSON string, the same key setBdValues writes. It is parsed
                // into a new object, which becomes bd.
                bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                setEntryValues(bd);
            }
            blnPlaceSearch = false;
            blnOpenFile = false;
        }

        /// <summary>
        /// Re-reads the captions through clsLanguage so they follow the current language. It is
        /// called on the first Appearing and after each language pick.
        /// </summary>
        private void loadLabels()
        {
            lblMale.Text = clsLanguage.getLanguageString("Male");
            lblFemale.Text = clsLanguage.getLanguageString("Female");
            lblDate.Text = clsLanguage.getLanguageString("Date");
            lblMonth.Text = clsLanguage.getLanguageString("Month");
            lblYear.Text = clsLanguage.getLanguageString("Year");
            lblHour.Text = clsLanguage.getLanguageString("Hour");
            lblMinutes.Text = clsLanguage.getLanguageString("Minutes");
            lblSeconds.Text = clsLanguage.getLanguageString("Seconds");
            lblLatt.Text = clsLanguage.getLanguageString("Latitude");
            lblLong.Text = clsLanguage.getLanguageString("Longitude");
            lblZone.Text = clsLanguage.getLanguageString("Zone");
            lblLang.Text = clsLanguage.getLanguageString("Language");
            lblNew.Text = clsLanguage.getLanguageString("New");
            lblOpen.Text = clsLanguage.getLanguageString("Open");
            lblSave.Text = clsLanguage.getLanguageString("Save");
            lblRecentTorsatro.Text = clsLanguage.getLanguageString("Recent Torsatro:");
        }

        /// <summary>
        /// A new record: the current date and time at the default place.
        /// </summary>
        private void setNewBd()
        {
            // The parts are stored unpadded here, e.g. 7 rather than 07; setBdValues pads them
            // when the record is saved or shown.
            DateTime now = DateTime.Now;
            bd = new torsatro
            {
                Date = now.Day.ToString(),
                Month = now.Month.ToString(),
                Year = now.Year.ToString(),
                Hour = now.Hour.ToString(),
                Minutes = now.Minute.ToString(),
                Seconds = now.Second.ToString(),
                gender = "Male",
                WartimeSign = "+",
                WarTimeHour = "0",
                WarTimeMin = "0"
            };
            entName.Text = "";
            setEntryValues(bd);
            // This runs after setEntryValues because the new record has no Lattitude, so
            // setEntryValues leaves the coordinate fields alone. The default place then fills them
            // and bd's place fields.
            setPlace(clsGen.GetDefaultPlace());
        }

        /// <summary>
        /// The place's latitude and longitude are "degrees.minutes" without the sign letter, e.g.
        /// "28.40" gives 28 and 40, and "28" gives 28 and 00. The sign comes from latsign and
        /// longsign.
        /// </summary>
        private void setPlace(placeList place)
        {
            string[] lattarr = place.latitude.Split('.');
            string[] lonarr = place.longitude.Split('.');
            entLatt1.Text = lattarr[0];
            entLatt2.Text = lattarr.Length > 1 ? lattarr[1] : "00";
            pkrLattSign.SelectedItem = place.latsign;
            entLongt1.Text = lonarr[0];
            entLong2.Text = lonarr.Length > 1 ? lonarr[1] : "00";
            pkrLongSign.SelectedItem = place.longsign;
            setZone(place.Timezone);
            bd.Place = place.placename;
            bd.City = place.cityname;
            bd.Country = place.country;
            bd.TimeZone = place.Timezone;
            btnSearchPlace.Text = place.placename + "," + place.cityname + "," + place.country;
        }

        /// <summary>
        /// The zone fields from a time zone, e.g. "5.30" gives 82, 30 and E.
        /// </summary>
        private void setZone(string timeZone)
        {
            // The result of zonetoUTC must contain a dot followed by at least one character. The
            // last of those characters, the sign letter, goes to the picker, e.g. "82.30E" gives
            // 82, 30 and E.
            string[] zonearr = clsGen.zonetoUTC(timeZone).Split('.');
            entZone1.Text = zonearr[0];
            entZone2.Text = zonearr[1].Substring(0, zonearr[1].Length - 1);
            pkrzonesign.SelectedItem = zonearr[1].Substring(zonearr[1].Length - 1, 1);
        }

        /// <summary>
        /// Shows a stored record; latitude and longitude are "degrees.minutes" plus the sign
        /// letter, e.g. "28.40N".
        /// </summary>
        private void setEntryValues(torsatro b)
        {
            // BindingContext makes the bound date and time buttons follow b. Their Text is also
            // set directly below.
            BindingContext = b;
            entName.Text = b.Name;
            btnDate.Text = b.Date;
            btnMonth.Text = b.Month;
            btnyear.Text = b.Year;
            btnHour.Text = b.Hour;
            btnMinutes.Text = b.Minutes;
            btnSeconds.Text = b.Seconds;
            if (b.gender == "Female")
                rbtnFemale.IsChecked = true;
            else
                rbtnMale.IsChecked = true;
            // Records without coordinates, such as the one from setNewBd, keep the coordinate and
            // zone fields already on screen.
            if (b.Lattitude != null && b.Longitude != null)
            {
                string[] lattarr = b.Lattitude.Split('.');
                string[] lonarr = b.Longitude.Split('.');
                entLatt1.Text = lattarr[0];
                // For example, "28.40N" splits into "28" and "40N". The last character of the
                // second part is the sign letter and the rest is the minutes.
                entLatt2.Text = lattarr[1].Substring(0, lattarr[1].Length - 1);
                pkrLattSign.SelectedItem = lattarr[1].Substring(lattarr[1].Length - 1, 1);
                entLongt1.Text = lonarr[0];
                entLong2.Text = lonarr[1].Substring(0, lonarr[1].Length - 1);
                pkrLongSign.SelectedItem = lonarr[1].Substring(lonarr[1].Length - 1, 1);
                setZone(b.TimeZone);
                btnSearchPlace.Text = b.Place + "," + b.City + "," + b.Country;
            }
            pkrWarSign.SelectedItem = b.WartimeSign;
            // The stored text passes through clsGen.getSignleDigitDate before it is matched. The
            // items 0 to 23 and 0 to 59 exist only after the first Appearing, so before then no
            // item can match.
            pkrWtHours.SelectedItem = clsGen.getSignleDigitDate(b.WarTimeHour);
            pkrWtMin.SelectedItem = clsGen.getSignleDigitDate(b.WarTimeMin);
        }

        /// <summary>
        /// Copies the form into bd. False (with a notice) when the date does not exist.
        /// </summary>
        private bool setBdValues()
        {
            // Convert.ToInt32 rejects non-numeric text, and the DateTime constructor rejects
            // impossible dates such as 31 February. Either failure shows a toast and returns
            // false, and bd is not changed.
            try
            {
                DateTime time = new DateTime(Convert.ToInt32(btnyear.Text), Convert.ToInt32(btnMonth.Text), Convert.ToInt32(btnDate.Text), Convert.ToInt32(btnHour.Text), Convert.ToInt32(btnMinutes.Text), Convert.ToInt32(btnSeconds.Text));
                // Each part is written back padded to two digits, e.g. day 5 becomes "05"; the
                // year is written as is.
                bd.Date = time.Day.ToString("00");
                bd.Month = time.Month.ToString("00");
                bd.Year = time.Year.ToString();
                bd.Hour = time.Hour.ToString("00");
                bd.Minutes = time.Minute.ToString("00");
                bd.Seconds = time.Second.ToString("00");
            }
            catch (Exception)
            {
                DependencyService.Get<IToastMessage>().Show("Enter Valid Datetime");
                return false;
            }
            bd.Name = entName.Text;
            bd.gender = rbtnMale.IsChecked ? "Male" : "Female";
            // Rebuilds the "degrees.minutes" plus sign-letter form that setEntryValues splits,
            // e.g. 28, 40 and N give "28.40N".
            bd.Lattitude = entLatt1.Text + "." + entLatt2.Text + pkrLattSign.SelectedItem;
            bd.Longitude = entLongt1.Text + "." + entLong2.Text + pkrLongSign.SelectedItem;
            // The zone comes from the hidden zone fields, last filled by setZone, and TimeZone is
            // derived from it through zonetoUTC.
            bd.Zone = entZone1.Text + "." + entZone2.Text + pkrzonesign.SelectedItem;
            bd.TimeZone = clsGen.zonetoUTC(bd.Zone);
            bd.WartimeSign = pkrWarSign.SelectedItem?.ToString();
            bd.WarTimeHour = pkrWtHours.SelectedItem?.ToString();
            bd.WarTimeMin = pkrWtMin.SelectedItem?.ToString();
            bd.ayanmasa = clsAppSettings.Ayanamsha;
            bd.truerahuketu = clsAppSettings.rahuketu;

            // The transit data is the moment of this call at the place from
            // clsGen.getTransitPlace. That place's latitude already contains its dot, so only the
            // sign letter is appended.
            DateTime tdate = DateTime.Now;
            placeList tobj = clsGen.getTransitPlace();
            bd.TransitDate = tdate.Day.ToString();
            bd.TransitMonth = tdate.Month.ToString();
            bd.TransitYear = tdate.Year.ToString();
            bd.TransitHour = tdate.Hour.ToString();
            bd.TransitMinutes = tdate.Minute.ToString();
            bd.TransitSeconds = tdate.Second.ToString();
            bd.TransitPlace = tobj.placename;
            bd.TransitLattitude = tobj.latitude + tobj.latsign;
            bd.TransitLongitude = tobj.longitude + tobj.longsign;
            bd.TransitTimeZone = tobj.Timezone;

            // Both are refreshed on every successful call. currentBirthdta holds the same object
            // as bd, so later edits to bd show there as well.
            Application.Current.Properties["bd"] = JsonConvert.SerializeObject(bd);
            clsAstroCalc.currentBirthdta = bd;
            return true;
        }

        private void hideAllDtPickers()
        {
            dateview.IsVisible = false;
            Monthview.IsVisible = false;
            yearview.IsVisible = false;
            hourview.IsVisible = false;
            minutesview.IsVisible = false;
            secondsview.IsVisible = false;
        }

        /// <summary>
        /// Shows one picker over the form; the others are hidden.
        /// </summary>
        private void showPicker(View picker)
        {
            hideAllDtPickers();
            picker.IsVisible = true;
        }

        /// <summary>
        /// Checks only the day, month and year; on failure it shows an alert and reopens the day
        /// picker. Because the method is async void, the caller carries on before the alert is
        /// closed.
        /// </summary>
        private async void CheckValidDateTime()
        {
            try
            {
                new DateTime(Convert.ToInt32(btnyear.Text), Convert.ToInt32(btnMonth.Text), Convert.ToInt32(btnDate.Text));
            }
            catch (Exception)
            {
                await DisplayAlert(clsGen.appname, "Invalid Date", "Ok");
                showPicker(dateview);
            }
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }

        private void btnDate_Clicked(object sender, EventArgs e)
        {
            showPicker(dateview);
        }

        private void btnMonth_Clicked(object sender, EventArgs e)
        {
            showPicker(Monthview);
        }

        private void btnyear_Clicked(object sender, EventArgs e)
        {
            showPicker(yearview);
        }

        private void btnHour_Clicked(object sender, EventArgs e)
        {
            showPicker(hourview);
        }

        private void btnMinutes_Clicked(object sender, EventArgs e)
        {
            showPicker(minutesview);
        }

        private void btnSeconds_Clicked(object sender, EventArgs e)
        {
            showPicker(secondsview);
        }

        /// <summary>
        /// The flag tells the next Appearing to read "selectedPlace". It is set before the push
        /// because Appearing runs on the return.
        /// </summary>
        private async void btnSearchPlace_Clicked(object sender, EventArgs e)
        {
            blnPlaceSearch = true;
            await Navigation.PushAsync(new searchplace() { SavingType = 0 });
        }

        /// <summary>
        /// Fills the coordinate fields from the device position and, when reverse geocoding finds
        /// an address, the place names in bd. The zone fields and bd.TimeZone are not changed here.
        /// Any exception from the locator or the geocoder ends in the "Location Not Found" toast.
        /// </summary>
        private async void getCurrentLocation_Click(object sender, EventArgs e)
        {
            var locator = Plugin.Geolocator.CrossGeolocator.Current;
            locator.DesiredAccuracy = 50;
            try
            {
                var position = await locator.GetPositionAsync();
                // Only magnitudes are used; the sign pickers take the hemisphere from the signed
                // values, e.g. latitude -33.9 gives 33 and S.
                double lat = Math.Abs(position.Latitude);
                double lon = Math.Abs(position.Longitude);
                // Degrees and whole minutes, as the birth-data popup takes them: 28.6667 gives "28" and "40".
                entLatt1.Text = ((int)lat).ToString();
                // The minutes are truncated, not rounded: 0.999 of a degree gives 59.
                entLatt2.Text = ((int)(lat % 1 * 60)).ToString("00");
                pkrLattSign.SelectedItem = position.Latitude < 0 ? "S" : "N";
                entLongt1.Text = ((int)lon).ToString();
                entLong2.Text = ((int)(lon % 1 * 60)).ToString("00");
                pkrLongSign.SelectedItem = position.Longitude < 0 ? "W" : "E";
                Xamarin.Forms.Maps.Geocoder geoCoder = new Xamarin.Forms.Maps.Geocoder();
                var possibleAddress = await geoCoder.GetAddressesForPositionAsync(new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude));
                if (possibleAddress.FirstOrDefault() != null)
                {
                    // The first address is split on commas. Its first part becomes the place and
                    // its last part the country, and the city is cleared, e.g. "A, B, C" gives
                    // place A and country C.
                    var address = possibleAddress.FirstOrDefault().Split(',');
                    bd.Place = address[0].Trim();
                    bd.City = "";
                    bd.Country = address[address.Length - 1].Trim();
                    btnSearchPlace.Text = bd.Place + "," + bd.Country;
                }
            }
            catch (Exception)
            {
                DependencyService.Get<IToastMessage>().Show("Location Not Found");
            }
        }

        /// <summary>
        /// Opens the place search for the transit place. blnPlaceSearch stays false, so on return
        /// Appearing does not apply any "selectedPlace" to the birth place.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new searchplace() { SavingType = 2 });
        }

        /// <summary>
        /// Both wartime pickers share this handler, so a change in either one rewrites both values
        /// in bd.
        /// </summary>
        private void PkrChartStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            bd.WarTimeHour = pkrWtHours.SelectedItem?.ToString();
            bd.WarTimeMin = pkrWtMin.SelectedItem?.ToString();
        }

        private void PkrLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A negative index means nothing is selected, as when SelectedIndex is set in
            // InitializeComponent before the items exist.
            if (PkrLang.SelectedIndex < 0)
                return;
            clsGen.changeLang(PkrLang.SelectedIndex);
            loadLabels();
        }

        Ayanamsa[] arrAyan = new Ayanamsa[] { Ayanamsa.ayanNCLahari, Ayanamsa.ayanSriSanatan, Ayanamsa.ayanKP, Ayanamsa.ayanKP2,
            Ayanamsa.ayanBVRaman, Ayanamsa.ayanManu, Ayanamsa.ayanSayan, Ayanamsa.ayanSPS };

        private void PkrAyan_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The choice goes into the app settings, not into bd. setBdValues copies it into
            // bd.ayanmasa when the record is saved or shown.
            if (pkrAyan.SelectedIndex >= 0)
                clsAppSettings.Ayanamsha = arrAyan[pkrAyan.SelectedIndex];
        }

        private void newbd_Tapped(object sender, EventArgs e)
        {
            setNewBd();
        }

        private async void openButton_Tapped(object sender, EventArgs e)
        {
            // Without a stored "LoginCredential" the login page is pushed instead, and blnOpenFile
            // stays false, so nothing is loaded on return.
            if (Xamarin.Essentials.Preferences.ContainsKey("LoginCredential"))
            {
                blnOpenFile = true;
                await Navigation.PushAsync(new openTorsatro(""));
            }
            else
            {
                await Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Keeps the record as the current birth data and at the top of the recent list (the
        /// same "Recentopen" list the birth-data popup shows).
        /// </summary>
        private void saveButton_Tapped(object sender, EventArgs e)
        {
            // A name is required because recent entries are matched by name together with the
            // date.
            if (string.IsNullOrEmpty(entName.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter Name");
                return;
            }
            if (!setBdValues())
                return;
            // The shallow copy keeps the list entry a separate object from bd, which the form goes
            // on editing.
            torsatro saved = bd.ShallowCopy();
            // An older entry with the same name, day, month and year is replaced, so saving the
            // same person twice keeps one entry, e.g. a corrected birth time overwrites the old
            // one.
            lstRecent.RemoveAll(x => x.Name == saved.Name && x.Date == saved.Date && x.Month == saved.Month && x.Year == saved.Year);
            lstRecent.Insert(0, saved);
            // List<T> raises no change events, so the source is cleared and set again to redraw
            // the rows.
            lstviewRecent.ItemsSource = null;
            lstviewRecent.ItemsSource = lstRecent;
            Xamarin.Essentials.Preferences.Set("Recentopen", JsonConvert.SerializeObject(lstRecent));
            DependencyService.Get<IToastMessage>().Show("Saved Successfully");
        }

        /// <summary>
        /// Loads the chart for the entered data (Horo/getbasicval) and opens the horoscope.
        /// </summary>
        private async void showKundli_Tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                await DisplayAlert(clsGen.appname, "Internet Required to Continue", "Ok");
                return;
            }
            // setBdValues both checks the date and fills bd, so an invalid date stops the request
            // before it is sent.
            if (!setBdValues())
                return;
            activity.IsRunning = true;
            // PostApijson returns the response text directly and is not awaited. The short delay
            // lets the indicator appear before that call holds the UI thread.
            await Task.Delay(50);
            var json = clsApi.PostApijson("Horo/getbasicval", JsonConvert.SerializeObject(bd), "http://astro.example/");
            try
            {
                // The response is a JSON object of strings, some of which are JSON themselves:
                // ppraw and ppF2 are double arrays, varga is a two-dimensional int array, and
                // lagnachartdetailed is a list of string maps. A missing key or bad value jumps to
                // the catch, and any clsAstroCalc fields assigned before that stay replaced.
                Dictionary<string, string> Horoval = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                clsAstroCalc.pp = JsonConvert.DeserializeObject<double[]>(Horoval["ppraw"]);
                clsAstroCalc.ppF2 = JsonConvert.DeserializeObject<double[]>(Horoval["ppF2"]);
                clsAstroCalc.varga = JsonConvert.DeserializeObject<int[,]>(Horoval["varga"]);
                clsAstroCalc.lagnachart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(Horoval["lagnachartdetailed"]);
                clsAstroCalc.Tithi = Convert.ToInt32(Horoval["Tithi"]);
                clsAstroCalc.TithiName = Horoval["TithiName"];
                activity.IsRunning = false;
                await Navigation.PushAsync(new horoscopePage());
            }
            catch (Exception)
            {
                activity.IsRunning = false;
                DependencyService.Get<IToastMessage>().Show("Error While Generating Charts");
            }
        }

        private void lstviewRecent_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstviewRecent.SelectedItem != null)
            {
                torsatro selected = lstviewRecent.SelectedItem as torsatro;
                // bd becomes the selected list entry itself, not a copy, so picker choices that
                // write to bd also change that entry.
                bd = selected;
                setEntryValues(bd);
                lstRecent.Remove(selected);
                lstRecent.Insert(0, selected);
                lstviewRecent.ItemsSource = null;
                lstviewRecent.ItemsSource = lstRecent;
            }
            // Clearing the selection lets the same row be picked again. It also raises
            // ItemSelected once more with null, which the check above ignores.
            lstviewRecent.SelectedItem = null;
        }

        // Date and time pickers: each choice is written to its button and the next picker opens.
        private async void dateview_btnDateChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            bd.Date = btn.Text;
            btnDate.Text = btn.Text;
            // The pause leaves the choice visible before the month picker replaces the day picker.
            await Task.Delay(500);
            showPicker(Monthview);
        }

        private void dateview_btnClose(object sender, EventArgs e)
        {
            // Closing the day, month or year picker checks the date at once; closing a time picker
            // does not.
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void dateview_btnNextChange(object sender, EventArgs e)
        {
            showPicker(Monthview);
        }

        private void Monthview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void Monthview_btnNextChange(object sender, EventArgs e)
        {
            showPicker(yearview);
        }

        private void Monthview_btnPreviousChange(object sender, EventArgs e)
        {
            showPicker(dateview);
        }

        private async void Monthview_btnMonthChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // The month value comes from the button's ClassId rather than its Text. setBdValues
            // later parses it as an integer, so it must be numeric.
            bd.Month = btn.ClassId;
            btnMonth.Text = btn.ClassId;
            await Task.Delay(500);
            showPicker(yearview);
        }

        private void yearview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
            CheckValidDateTime();
        }

        private void yearview_btnNextChange(object sender, EventArgs e)
        {
            showPicker(hourview);
        }

        private async void yearview_btnYearChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            bd.Year = btn.Text;
            btnyear.Text = btn.Text;
            await Task.Delay(500);
            showPicker(hourview);
        }

        private void yearview_btnPreviousChange(object sender, EventArgs e)
        {
            showPicker(Monthview);
        }

        private async void hourview_btnHourChange(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            bd.Hour = btn.Text;
            btnHour.Text = btn.Text;
            await Task.Delay(500);
            showPicker(minutesview);
        }

        private void hourview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
        }

        private void hourview_btnNextChange(object sender, EventArgs e)
        {
            showPicker(minutesview);
        }

        private void hourview_btnPreviousChange(object sender, EventArgs e)
        {
            showPicker(yearview);
        }

        private void minutesview_btnNextChange(object sender, EventArgs e)
        {
            showPicker(secondsview);
        }

        private void minutesview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
        }

        private void minutesview_btnPreviousChange(object sender, EventArgs e)
        {
            showPicker(hourview);
        }

        private async void minutesview_btnMinutes(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            bd.Minutes = btn.Text;
            btnMinutes.Text = btn.Text;
            await Task.Delay(500);
            showPicker(secondsview);
        }

        private void secondsview_btnClose(object sender, EventArgs e)
        {
            hideAllDtPickers();
        }

        private void secondsview_btnPreviousChange(object sender, EventArgs e)
        {
            showPicker(minutesview);
        }

        private void secondsview_btnSeconds(object sender, EventArgs e)
        {
            // The seconds picker is last in the chain, so a choice here closes all pickers instead
            // of opening another, and no date check runs.
            Button btn = (Button)sender;
            bd.Seconds = btn.Text;
            btnSeconds.Text = btn.Text;
            hideAllDtPickers();
        }

        /// <summary>
        /// Builds the whole page in code and assigns every control field. The date and time buttons
        /// bind Text by property name through the page's BindingContext, and the two gender radio
        /// buttons share a group. The zone column is built hidden but is still read by setBdValues.
        /// The six overlay pickers and the activity indicator go into the form's Grid cell after
        /// the form, so they draw over it. Pickers given SelectedIndex 0 before they have items are
        /// clamped to -1, so only the assignments made after items are added take effect.
        /// </summary>
        private void InitializeComponent()
        {
            Appearing += ContentPage_Appearing;

            // Title bar
            var titleView = new StackLayout { Orientation = StackOrientation.Horizontal };
            titleView.Children.Add(new Label
            {
                Text = "Enter Birth Data",
                TextColor = Color.White,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                HorizontalOptions = LayoutOptions.StartAndExpand
            });
            var imgHome = new CachedImage
            {
                HeightRequest = 25,
                WidthRequest = 25,
                Source = "home_White.png",
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0)
            };
            var homeTap = new TapGestureRecognizer();
            homeTap.Tapped += imgHome_Tapped;
            imgHome.GestureRecognizers.Add(homeTap);
            titleView.Children.Add(imgHome);
            NavigationPage.SetTitleView(this, titleView);

            var mainStack = new StackLayout();

            // Name and gender
            var nameRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            nameRow.Children.Add(new CachedImage { Source = "user.png", HeightRequest = 30, WidthRequest = 30 });
            entName = new RenderEntry { Placeholder = "Enter Name", ReturnType = ReturnType.Next };
            nameRow.Children.Add(new Frame
            {
                Padding = new Thickness(0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entName
            });
            rbtnMale = new RadioButton
            {
                GroupName = "gennder",
                IsChecked = true,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            nameRow.Children.Add(rbtnMale);
            lblMale = new Label
            {
                Text = "Male",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            nameRow.Children.Add(lblMale);
            rbtnFemale = new RadioButton
            {
                GroupName = "gennder",
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(RadioButton))
            };
            nameRow.Children.Add(rbtnFemale);
            lblFemale = new Label
            {
                Text = "Female",
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-10, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            nameRow.Children.Add(lblFemale);
            mainStack.Children.Add(nameRow);

            // Date and time
            StackLayout DateColumn(double width, Label label, Button button, string path, EventHandler clicked)
            {
                label.HorizontalOptions = LayoutOptions.CenterAndExpand;
                button.SetBinding(Button.TextProperty, path);
                button.BackgroundColor = Color.LightBlue;
                button.FontSize = 18;
                button.Clicked += clicked;
                var column = new StackLayout { HorizontalOptions = LayoutOptions.Center, WidthRequest = width };
                column.Children.Add(label);
                column.Children.Add(button);
                return column;
            }

            var dateRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            dateRow.Children.Add(new CachedImage { Source = "cal.png", HeightRequest = 30, WidthRequest = 30 });
            var dateColumns = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 0, 0) };
            lblDate = new Label { Text = "Date" };
            btnDate = new Button();
            dateColumns.Children.Add(DateColumn(45, lblDate, btnDate, "Date", btnDate_Clicked));
            lblMonth = new Label { Text = "Month" };
            btnMonth = new Button();
            dateColumns.Children.Add(DateColumn(45, lblMonth, btnMonth, "Month", btnMonth_Clicked));
            lblYear = new Label { Text = "Year" };
            btnyear = new Button();
            dateColumns.Children.Add(DateColumn(70, lblYear, btnyear, "Year", btnyear_Clicked));
            lblHour = new Label { Text = "Hour" };
            btnHour = new Button();
            dateColumns.Children.Add(DateColumn(45, lblHour, btnHour, "Hour", btnHour_Clicked));
            lblMinutes = new Label { Text = "Minutes" };
            btnMinutes = new Button();
            dateColumns.Children.Add(DateColumn(55, lblMinutes, btnMinutes, "Minutes", btnMinutes_Clicked));
            lblSeconds = new Label { Text = "Seconds" };
            btnSeconds = new Button();
            dateColumns.Children.Add(DateColumn(55, lblSeconds, btnSeconds, "Seconds", btnSeconds_Clicked));
            dateRow.Children.Add(dateColumns);
            mainStack.Children.Add(dateRow);

            // Place
            var placeRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 0, 10, 0)
            };
            placeRow.Children.Add(new CachedImage
            {
                Source = "loc.png",
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                WidthRequest = 30
            });
            btnSearchPlace = new Button
            {
                Text = "Search Place",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 10,
                Padding = new Thickness(0),
                TextColor = Color.White,
                Background = new SolidColorBrush(Color.FromHex("#0194f4"))
            };
            btnSearchPlace.Clicked += btnSearchPlace_Clicked;
            placeRow.Children.Add(btnSearchPlace);
            var btnCurrentLocation = new Button
            {
                Text = "Current Location",
                CornerRadius = 10,
                FontSize = 10,
                TextColor = Color.White,
                Background = new SolidColorBrush(Color.FromHex("#0194f4"))
            };
            btnCurrentLocation.Clicked += getCurrentLocation_Click;
            placeRow.Children.Add(btnCurrentLocation);
            mainStack.Children.Add(placeRow);

            // Latitude, longitude and zone
            RenderEntry CoordinateEntry()
            {
                return new RenderEntry { HorizontalTextAlignment = TextAlignment.Center, MaxLength = 3, WidthRequest = 40 };
            }

            Picker SignPicker(string first, string second)
            {
                var picker = new Picker { WidthRequest = 25, HorizontalTextAlignment = TextAlignment.Center };
                picker.Items.Add(first);
                picker.Items.Add(second);
                return picker;
            }

            var coordinatesRow = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 0, 0, 0) };

            var latitudeColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblLatt = new Label { Text = "Latitude", HorizontalOptions = LayoutOptions.CenterAndExpand };
            latitudeColumn.Children.Add(lblLatt);
            var latitudeFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entLatt1 = CoordinateEntry();
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLatt1
            });
            entLatt2 = CoordinateEntry();
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLatt2
            });
            pkrLattSign = SignPicker("N", "S");
            latitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrLattSign
            });
            latitudeColumn.Children.Add(latitudeFields);
            coordinatesRow.Children.Add(latitudeColumn);

            var longitudeColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            lblLong = new Label { Text = "Longitude", HorizontalOptions = LayoutOptions.CenterAndExpand };
            longitudeColumn.Children.Add(lblLong);
            var longitudeFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entLongt1 = CoordinateEntry();
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entLongt1
            });
            entLong2 = CoordinateEntry();
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entLong2
            });
            pkrLongSign = SignPicker("E", "W");
            longitudeFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                BorderColor = Color.LightGray,
                Content = pkrLongSign
            });
            longitudeColumn.Children.Add(longitudeFields);
            coordinatesRow.Children.Add(longitudeColumn);

            var zoneColumn = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand, IsVisible = false };
            lblZone = new Label { Text = "Zone", HorizontalOptions = LayoutOptions.CenterAndExpand };
            zoneColumn.Children.Add(lblZone);
            var zoneFields = new StackLayout { Orientation = StackOrientation.Horizontal };
            entZone1 = CoordinateEntry();
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = entZone1
            });
            entZone2 = CoordinateEntry();
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = entZone2
            });
            pkrzonesign = SignPicker("E", "W");
            zoneFields.Children.Add(new Frame
            {
                Padding = new Thickness(0, 0, 0, 0),
                Margin = new Thickness(-5, 0, 0, 0),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrzonesign
            });
            zoneColumn.Children.Add(zoneFields);
            coordinatesRow.Children.Add(zoneColumn);
            mainStack.Children.Add(coordinatesRow);

            // Settings and actions
            var settingsStack = new StackLayout();
            var optionsStack = new StackLayout { Margin = new Thickness(0, 5, 0, 0) };

            StackLayout FramedPicker(Picker picker)
            {
                var holder = new StackLayout();
                holder.Children.Add(new Frame
                {
                    Padding = new Thickness(0, 1),
                    HasShadow = true,
                    BorderColor = Color.LightGray,
                    Content = picker
                });
                return holder;
            }

            var warRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 10, 0)
            };
            warRow.Children.Add(new Label { Text = "DST/War", VerticalOptions = LayoutOptions.Center });
            pkrWarSign = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWarSign.Items.Add("+");
            pkrWarSign.Items.Add("-");
            pkrWarSign.SelectedIndex = 0;
            warRow.Children.Add(FramedPicker(pkrWarSign));
            pkrWtHours = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWtHours.SelectedIndexChanged += PkrChartStyle_SelectedIndexChanged;
            warRow.Children.Add(FramedPicker(pkrWtHours));
            pkrWtMin = new Picker
            {
                SelectedIndex = 0,
                WidthRequest = 50,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrWtMin.SelectedIndexChanged += PkrChartStyle_SelectedIndexChanged;
            warRow.Children.Add(FramedPicker(pkrWtMin));
            var btnTransitPlace = new Button
            {
                Text = "Transit Place",
                HeightRequest = 30,
                CornerRadius = 10,
                FontSize = 10,
                TextColor = Color.White,
                BackgroundColor = Color.FromHex("#0194F4"),
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            btnTransitPlace.Clicked += Button_Clicked;
            warRow.Children.Add(btnTransitPlace);
            optionsStack.Children.Add(warRow);

            var languageRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 0, 10, 5)
            };
            var languageColumn = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            lblLang = new Label { Text = "Language", HorizontalOptions = LayoutOptions.CenterAndExpand };
            languageColumn.Children.Add(lblLang);
            PkrLang = new Picker
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            PkrLang.SelectedIndexChanged += PkrLang_SelectedIndexChanged;
            PkrLang.SelectedIndex = 0;
            PkrLang.WidthRequest = 80;
            PkrLang.Items.Add("English");
            PkrLang.Items.Add("Hindi");
            languageColumn.Children.Add(new Frame
            {
                Padding = new Thickness(0, 1),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = PkrLang
            });
            languageRow.Children.Add(languageColumn);

            var ayanamsaColumn = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            ayanamsaColumn.Children.Add(new Label { Text = "Ayanamasa", HorizontalOptions = LayoutOptions.CenterAndExpand });
            pkrAyan = new Picker
            {
                SelectedIndex = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 16
            };
            pkrAyan.SelectedIndexChanged += PkrAyan_SelectedIndexChanged;
            pkrAyan.Items.Add("NC Lahiri");
            pkrAyan.Items.Add("Sri Sanatan");
            pkrAyan.Items.Add("KP I");
            pkrAyan.Items.Add("KP II");
            pkrAyan.Items.Add("BV Raman");
            pkrAyan.Items.Add("Manu");
            pkrAyan.Items.Add("Sayan");
            pkrAyan.Items.Add("SPS");
            ayanamsaColumn.Children.Add(new Frame
            {
                Padding = new Thickness(0, 1),
                HasShadow = true,
                BorderColor = Color.LightGray,
                Content = pkrAyan
            });
            languageRow.Children.Add(ayanamsaColumn);
            optionsStack.Children.Add(languageRow);
            settingsStack.Children.Add(optionsStack);

            settingsStack.Children.Add(new BoxView { HeightRequest = 1, Color = Color.LightGray });

            StackLayout ActionItem(string icon, Label caption, EventHandler tapped)
            {
                var item = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
                var tap = new TapGestureRecognizer();
                tap.Tapped += tapped;
                item.GestureRecognizers.Add(tap);
                item.Children.Add(new CachedImage { Source = icon, HeightRequest = 30, WidthRequest = 30 });
                caption.VerticalOptions = LayoutOptions.Center;
                caption.HorizontalTextAlignment = TextAlignment.Center;
                caption.Margin = new Thickness(0, -10, 0, 0);
                item.Children.Add(caption);
                return item;
            }

            var actionsRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            lblNew = new Label { Text = "New" };
            actionsRow.Children.Add(ActionItem("new_icon.png", lblNew, newbd_Tapped));
            lblOpen = new Label { Text = "Open" };
            actionsRow.Children.Add(ActionItem("open_file.png", lblOpen, openButton_Tapped));

            var saveItem = new StackLayout { HorizontalOptions = LayoutOptions.CenterAndExpand };
            var saveTap = new TapGestureRecognizer();
            saveTap.Tapped += saveButton_Tapped;
            saveItem.GestureRecognizers.Add(saveTap);
            saveItem.Children.Add(new CachedImage
            {
                Source = "saveicon.png",
                HeightRequest = 30,
                WidthRequest = 30,
                Background = new SolidColorBrush(Color.Transparent)
            });
            lblSave = new Label
            {
                Text = "Save",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, -10, 0, 0)
            };
            saveItem.Children.Add(lblSave);
            actionsRow.Children.Add(saveItem);

            var showItem = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(-10, 0, 0, 0)
            };
            var showTap = new TapGestureRecognizer();
            showTap.Tapped += showKundli_Tapped;
            showItem.GestureRecognizers.Add(showTap);
            showItem.Children.Add(new CachedImage
            {
                Source = "kundicon.png",
                HeightRequest = 30,
                Aspect = Aspect.Fill,
                WidthRequest = 50
            });
            showItem.Children.Add(new Label
            {
                Text = "Show",
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0, -10, 0, 0)
            });
            actionsRow.Children.Add(showItem);
            settingsStack.Children.Add(actionsRow);

            settingsStack.Children.Add(new BoxView { HeightRequest = 1, Color = Color.LightGray });
            mainStack.Children.Add(settingsStack);

            // Recent birth data
            stkRecent = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
            var recentHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            lblRecentTorsatro = new Label
            {
                Text = "Recent Torsatro:",
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Blue,
                TextDecorations = TextDecorations.Underline
            };
            recentHeader.Children.Add(lblRecentTorsatro);
            stkRecent.Children.Add(recentHeader);
            lstviewRecent = new ListView { HeightRequest = 100 };
            lstviewRecent.ItemSelected += lstviewRecent_ItemSelected;
            stkRecent.Children.Add(lstviewRecent);
            mainStack.Children.Add(stkRecent);

            maingrid = new Grid
            {
                Margin = new Thickness(0, 20, 0, 0),
                Padding = new Thickness(5, 0)
            };
            maingrid.Children.Add(mainStack);

            // Date and time pickers shown over the form
            dateview = new Date { Margin = new Thickness(40, 50) };
            dateview.btnDateChange += dateview_btnDateChange;
            dateview.btnClose += dateview_btnClose;
            dateview.btnNextChange += dateview_btnNextChange;
            dateview.IsVisible = false;
            dateview.HorizontalOptions = LayoutOptions.Center;
            dateview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(dateview);

            Monthview = new Month { Margin = new Thickness(40, 50), IsVisible = false };
            Monthview.btnClose += Monthview_btnClose;
            Monthview.HorizontalOptions = LayoutOptions.Center;
            Monthview.btnNextChange += Monthview_btnNextChange;
            Monthview.btnPreviousChange += Monthview_btnPreviousChange;
            Monthview.btnMonthChange += Monthview_btnMonthChange;
            Monthview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(Monthview);

            yearview = new Year { Margin = new Thickness(20, 50) };
            yearview.btnClose += yearview_btnClose;
            yearview.IsVisible = false;
            yearview.HorizontalOptions = LayoutOptions.Center;
            yearview.btnNextChange += yearview_btnNextChange;
            yearview.btnYearChange += yearview_btnYearChange;
            yearview.btnPreviousChange += yearview_btnPreviousChange;
            yearview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(yearview);

            hourview = new Hour
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            hourview.btnHourChange += hourview_btnHourChange;
            hourview.btnClose += hourview_btnClose;
            hourview.btnNextChange += hourview_btnNextChange;
            hourview.btnPreviousChange += hourview_btnPreviousChange;
            maingrid.Children.Add(hourview);

            minutesview = new Minutes
            {
                Margin = new Thickness(40, 50),
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center
            };
            minutesview.btnNextChange += minutesview_btnNextChange;
            minutesview.btnClose += minutesview_btnClose;
            minutesview.btnPreviousChange += minutesview_btnPreviousChange;
            minutesview.btnMinutes += minutesview_btnMinutes;
            minutesview.VerticalOptions = LayoutOptions.Center;
            maingrid.Children.Add(minutesview);

            secondsview = new Seconds { Margin = new Thickness(20, 50) };
            secondsview.btnClose += secondsview_btnClose;
            secondsview.IsVisible = false;
            secondsview.HorizontalOptions = LayoutOptions.Center;
            secondsview.btnPreviousChange += secondsview_btnPreviousChange;
            secondsview.VerticalOptions = LayoutOptions.Center;
            secondsview.btnSeconds += secondsview_btnSeconds;
            maingrid.Children.Add(secondsview);

            activity = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            maingrid.Children.Add(activity);

            Content = new ScrollView { Content = maingrid };
        }
    }
}
