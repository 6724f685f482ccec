/*
 * Holds the event handlers and helpers of a popup that collects a birth record: name, gender, date
 * and time, place coordinates, zone and war-time offsets. The date and time come either from
 * picker buttons or, in easy-input mode, from typed entries whose change handlers check each
 * value, copy it to the matching button and move focus on. setBdValues gathers every field into
 * the shared record `bd`, adds the current time and a transit place, and stores it as JSON in the
 * app properties. Navigation handlers complete `taskCompletionSource` with "Open", "Place" or
 * "Close" so the code awaiting this popup knows how it ended. Picker changes for language, chart
 * style and ayanamsa update the static settings and save them as JSON in preferences.
 */
using torsaTro.AstroClasses;
using torsaTro.DateTimePicker;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Pages;
using torsaTro.Render;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    public partial class PopupBD : Rg.Plugins.Popup.Pages.PopupPage, INotifyPropertyChanged
    {
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name, so a property setter can call this with no
        /// argument and raise the change for itself.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
        #endregion
        #region private methods
       
        /// <summary>
        /// Returns false only when easy-input values do not form a real date and time. With temp
        /// true the record goes to the "tempbd" property alone, so it can be held while another
        /// page is open. With temp false it becomes the saved "bd" record and the current record
        /// for calculations.
        /// </summary>
        private bool setBdValues(bool temp = false)
        {            
            
            // common values
            bd.Name = entName.Text;
            // Button mode: each button text is parsed and padded to two digits, so "7" becomes
            // "07". This branch has no catch, so a non-numeric button text throws to the caller.
            if (blnIsEasyInput == false)
            {
                bd.Date = Convert.ToInt32(btnDate.Text).ToString("00");
                bd.Month = Convert.ToInt32(btnMonth.Text).ToString("00");
                bd.Year = btnyear.Text;
                bd.Hour = Convert.ToInt32(btnHour.Text).ToString("00");
                bd.Minutes = Convert.ToInt32(btnMinutes.Text).ToString("00");
                bd.Seconds = Convert.ToInt32(btnSeconds.Text).ToString("00");
            }
            else
            {
                try
                {
                    // Building a DateTime checks the whole date at once. Day 31 in month 2 throws
                    // even though each entry passed its own range check, and the catch below
                    // reports it.
                    DateTime time = new DateTime(Convert.ToInt32(entYear.Text), Convert.ToInt32(entMonth.Text), Convert.ToInt32(entDate.Text), Convert.ToInt32(entHour.Text), Convert.ToInt32(entminutes.Text), Convert.ToInt32(entsSeconds.Text));
                    bd.Date = time.Day.ToString("00");
                    bd.Month = time.Month.ToString("00");
                    bd.Year = time.Year.ToString();
                    bd.Hour = time.Hour.ToString("00");
                    bd.Minutes = time.Minute.ToString("00");
                    bd.Seconds = time.Second.ToString("00");
                }
                catch (Exception)
                {
                    // The loading indicator is hidden here because callers may have started it
                    // before calling this method.
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Datetime");
                    DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                    entDate.Focus();
                    return false;
                }
            }
            bd.gender = rbtnMale.IsChecked ? "Male" : "Female";

            // trnsit values
            DateTime tdate = DateTime.Now;

            // Transit fields take the current time unpadded, so 7 minutes is stored as "7".
            // Latitude and longitude join the stored value with its hemisphere sign.
            placeList tobj = clsGen.getTransitPlace();
            bd.TransitHour = tdate.Hour.ToString();
            bd.TransitMinutes = tdate.Minute.ToString();
            bd.TransitSeconds = tdate.Second.ToString();
            bd.TransitDate = tdate.Day.ToString();
            bd.TransitMonth = tdate.Month.ToString();
            bd.TransitYear = tdate.Year.ToString();
            bd.TransitLattitude = tobj.latitude + tobj.latsign;
            bd.TransitLongitude = tobj.longitude + tobj.longsign;
            bd.TransitTimeZone = tobj.Timezone;


            // common values
            bd.Zone = entZone1.Text;
            // bd.TimeZone is derived from the zone text through clsGen.zonetoUTC, and bd.Zone
            // keeps the raw entry.
            bd.TimeZone = clsGen.zonetoUTC(bd.Zone);
            // Degrees and minutes come from two entries joined by a dot, plus the sign picker.
            // Entries "12" and "05" with "S" give "12.05S". Each of the five pickers used here
            // needs a selection, since SelectedItem.ToString() is called directly.
            bd.Lattitude = entLatt1.Text + "."+ entLatt2.Text +pkrLattSign.SelectedItem.ToString();
            bd.Longitude = entLongt1.Text + "." + entLong2.Text + pkrLongSign.SelectedItem.ToString();
            bd.WarTimeHour = pkrWtHours.SelectedItem.ToString();
            bd.WarTimeMin = pkrWtMin.SelectedItem.ToString();
            bd.WartimeSign = pkrWarSign.SelectedItem.ToString();


            bd.ayanmasa = clsAppSettings.Ayanamsha;


            if (temp == false)
            {
                App.Current.Properties["bd"] = JsonConvert.SerializeObject(bd);
                clsAstroCalc.currentBirthdta = bd;
            }
            else
            {
                App.Current.Properties["tempbd"] = JsonConvert.SerializeObject(bd);
            }
            return true;
        }

        /// <summary>
        /// Creates or overwrites the file named exactly as given in torsatrofolder, writing Data
        /// plus a line break. Any I/O error is swallowed, so the caller cannot tell that the write
        /// failed.
        /// </summary>
        public async Task SaveData(string Data, string filename)
        {
            try
            {
                string filepath = Path.Combine(torsatrofolder, filename);
                using (StreamWriter writer = File.CreateText(filepath))
                {
                    await writer.WriteLineAsync(Data);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Starts a blank record, then fills the time buttons and the easy-input entries with the
        /// current time. Each entry assignment fires its TextChanged handler, which copies a
        /// two-digit value to its button and moves focus to the next entry.
        /// </summary>
        private void newbd_Tapped(object sender, EventArgs e)
        {
            bd = new torsatro();
            setTransitData();
            setplaceDefaultValues();

            DateTime currdt = DateTime.Now;
            entName.Text = "";
            btnHour.Text = currdt.Hour.ToString();
            btnMinutes.Text = currdt.Minute.ToString();
            btnSeconds.Text = currdt.Second.ToString();
            entDate.Text = currdt.Day.ToString();
            entMonth.Text = currdt.Month.ToString();
            entYear.Text = currdt.Year.ToString();
            entHour.Text = currdt.Hour.ToString();
            entminutes.Text = currdt.Minute.ToString();
            entsSeconds.Text = currdt.Second.ToString();
        }

        /// <summary>
        /// Resets the transit time to now and the transit place to fixed default coordinates and
        /// zone. This differs from setBdValues, which reads the transit place from
        /// clsGen.getTransitPlace.
        /// </summary>
        private void setTransitData()
        {

            DateTime tdate = DateTime.Now;
            bd.TransitDate = tdate.Day.ToString();
            bd.TransitMonth = tdate.Month.ToString();
            bd.TransitYear = tdate.Year.ToString();
            bd.TransitHour = tdate.Hour.ToString();
            bd.TransitMinutes = tdate.Minute.ToString();
            bd.TransitSeconds = tdate.Second.ToString();

            bd.TransitLattitude = "28.40N";
            bd.TransitLongitude = "77.13E";
            bd.TransitTimeZone = "5.30";
        }

        /// <summary>
        /// Without a stored login credential, the popup opens the login page and closes, and
        /// taskCompletionSource is left uncompleted on that path.
        /// </summary>
        private async void openButton_Tapped(object sender, EventArgs e)
        {
            if (Xamarin.Essentials.Preferences.ContainsKey("LoginCredential"))
            {
                if (await clsGen.checkPermission())
                {
                    openTorsatro popup = new openTorsatro("");
                    await Navigation.PushAsync(popup);
                    await PopupNavigation.Instance.PopAsync(true);
                    // This completes the awaited task only after the new page is pushed and this
                    // popup is popped.
                    taskCompletionSource.SetResult("Open");
                }
                else
                {
                    await DisplayAlert("Kundli Chakra 2021", "Internet Required to continue with torsatro", "Ok");
                    return;
                }
            }
            else
            {
                _ = Navigation.PushAsync(new loginuser(true));
                _ = PopupNavigation.Instance.PopAsync(true);
            }
        }

        /// <summary>
        /// Unlike SaveData, this appends ".txt" to filename itself. It returns null when the file
        /// is missing or reading fails, an empty string for an empty file, and otherwise only the
        /// last line, because each line read overwrites the previous one.
        /// </summary>
        private string ReadData(string filename)
        {
            try
            {
                string filepath = Path.Combine(torsatrofolder, filename + ".txt");
                if (filepath != null)
                {
                    if (!File.Exists(filepath))
                    {
                        return null;
                    }
                }
                string data = string.Empty;
                //Open the file from the stream

                using (StreamReader reader = new StreamReader(filepath, true))
                {
                    string strDat;
                    while ((strDat = reader.ReadLine()) != null)
                    {
                        data = strDat;
                    }
                }

                return data;
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Loads the chosen record into the form and moves it to the front of the recent list. If
        /// the item is not in the list, Remove does nothing and Insert still adds it. The
        /// ItemsSource is reset to null and back so the list view redraws in the new order.
        /// </summary>
        private void lstviewRecent_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (lstviewRecent.SelectedItem != null)
            {
                torsatro selected = lstviewRecent.SelectedItem as torsatro;
                bd = selected;
                setEntryValues(bd);
                //used to store recent seleccted items
                lstRecent.Remove(selected);
                lstRecent.Insert(0, selected);
                lstviewRecent.ItemsSource = null;
                lstviewRecent.ItemsSource = lstRecent;
            }
            // Clearing the selection lets the same row be picked again. The handler runs again
            // with a null selection, and the null check makes that run do nothing.
            lstviewRecent.SelectedItem = null;
        }

        // set eventlisteners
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
        /// The mode index chosen by the caller is 0 for date, 1 for month and 2 for year. After the
        /// picker closes, all three buttons are overwritten with its values, even if only one was
        /// edited.
        /// </summary>
        private async void openDatePicker(int popup = 0)
        {
            DatePkr popdp = new DatePkr(btnDate.Text, btnMonth.Text, btnyear.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp);
            await popdp.PopupClosedTask;
            btnDate.Text = popdp.date;
            btnMonth.Text = popdp.month;
            btnyear.Text = popdp.year;
        }

        /// <summary>
        /// Works like openDatePicker for hour (0), minutes (1) and seconds (2).
        /// </summary>
        private async void openTimePicker(int popup = 0)
        {
            TimePkr popdp = new TimePkr(btnHour.Text, btnMinutes.Text, btnSeconds.Text, popup);
            await PopupNavigation.Instance.PushAsync(popdp);
            await popdp.PopupClosedTask;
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

        /// <summary>
        /// The form is saved as the temporary record before leaving, so it can be restored after
        /// the place search. The caller is told "Place" before every popup is removed from the
        /// popup stack.
        /// </summary>
        private async void btnSearchPlace_Clicked(object sender, EventArgs e)
        {
            await clsGen.startindicator();
            searchplace search = new searchplace();
            search.blnPopup = true;
            search.SavingType = 0;
            setBdValues(temp: true);
            await Navigation.PushAsync(search);

            // TaskCompletionSource.SetResult throws InvalidOperationException if the task was
            // already completed, for example by an earlier "Open".
            taskCompletionSource.SetResult("Place");
            await PopupNavigation.Instance.PopAllAsync();

            clsGen.stopindicator();
        }

        /// <summary>
        /// Any failure here, such as a denied permission or a timeout, is swallowed silently, and
        /// fields already set before the failure stay set.
        /// </summary>
        private async void btnCurrentLocation_Clicked(object sender, EventArgs e)
        {
            var locator = CrossGeolocator.Current;
            locator.DesiredAccuracy = 50;
            try
            {
                var position = await locator.GetPositionAsync();
                var lat = position.Latitude;
                var lon = position.Longitude;
                // The hemisphere pickers and the degree and minute entries are set from the
                // position, since setBdValues builds the coordinates from them.
                pkrLattSign.SelectedItem = lat < 0 ? "S" : "N";
                pkrLongSign.SelectedItem = lon < 0 ? "W" : "E";
                // Decimal degrees are split into whole degrees and whole minutes, truncated and
                // not rounded. For example, 33.8688 gives "33" and 0.8688 × 60 = 52.128, which
                // gives "52".
                entLatt1.Text = ((int)Math.Abs(lat)).ToString();
                entLatt2.Text = ((int)(Math.Abs(lat) % 1 * 60)).ToString("00");
                entLongt1.Text = ((int)Math.Abs(lon)).ToString();
                entLong2.Text = ((int)(Math.Abs(lon) % 1 * 60)).ToString("00");
                Xamarin.Forms.Maps.Geocoder geoCoder = new Xamarin.Forms.Maps.Geocoder();
                Xamarin.Forms.Maps.Position post = new Xamarin.Forms.Maps.Position(position.Latitude, position.Longitude);
                var possibleAddress = await geoCoder.GetAddressesForPositionAsync(post);
                if (possibleAddress.FirstOrDefault() != null)
                {
                    // The first address is split on commas: the first part becomes the place and
                    // the last part the country. For "A, B, C" the country is " C", keeping the
                    // leading space because nothing is trimmed.
                    var address = possibleAddress.FirstOrDefault().Split(',');
                    bd.Country = address[address.Length - 1];
                    bd.Place = address[0];
                    btnSearchPlace.Text = bd.Place + ", " + bd.Country;
                }
                // These are signed decimals, for example -33.8688 becomes "-33.87", unlike the
                // letter-suffixed form setBdValues builds. setBdValues later rebuilds both from
                // the entry fields set above.
                bd.Lattitude = lat.ToString("0.00");
                bd.Longitude = lon.ToString("0.00");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same flow as btnSearchPlace_Clicked, but with SavingType 2 and without setting blnPopup.
        /// </summary>
        private async void btnTransitPlace_Clicked(object sender, EventArgs e)
        {
            await clsGen.startindicator();
            searchplace search = new searchplace();
            search.SavingType = 2;
            setBdValues(temp: true);
            await Navigation.PushAsync(search);
            taskCompletionSource.SetResult("Place");
            await PopupNavigation.Instance.PopAllAsync();
            clsGen.stopindicator();
        }

        private void PkrLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The labels are reloaded at once so the open popup shows the new language without
            // reopening.
            clsGen.changeLang(PkrLang.SelectedIndex);
            loadLabels();

            saveSettings();
        }

        private void PkrChart_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The picker index is cast directly to chartstyle, so the picker items must stay in
            // the enum's order.
            clsAppSettings.ChartStyle = (chartstyle)PkrChart.SelectedIndex;
            saveSettings();

        }

        /// <summary>
        /// Indices 0 to 7 each map to one ayanamsa. Any other index, such as -1 when the picker is
        /// cleared, leaves the setting unchanged but still saves.
        /// </summary>
        private void pkrAyan_SelectedIndexChanged(object sender, EventArgs e)
        {
            int ind = pkrAyan.SelectedIndex;

            if (ind == 0)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanNCLahari;
            }
            else
                if (ind == 1)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanSriSanatan;
            }
            else
                if (ind == 2)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanKP;
            }
            else
                if (ind == 3)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanKP2;
            }
            else
                if (ind == 4)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanBVRaman;
            }
            else
                if (ind == 5)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanManu;
            }
            else
                if (ind == 6)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanSayan;
            }
            else
                if (ind == 7)
            {
                clsAppSettings.Ayanamsha = Ayanamsa.ayanSPS;
            }
            saveSettings();
        }

        private void saveSettings()
        {
            // A new clsAppSettings instance is serialized, so what gets stored depends on which
            // values that object exposes at this moment. The result is saved under the preference
            // key "KCAppSettings".
            string p = JsonConvert.SerializeObject(new clsAppSettings());
            Xamarin.Essentials.Preferences.Set("KCAppSettings", p);
        }

        /// <summary>
        /// Each label text is looked up by its English key in clsLanguage. The "Personal" and
        /// "Details" strings are joined by a newline so they show on two lines.
        /// </summary>
        private void loadLabels()
        {
            lblMale.Text = clsLanguage.getLanguageString("Male");
            lblFemale.Text = clsLanguage.getLanguageString("Female");
            lblHour.Text = clsLanguage.getLanguageString("Hour");
            lblMinutes.Text = clsLanguage.getLanguageString("Min");
            lblSeconds.Text = clsLanguage.getLanguageString("Sec");
            lblLatt.Text = clsLanguage.getLanguageString("Latitude");
            lblLong.Text = clsLanguage.getLanguageString("Longitude");
            lblLang.Text = clsLanguage.getLanguageString("Language");
            lblDate.Text = clsLanguage.getLanguageString("Date");
            lblMonth.Text = clsLanguage.getLanguageString("Month");
            lblYear.Text = clsLanguage.getLanguageString("Year");
            lblHour.Text = clsLanguage.getLanguageString("Hour");
            lblMinutes.Text = clsLanguage.getLanguageString("Minutes");
            lblSeconds.Text = clsLanguage.getLanguageString("Seconds");
            lblNew.Text = clsLanguage.getLanguageString("New");
            lblOpen.Text = clsLanguage.getLanguageString("Open");
            lblSave.Text = clsLanguage.getLanguageString("Save");
            lblShow.Text = clsLanguage.getLanguageString("Show");
            lblRecentTorsatro.Text = clsLanguage.getLanguageString("Recent Torsatro:");
            lblDstWar.Text = clsLanguage.getLanguageString("DST/War");
            lblZone.Text = clsLanguage.getLanguageString("Zone");
            lblchartstyle.Text = clsLanguage.getLanguageString("Chart Style");
            btnCurrentLocation.Text = clsLanguage.getLanguageString("Current Location");
            btnTransitPlace.Text = clsLanguage.getLanguageString("Transit Place");
            lblPersonal.Text = clsLanguage.getLanguageString("Personal") + "\n" + clsLanguage.getLanguageString("Details");
        }

        /// <summary>
        /// Spaces are stripped first. Because assigning Text fires this handler again, the stripped
        /// text is then checked on that second run. Valid text becomes oldtext, and text with any
        /// other character is replaced by the last valid value.
        /// </summary>
        private void entZone1_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (entZone1.Text.Contains(" "))
            {
                entZone1.Text = entZone1.Text.Replace(" ", "");
            }
            if (!HasSpecialCharacter(entZone1.Text))
            {
                oldtext = entZone1.Text;
            }
            else
            {
                if (string.IsNullOrEmpty(entZone1.Text)) { return; }
                entZone1.Text = oldtext;
            }
        }

        /// <summary>
        /// Returns true at the first character that is not a letter, digit, '.' or '-', or at any
        /// letter other than E or W in either case. "5.30E" gives false and "5:30" gives true. If
        /// no character fails, the result is false.
        /// </summary>
        private bool HasSpecialCharacter(string s)
        {
            bool blnAlphabet = false;
            foreach (var c in s)
            {
                if (!Char.IsLetterOrDigit(c))
                {
                    if (c == '.' || c == '-')
                    {
                        blnAlphabet = false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    if (Char.IsLetter(c))
                    {
                        if (c.ToString().ToUpper() == "E" || c.ToString().ToUpper() == "W")
                        {
                            blnAlphabet = false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            return blnAlphabet;
        }

        #endregion

        /// <summary>
        /// Easy input is the inverse of the check box, so unchecking it turns typed entry on. The
        /// flag is stored as the string "True" or "False".
        /// </summary>
        private void cbeasyinput_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            blnIsEasyInput = cbeasyinput.IsChecked ? false : true;
            Xamarin.Essentials.Preferences.Set("EasyInput", blnIsEasyInput.ToString());
        }

        /// <summary>
        /// Empty text returns early so the entry can be cleared. A value above 31 shows a toast but
        /// is reverted only when longer than two characters: "45" stays and "123" is undone. A
        /// non-numeric value throws FormatException, and both the entry and the button go back to
        /// the old text.
        /// </summary>
        private void entDate_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 31)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Date");
                    if (e.NewTextValue.Length > 2)
                    {
                        entDate.Text = e.OldTextValue;
                    }
                    return;
                }
                // Only a two-character value is copied to the button and advances focus. A single
                // digit such as "7" stays in the entry until more is typed.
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

        private void entMonth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                // Unlike the date handler, an out-of-range month only shows a toast and keeps the
                // typed text.
                if (Convert.ToInt32(e.NewTextValue) > 12)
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

        private void entYear_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                // The year is copied to its button and focus moves on only once four characters
                // are typed.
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

        private void entHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                // The hour, minute and second handlers follow the month handler's pattern, with
                // upper limits of 23, 59 and 59.
                if (Convert.ToInt32(e.NewTextValue) > 23)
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
                entHour.Text = e.OldTextValue;
                btnHour.Text = e.OldTextValue;
            }
        }

        private void entminutes_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 59)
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

        private void entsSeconds_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewTextValue)) { return; }
            try
            {
                if (Convert.ToInt32(e.NewTextValue) > 59)
                {
                    DependencyService.Get<IToastMessage>().Show("Enter Valid Seconds");
                    return;
                }
                if (e.NewTextValue.Length == 2)
                {
                    btnSeconds.Text = e.NewTextValue;
                    // The seconds entry is the last one in the sequence, so the keyboard is hidden
                    // and focus moves to the transit place button.
                    DependencyService.Get<IKeyboardHelper>().HideKeyboard();
                    btnTransitPlace.Focus();
                }
            }
            catch (Exception)
            {
                entsSeconds.Text = e.OldTextValue;
                btnSeconds.Text = e.OldTextValue;
            }
        }

        private void entFocused(object sender, FocusEventArgs e)
        {
            focused((RenderEntry)sender);
        }

        private void entUnfocused(object sender, FocusEventArgs e)
        {
            unfocused((RenderEntry)sender);
        }

        /// <summary>
        /// Posting to the main thread lets the selection be applied after the focus event has been
        /// handled. The cursor moves to the start and all text is selected, so typing replaces the
        /// whole value. Null text selects nothing.
        /// </summary>
        private void focused(RenderEntry ent)
        {
            Dispatcher.BeginInvokeOnMainThread(() =>
            {
                ent.CursorPosition = 0;
                ent.SelectionLength = ent.Text != null ? ent.Text.Length : 0;
            });
        }

        private void unfocused(RenderEntry ent)
        {
            Dispatcher.BeginInvokeOnMainThread(() =>
            {
                ent.SelectionLength = 0;
            });
        }

        /// <summary>
        /// Personal details are copied into the record only when the popup closes with "save". Any
        /// other result leaves them unchanged.
        /// </summary>
        private async void PersonalDetail_Tapped(object sender, EventArgs e)
        {
            personaldet popup = new personaldet();
            await PopupNavigation.Instance.PushAsync(popup);
            var result = await popup.PopupClosedTask;
            if (result == "save")
            {
                bd.GrandFather = popup.granfathername;
                bd.GrandMother = popup.grandmothername;
                bd.Phone = popup.phone;
                bd.Email = popup.email;
                bd.Gotra = popup.gotra;
                bd.Cast = popup.caste;
            }
        }

        /// <summary>
        /// A missing record is created first so the zone can be stored. Text containing E or W is
        /// converted with zonetoUTC and becomes TimeZone, then passed through zonetoUTC once more
        /// for Zone. Writing the result back into the entry fires entZone1_TextChanged, which
        /// filters it again.
        /// </summary>
        private void entZone1_Unfocused(object sender, FocusEventArgs e)
        {
            string data = entZone1.Text;
            if (!string.IsNullOrEmpty(data))
            {
                if (bd == null)
                {
                    bd = new torsatro();
                }
                if (data.ToUpper().Contains('E') || data.ToUpper().Contains('W'))
                {
                    data = clsGen.zonetoUTC(data);
                    bd.TimeZone = data;
                }
                data = clsGen.zonetoUTC(data);
                bd.Zone = data;
                entZone1.Text = data;
            }
        }

        /// <summary>
        /// If the task was already completed, for example by a place search, SetResult throws
        /// InvalidOperationException, and the catch still closes the popup.
        /// </summary>
        private void Closepopup_Click(object sender, EventArgs e)
        {
            try
            {
                taskCompletionSource.SetResult("Close");
                PopupNavigation.Instance.PopAsync(true);
                
                }
            catch (InvalidOperationException)
            {
                PopupNavigation.Instance.PopAsync(true);
               

            }
        }

        /// <summary>
        /// Performs the same load and reorder as lstviewRecent_ItemSelected, but for the
        /// SelectionChanged event.
        /// </summary>
        private void lstviewRecent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lstviewRecent.SelectedItem != null)
            {
                torsatro selected = lstviewRecent.SelectedItem as torsatro;
                bd = selected;
                setEntryValues(bd);
                //used to store recent seleccted items
                lstRecent.Remove(selected);
                lstRecent.Insert(0, selected);
                lstviewRecent.ItemsSource = null;
                lstviewRecent.ItemsSource = lstRecent;
            }
            lstviewRecent.SelectedItem = null;
        }
    }
}
