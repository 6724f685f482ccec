/*
 * Handles the tile and button taps on the home page, plus startup helpers that load settings,
 * first-run data and alerts. Most handlers just push a page. Chart-based handlers first check the
 * shared birth data in clsAstroCalc.pp; when it is null they open a PopupBD through the page's
 * shared popup, blnOpen and chkPopResult members. Numerology handlers collect a name and birth
 * date through a bdShortInput popup and act only when it closes with "save". DownloadFirstRunData
 * fetches language and wartime data, keeps them in static lists and writes them to files, while
 * readAlertFile joins a saved alert file with today's values from getalertDetails to decide
 * whether a greeting popup appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro_Lordenex.Pages;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using torsaTro.Gen_Classes;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Popups;
using System.IO;
using torsaTro.Pages;
using torsaTro.Pages.Numerology;
using torsaTro.AstroClasses;
using Plugin.Media;
using Plugin.Media.Abstractions;
using torsaTro.Pages.LalKitab;
using torsaTro.Interfaces;
using torsaTro_Lordenex.Popups;
using torsaTro.Test;
using torsaTro.Pages.Predictions;
using torsaTro.Pages.Muhurta;
using torsaTro.Pages.Transit;
using torsaTro.Pages.DashaPages;
using torsaTro.ContentViews;

namespace torsaTro.Pages
{
    public partial class HomePage : ContentPage
    {
        private void partnerLove_TApped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new torsaTro.Pages.Numerology.pgMatchPartnerBynameDate());
            
        }

        /// <summary>
        /// Prefills a bdShortInput popup from the stored numerology data and waits for it to close;
        /// only a "save" result stores new input and opens the numerology tabs, any other result
        /// leaves everything unchanged.
        /// </summary>
        private async void predictions_Tapped(object sender, EventArgs e)
        {
           
            torsaTro.Models.bdshort numrod = torsaTro.Gen_Classes.clsGen.getNumeroData();

            torsaTro.Popups.bdShortInput bdnumrozeroo = new torsaTro.Popups.bdShortInput()
            {
                name = numrod.Name,
                dd = numrod.Date,
                mm = numrod.Month,
                yy = numrod.Year,
                gender = numrod.gender,
            };

            await PopupNavigation.Instance.PushAsync(bdnumrozeroo, true);
            // PopupClosedTask completes when the popup closes, so nothing below runs while the
            // user is still editing.
            var testdoub = await bdnumrozeroo.PopupClosedTask;

            if (testdoub == "save")
            {
                // remove Numerology Prediction from the application 
                Xamarin.Forms.Application.Current.Properties.Remove("Prediction");

                numrod.Name = bdnumrozeroo.name;
                numrod.Date = bdnumrozeroo.dd;
                numrod.Month = bdnumrozeroo.mm;
                numrod.Year = bdnumrozeroo.yy;
                // Only a date is asked for, so the time is fixed at 0:0:0.
                numrod.Hour = "0";
                numrod.Minutes = "0";
                numrod.Seconds = "0";
                // Gender is normalised to "0" or "1": "Male" or "0" gives "0", and anything else,
                // for example "Female" or "1", gives "1".
                if (bdnumrozeroo.gender == "Male" || bdnumrozeroo.gender == "0")
                {
                    numrod.gender = "0";
                }
                else
                {
                    numrod.gender = "1";
                }
                numrod.MyAPIKey = clsApi.MyAPIKey;
                // These two flags are set to fixed values on every save, whatever the record held
                // before.
                numrod.blnUseChaldean = true;
                numrod.blnYasVowel = false;

                // assign new NumerologyInput to application
                Xamarin.Forms.Application.Current.Properties["NumerologyInput"] = numrod;

                // The input is stored under "NumerologyInput" before the page is created and
                // pushed.
                Navigation.PushAsync(new torsaTro.Pages.Numerology.NumerologyTabPage());
            }
        }
        /// <summary>
        /// load App for new language selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lang_SelectionChange(object sender, EventArgs e)
        {
            // The picker's index is passed to clsGen.changeLang before LoadPgLanguage, so the page
            // reloads its texts after the language switch.
            torsaTro.Gen_Classes.clsGen.changeLang(pkrLang.SelectedIndex);

           LoadPgLanguage();

        }

        /// <summary>
        /// download language and wartime data first time in deletect directory
        /// </summary>
        private async void DownloadFirstRunData()
        {
            // Any exception from the request, parsing or file work is caught and nothing is shown,
            // so a failure part way through keeps whatever was already assigned.
            try
            {
                // Nothing is downloaded unless the permission check succeeds; otherwise only an
                // alert is shown.
                if (await clsGen.checkPermission())
                {
                    string Strres = clsApi.PostApijson("gen/getFirstRunData", JsonConvert.SerializeObject(new torsaTro.Models.clsValidateUser()), "https://dev.astroservice.example/");
                    // The reply is a dictionary whose "Language" and "Wartime" values are
                    // themselves JSON strings and are parsed again below.
                    Dictionary<string, string> DictRes = JsonConvert.DeserializeObject<Dictionary<string, string>>(Strres);

                    clsLanguage.languagelst = JsonConvert.DeserializeObject<List<Language>>(DictRes["Language"]);

                    // The in-memory language and wartime lists are filled before any file is
                    // written, so they are set even if the file steps fail.
                    loadWt(DictRes["Wartime"]);


                    // The directory is created first so the file writes below have a place to go.
                    Directory.CreateDirectory(clsURLs.directorypath);
                    if (File.Exists(clsURLs.langfilepath))
                    {
                        File.Delete(clsURLs.langfilepath);
                    }
                    // Each file is deleted and recreated, with its handle closed before
                    // WriteAllText opens it again, and then receives the raw JSON string exactly
                    // as received.
                    File.Create(clsURLs.langfilepath).Close();

                    File.WriteAllText(clsURLs.langfilepath, DictRes["Language"]);

                    if (File.Exists(clsURLs.Wartimefile))
                    {
                        File.Delete(clsURLs.Wartimefile);
                    }
                    File.Create(clsURLs.Wartimefile).Close();

                    File.WriteAllText(clsURLs.Wartimefile, DictRes["Wartime"]);
                }
                else
                {
                    await DisplayAlert("Kundli Chakra 2021", "Storage Permission Required", "Ok");
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Ask our astrologer questions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void askQuestion_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new AskQuestions());

        }
        private void sendMessage_Tapped(object sender, EventArgs e)
        {
            // Sending a message needs a logged-in user; otherwise the login page opens with true
            // as its argument.
            if (clsGen.isUserLogin)
            {
                Navigation.PushAsync(new SendMessage());
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }
        /// <summary>
        /// Horoscope predictions for today
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void horopred_Tapped(object sender, EventArgs e)
        {
            // The cached "Parihar" entry is removed on every tap, before the birth-data check.
            Xamarin.Forms.Application.Current.Properties.Remove("Parihar");
            try
            {
                //If No Input Ask for User input
                if (clsAstroCalc.pp == null)
                {
                    blnOpen = false;
                    // A new PopupBD is only created when none is set yet or the current one is no
                    // longer on the popup stack, so repeated taps do not stack duplicate popups.
                    if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                    {
                        popup = new torsaTro.Popups.PopupBD(4);
                        await chkPopResult();
                    }
                    // This handler returns after the popup step in every case, so the predictions
                    // page opens only on a later tap once clsAstroCalc.pp is set.
                    return;
                }

                Navigation.PushAsync(new PredictionCarosl());
            }
            catch (Exception)
            {

            }
        }

        private void hora_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new torsaTro_Lordenex.Pages.pageHora());
        }
        private void loshu_matching_Tapped(object sender, EventArgs e)
        {
            torsaTro.Models.bdshort bdshortdata = clsGen.getNumeroData();
            Navigation.PushAsync(new torsaTro.Pages.Numerology.pgCompatibilityPArtner());
        }

        /// <summary>
        /// The popup is prefilled from the stored numerology data; only its "save" result is
        /// checked here before the daily prediction call and the tabbed prediction page.
        /// </summary>
        private async void dailymonthly_Tapped(object sender, EventArgs e)
        {
          
            torsaTro.Models.bdshort numrod = clsGen.getNumeroData();

            bdShortInput bdnumroshortinput = new bdShortInput()
            {
                dd = numrod.Date,
                mm = numrod.Month,
                yy = numrod.Year,
                name = numrod.Name,
                gender = numrod.gender,
            };

            await PopupNavigation.Instance.PushAsync(bdnumroshortinput, true);
            var testdoub = await bdnumroshortinput.PopupClosedTask;

            if (testdoub == "save")
            {
                // The prediction call runs before the page is pushed.
                clsPredictions.getDailyPredictionres();

                Navigation.PushAsync(new torsaTro.Pages.Predictions.tabPrediction());
            }
            else
            {
                return;
            }
        }

        private void settigns_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new pgHeaderFooterStng());
        }

        private void matchbyname_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new pgMatchbyNak());
        }

        private async void share_Tapped(object sender, EventArgs e)
        {
            PopupShare popupShare = new PopupShare(); 
            await PopupNavigation.Instance.PushAsync(popupShare, true);
            await popupShare.PopupClosedTask;

            // After the share popup reports closing, one more popup is popped from the stack.
            await PopupNavigation.Instance.PopAsync(true);
        }

        /// <summary>
        /// Loads saved colours and the language index; when no "AppSettings" preference exists, a
        /// new default clsAppSettings supplies the colours.
        /// </summary>
        private void LoadApplicationSettings()
        {
            torsaTro.Models.clsAppSettings Appsettings;
            if (Preferences.ContainsKey("AppSettings"))
            {
                Appsettings = JsonConvert.DeserializeObject<torsaTro.Models.clsAppSettings>(Preferences.Get("AppSettings", ""));
            }
            else
            {
                Appsettings = new torsaTro.Models.clsAppSettings();
            }
            // Each saved hex string is converted in order into the static colour array, so entry 0
            // of arrcolor fills arrColor[0], entry 1 fills arrColor[1], and so on for arrcolor's
            // length.
            for (int i = 0; i < Appsettings.arrcolor.Count(); i++)
            {
                torsaTro.Models.clsAppSettings.arrColor[i] = Color.FromHex(Appsettings.arrcolor[i]);
            }

            pkrLang.SelectedIndex = clsGen.getselectLangIndex();
        }

        private void sarvarth_Tapped(object sender, EventArgs e)
        {
            // These almanac pages need a network connection; without it an alert is shown and
            // nothing is pushed.
            if (!clsGen.NetConnected)
            {
                DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                return;
            }
            Navigation.PushAsync(new pgSarvarthSiddhiYog());

        }

        private void western_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new Testpage());
        }

        private void Dailylagna_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new pgDailyLagnaRashi());
        }

        private void amritSidhi_Tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                return;
            }
            Navigation.PushAsync(new pgAmratSiddhiYog());
        }
        private void hinduparv_Tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                DisplayAlert("Kundli Chakra 2021", "Internet Required", "Ok");
                return;
            }
            Navigation.PushAsync(new PageHinduParv());
        }

        /// <summary>
        /// Lal Kitab chart: without birth data it opens the input popup and returns; with birth
        /// data it clears the cached "combinationPrediction" and "allPrediction" entries and opens
        /// the tabbed chart.
        /// </summary>
        private async void lalkitabChart_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(5);
                    await chkPopResult();
                }
                return;
            }
            // The caches are cleared only on the path that opens the chart, so results are rebuilt
            // from the current birth data.
            Xamarin.Forms.Application.Current.Properties.Remove("combinationPrediction");
            Xamarin.Forms.Application.Current.Properties.Remove("allPrediction");
            Navigation.PushAsync(new lalKitabtabbed());
        }

        /// <summary>
        /// Same birth-data check as the other chart tiles, with its own PopupBD argument; the
        /// varshphal page opens only when data already exists.
        /// </summary>
        private async void lalkitabVershPhal_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(6);
                    await chkPopResult();
                }
                return;
            }
            Navigation.PushAsync(new pgLalkitabVarshphal());
        }

        private async void GrahParibhasha_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(7);
                    await chkPopResult();
                }
                return;
            }
            Navigation.PushAsync(new pgGrahParibhasha());

        }

        /// <summary>
        /// Builds a messaging app link with a preset number and greeting; a failure to open it,
        /// such as the app being absent, is caught and reported as a toast.
        /// </summary>
        private void imgWhatsapp_Tapped(object sender, EventArgs e)
        {
            string message = "Hello!";

            try
            {
                string url = "whatsapp://send?phone=+910000000000";
                // The message is a fixed non-empty string, so the text parameter is always
                // appended.
                if (!String.IsNullOrWhiteSpace(message))//if mess is not empty string then it append the messz properties with the url which intract with whatsapp
                    url += "&text=" + message;//append the message with url
                Device.OpenUri(new Uri(url));//open the url
            }
            catch (Exception ex)
            {
                DependencyService.Get<IToastMessage>().Show("Whatsapp Not Installed..");
            }
        }

        private void HouseComp_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new torsaTro.Pages.Numerology.pgHouse());
        }

        private void VehicleComp_Tapped(object sender, EventArgs e)
        {
            Navigation.PushAsync(new torsaTro.Pages.Numerology.pgMatchVehicle());
        }

        private void DaysRemaining_Tapped(object sender, EventArgs e)
        {
            // Navigation happens only when the label shows the same text as clsGen.daysRemaining;
            // any other label text makes the tap do nothing.
            if (usrname.Text == clsGen.daysRemaining)
            {
                Navigation.PushAsync(new registeruser());

            }
        }

        private void btnPremium_Plans(object sender, EventArgs e)
        {
            if (clsGen.isUserLogin)
            {
                Navigation.PushAsync(new SubscribePremiumPage());
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Unlike the tiles that return after the popup, this one checks clsAstroCalc.pp again
        /// after chkPopResult, so the page can open in the same tap once the popup has supplied
        /// birth data.
        /// </summary>
        private async void DashaPhal_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                // The stored "DashaPhalResult" is removed so the tabbed page does not reuse a
                // result from earlier birth data.
                Xamarin.Forms.Application.Current.Properties.Remove("DashaPhalResult");
                Navigation.PushAsync(new tabDashaPhal());
            }

        }

        /// <summary>
        /// Follows the same check, popup and recheck pattern as DashaPhal_Tapped, with 9 as the
        /// PopupBD argument.
        /// </summary>
        private async void transGenPred_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                Navigation.PushAsync(new pgPredictingTransit());
            }

        }

        private async void transGenPredDetailed_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                Navigation.PushAsync(new pgPredictingTransitDetailed());
            }
        }

        // The transit aspects page (TransitAspects) was opened by nothing: it reads the birth data like its siblings.
        private async void transAspects_Tapped(object sender, EventArgs e)
        {
            // Same pattern as the other transit tiles: ask for birth data when clsAstroCalc.pp is
            // null, then open the page only if data exists after the popup step.
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                Navigation.PushAsync(new TransitAspects());
            }
        }

        private void nameSearch_Tapped(object sender, EventArgs e)
        {
            pgNameCheck pgnamecheck = new pgNameCheck();
            Navigation.PushAsync(pgnamecheck);
        }

        private async void NamkaranTapped(object sender, EventArgs e)
        {
            // Name suggestions also depend on the birth data, so the same popup and recheck
            // pattern applies.
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                Navigation.PushAsync(new pgNamkaranSuggest());
            }
        }

        private void btnAstroBioData_Clicked(object sender, EventArgs e)
        {
            // This check uses App.userdet rather than clsGen.isUserLogin; when it is null the
            // login page opens instead.
            if (App.userdet != null)
            {
                Navigation.PushAsync(new pgAstroBioData());
            }
            else
            {
                Navigation.PushAsync(new loginuser(true));
            }
        }

        /// <summary>
        /// Shows a startup greeting only when the "alertOnstatup" preference exists and is true; a
        /// missing key or false skips all work.
        /// </summary>
        private async void readAlertFile()
        {
            if (Preferences.ContainsKey("alertOnstatup"))
            {
                if (!Preferences.Get("alertOnstatup", false))
                {
                    return;
                }
                try
                {

                    // The saved alert settings are read from clsSetting.alertFile; a missing or
                    // unreadable file ends up in the catch below and no popup is shown.
                    clsAlert objRes = JsonConvert.DeserializeObject<clsAlert>(File.ReadAllText(clsSetting.alertFile));

                    bool isPurnima = false;
                    string TithiName = "";

                    Dictionary<string, string> dictPlaneRashies = new Dictionary<string, string>();

                    List<clsBirthdayAlert> lstBd = new List<clsBirthdayAlert>();
                    
                    // Today's chart values are requested only when at least one tithi or rashi
                    // alert is switched on, so no server call is made otherwise.
                    if (objRes.alertAmavasya || objRes.alertPurnima || objRes.alertrashi)
                    {
                       Dictionary<string,string> dict= getalertDetails();
                        // getalertDetails returns null when its request fails; tithi and rashi
                        // alerts are then skipped, but birthday alerts still run.
                        if (dict != null)
                        {
                            string strTitiname = dict["TithiName"];
                            double[] dblPlanetPostion = JsonConvert.DeserializeObject<double[]>(dict["ppraw"]);

                            List<Dictionary<string, string>> dctBasicChart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(dict["BasicChart"]);                           

                            foreach(var kvp in objRes.lstrashi)
                            {
                                // The saved planet and rashi indexes are zero-based while the
                                // chart rows are one-based: planet 0 with rashi 4 looks up the row
                                // with Planet "1" and matches when its Rashi is "5".
                                Dictionary<string, string> planets = dctBasicChart.FirstOrDefault(x => x["Planet"] == (kvp.planet+1).ToString());
                               
                                if(planets["Rashi"]== (kvp.rashi + 1).ToString())
                                {
                                    // Matching planets are keyed by planet name, so a name listed
                                    // twice in lstrashi would throw on Add and send control to the
                                    // catch.
                                    dictPlaneRashies.Add(planets["Planet_Name"], planets["Rashi_Name"]);
                                }
                            }

                            // Both the Purnima and Amavasya cases set the same flag and differ
                            // only in the tithi name passed on; the comparison ignores case.
                            if (objRes.alertPurnima && strTitiname.ToUpper() == "PURNIMA")
                            {
                                isPurnima = true;
                                TithiName = clsLanguage.getLanguageString(strTitiname);
                            }
                            else if (objRes.alertAmavasya && strTitiname.ToUpper() == "AMAVASYA")
                            {
                                isPurnima = true;
                                TithiName = clsLanguage.getLanguageString(strTitiname);
                            }
                        }
                    }

                    
                    if (objRes.lstBd != null)
                    {
                        var now = DateTime.Now;

                        // A birthday matches on day and month only, so a date of birth of 15 March
                        // in any year matches when today is 15 March.
                        lstBd = objRes.lstBd.Where(x => x.dob.Day == now.Day && x.dob.Month == now.Month).ToList();
                    }


                    // The greeting popup appears if any of the three alert kinds found something,
                    // and the method waits until it is closed.
                    if (lstBd.Count > 0 || dictPlaneRashies.Count>0 || isPurnima)
                    {
                        popupGreeting popdp = new popupGreeting(lstBd, isPurnima, TithiName, dictPlaneRashies);
                        await PopupNavigation.Instance.PushAsync(popdp, true);
                        await popdp.PopupClosedTask;
                    }

                }
                catch(Exception ex)
                {

                }   
            }
        }

        /// <summary>
        /// Builds a request for the current moment at the transit place from clsGen, with each
        /// coordinate combined with its sign field, and returns the server's values as a string
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> getalertDetails()
        {
            DateTime dtTransitdate = DateTime.Now;

            torsaTro.Models.placeList transitPlace = torsaTro.Gen_Classes.clsGen.getTransitPlace();

            torsaTro.Models.torsatro torsatro = new torsaTro.Models.torsatro
            {
                Date = dtTransitdate.Day.ToString(),
                Month = dtTransitdate.Month.ToString(),
                Year = dtTransitdate.Year.ToString(),
                Hour = dtTransitdate.Hour.ToString(),
                Minutes = dtTransitdate.Minute.ToString(),
                Seconds = dtTransitdate.Second.ToString(),
                Lattitude = transitPlace.latitude + transitPlace.latsign,
                Longitude = transitPlace.longitude + transitPlace.longsign,
                TimeZone = transitPlace.Timezone
            };

            try
            {
                // readAlertFile reads the "TithiName", "ppraw" and "BasicChart" keys from this
                // result, the last two holding nested JSON.
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(clsApi.PostApijson("horo/getBasicValues", JsonConvert.SerializeObject(torsatro), "https://astro.astroservice.example/"));
            }
            catch (Exception ex)
            {
               // Any failure, whether in the request or in parsing, returns null instead of
               // throwing, and callers must check for it.
               return null;
            }
        }
        
        private async void alert_Tapped(object sender, EventArgs e)
        {
           await Navigation.PushAsync(new alertSetting());
        }

        /// <summary>
        /// Same check, popup and recheck flow as the other chart tiles before the SBC view is
        /// pushed.
        /// </summary>
        private async void sbc_Tapped(object sender, EventArgs e)
        {
            //If No Input Ask for User input
            if (clsAstroCalc.pp == null)
            {
                blnOpen = false;
                if (popup == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popup))
                {
                    popup = new torsaTro.Popups.PopupBD(9);
                    await chkPopResult();
                }
            }
            if (clsAstroCalc.pp != null)
            {
                Navigation.PushAsync(new viewSBC());
            }
        }

        private void AccountSettings_Tapped(object sender, EventArgs e)
        {
            if (clsGen.isUserLogin)
            {
                Navigation.PushAsync(new pgTorsatroSettings());
            }
            else
            {
                // Here the login page gets false, unlike the other handlers in this file, which
                // pass true.
                Navigation.PushAsync(new loginuser(false));
            }
        }

        /// <summary>
        /// Parses the wartime JSON from DownloadFirstRunData into the static clsWartime lists; each
        /// of the five keys must be present, or the lookup throws to the caller's catch.
        /// </summary>
        private void loadWt(string res)
        {
            Dictionary<string, string> Data = JsonConvert.DeserializeObject<Dictionary<string, string>>(res);

            clsWartime.lstCountryDetails = JsonConvert.DeserializeObject<List<Country_Details>>(Data["CountryDetails"]);
            clsWartime.lstcorr = JsonConvert.DeserializeObject<List<Correction>>(Data["CountryCorr"]);
            clsWartime.lstCountryPlaceCorrection = JsonConvert.DeserializeObject<List<Country_Places_Correction>>(Data["PlaceCorr"]);
            clsWartime.lstCountryZoneCorrection = JsonConvert.DeserializeObject<List<Country_zoneCorrection>>(Data["ZoneCorr"]);
            clsWartime.DecryptKey = Data["decKey"];

        }
    }
}
