/*
 * Edits the birth details of two people side by side and passes them on for matching. Each side
 * has a name, a gender, day/month/year buttons filled by three pop-in picker views, a time picker,
 * and latitude, longitude and time zone entries. Values arrive through
 * Application.Current.Properties keys that other code writes: saved records when the page appears,
 * and chosen places under spMale/spFemale. They leave the same way, as JSON stored under bdMM when
 * submit is pressed. Open and save need a stored login credential and a passed permission check.
 * Male-suffixed members drive the first side and Female-suffixed ones the second, whatever gender
 * is checked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Popups;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class match : ContentPage
    {
        /// <summary>
        /// Used only in the constructor, to apply language text to the title stack and the main
        /// grid.
        /// </summary>
        clsLanguage lang = new clsLanguage();
        /// <summary>
        /// Stays false until the first OnAppearing finishes. This stops a later appearance, such as
        /// coming back from a pushed page, from overwriting picked times with the current clock.
        /// </summary>
        private bool timesInitialized = false;
        public match()
        {
            InitializeComponent();
            lang.LoadLanguage(this.stkTitle);
            lang.LoadLanguage(this.mainGrid);
            // Both sides start on today's date here. The time pickers are seeded separately in
            // OnAppearing.
            loadButtonValues();
            // Records this page as the current one in the shared clsGen state.
            clsGen.CurrentPage = "match";
        }

        /// <summary>
        /// Loads the first side from a stored record, preferring the one-shot male key over the
        /// shared key, and the second side from the one-shot female key. A side with no record gets
        /// the current time, but only on the first appearance.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (Application.Current.Properties.ContainsKey("SelectedTorsaTroMale"))
            {
                // The per-person keys are removed after use, so a record opened for one side is
                // applied only once. The shared "SelectedTorsaTro" key stays in place and is
                // applied again on every appearance.
                var bd = JsonConvert.DeserializeObject<Models.torsatro>(Application.Current.Properties["SelectedTorsaTroMale"].ToString());
                setEntryValuesFirstPerson(bd);
                Application.Current.Properties.Remove("SelectedTorsaTroMale");
            }
            else if (Application.Current.Properties.ContainsKey("SelectedTorsaTro"))
            {
                var bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["SelectedTorsaTro"].ToString());
                setEntryValuesFirstPerson(bd);
            }
            else if (!timesInitialized)
            {
                // On the first appearance with no record, the first side's time is seeded from the
                // clock to whole seconds.
                Mtime.Time = new TimeSpan(
               DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            if (Application.Current.Properties.ContainsKey("SelectedTorsaTroFemale"))
            {
                var bd = JsonConvert.DeserializeObject<Models.torsatro>(Application.Current.Properties["SelectedTorsaTroFemale"].ToString());
                setEntryValuesSecondPerson(bd);
                Application.Current.Properties.Remove("SelectedTorsaTroFemale");
            }
            else if (!timesInitialized)
            {
                Ftime.Time = new TimeSpan(
               DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
            }
            // This is set only after both sides are handled, so each side's clock seeding happens
            // at most once per page instance.
            timesInitialized = true;
        }

        /// <summary>
        /// Copies a stored record into the first side's controls. Hour, Minutes and Seconds go
        /// through Convert.ToInt32, so a null string becomes 0 and non-numeric text throws
        /// FormatException.
        /// </summary>
        private void setEntryValuesFirstPerson(Models.torsatro bd)
        {
            var culture = new CultureInfo("en-US");
            EntMName.Text = bd.Name;
            // Only the exact string "Female" checks the female button. Any other value, including
            // null or "female", leaves it unchecked.
            rbtnFemale1.IsChecked = bd.gender == "Female" ? true : false;
            btnyearMale.Text = bd.Year;
            btnMonthMale.Text = bd.Month;
            btnDateMale.Text = bd.Date;
            Mtime.Time = new TimeSpan(Convert.ToInt32(bd.Hour), Convert.ToInt32(bd.Minutes), Convert.ToInt32(bd.Seconds));
            setLattLongValueFirstPerson(bd.Lattitude, bd.Longitude, bd.Zone);

        }
        /// <summary>
        /// The three texts are copied verbatim, with no parsing or range check.
        /// </summary>
        private void setLattLongValueFirstPerson(string latitude, string longitude, string Zone)
        {
            entTimezoneMale.Text = Zone;
            entLattMale.Text = latitude;
            entLongMale.Text = longitude;
        }
        /// <summary>
        /// Does the same as the first-side loader, but for the second side's controls, with the
        /// same conversion rules for the time parts.
        /// </summary>
        private void setEntryValuesSecondPerson(Models.torsatro bd)
        {
            var culture = new CultureInfo("en-US");
            EntFName.Text = bd.Name;
            rbtnFemale2.IsChecked = bd.gender == "Female" ? true : false;
            btnyearFemale.Text = bd.Year;
            btnMonthFemale.Text = bd.Month;
            btnDateFemale.Text = bd.Date;
            Ftime.Time = new TimeSpan(Convert.ToInt32(bd.Hour), Convert.ToInt32(bd.Minutes), Convert.ToInt32(bd.Seconds));
            setLattLongValueSecondPerson(bd.Lattitude, bd.Longitude, bd.Zone);
        }
        private void setLattLongValueSecondPerson(string latitude, string longitude, string Zone)
        {
            entTimezoneFemale.Text = Zone;
            entLattFemale.Text = latitude;
            entLongFemale.Text = longitude;
        }

        /// <summary>
        /// Runs the date check for both sides, then stores the combined form of both people as JSON
        /// under the bdMM application property.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            validatedateFeMale();
            validatedateMale();
            Application.Current.Properties["bdMM"] = JsonConvert.SerializeObject(getbdMM());
        }
        /// <summary>
        /// Takes a snapshot of every field of both sides into one clsTorsatroMM. Time parts are
        /// written unpadded, so 7:05:09 gives "7", "5" and "9".
        /// </summary>
        private clsTorsatroMM getbdMM()
        {
            // The transit time is rebuilt from its parts so the fractional second of DateTime.Now
            // is dropped; for example, 10:15:30.742 becomes 10:15:30.
            DateTime transitdate = DateTime.Now;
            return new clsTorsatroMM()
            {
                MName = EntMName.Text,
                MDate = btnDateMale.Text,
                MMonth = btnMonthMale.Text,
                MYear = btnyearMale.Text,
                MHour = Mtime.Time.Hours.ToString(),
                MMinutes = Mtime.Time.Minutes.ToString(),
                MSeconds = Mtime.Time.Seconds.ToString(),
                MTimeZone = entTimezoneMale.Text,
                MLattitude = entLattMale.Text,
                MLongitude = entLongMale.Text,
                MPlace = EntMPlace.Text,
                FName = EntFName.Text,
                FDate = btnDateFemale.Text,
                FMonth = btnMonthFemale.Text,
                FYear = btnyearFemale.Text,
                FHour = Ftime.Time.Hours.ToString(),
                FMinutes = Ftime.Time.Minutes.ToString(),
                FSeconds = Ftime.Time.Seconds.ToString(),
                FTimeZone = entTimezoneFemale.Text,
                FLattitude = entLattFemale.Text,
                FLongitude = entLongFemale.Text,
                FPlace = EntFPlace.Text,
                MyAPIKey = clsApi.MyAPIKey,
                transitTime = new DateTime(transitdate.Year, transitdate.Month, transitdate.Day, transitdate.Hour,
           transitdate.Minute, transitdate.Second),
            };

        }

        /// <summary>
        /// Fills both sides' date buttons with today's day, month and year as unpadded numbers.
        /// This is the same form the validators parse back with Convert.ToInt32.
        /// </summary>
        private void loadButtonValues()
        {
            var date = DateTime.Now;
            btnyearFemale.Text = date.Year.ToString();
            btnyearMale.Text = date.Year.ToString();
            btnMonthFemale.Text = date.Month.ToString();
            btnDateFemale.Text = date.Day.ToString();
            btnMonthMale.Text = date.Month.ToString();
            btnDateMale.Text = date.Day.ToString();
        }

        /// <summary>
        /// Builds a bdshort from one person's separate values, taking the API key from clsSetting.
        /// </summary>
        private bdshort setbdShortVal(string name, string date, string month, string year, string hour, string minutes, string seconds,
                string timezone, string latt, string longi, string place)
        {
            return new bdshort
            {
                Name = name,
                Date = date,
                Month = month,
                Year = year,
                Hour = hour,
                Minutes = minutes,
                Seconds = seconds,
                TimeZone = timezone,
                Place = place,
                Lattitude = latt,
                Longitude = longi,
                MyAPIKey = clsSetting.MyAPIKey
            };

        }

        /// <summary>
        /// Replaces the whole main page with a new HomePage inside a new NavigationPage. The
        /// current navigation stack, this page included, is dropped rather than popped.
        /// </summary>
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }

        /// <summary>
        /// Opens place search for the second side. Gender 1 marks the second side; the first-side
        /// handler below uses Gender 0.
        /// </summary>
        private void btnSearchPlaceFemale_Clicked(object sender, EventArgs e)
        {
            var sp = new searchplace();
            sp.Gender = 1;
            Navigation.PushAsync(sp);
        }

        private void btnSearchPlaceMale_Clicked(object sender, EventArgs e)
        {
            var sp = new searchplace();
            sp.Gender = 0;
            Navigation.PushAsync(sp);
        }

        /// <summary>
        /// Copies places stored under spMale and spFemale into the matching side. Each coordinate
        /// text is the value followed by its sign, so latitude 28.6 with sign N gives "28.6N". The
        /// place label is the name, a comma and the country. The keys are not removed, so the same
        /// place is applied on every call. A stored value that is not a placeList makes the cast
        /// throw.
        /// </summary>
        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            var vm = new placeList();
            if (Application.Current.Properties.ContainsKey("spMale"))
            {
                vm = (placeList)Application.Current.Properties["spMale"];
                entLattMale.Text = vm.latitude + vm.latsign;
                entLongMale.Text = vm.longitude + vm.longsign;
                entTimezoneMale.Text = vm.Timezone;
                EntMPlace.Text = vm.placename + ", " + vm.country;

            }
            if (Application.Current.Properties.ContainsKey("spFemale"))
            {
                vm = (placeList)Application.Current.Properties["spFemale"];
                entLattFemale.Text = vm.latitude + vm.latsign;
                entLongFemale.Text = vm.longitude + vm.longsign;
                entTimezoneFemale.Text = vm.Timezone;
                EntFPlace.Text = vm.placename + ", " + vm.country;
            }
        }

        /// <summary>
        /// The three pickers form a chain: date view, then month view, then year view. These
        /// handlers switch visibility and copy the tapped value into the matching button.
        /// </summary>
        private void btnDate_ClickedMale(object sender, EventArgs e)
        {
            dateviewMale.IsVisible = true;

        }

        /// <summary>
        /// Checks the date currently on the buttons when the month picker opens. An invalid
        /// combination hides the month and year views again and reopens the date view.
        /// </summary>
        private void btnMonth_ClickedMale(object sender, EventArgs e)
        {
            MonthviewMale.IsVisible = true;

            validatedateMale();
        }

        private void btnyear_ClickedMale(object sender, EventArgs e)
        {
            yearviewMale.IsVisible = true;

            validatedateMale();
        }

        private void dateview_btnNextChangeMale(object sender, EventArgs e)
        {
            dateviewMale.IsVisible = false;
            MonthviewMale.IsVisible = true;
        }

        /// <summary>
        /// The month value comes from the tapped button's ClassId, not its visible Text. The
        /// validators parse it as an integer, so the ClassId must hold a number.
        /// </summary>
        async void Monthview_btnMonthChangeMale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnMonthMale.Text = btn.ClassId;

            // Waits half a second before swapping views, so the picker stays on screen briefly
            // after the tap.
            await Task.Delay(500);
            MonthviewMale.IsVisible = false;
            yearviewMale.IsVisible = true;
        }
        /// <summary>
        /// Builds a DateTime from the three first-side button texts only as a check. Non-numeric
        /// text makes Convert.ToInt32 throw, and an impossible date such as day 31, month 2 makes
        /// the DateTime constructor throw. In either case an alert is shown and the chain restarts
        /// at the date view.
        /// </summary>
        async void validatedateMale()
        {
            DateTime ldt;
            try
            {
                ldt = new DateTime(Convert.ToInt32(btnyearMale.Text), Convert.ToInt32(btnMonthMale.Text), Convert.ToInt32(btnDateMale.Text));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Kundli Chakra 2020 Lite", "Invalid Date", "Ok");
                yearviewMale.IsVisible = false;
                MonthviewMale.IsVisible = false;
                dateviewMale.IsVisible = true;

            }
        }
        /// <summary>
        /// Runs the same check on the second side's date buttons and resets the second side's
        /// pickers.
        /// </summary>
        async void validatedateFeMale()
        {
            DateTime ldt;
            try
            {
                ldt = new DateTime(Convert.ToInt32(btnyearFemale.Text), Convert.ToInt32(btnMonthFemale.Text), Convert.ToInt32(btnDateFemale.Text));
            }
            catch (Exception ex)
            {
                await DisplayAlert("Kundli Chakra 2020 Lite", "Invalid Date", "Ok");
                yearviewFemale.IsVisible = false;
                MonthviewFemale.IsVisible = false;
                dateviewFemale.IsVisible = true;

            }
        }

        /// <summary>
        /// Unlike the month picker, the day value is taken from the tapped button's Text.
        /// </summary>
        async void dateview_btnDateChangeMale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnDateMale.Text = btn.Text;

            await Task.Delay(500);
            dateviewMale.IsVisible = false;
            MonthviewMale.IsVisible = true;
        }

        private void Monthview_btnPreviousChangeMale(object sender, System.EventArgs e)
        {
            MonthviewMale.IsVisible = false;
            dateviewMale.IsVisible = true;
        }

        private void Monthview_btnNextChangeMale(object sender, System.EventArgs e)
        {
            MonthviewMale.IsVisible = false;
            yearviewMale.IsVisible = true;
        }

        private void yearview_btnNextChangeMale(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Choosing a year closes the chain. No date check runs here; it runs on the next month or
        /// year click, or on submit.
        /// </summary>
        private void yearview_btnYearChangeMale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnyearMale.Text = btn.Text;
            yearviewMale.IsVisible = false;
        }

        private void yearview_btnPreviousChangeMale(object sender, System.EventArgs e)
        {
            yearviewMale.IsVisible = false;
            MonthviewMale.IsVisible = true;
        }
        /// <summary>
        /// The second-side copies of the picker handlers follow, driving the Female-suffixed views
        /// and buttons in the same chain.
        /// </summary>
        private void btnDate_ClickedFemale(object sender, EventArgs e)
        {
            dateviewFemale.IsVisible = true;

        }

        private void btnMonth_ClickedFemale(object sender, EventArgs e)
        {
            MonthviewFemale.IsVisible = true;

            validatedateFeMale();
        }

        private void btnyear_ClickedFemale(object sender, EventArgs e)
        {
            yearviewFemale.IsVisible = true;

            validatedateFeMale();
        }

        private void dateview_btnNextChangeFemale(object sender, EventArgs e)
        {
            dateviewFemale.IsVisible = false;
            MonthviewFemale.IsVisible = true;
        }

        async void Monthview_btnMonthChangeFemale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnMonthFemale.Text = btn.ClassId;

            await Task.Delay(500);
            MonthviewFemale.IsVisible = false;
            yearviewFemale.IsVisible = true;
        }

        async void dateview_btnDateChangeFemale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnDateFemale.Text = btn.Text;

            await Task.Delay(500);
            dateviewFemale.IsVisible = false;
            MonthviewFemale.IsVisible = true;
        }

        private void Monthview_btnPreviousChangeFemale(object sender, System.EventArgs e)
        {
            MonthviewFemale.IsVisible = false;
            dateviewFemale.IsVisible = true;
        }

        private void Monthview_btnNextChangeFemale(object sender, System.EventArgs e)
        {
            MonthviewFemale.IsVisible = false;
            yearviewFemale.IsVisible = true;
        }

        private void yearview_btnNextChangeFemale(object sender, System.EventArgs e)
        {

        }

        private void yearview_btnYearChangeFemale(object sender, System.EventArgs e)
        {
            var btn = (Button)sender;
            btnyearFemale.Text = btn.Text;
            yearviewFemale.IsVisible = false;
        }

        private void yearview_btnPreviousChangeFemale(object sender, System.EventArgs e)
        {
            yearviewFemale.IsVisible = false;
            MonthviewFemale.IsVisible = true;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Resets the first side to a blank name, the male button and the current date and time,
        /// and clears its coordinates and time zone. The date parts use the same unpadded format as
        /// loadButtonValues.
        /// </summary>
        private void tapNew_Tapped(object sender, EventArgs e)
        {
            DateTime time = DateTime.Now;
            EntMName.Text = "";
            rbtnMale1.IsChecked = true;
            btnyearMale.Text = time.Year.ToString();
            btnMonthMale.Text = time.Month.ToString();
            btnDateMale.Text = time.Day.ToString();
            Mtime.Time = new TimeSpan(time.Hour, time.Minute, time.Second);
            entTimezoneMale.Text = "";
            entLattMale.Text = "";
            entLongMale.Text = "";
        }
        private void tapOpen1_Tapped(object sender, EventArgs e)
        {
            open("Male");
        }
        private void tapSave1_Tapped(object sender, EventArgs e)
        {
            save("Male");
        }
        /// <summary>
        /// Does the same reset for the second side, using rbtnMale2 and the Female-suffixed
        /// controls.
        /// </summary>
        private void tapNew2_Tapped(object sender, EventArgs e)
        {
            var time = DateTime.Now;
            EntFName.Text = "";
            rbtnMale2.IsChecked = true;
            btnyearFemale.Text = time.Year.ToString();
            btnMonthFemale.Text = time.Month.ToString();
            btnDateFemale.Text = time.Day.ToString();
            Ftime.Time = new TimeSpan(time.Hour, time.Minute, time.Second);
            entTimezoneFemale.Text = "";
            entLattFemale.Text = "";
            entLongFemale.Text = "";
        }
        private void tapOpen2_Tapped(object sender, EventArgs e)
        {
            open("Female");
        }

        private void tapSave2_Tapped(object sender, EventArgs e)
        {
            save("Female");
        }

        /// <summary>
        /// Opens the saved-record browser for one side and passes the side name through. Without a
        /// stored LoginCredential, the login page is pushed instead. With one, a failed permission
        /// check stops here without a message.
        /// </summary>
        async void open(string person = "")
        {
            if (Preferences.ContainsKey("LoginCredential"))
            {
                var check = await clsGen.checkPermission();
                if (!check)
                {
                    return;
                }
                var op = new openTorsatro(person);
                await Navigation.PushAsync(op);
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Saves one side as a JSON record, in this order: login and permission check, a popup that
        /// gives a folder name and a file name, creation of that folder under the torsatro root, an
        /// overwrite prompt if the file exists, then building and writing the record. Closing the
        /// popup without saving, or declining the overwrite, ends without writing anything.
        /// </summary>
        async void save(string person)
        {
            string torsatrofolder;
            if (Preferences.ContainsKey("LoginCredential"))
            {
                var check = await clsGen.checkPermission();
                if (!check)
                {
                    return;
                }
                var date = DateTime.Now;
                torsatrofolder = clsAPItorsatromethods.torsatrofile;

                // String.Contains is ordinal and case-sensitive, so "Female" does not contain
                // "Male". Only the first side's "Male" argument selects the first side's name here
                // and its values below.
                var name = person.Contains("Male") ? EntMName.Text : EntFName.Text;
                var popup = new PopupSaveFolder(name);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
                // The awaited popup result is used as the folder name. The file name, the save
                // flag and the chosen category are read from the popup afterwards.
                var result = await popup.PopupClosedTask;
                var filename = popup.Filename;
                if (popup.save)
                {
                    var folder = Path.Combine(torsatrofolder, result);
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }

                    string backingFile = Path.Combine(folder, filename + ".txt");
                    if (!File.Exists(backingFile))
                    {
                        // Creates an empty file and closes the handle at once. SaveData then
                        // truncates and rewrites it.
                        File.Create(backingFile).Close();
                    }
                    else
                    {
                        var answer = await DisplayAlert("Kundli Chakra", "File Already Exists.\nDo You Want to Replace?", "Replace", "No");
                        if (!answer)
                        {
                            return;
                        }
                    }

                    var bd = new Models.torsatro();
                    if (person.Contains("Male"))
                    {
                        setBDValuesFirstPerson(bd);
                    }
                    else
                    {
                        setBDValuesSecondPerson(bd);
                    }
                    bd.fileName = filename;
                    bd.Token = clsGen.Token;
                    // Every save gets a new id, even when it replaces an existing file.
                    bd.torsatroId = CreateRandomId();
                    bd.catid = popup.selecteditem.catid;
                    var torsatro = JsonConvert.SerializeObject(bd);


                    // Only the write is guarded. If it fails, an alert is shown and the method
                    // returns before the success message.
                    try
                    {
                        await SaveData(torsatro, backingFile, torsatrofolder);
                    }
                    catch (Exception)
                    {
                        await DisplayAlert(clsGen.appname, "Torsatro Not Saved", "Ok");
                        return;
                    }
                    await DisplayAlert("Saved", "Torsatro Saved", "Ok");


                }
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Writes Data followed by a line break and replaces any earlier content, because
        /// File.CreateText truncates. The path is the folder combined with the file name; when the
        /// file name is already rooted, Path.Combine returns it unchanged.
        /// </summary>
        public async Task SaveData(string Data, string filename, string folder)
        {
            var path = Path.Combine(folder, filename);
            using (StreamWriter writer = File.CreateText(path))
            {
                await writer.WriteLineAsync(Data);
                return;
            }
        }

        /// <summary>
        /// Random.Next excludes its upper bound, so ids run from "Bd0" to "Bd9999998". They have no
        /// padding, and there is no check against existing ids.
        /// </summary>
        private string CreateRandomId()
        {
            Random r = new Random();
            return "Bd" + r.Next(0, 9999999).ToString();
        }
        /// <summary>
        /// Reads the first side's controls into a record. Gender is "Male" when the male button is
        /// checked and "Female" otherwise, which matches the exact "Female" test used when loading.
        /// The ayanamsha comes from the app-wide setting, not from this page.
        /// </summary>
        private void setBDValuesFirstPerson(Models.torsatro bd)
        {
            bd.Name = EntMName.Text;
            bd.Date = btnDateMale.Text;
            bd.Month = btnMonthMale.Text;
            bd.Year = btnyearMale.Text;
            bd.Hour = Mtime.Time.Hours.ToString();
            bd.Minutes = Mtime.Time.Minutes.ToString();
            bd.Seconds = Mtime.Time.Seconds.ToString();
            bd.gender = rbtnMale1.IsChecked ? "Male" : "Female";
            bd.Zone = entTimezoneMale.Text;
            bd.Lattitude = entLattMale.Text;
            bd.Longitude = entLongMale.Text;
            bd.ayanmasa = clsAppSettings.Ayanamsha;
        }
        /// <summary>
        /// Second-side counterpart, reading the Female-suffixed controls and rbtnMale2 with the
        /// same gender rule.
        /// </summary>
        private void setBDValuesSecondPerson(Models.torsatro bd)
        {
            bd.Name = EntFName.Text;
            bd.Date = btnDateFemale.Text;
            bd.Month = btnMonthFemale.Text;
            bd.Year = btnyearFemale.Text;
            bd.Hour = Ftime.Time.Hours.ToString();
            bd.Minutes = Ftime.Time.Minutes.ToString();
            bd.Seconds = Ftime.Time.Seconds.ToString();
            bd.gender = rbtnMale2.IsChecked ? "Male" : "Female";
            bd.Zone = entTimezoneFemale.Text;
            bd.Lattitude = entLattFemale.Text;
            bd.Longitude = entLongFemale.Text;
            bd.ayanmasa = clsAppSettings.Ayanamsha;
        }
    }
}
