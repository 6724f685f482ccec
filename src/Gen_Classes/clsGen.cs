/*
 * Shared static helpers for a planet-chart app: session and settings state, date and time-zone
 * text conversions, planet colours and names, and storage of chart records. Chart records are
 * stored as JSON under clsAPItorsatromethods.torsatrofile/<catid>/<fileName>.txt.
 * getExistingbdList, SyncAllData and ReadFile read them back and keep only each file's last line.
 * syncData and getalltorsatro fetch records from the server and write new ones only after
 * isPathInFolder confirms the target stays inside that folder. For records whose state changed,
 * they await an UpdateView popup until it closes. The current chart input travels between pages as
 * JSON in Application.Current.Properties["bd"], which setDefaultTorsatro writes and
 * getCurrnettorsatro and getNumeroData read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Services;
using torsaTro.Models;
using torsaTro.Interfaces;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net.Http;
using torsaTro.AstroClasses;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using torsaTro.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.IO;
using System.Globalization;
using System.Text.RegularExpressions;
using static torsaTro.AstroClasses.clsAstroCalc;

namespace torsaTro.Gen_Classes
{
    public class clsGen
    {
        /// <summary>
        /// Session values are kept as statics, so every page in the process reads and overwrites
        /// the same copy.
        /// </summary>
        public static string Token;
        public static string userid;
        public static string sessionid;
        public static string email;
        public static string publickey = "YOUR_PUBLIC_KEY";
        public static popQuickKundli popQkKundli;
        public const string retrograde = "⁃";
        public const string combust = "☀";
        public const string exalted = "＋";
        public const string deb = "✷";
        /// <summary>
        /// NetConnected is read by getbCategoryFolder to choose between a server call and the
        /// cached group file.
        /// </summary>
        public static bool isUserLogin = false;
        public static bool loginMandatory = false;
        public static bool NetConnected = false;
        /// <summary>
        /// This is the base folder for saveBlobJson and readBlobJson. It is resolved once when the
        /// class is first used.
        /// </summary>
        public static string appStoragePath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        /// <summary>
        /// getbCategoryFolder replaces this list on each call. It is not cleared anywhere else.
        /// </summary>
        public static List<clsGroup> FolderCategory = new List<clsGroup>();
        /// <summary>
        /// syncData stamps this value onto uploaded records. When downloading, it drops records
        /// that still carry it.
        /// </summary>
        public const string appname = "Kundli Chakra 2021";
        /// <summary>
        /// Directory.CreateDirectory does nothing when the folder already exists. The Exists check
        /// only avoids the call.
        /// </summary>
        public static string getBioDataFolder()
        {
            string myDocumentsFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string Folder = myDocumentsFolder + "/" + "AstroBioData";
            if (Directory.Exists(Folder) == false)
            {
                Directory.CreateDirectory(Folder);
            }
            return Folder;
        }
        public static string CurrentPage { get; set; }
        public static string daysRemaining { get; set; }
        public static ObservableCollection<Orders> AllOrders { get; internal set; }
        /// <summary>
        /// FromHex parses the text once, when the class is first used.
        /// </summary>
        public static Color headingColor = (Color)ColorConverters.FromHex("#0068eb");
        /// <summary>
        /// Index 0 is "January", so a 1-based month number needs minus one here.
        /// </summary>
        public static string[] monthname = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        /// <summary>
        /// languageCode and countryCode both hold 15 entries, read by position. For example, index
        /// 12 gives "de" and "DE".
        /// </summary>
        public static string[] languageCode = new string[] { "en", "hi", "", "gu", "mr", "bn", "", "kn", "ml", "ta", "te", "fr", "de", "nl", "es" };
        public static string[] countryCode = new string[] { "IN", "IN", "IN", "IN", "IN", "IN", "IN", "IN", "IN", "IN", "IN", "FR", "DE", "NL", "ES" };
        /// <summary>
        /// Index 0 is an empty placeholder, so arrMonth[month] works directly with a 1-based month:
        /// arrMonth[3] is "Mar".
        /// </summary>
        public static string[] arrMonth = new string[] { "", "Jan", "Feb", "Mar", "Apr", "May", "Jun", "July", "Aug", "Sep", "Oct", "Nov", "Dec" };
        /// <summary>
        /// Xamarin.Forms reports -1 for a page's Width before it has been laid out, so callers
        /// early in startup can get that value.
        /// </summary>
        public static double getscreenwidth()
        {
            return Application.Current.MainPage.Width;
        }
        /// <summary>
        /// Day, month, hour, minute and second are padded to two digits, but the year is passed
        /// through as given. For example, ("5","3","2021","14","7","9") gives "05/03/2021
        /// 14:07:09 Hrs". Non-numeric parts throw FormatException from Convert.ToInt32.
        /// </summary>
        public static string getFormatedDate(string dd, string mm, string yy, string hh, string min, string ss)
        {
            dd = Convert.ToInt32(dd).ToString("00");
            mm = Convert.ToInt32(mm).ToString("00");
            hh = Convert.ToInt32(hh).ToString("00");
            min = Convert.ToInt32(min).ToString("00");
            ss = Convert.ToInt32(ss).ToString("00");
            return dd + "/" + mm + "/" + yy + "   " + hh + ":" + min + ":" + ss + " Hrs";
        }

        /// <summary>
        /// Color.FromHex reads "#RRGGBB"-style text.
        /// </summary>
        internal static Brush convertStringToBrush(string v)
        {
            return new SolidColorBrush(Color.FromHex(v));
        }

        /// <summary>
        /// Both invalid calendar dates and non-numeric text return false. For example, 31/2/2021
        /// fails in the DateTime constructor, and "x" fails in Convert.ToInt32.
        /// </summary>
        public static bool CheckValidDateTime(string dd, string mm, string yy)
        {
            try
            {
                DateTime testDT = new DateTime(Convert.ToInt32(yy), Convert.ToInt32(mm), Convert.ToInt32(dd));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Null, empty and "00" all give "0". A value with a leading zero and more than one
        /// character has every '0' removed, so "05" becomes "5". Values like "10" do not start with
        /// '0' and are returned unchanged.
        /// </summary>
        public static string getSignleDigitDate(string d)
        {
            if (string.IsNullOrEmpty(d) || d=="00")
                return "0";
            if (d[0].ToString() == "0"&& d.Length>1)

                d = d.Replace("0", "");
            return d;
        }

        /// <summary>
        /// The loading page comes from the platform IActivityIndicator service. The 100 ms delay
        /// yields so it can render before the caller continues. Pair each call with stopindicator.
        /// </summary>
        public static async Task startindicator()
        {
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
            await Task.Delay(100);
        }
        public static void stopindicator()
        {
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
        /// <summary>
        /// Maps a language picker position to clsAppSettings.DefaultLanguage. Values outside 0–14
        /// leave the current language unchanged. getselectLangIndex is the reverse mapping, so both
        /// chains must keep the same order.
        /// </summary>
        public static void changeLang(int pkrindex)
        {
            if (pkrindex == 0)
                clsAppSettings.DefaultLanguage = language.English;
            else if (pkrindex == 1)
                clsAppSettings.DefaultLanguage = language.Hindi;
            else if (pkrindex == 2)
                clsAppSettings.DefaultLanguage = language.Marathi;
            else if (pkrindex == 3)
                clsAppSettings.DefaultLanguage = language.Punjabi;
            else if (pkrindex == 4)
                clsAppSettings.DefaultLanguage = language.Gujarati;
            else if (pkrindex == 5)
                clsAppSettings.DefaultLanguage = language.Bengali;
            else if (pkrindex == 6)
                clsAppSettings.DefaultLanguage = language.Oriya;
            else if (pkrindex == 7)
                clsAppSettings.DefaultLanguage = language.Kannad;
            else if (pkrindex == 8)
                clsAppSettings.DefaultLanguage = language.Malayalam;
            else if (pkrindex == 9)
                clsAppSettings.DefaultLanguage = language.Tamil;
            else if (pkrindex == 10)
                clsAppSettings.DefaultLanguage = language.Telgu;
            else if (pkrindex == 11)
                clsAppSettings.DefaultLanguage = language.French;
            else if (pkrindex == 12)
                clsAppSettings.DefaultLanguage = language.German;
            else if (pkrindex == 13)
                clsAppSettings.DefaultLanguage = language.Dutch;
            else if (pkrindex == 14)
                clsAppSettings.DefaultLanguage = language.Spanish;
        }
        /// <summary>
        /// This is the reverse of changeLang. Any language not listed falls back to 0, the English
        /// position.
        /// </summary>
        public static int getselectLangIndex()
        {
            int lang = 0;
            if (clsAppSettings.DefaultLanguage == language.English)
                lang = 0;
            else if (clsAppSettings.DefaultLanguage == language.Hindi)
                lang = 1;
            else if (clsAppSettings.DefaultLanguage == language.Marathi)
                lang = 2;
            else if (clsAppSettings.DefaultLanguage == language.Punjabi)
                lang = 3;
            else if (clsAppSettings.DefaultLanguage == language.Gujarati)
                lang = 4;
            else if (clsAppSettings.DefaultLanguage == language.Bengali)
                lang = 5;
            else if (clsAppSettings.DefaultLanguage == language.Oriya)
                lang = 6;
            else if (clsAppSettings.DefaultLanguage == language.Kannad)
                lang = 7;
            else if (clsAppSettings.DefaultLanguage == language.Malayalam)
                lang = 8;
            else if (clsAppSettings.DefaultLanguage == language.Tamil)
                lang = 9;
            else if (clsAppSettings.DefaultLanguage == language.Telgu)
                lang = 10;
            else if (clsAppSettings.DefaultLanguage == language.French)
                lang = 11;
            else if (clsAppSettings.DefaultLanguage == language.German)
                lang = 12;
            else if (clsAppSettings.DefaultLanguage == language.Dutch)
                lang = 13;
            else if (clsAppSettings.DefaultLanguage == language.Spanish)
                lang = 14;
            return lang;
        }
        /// <summary>
        /// Formats as 12-hour time with an en-US AM/PM marker. For example, (5,3,2021,14,7,9) gives
        /// "05-03-2021 02:07:09 PM". Invalid dates throw, unlike CheckValidDateTime.
        /// </summary>
        public static string getDateTime(string Date, string Month, string Year, string Hour, string Minutes, string Seconds)
        {
            return new DateTime(Convert.ToInt32(Year), Convert.ToInt32(Month), Convert.ToInt32(Date), Convert.ToInt32(Hour), Convert.ToInt32(Minutes), Convert.ToInt32(Seconds)).ToString("dd-MM-yyyy hh:mm:ss tt", CultureInfo.CreateSpecificCulture("en-US"));
        }
        /// <summary>
        /// Returns null when no credential has been stored. Otherwise it rebuilds the user from the
        /// JSON saved under "LoginCredential".
        /// </summary>
        public static clsUserDetails getLoginCredential()
        {
          if(Xamarin.Essentials.Preferences.ContainsKey("LoginCredential"))
            {
                clsUserDetails userdetail = JsonConvert.DeserializeObject<clsUserDetails>(Xamarin.Essentials.Preferences.Get("LoginCredential",""));
                return userdetail;
            }
            return null;
        }
        /// <summary>
        /// Latitude and longitude join the number with its hemisphere letter from the default
        /// place. For example, "28.40" + "N" becomes "28.40N". The date and time are taken from the
        /// device clock at the moment of the call.
        /// </summary>
        public static torsatro getdefaultBd()
        {
            torsatro bd = new torsatro();
            bd.Name = "Anil Mehra";
            placeList place = GetDefaultPlace();
            bd.Lattitude = place.latitude + place.latsign;
            bd.Longitude = place.longitude + place.longsign;
            bd.Zone = place.zone;
            bd.TimeZone = place.Timezone;
            bd.Place = place.placename;
            bd.Country = place.country;
            bd.City = place.cityname;
            DateTime date = DateTime.Now;
            bd.Date = date.Day.ToString();
            bd.Month = date.Month.ToString();
            bd.Year = date.Year.ToString();
            bd.Hour = date.Hour.ToString();
            bd.Minutes = date.Minute.ToString();
            bd.Seconds = date.Second.ToString();
            bd.ayanmasa = Ayanamsa.ayanNCLahari;
            bd.WarTimeHour = "0";
            bd.WarTimeMin = "0";
            bd.WartimeSign = "+";
            return bd;
        }
        /// <summary>
        /// On the first call with nothing stored, the built-in Delhi place is saved under
        /// "DefaultPlace". Later calls deserialize that saved copy, so a place stored by other code
        /// takes precedence.
        /// </summary>
        public static placeList GetDefaultPlace()
        {
            placeList place;
            string defaultplace= Xamarin.Essentials.Preferences.Get("DefaultPlace", "");
            if (string.IsNullOrEmpty(defaultplace))
            {
                place = new placeList()
                {
                    placename = "Delhi",
                    cityname = "Delhi",
                    country="India",
                    latitude = "28.40",
                    longitude = "77.13",
                    latsign = "N",
                    longsign = "E",
                    statename="Delhi",
                    Timezone="5.30",
                    zone="82.30",
                    zonesign="E"
                };
                Xamarin.Essentials.Preferences.Set("DefaultPlace", JsonConvert.SerializeObject(place));
            }
            else
            {
                place = JsonConvert.DeserializeObject<placeList>(defaultplace);
            }
            return place;
        }

        /// <summary>
        /// Converts between a longitude-style zone ("82.30E", meaning degrees.minutes of arc) and a
        /// UTC offset ("5.30", meaning hours.minutes), at 4 minutes of time per degree. Text after
        /// the dot is read as whole minutes, and output minutes are truncated and not zero-padded.
        /// Null or whitespace input gives an empty string.
        /// </summary>
        public static string zonetoUTC(string str)
        {
            if (!string.IsNullOrWhiteSpace(str))
            {
                string zone = "";
                string dir = null;
                str = str.ToUpper();
                int doublez;
                int minz;
                // The direction letter decides the mode. With E or W, the input is arc and
                // converts to an hour offset. Without either, the input is read as a signed hour
                // offset and converts to arc.
                if (str.Contains("E"))
                    dir = "E";
                else if (str.Contains("W"))
                    dir = "W";
                if (dir != null)
                {
                    string text = str;
                    // The dotted form assumes the direction letter is the last character and
                    // strips it before splitting. For example, "82.30E" gives 82 and 30. The
                    // undotted form splits on the letter itself, so "82E30" also gives 82 and 30.
                    if (text.Contains("."))
                    {
                        text = text.Substring(0, text.Length - 1);
                        string[] arr = text.Split(Convert.ToChar("."));
                        doublez = int.Parse(arr[0]);
                        minz = int.Parse(arr[1]);
                    }
                    else
                    {
                        string[] arr = text.Split(Convert.ToChar(dir));
                        doublez = int.Parse(arr[0]);
                        minz = int.Parse(arr[1]);
                    }
                    // Arc minutes times 4 gives seconds of time, and dividing by 3600 gives hours.
                    // For example, (82*60+30)*4/3600 = 5.5 hours, which gives inmin 30 and the
                    // result "5.30". For 77.13E, 18532/3600 = 5.147…, which gives "5.8".
                    double hr = ((doublez * 60) + minz) * 4d / 60d / 60d;
                    double inmin = (hr - (int)hr) * 60;
                    if (dir == "E")
                        zone = ((int)hr).ToString() + "." + ((int)inmin).ToString();
                    else
                        zone = "-" + ((int)hr).ToString() + "." + ((int)inmin).ToString();
                }
                else
                {
                    // double.Parse uses the current culture, and text it cannot read throws.
                    double d = double.Parse(str);
                    string text;
                    if (!string.IsNullOrEmpty(str))
                    {
                        // Offsets outside -12 to 13 hours fall through with zone still empty, so
                        // an empty string is returned.
                        if ((d >= -12 && d <= 13))
                        {
                            if (str.Contains("-"))
                                text = str.Substring(1, str.Length - 1);
                            else
                                text = str;
                            string[] spl = text.Split(Convert.ToChar("."));
                            doublez = int.Parse(spl[0]);
                            if (spl.Count() > 1)
                                minz = int.Parse(spl[1]);
                            else
                                minz = 0;
                            // Minutes of time divided by 4 gives degrees. For example, "5.30"
                            // gives (5*60+30)/4 = 82.5, so the result is "82.30E", and "-5.30"
                            // gives "82.30W". "5.3" is read as 5h03m: (300+3)/4 = 75.75, giving
                            // "75.45E".
                            double hr = ((((double)doublez * 60) + (double)minz) / 4d);

                            double min = (hr - (int)hr) * 60;
                            string val = ((int)hr).ToString() + "." + ((int)min).ToString();
                            if (str.Contains("-"))
                                zone = val + "W";
                            else
                                zone = val + "E";
                        }
                    }
                    else
                    {
                        zone = "0";
                    }
                }
                return zone;
            }
            else
            {
                return String.Empty;
            }

        }

        /// <summary>
        /// The number's text never starts with a letter, so only the exact digit checks can match.
        /// For example, 1 gives pl2 and 10 gives pl11, because "10" is not equal to "1". Negative
        /// or larger numbers give black.
        /// </summary>
        public static Xamarin.Forms.Color getPlanetColor(int plno)
        {
            string pl = plno.ToString();
            if (string.IsNullOrEmpty(pl))
                return Color.Black;
            pl = pl.ToUpper();
            if (pl.StartsWith("ASC") || pl.StartsWith("AS") || pl.Equals("0"))
                return clsAppSettings.pl1;
            else if (pl.StartsWith("SUN") || pl.StartsWith("SU") || pl.Equals("1"))
                return clsAppSettings.pl2;
            else if (pl.StartsWith("MOO") || pl.StartsWith("MO") || pl.Equals("2"))
                return clsAppSettings.pl3;
            else if (pl.StartsWith("MAR") || pl.StartsWith("MA") || pl.Equals("3"))
                return clsAppSettings.pl4;
            else if (pl.StartsWith("MER") || pl.StartsWith("ME") || pl.Equals("4"))
                return clsAppSettings.pl5;
            else if (pl.StartsWith("JUP") || pl.StartsWith("JU") || pl.Equals("5"))
                return clsAppSettings.pl6;
            else if (pl.StartsWith("VEN") || pl.StartsWith("VE") || pl.Equals("6"))
                return clsAppSettings.pl7;
            else if (pl.StartsWith("SAT") || pl.StartsWith("SA") || pl.Equals("7"))
                return clsAppSettings.pl8;
            else if (pl.StartsWith("RAH") || pl.StartsWith("RA") || pl.Equals("8"))
                return clsAppSettings.pl9;
            else if (pl.StartsWith("KET") || pl.StartsWith("KE") || pl.Equals("9"))
                return clsAppSettings.pl10;
            else if (pl.StartsWith("URA") || pl.StartsWith("UR") || pl.Equals("10"))
                return clsAppSettings.pl11;
            else if (pl.StartsWith("NEP") || pl.StartsWith("NE") || pl.Equals("11"))
                return clsAppSettings.pl12;
            else if (pl.StartsWith("PLU") || pl.StartsWith("PL") || pl.Equals("12"))
                return clsAppSettings.pl13;
            return Color.Black;
        }
        /// <summary>
        /// The string checks run top to bottom after ToUpper, so the first matching prefix decides.
        /// For example, "Sun" and "su" give pl2, and "Mars" gives pl4. Any text starting with "AS"
        /// maps to pl1, and unmatched text gives black.
        /// </summary>
        public static Xamarin.Forms.Color getPlanetColor(string planetName)
        {
            if (string.IsNullOrEmpty(planetName))
                return Color.Black;
            planetName = planetName.ToUpper();
            if (planetName.StartsWith("ASC")|| planetName.StartsWith("AS") || planetName.Equals("0"))
                return clsAppSettings.pl1;
            else if (planetName.StartsWith("SUN") || planetName.StartsWith("SU") || planetName.Equals("1"))
                return clsAppSettings.pl2;
            else if (planetName.StartsWith("MOO") || planetName.StartsWith("MO") || planetName.Equals("2"))
                return clsAppSettings.pl3;
            else if (planetName.StartsWith("MAR") || planetName.StartsWith("MA") || planetName.Equals("3"))
                return clsAppSettings.pl4;
            else if (planetName.StartsWith("MER") || planetName.StartsWith("ME") || planetName.Equals("4"))
                return clsAppSettings.pl5;
            else if (planetName.StartsWith("JUP") || planetName.StartsWith("JU") || planetName.Equals("5"))
                return clsAppSettings.pl6;
            else if (planetName.StartsWith("VEN") || planetName.StartsWith("VE") || planetName.Equals("6"))
                return clsAppSettings.pl7;
            else if (planetName.StartsWith("SAT") || planetName.StartsWith("SA") || planetName.Equals("7"))
                return clsAppSettings.pl8;
            else if (planetName.StartsWith("RAH") || planetName.StartsWith("RA") || planetName.Equals("8"))
                return clsAppSettings.pl9;
            else if (planetName.StartsWith("KET") || planetName.StartsWith("KE") || planetName.Equals("9"))
                return clsAppSettings.pl10;
            else if (planetName.StartsWith("URA") || planetName.StartsWith("UR") || planetName.Equals("10"))
                return clsAppSettings.pl11;
            else if (planetName.StartsWith("NEP") || planetName.StartsWith("NE" )|| planetName.Equals("11"))
                return clsAppSettings.pl12;
            else if (planetName.StartsWith("PLU") || planetName.StartsWith("PL") || planetName.Equals("12"))
                return clsAppSettings.pl13;
            return Color.Black;
        }
        //planets
        //ascendat 0
        //sun 1
        //moon 2
        //mars 3
        //merk 4
        //jup 5
        //ven 6
        //sat 7
        //rah 8
        //ket 9
        //urans 10
        //nep 11
        //plu 12
        internal static string getPlnetLangwise(int index,bool retshort = true)
        {
            // Only Hindi has its own arrays. Every other DefaultLanguage, including the other
            // Indian languages, gets the English names. The index follows the planet numbering
            // listed above.
            if(clsAppSettings.DefaultLanguage==language.Hindi)
            {
                if (retshort)
                    return planetShortHin[index];
                else
                    return planetLongHin[index];
            }
            else
            {
                if (retshort)
                    return planetShortEng[index];
                else
                    return planetLongEng[index];
            }
        }
        /// <summary>
        /// This reads Application.Current.Properties, the per-app dictionary used elsewhere in this
        /// class for "bd" and "NumerologyInput".
        /// </summary>
        public static bool CheckPropertiesContains(string propertyname)
        {
            if (Application.Current.Properties.ContainsKey(propertyname))
                return true;
            else
                return false;
        }
        /// <summary>
        /// Runs only when a login credential has been stored. When online, it posts the in-memory
        /// App.userdet if that has a Userid. When offline, it reads the cached group file. Whatever
        /// list results is passed to clsAPItorsatromethods.createGroupfile.
        /// </summary>
        public static void getbCategoryFolder()
        {
          if(  Xamarin.Essentials.Preferences.ContainsKey("LoginCredential"))
            {
                string response = "";
                clsUserDetails loginCredential = App.userdet;
                if (NetConnected)
                {
                    if (!string.IsNullOrEmpty(loginCredential.Userid))
                    {
                        response = clsApi.PostApijson("bd/getCat", JsonConvert.SerializeObject(loginCredential), "https://dev.chartsync.example/");
                    }
                }
                else
                {
                    // File.ReadAllText throws if the cached file does not exist, and nothing in
                    // this method catches that.
                    response = File.ReadAllText(clsAPItorsatromethods.torsatrofoldersfile);
                }
                try
                {
                    FolderCategory = JsonConvert.DeserializeObject<List<clsGroup>>(response);
                }
                catch
                {
                    FolderCategory = new List<clsGroup>();
                    if (FolderCategory.Equals(null) || FolderCategory.Count <= 0)
                    {
                        FolderCategory.Add(new clsGroup() { catid = "other", catname = "Torsatro" });
                    }
                }
                clsAPItorsatromethods.createGroupfile(FolderCategory);
            }
        }

        /// <summary>
        /// Only subfolders one level below torsatrofile are scanned, so files sitting directly in
        /// the root are not read. Each file contributes its last line, which is the JSON written by
        /// SaveData or syncData.
        /// </summary>
        public static List<torsatro> getExistingbdList()
        {
            List<torsatro> lstExistingFiles = new List<torsatro>();
            string[] folders = Directory.GetDirectories(clsAPItorsatromethods.torsatrofile);
            foreach (var folder in folders)
            {
                string[] files = Directory.GetFiles(folder);
                foreach (string f in files)
                {
                    string text = string.Empty;
                    using (StreamReader reader = new StreamReader(f, true))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            text = line;
                        }
                    }
                    try
                    {
                        torsatro bd1 = JsonConvert.DeserializeObject<torsatro>(text);
                        if (bd1 != null)
                            lstExistingFiles.Add(bd1);
                    }
                    catch (Exception)
                    { }
                }
            }
            return lstExistingFiles;
        }
        /// <summary>
        /// Returns true only when a manual upload (synconly false) gets a response containing
        /// "Successfull". Every other completed path returns false, even after writing files or
        /// showing the popup. A null App.userdet stops it before any network call.
        /// </summary>
        public static async Task<bool> syncData(bool synconly)
        {
            string Folder = clsAPItorsatromethods.torsatrofile;
            List<torsatro> lstExistingFiles = getExistingbdList();
            List<displaychanges> changes = new List<displaychanges>();
            clsUserDetails credential = App.userdet;
            if (credential == null)
                return false;
            if (lstExistingFiles != null && lstExistingFiles.Count > 0)
            {
                // Only the first local record is given the user id, secret and client id from
                // clsSetting. The rest of the list is sent without them.
                lstExistingFiles[0].Userid = clsSetting.userid;
                lstExistingFiles[0].apisecretkey = clsSetting.secretkey_bd;
                lstExistingFiles[0].clientid = clsSetting.clientid_bd;
            }

            var response = "";
            if (synconly)
            {
                response = clsApi.webResponsePost(JsonConvert.SerializeObject(new bdUserDetails() { Userid = clsSetting.userid, Token = credential.Token }), "https://dev.chartsync.example/bd/getall");
            }
            else
            {
                // Each upload is stamped with appname so the download filter below can recognise
                // and skip records this app sent.
                lstExistingFiles.ForEach(x => x.appName = appname);
                response = clsApi.webResponsePost(JsonConvert.SerializeObject(lstExistingFiles), "https://dev.chartsync.example/bd/syncManually");
                // When the response lacks the success text, execution falls through and the
                // response is parsed as a list of records, like a download.
                if (response.Contains("Successfull"))
                {
                    return true;
                }
            }

            List<torsatro> lstFiles = JsonConvert.DeserializeObject<List<torsatro>>(response);
            List<torsatro> diffFiles = new List<torsatro>();
            try
            {
                // A server record is kept in any of three cases. It has no local copy with the
                // same torsatroId, or the local copy differs in status or is older by
                // lastUpdatedt, or its status is 1.
                diffFiles = lstFiles.Cast<torsatro>().Where((bd) =>
                   !lstExistingFiles.Any(x => x.torsatroId == bd.torsatroId) ||
                   lstExistingFiles.Any(x => x.torsatroId == bd.torsatroId && (bd.status != x.status || bd.lastUpdatedt > x.lastUpdatedt)) ||
                   bd.status == 1).ToList<torsatro>();
            }
            catch (ArgumentNullException)
            {
                diffFiles = lstFiles;
            }
            if (diffFiles != null && diffFiles.Count > 0)
            {
                // This drops records still stamped with this app's name, and any with status 4.
                diffFiles = diffFiles.FindAll(x => x.appName != appname && x.status != 4);
                foreach (torsatro f in diffFiles)
                {
                    // Status 0 records are written straight to disk. Any other status is collected
                    // for the user to review in UpdateView.
                    if (f.status == 0)
                    {
                        string filedir = Folder + "/" + f.catid + "/" + f.fileName + ".txt";
                        // catid and fileName come from the server, so the path is written only
                        // when it resolves inside Folder. This keeps a value such as "../x" from
                        // writing elsewhere.
                        if (isPathInFolder(Folder, filedir))
                        {
                            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filedir));
                            if (!File.Exists(filedir))
                            {
                                File.Create(filedir).Close();
                            }
                            File.WriteAllText(filedir, JsonConvert.SerializeObject(f));
                        }
                    }
                    else
                    {
                        changes.Add(new displaychanges()
                        {
                            Name = f.Name,
                            Id = f.torsatroId,
                            Token = f.Token,
                            Userid = f.Userid,
                            status = f.status,
                            lastUpdatedt = f.lastUpdatedt,
                        });
                    }
                }
                // The method waits until the popup closes, so callers resume only after the user
                // has dealt with the listed changes.
                if (changes.Count > 0)
                {
                    UpdateView update = new UpdateView(changes);
                    await PopupNavigation.PushAsync(update);
                    await update.PopupClosedTask;
                }
            }
            else
                diffFiles = new List<torsatro>();
            return false;
        }
        /// <summary>
        /// Uses ReadFile for each file, so unreadable files are left out. The result is the
        /// server's response text, or "No Data Found to Sync" when no record could be read.
        /// </summary>
        public static string SyncAllData()
        {
            string[] folders = Directory.GetDirectories(clsAPItorsatromethods.torsatrofile);
            List<torsatro> lstExistingFiles = new List<torsatro>();
            foreach (var folder in folders)
            {
                string[] files = Directory.GetFiles(folder);
                foreach (string f in files)
                {
                    torsatro bd = ReadFile(f);
                    if (bd != null)
                        lstExistingFiles.Add(bd);
                }
            }
            if (lstExistingFiles.Count > 0)
            {
                return clsApi.PostApijson("bd/Syncupdate", JsonConvert.SerializeObject(lstExistingFiles), "https://dev.chartsync.example/");
            }
            return "No Data Found to Sync";
        }
        /// <summary>
        /// Downloads every record for the logged-in user. New records are saved locally, while
        /// existing files are never overwritten; changes are only reported. Returns false for a
        /// missing credential, or when parsing, file access or the popup throws. A response that
        /// parses to null throws in the foreach and also returns false.
        /// </summary>
        public static async Task<bool> getalltorsatro()
        {
            string Folder = clsAPItorsatromethods.torsatrofile;
            clsUserDetails credential = App.userdet;
            if (credential == null)
                return false;
            string response = clsApi.webResponsePost(JsonConvert.SerializeObject(new bdUserDetails() { Userid = credential.Userid, Token = credential.Token }), "https://dev.chartsync.example/bd/getall");
            try
            {
                List<displaychanges> changes = new List<displaychanges>();
                List<torsatro> lstFiles = JsonConvert.DeserializeObject<List<torsatro>>(response);
                foreach (torsatro f in lstFiles)
                {
                    string filedir = System.IO.Path.Combine(Folder, f.catid);
                    string filename = System.IO.Path.Combine(filedir, f.fileName + ".txt");
                    // Both the category folder and the file are checked against Folder before
                    // anything is created, so server values cannot place files outside it.
                    if (!isPathInFolder(Folder, filedir) || !isPathInFolder(Folder, filename))
                    {
                        continue;
                    }
                    if (!Directory.Exists(filedir))
                    {
                        Directory.CreateDirectory(filedir);
                    }
                    if (!File.Exists(filename))
                    {
                        // SaveData recreates the file through File.CreateText, so the empty file
                        // made here is overwritten with the record.
                        File.Create(filename).Close();
                        await SaveData(JsonConvert.SerializeObject(f), filename);
                    }
                    else
                    {
                        var localdata = ReadFile(filename);
                        // Unlike syncData, a change is reported only when the status differs and
                        // the server copy is newer. A local file that cannot be read (null) is
                        // never reported.
                        if (localdata != null && f.status != localdata.status && f.lastUpdatedt > localdata.lastUpdatedt)
                        {
                            changes.Add(new displaychanges()
                            {
                                Name = f.Name,
                                Id = f.torsatroId,
                                Token = f.Token,
                                Userid = f.Userid,
                                status = f.status,
                                filePath = filename,
                                lastUpdatedt = f.lastUpdatedt,
                            });
                        }
                    }
                }
                if (changes.Count > 0)
                {
                    UpdateView update = new UpdateView(changes);
                    await PopupNavigation.PushAsync(update);
                    await update.PopupClosedTask;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Write failures are swallowed, so callers cannot tell whether the record was saved.
        /// WriteLineAsync ends the file with a newline, and the last-line readers rely on that
        /// layout.
        /// </summary>
        public static async Task SaveData(string Data, string filename)
        {
            try
            {
                using (StreamWriter writer = File.CreateText(filename))
                {
                    await writer.WriteLineAsync(Data);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Both paths are made absolute and given exactly one trailing separator before the prefix
        /// test. For example, root "/data/bd/" matches "/data/bd/x/y.txt/" but not "/data/bdx/". An
        /// empty folder means the current directory. The comparison is ordinal, so case differences
        /// count as outside.
        /// </summary>
        private static bool isPathInFolder(string folder, string path)
        {
            string root = System.IO.Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.Ordinal);
        }
        /// <summary>
        /// Keeps only the last line of the file, matching how records are written. Returns null for
        /// a missing or unreadable file or for invalid JSON.
        /// </summary>
        private static torsatro ReadFile(string path)
        {
            try
            {
                string text = "";
                using (StreamReader reader = new StreamReader(path, true))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        text = line;
                    }
                }
                var data = JsonConvert.DeserializeObject<torsatro>(text);
                return data;
            }
            catch (Exception)
            {
            }
            return null;
        }
        private Color rgbToclor(int r, int g, int b)
        {
            return System.Drawing.Color.FromArgb(r, g, b);
        }
        /// <summary>
        /// Both ends are inclusive, so find equal to Starts or End returns true.
        /// </summary>
        public static bool dateFallsBetween(DateTime find, DateTime Starts, DateTime End)
        {
            if (Starts <= find && End >= find)
                return true;
            return false;
        }
        /// <summary>
        /// The text is parsed with hi-IN date conventions, so day and month order follow that
        /// culture. With the default time, "05-03-2021" gives midnight on 5 March 2021. Failure
        /// returns DateTime.MinValue, so callers test for that value instead of catching.
        /// </summary>
        public static DateTime converttoDatetime(string Date, string Time = "0:0:0")
        {
            try
            {
                DateTime doj;
                doj = Convert.ToDateTime(Date + " " + Time, CultureInfo.GetCultureInfo("hi-IN").DateTimeFormat);
                return doj;
            }
            catch(Exception)
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Falls back to a fresh record when no "bd" property exists or it deserializes to null.
        /// The fallback uses the current time and fixed coordinates for both birth and transit, and
        /// takes ayanamsha and Rahu/Ketu from clsAppSettings. The fallback is not stored back into
        /// Properties.
        /// </summary>
        public static torsatro getCurrnettorsatro()
        {
            torsatro bd = null;
            if (CheckPropertiesContains("bd"))
                bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
            if (bd == null)
            {
                bd = new torsatro();
                DateTime date = DateTime.Now;
                bd.Date = date.Day.ToString();
                bd.Month = date.Month.ToString();
                bd.Year = date.Year.ToString();
                bd.Hour = date.Hour.ToString();
                bd.Minutes = date.Minute.ToString();
                bd.Seconds = date.Second.ToString();
                bd.Lattitude = "28.40N";
                bd.Longitude = "77.13E";
                bd.TimeZone = "5.30";
                bd.ayanmasa = clsAppSettings.Ayanamsha;
                bd.truerahuketu = clsAppSettings.rahuketu;
                bd.WarTimeHour = "0";
                bd.WarTimeMin = "0";
                bd.WartimeSign = "0";

                //transit
                bd.TransitDate = date.Day.ToString();
                bd.TransitMonth = date.Month.ToString();
                bd.TransitYear = date.Year.ToString();
                bd.TransitHour = date.Hour.ToString();
                bd.TransitMinutes = date.Minute.ToString();
                bd.TransitSeconds = date.Second.ToString();
                bd.TransitLattitude = "28.40N";
                bd.TransitLongitude = "77.13E";
                bd.TransitTimeZone = "5.30";
            }
            return bd;
        }
        /// <summary>
        /// Checks "CurrentTransitPlace" first, then "TransitPlace", then the default place.
        /// GetDefaultPlace may store Delhi as a side effect.
        /// </summary>
        public static placeList getTransitPlace()
        {
            placeList CurrentTransitPlace;
            if (Xamarin.Essentials.Preferences.ContainsKey("CurrentTransitPlace"))
            {
                CurrentTransitPlace = JsonConvert.DeserializeObject<placeList>(Xamarin.Essentials.Preferences.Get("CurrentTransitPlace",""));
            }
            else if (Xamarin.Essentials.Preferences.ContainsKey("TransitPlace"))
            {
                CurrentTransitPlace = JsonConvert.DeserializeObject<placeList>(Xamarin.Essentials.Preferences.Get("TransitPlace", ""));
            }
            else
            {
                CurrentTransitPlace = GetDefaultPlace();
            }
            return CurrentTransitPlace;
        }
        /// <summary>
        /// Each mask from 1 to 2^n-1 selects a non-empty subset, and the leftmost bit maps to
        /// list[0]. For [1,2,3], mask 1 ("001") gives "3", mask 5 ("101") gives "13", and mask 7
        /// gives "123", so there are seven entries in total. An empty list gives no entries.
        /// </summary>
        public static List<string> GetCombination(List<int> list)
        {
            List<string> charries = new List<string>();
            double count = Math.Pow(2, list.Count);
            for (int i = 1; i <= count - 1; i++)
            {
                string str = Convert.ToString(i, 2).PadLeft(list.Count, '0');
                string z = "";
                for (int j = 0; j < str.Length; j++)
                {
                    if (str[j] == '1')
                    {
                        // Numbers are joined as text with no separator, so [12,3] with both bits
                        // set gives "123".
                        z += list[j];
                        Console.Write(list[j]);
                    }
                }
                charries.Add(z);
                Console.WriteLine();
            }
            return charries;
        }
        /// <summary>
        /// Produces one string per position: that character followed by the others in their
        /// original order. For example, "123" gives "123", "213" and "312". This is n strings, not
        /// every ordering. An empty string gives an empty list.
        /// </summary>
        public static List<string> perumation(string no)
        {
            List<string> charries = new List<string>();
            int length = no.Length;
            for (int i = 0; i < length; i++)
            {
                string temp = no[i].ToString();
                for (int j = 0; j < length; j++)
                {
                    if (i != j)
                    {
                        temp += no[j].ToString();
                    }
                }
                charries.Add(temp);
            }
            return charries;
        }
        /// <summary>
        /// A saved "NumerologyInput" wins. Otherwise name, date and gender are copied from the "bd"
        /// chart, or fixed defaults are used. The result, with clsApi.MyAPIKey attached, is stored
        /// back under "NumerologyInput", so later calls return this same input.
        /// </summary>
        public static bdshort getNumeroData()
        {
                bdshort bd = new bdshort();
            bool isSavedInput = false;
            try
            {
                if (CheckPropertiesContains("NumerologyInput"))
                {
                    bd = (bdshort)Application.Current.Properties["NumerologyInput"];
                    isSavedInput = true;
                }
            }
            catch (Exception)
            {
                bd.Name = "Anil Mehra";
                bd.Date = "01";
                bd.Month = "01";
                bd.Year = "2000";
                bd.gender = "Male";
            }
            if (!isSavedInput)
            {
                if (CheckPropertiesContains("bd"))
                {
                    torsatro bd1 = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                    bd.Name = bd1.Name;
                    bd.Date = bd1.Date;
                    bd.Month = bd1.Month;
                    bd.Year = bd1.Year;
                    bd.gender = bd1.gender;
                }
                else
                {
                    bd.Name = "Anil Mehra";
                    bd.Date = "01";
                    bd.Month = "01";
                    bd.Year = "2000";
                    bd.gender = "Male";
                }
            }
            bd.MyAPIKey = clsApi.MyAPIKey;
            Application.Current.Properties["NumerologyInput"] = bd;
            return bd;
        }
        /// <summary>
        /// Overwrites the "bd" property with a fresh chart at the current time. getCurrnettorsatro
        /// and getNumeroData pick this up on their next call.
        /// </summary>
        public static void setDefaultTorsatro()
        {
            torsatro bd = new torsatro();
            DateTime date = DateTime.Now;
            bd.Date = date.Day.ToString();
            bd.Month = date.Month.ToString();
            bd.Year = date.Year.ToString();
            bd.Hour = date.Hour.ToString();
            bd.Minutes = date.Minute.ToString();
            bd.Seconds = date.Second.ToString();
            bd.Lattitude = "28.40N";
            bd.Longitude = "77.13E";
            bd.WarTimeHour = "0";
            bd.WarTimeMin = "0";
            bd.WartimeSign = "0";
            bd.ayanmasa = Ayanamsa.ayanNCLahari;
            Application.Current.Properties["bd"] = JsonConvert.SerializeObject(bd);
        }
        public static string removeSpecialCharacter(string text)
        {
            return Regex.Replace(text, "^[A-Za-z]", "");
        }
        /// <summary>
        /// Storage permission is requested on the app's very first launch even when it is already
        /// granted, and on any later launch where it is not granted. The request's result is used
        /// only if it contains an entry for Storage.
        /// </summary>
        public static async Task<bool> checkPermission()
        {
            Plugin.Permissions.Abstractions.PermissionStatus WritePermissionStatus = await Plugin.Permissions.CrossPermissions.Current.CheckPermissionStatusAsync(Plugin.Permissions.Abstractions.Permission.Storage);
            if (VersionTracking.IsFirstLaunchEver||WritePermissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                Dictionary<Permission, Plugin.Permissions.Abstractions.PermissionStatus> resultWritePermission = await Plugin.Permissions.CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                if (resultWritePermission.ContainsKey(Plugin.Permissions.Abstractions.Permission.Storage))
                    WritePermissionStatus = resultWritePermission[Plugin.Permissions.Abstractions.Permission.Storage];
            }
            if (WritePermissionStatus == Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                return true;
            return false;

        }
        /// <summary>
        /// Returns a snapshot of the device's name, model, maker, OS version, platform, idiom and
        /// type, taken from Xamarin.Essentials DeviceInfo.
        /// </summary>
        public static clsDeviceDetails getDeviceDetails()
        {
            return new clsDeviceDetails()
            {
                Name = DeviceInfo.Name,
                Model=DeviceInfo.Model,
                Manufacturer=DeviceInfo.Manufacturer,
                Version=DeviceInfo.VersionString,
                Platform=DeviceInfo.Platform.ToString(),
                Idiom=DeviceInfo.Idiom.ToString(),
                DeviceType=DeviceInfo.DeviceType.ToString(),
            };
        }
        /// <summary>
        /// A missing key gives an empty string rather than null.
        /// </summary>
        public static string getLocalValue(string key)
        {
            return Xamarin.Essentials.Preferences.Get(key, "");
        }
        public static void setLocalValue(string key, string value)
        {
            Xamarin.Essentials.Preferences.Set(key, value);
        }
        /// <summary>
        /// Keeps obj as JSON in the file "key.json" of the app folder; readBlobJson gives the text back.
        /// </summary>
        public static void saveBlobJson(string key, object obj)
        {
            // An existing file for the same key is replaced.
            File.WriteAllText(System.IO.Path.Combine(appStoragePath, key + ".json"), JsonConvert.SerializeObject(obj));
        }
        public static async Task<string> readBlobJson(string key)
        {
            // StreamReader throws FileNotFoundException when nothing was saved under this key.
            using (StreamReader reader = new StreamReader(System.IO.Path.Combine(appStoragePath, key + ".json")))
            {
                return await reader.ReadToEndAsync();
            }
        }
        /// <summary>
        /// The text of the file named by str, or str itself when it names no file.
        /// </summary>
        public static string getFileFromString(string str)
        {
            if (File.Exists(str))
                return File.ReadAllText(str);
            return str;
        }
        /// <summary>
        /// The fixed colour of a planet number ("0" Asc ... "12" Pluto) as a brush.
        /// </summary>
        public static Brush getStaticColor(string plno)
        {
            // Goes through the string overload of getPlanetColor, so planet names such as "Sun"
            // also work, and unmatched text gives black.
            return new SolidColorBrush(getPlanetColor(plno));
        }
        public static Color convertBrushToColor(Brush brush)
        {
            // The cast throws InvalidCastException for any brush that is not a SolidColorBrush.
            return ((SolidColorBrush)brush).Color;
        }
    }

    public static class clsGenExtensions
    {
        /// <summary>
        /// String form of clsGen.converttoDatetime: the date text with the given time.
        /// </summary>
        public static DateTime converttoDatetime(this string date, string time)
        {
            // Failures come back as DateTime.MinValue, the same as the static method.
            return clsGen.converttoDatetime(date, time);
        }
    }
}
