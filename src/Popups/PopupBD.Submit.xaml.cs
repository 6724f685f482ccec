/*
 * Loads or fetches chart values for the entered details, then opens the page chosen by popupPage,
 * and separately saves the details to a local list and the server. submitBd first reads the form
 * through setBdValues. It then reads a cache file named after the entered values, or, when
 * connected, may run chkWartime and calls getStartupVals, which fills clsAstroCalc and writes that
 * cache file. getStartupVals has no await, so it finishes before returning, and submitBd can read
 * startupValsFailed right after the call. saveButton_Tapped needs a stored login and waits for a
 * folder popup. It then assigns or keeps a torsatroId, updates the recent list and the local file,
 * and posts the record. Both paths end the caller's wait by setting taskCompletionSource.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Pages;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LalKitab = torsaTro.Pages.LalKitab;

namespace torsaTro.Popups
{
    public partial class PopupBD : Rg.Plugins.Popup.Pages.PopupPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by getStartupVals and read by submitBd straight after the call; it is reset only
        /// after the request has returned.
        /// </summary>
        private bool startupValsFailed;
        async void submitBd()
        {
            // The copy is taken before setBdValues runs, so the change check below compares
            // against the values from before that call.
            torsatro fBD = bd.ShallowCopy();
            var cUSerDet = App.userdet;
            // When setBdValues(false) returns false, nothing below runs except hiding the loading
            // page at the end.
            if (setBdValues(false))
            {
                // Dots are stripped from latitude, longitude and time zone, so a latitude of 28.61
                // adds 2861 to the name; the same details always map to the same cache file.
                string filename = bd.Year + bd.Month + bd.Date + bd.Hour + bd.Minutes + bd.Seconds + bd.Lattitude.Replace(".", "") + bd.Longitude.Replace(".", "") + bd.TimeZone.Replace(".", "");
                var path = System.IO.Path.Combine(clsAPItorsatromethods.offlineDataFolder, filename);
                // A cache hit skips the network entirely, even when a connection is available.
                if (System.IO.File.Exists(path))
                {
                    // getStartupVals stores each value as a JSON string inside a JSON list, so
                    // each element is turned back into text and deserialized a second time, in the
                    // order 0 to 4 that it wrote them.
                    var offlineHoroval = JsonConvert.DeserializeObject<List<object>>(System.IO.File.ReadAllText(path));
                    clsAstroCalc.pp = JsonConvert.DeserializeObject<double[]>(offlineHoroval[0].ToString());
                    clsAstroCalc.ppF2 = JsonConvert.DeserializeObject<double[]>(offlineHoroval[1].ToString());
                    clsAstroCalc.varga =JsonConvert.DeserializeObject<int[,]>(offlineHoroval[2].ToString());
                    clsAstroCalc.lagnachart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(offlineHoroval[3].ToString());
                    clsAstroCalc.currentBirthdta = bd;
                    // The sixth stored element is not read here; currentBirthdta is set from bd
                    // instead.
                    clsAstroCalc.Tithi =Convert.ToInt32(offlineHoroval[4]);
                    // The stored values hold no tithi name, so the previous chart's name is not kept.
                    clsAstroCalc.TithiName = string.Empty;
                }
                else if (clsGen.NetConnected)
                {
                    DateTime dt,dt2;
                    // When the copy has no Year, dt becomes DateTime.MinValue, so any entered date
                    // counts as changed.
                    if (fBD.Year != null)
                    {
                        dt = new DateTime(Convert.ToInt32(fBD.Year), Convert.ToInt32(fBD.Month), Convert.ToInt32(fBD.Date), Convert.ToInt32(fBD.Hour), Convert.ToInt32(fBD.Minutes), Convert.ToInt32(fBD.Seconds));
                        
                    }
                    else
                    {
                        dt = DateTime.MinValue;

                    }
                    // Convert.ToInt32 throws on non-numeric text, and the DateTime constructor
                    // throws on an out-of-range part such as month 13.
                    dt2 = new DateTime(Convert.ToInt32(bd.Year), Convert.ToInt32(bd.Month), Convert.ToInt32(bd.Date), Convert.ToInt32(bd.Hour), Convert.ToInt32(bd.Minutes), Convert.ToInt32(bd.Seconds));
                    // A change in latitude, longitude, time zone, zone or the full date-time
                    // triggers the war time check.
                    if (fBD.Lattitude != bd.Lattitude || fBD.Longitude != bd.Longitude || fBD.TimeZone != bd.TimeZone||fBD.Zone!=bd.Zone||dt!=dt2)
                    {
                        // The server is asked only while both war time pickers sit on their first
                        // item, so a correction the user picked by hand is kept.
                        if (pkrWtHours.SelectedIndex == 0 && pkrWtMin.SelectedIndex == 0)
                        {
                            await chkWartime();
                            // The stored record takes the war time correction applied above.
                            Application.Current.Properties["bd"] = JsonConvert.SerializeObject(bd);
                        }
                    }
                  
                    // For 12 the record is only stored and no values are fetched; no navigation
                    // branch below matches 12, so control goes straight to completing the task.
                    if (popupPage == 12)
                    {
                        Application.Current.Properties["AstroBD"] = JsonConvert.SerializeObject(bd);
                    }
                    else
                    {
                        // The four dasha keys are removed before the new values are fetched.
                        ClearHoroscopeSavedvalues();
                        // path is passed as the cache name, so a successful fetch writes the file
                        // that the cache branch above reads next time.
                        getStartupVals(bd, path);
                        // On failure the popup stays open and taskCompletionSource is left unset.
                        if (startupValsFailed)
                        {
                            await DisplayAlert(clsGen.appname, "Error While Loading Data", "Ok");
                            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                            return;
                        }
                    }
                }
                else
                {
                    // With no cache file and no connection the method stops here and the task
                    // stays unset.
                    await DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    DependencyService.Get<IActivityIndicator>().HideLoadingPage();
                    return;
                }
                // For 0, 3 and 5 a page of that type already on the navigation stack is reused by
                // setting selectedpage and calling setPage, so no second copy is pushed; 1, 4, 6
                // and 7 push a new page each time without awaiting.
                if (popupPage == 0)
                {
                    var existingPages = this.Navigation.NavigationStack;
                    horoscopePage existingPage = existingPages.FirstOrDefault(x => x is horoscopePage) as horoscopePage;
                    if (existingPage == null)
                    {
                        horoscopePage cViewModel = new horoscopePage();
                        await Navigation.PushAsync(cViewModel);
                    }
                    else
                    {
                        existingPage.selectedpage = horoscopeIndex;
                        existingPage.setPage();
                    }
                }
                else if (popupPage == 3)//Pridiction
                {
                    var existingPages = this.Navigation.NavigationStack;
                    PredictionCarosl existingPage = existingPages.FirstOrDefault(x => x is PredictionCarosl) as PredictionCarosl;
                    if (existingPage == null)
                    {
                        PredictionCarosl cViewModel = new PredictionCarosl();
                        await Navigation.PushAsync(cViewModel);
                    }
                    else
                    {
                        existingPage.selectedpage = horoscopeIndex;
                        existingPage.setPage();
                    }
                }
                else if (popupPage == 1)//SPS
                {
                    Navigation.PushAsync(new kund() { Title = "SPS" });
                }
                else if (popupPage == 4)//Prediction
                {
                    Navigation.PushAsync(new PredictionCarosl());
                }
                else if (popupPage == 5)//LAlkitab
                {
                    // The two stored predictions are dropped so the Lal Kitab page does not find
                    // them for the new details.
                    Application.Current.Properties.Remove("allPrediction");
                    Application.Current.Properties.Remove("combinationPrediction");
                    var existingPages = this.Navigation.NavigationStack;
                    LalKitab.lalKitabtabbed existingPage = existingPages.FirstOrDefault(x => x is LalKitab.lalKitabtabbed) as LalKitab.lalKitabtabbed;
                    if (existingPage == null)
                    {
                        LalKitab.lalKitabtabbed cViewModel = new LalKitab.lalKitabtabbed();
                        await Navigation.PushAsync(cViewModel);
                    }
                    else
                    {
                        existingPage.selectedpage = horoscopeIndex;
                        existingPage.setPage();
                    }
                }
                else if (popupPage == 6)//Barshphal
                {
                    Navigation.PushAsync(new LalKitab.pgLalkitabVarshphal());
                }
                else if (popupPage == 7)//Grahpageparibhasha
                {
                    Navigation.PushAsync(new LalKitab.pgGrahParibhasha());
                }


                // If the task already has a result, SetResult throws, the catch takes it and
                // PopAsync is skipped.
                try
                {
                    taskCompletionSource.SetResult("Ok");
                    PopupNavigation.Instance.PopAsync();
                }
                catch (Exception x)
                {

                }


            }
            // Reached after a completed submit and when setBdValues returns false.
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
        void ClearHoroscopeSavedvalues()
        {
            if(Application.Current.Properties.ContainsKey("MahaDasha"))
                Application.Current.Properties.Remove("MahaDasha");
            if (Application.Current.Properties.ContainsKey("AntarDasha"))
                Application.Current.Properties.Remove("AntarDasha");
            if (Application.Current.Properties.ContainsKey("PratyantarDasha"))
                Application.Current.Properties.Remove("PratyantarDasha");
            if (Application.Current.Properties.ContainsKey("SookshamDasha"))
                Application.Current.Properties.Remove("SookshamDasha");
        }
        /// <summary>
        /// The request sends bd as JSON. What happens next depends on popupPage: 8 stores the
        /// response plus bd under the preference "UserProfileValues", 11 keeps the raw text in
        /// JsoncResult, and any other value fills clsAstroCalc and writes the cache. Bad JSON or a
        /// missing key sets startupValsFailed.
        /// </summary>
        async void getStartupVals(torsatro bd, string fileName)
        {
            var json = clsApi.PostApijson("Horo/getbasicval", JsonConvert.SerializeObject(bd), "http://astro.example/");
            try
            {
                startupValsFailed = false;
                Dictionary<string, string> Horoval = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
                if (popupPage == 8)
                {
                    // Add throws when the response already has a "bd" key, and that counts as a
                    // failure.
                    Horoval.Add("bd", JsonConvert.SerializeObject(bd));
                    Preferences.Set("UserProfileValues", JsonConvert.SerializeObject(Horoval));
                }
                
                else if (popupPage == 11)
                {

                    JsoncResult = json;

                }
                else
                {
                    clsAstroCalc.pp = JsonConvert.DeserializeObject<double[]>(Horoval["ppraw"]);
                    clsAstroCalc.ppF2 = JsonConvert.DeserializeObject<double[]>(Horoval["ppF2"]);
                    clsAstroCalc.varga = JsonConvert.DeserializeObject<int[,]>(Horoval["varga"]);
                    clsAstroCalc.lagnachart = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(Horoval["lagnachartdetailed"]);
                    clsAstroCalc.currentBirthdta = bd;
                    clsAstroCalc.Tithi = Convert.ToInt32(Horoval["Tithi"]);
                    clsAstroCalc.TithiName = Horoval["TithiName"];

                    // submitBd passes the cache path here, so the file is written on every
                    // successful fetch for those pages.
                    if (!String.IsNullOrEmpty(fileName))
                    {
                        // The list order is the order the cache branch in submitBd reads back:
                        // positions 0 to 4, plus the serialized currentBirthdta at position 5.
                        List<object> horoValues = new List<object>();
                        horoValues.Add(Horoval["ppraw"]);
                        horoValues.Add(Horoval["ppF2"]);
                        horoValues.Add(Horoval["varga"]);
                        horoValues.Add(Horoval["lagnachartdetailed"]);
                        horoValues.Add(Horoval["Tithi"]);
                        horoValues.Add(JsonConvert.SerializeObject(clsAstroCalc.currentBirthdta));
                        string horoString = JsonConvert.SerializeObject(horoValues);
                        System.IO.File.WriteAllText(fileName, horoString);
                    }
                }
            }
            catch (Exception x)
            {
                startupValsFailed = true;
            }
        }
        /// <summary>
        /// Asks the server for a correction for bd's date, time, country and place, and offers it
        /// to the user. On Apply it sets both the pickers and bd's war time fields. Unreadable
        /// replies and missing keys are swallowed, leaving bd as it was, and every path returns
        /// true.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> chkWartime()
        {
            new clsWartime();
            string respones = clsApi.PostApijson("wt/chkwt?dd=" + bd.Date + "&mm=" + bd.Month + "&yy=" + bd.Year + "&hh=" + bd.Hour + "&min=" + bd.Minutes + "&ss=" + bd.Seconds + "&Countryname=" + bd.Country + "&place=" + bd.Place, "", "https://dev.example/");
            try
            {
                Dictionary<string, string> dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(respones);
                // A correction is offered when either the hour or the minute differs from "0"; the
                // keys differ in case ("war_Sign" against "War_Hour"), and a missing key throws
                // into the catch below.
                if (dict["War_Minute"] != "0" || dict["War_Hour"] != "0")
                {

                    if (await DisplayAlert("Kundli Chakra 2021", "War/Summer Time Correction found.\nDo you want to to apply", "Apply", "No"))
                    {
                        pkrWarSign.SelectedItem = dict["war_Sign"];
                        pkrWtHours.SelectedItem = dict["War_Hour"];
                        pkrWtMin.SelectedItem = dict["War_Minute"];
                        bd.WarTimeHour = dict["War_Hour"];
                        bd.WarTimeMin = dict["War_Minute"];
                        bd.WartimeSign = dict["war_Sign"];
                    }
                }
            }
            catch (Exception x)
            {

            }
            return true;

        }
       
        /// <summary>
        /// Without the "LoginCredential" preference, the handler opens the login page, closes this
        /// popup and completes the task with "Save". Otherwise it waits for the folder popup and
        /// saves only when that popup reports save.
        /// </summary>
        async void saveButton_Tapped(object sender, EventArgs e)
        {
            if (!await clsGen.checkPermission())
            {
                await DisplayAlert("Kundli Chakra 2021", "Internet Required to continue with torsatro", "Ok");
                return;
            }

            if (Preferences.ContainsKey("LoginCredential"))
            {
                if (await clsGen.checkPermission())
                {
                    clsUserDetails cUSerDet = App.userdet;
                    // When the local list file is absent and a connection exists,
                    // loadDataInFirstRun is called before the file is read.
                    if (!System.IO.File.Exists(clsAPItorsatromethods.torsatrofile))
                    {
                        if (clsGen.NetConnected)
                        {
                            clsAPItorsatromethods.loadDataInFirstRun(cUSerDet);
                        }
                    }
                    List<torsatro> lstbd = JsonConvert.DeserializeObject<List<torsatro>>(System.IO.File.ReadAllText(clsAPItorsatromethods.torsatrofile));
                    // The time is taken before the folder popup opens, so lastUpdatedt records
                    // when Save was tapped, not when the folder was confirmed.
                    DateTime now =  DateTime.Now;
                    PopupSaveFolder popup = new PopupSaveFolder(entName.Text);
                    await PopupNavigation.Instance.PushAsync(popup,true);
                    // Control waits here until the folder popup closes; its Filename, selecteditem
                    // and linkedAccounts are read afterwards.
                    await popup.PopupClosedTask;
                    string filename = popup.Filename;
                    if (popup.save==true)
                    {
                        if (!setBdValues(false))
                        {
                            return;
                        }
                        // The current clsGen token, user id and public key are copied now and
                        // written back to clsGen just before the upload below.
                        var token = clsGen.Token;
                        var userid = clsGen.userid;
                        var appkey = clsGen.publickey;
                        bd.fileName = filename;
                        // Rebuilding from parts drops the fractional second and gives a DateTime
                        // whose Kind is Unspecified.
                        bd.lastUpdatedt = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                        bd.Userid = popup.selecteditem.userid;
                        // bd takes the token and public key of the linked account whose userid
                        // matches the chosen folder's owner.
                        var item = popup.linkedAccounts.FirstOrDefault(x => x.userid == popup.selecteditem.userid);
                        bd.Token = item.Token;
                        bd.pubappkey =item.publickey;
                        bd.status = 1;
                        // A record with no id, or one moved to another category, is saved as new
                        // with status 0 and a fresh id, and goes to the top of the recent list.
                        // Otherwise the user must confirm a replace, and status stays 1.
                        if (bd.torsatroId==null||bd.catid!=popup.selecteditem.catid)
                        {
                            bd.catid = popup.selecteditem.catid;
                            bd.status = 0;
                            bd.torsatroId = CreateRandomId(bd.Name);
                            // Clearing and then resetting ItemsSource makes the list view read
                            // lstRecent again.
                            lstviewRecent.ItemsSource = null;
                            lstRecent.Insert(0, bd);
                            lstviewRecent.ItemsSource = lstRecent;
                            Preferences.Set("Recentopen", JsonConvert.SerializeObject(lstRecent));
                        }
                        else
                        {
                            bool res=await DisplayAlert("Kundli Chakra 2021", "File already exist. \nDo you want to Replace this Torsatro?", "Yes", "No");
                            if (!res)
                            {
                                return;
                            }
                            bd.catid = popup.selecteditem.catid;
                            // The old entry with the same id is removed, so the local list holds
                            // one entry for that id once bd is added below; when nothing matches,
                            // Remove gets null and returns false.
                            lstbd.Remove(lstbd.FirstOrDefault(x => x.torsatroId == bd.torsatroId));
                            if (lstRecent.Any(x => x.torsatroId == bd.torsatroId))
                            {
                                // The replaced record goes back in at the same index, so its place
                                // in the recent list is kept.
                                int index =lstRecent.IndexOf( lstRecent.FirstOrDefault(x => x.torsatroId == bd.torsatroId));
                                if (index >= 0)
                                {
                                    lstviewRecent.ItemsSource = null;
                                    lstRecent.RemoveAt(index);
                                    lstRecent.Insert(index, bd);
                                    lstviewRecent.ItemsSource = lstRecent;
                                    Preferences.Set("Recentopen", JsonConvert.SerializeObject(lstRecent));
                                }
                            }
                        }
                        
                        lstbd.Add(bd);
                        string jsonString = JsonConvert.SerializeObject(lstbd);
                        System.IO.File.WriteAllText(clsAPItorsatromethods.torsatrofile, jsonString);
                        if (clsGen.NetConnected)
                        {
                            var cjsonupdated = JsonConvert.SerializeObject(bd);
                            clsGen.Token = token;
                            clsGen.userid = userid;
                            clsGen.publickey = appkey;
                            // The save counts as successful only when the first element returned
                            // by chkErrstatus is "1"; the local file is written either way.
                            if (torsaTro.Service.ApiService.chkErrstatus(clsApi.webResponsePost(cjsonupdated, "https://dev.example/bd/saveupdate"))[0]=="1")
                            {
                                await DisplayAlert("Saved", "Torsatro Saved", "Ok");
                            }
                            else
                            {
                                await DisplayAlert("Kundli Chakra 2021", "Error While Saving Data", "Ok");
                            }
                        }


                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                 Navigation.PushAsync(new loginuser(true));
                PopupNavigation.Instance.PopAsync();
                // The caller shows this popup again after login.
                taskCompletionSource.SetResult("Save");
            }


        }

        /// <summary>
        /// The id is built from at most two leading characters of name, then year, month, day, hour
        /// and second, then the current tick count. For example "Abc" keeps "Ab". The parts are not
        /// zero-padded and minutes are left out, and a null name throws.
        /// </summary>
        string CreateRandomId(string name)
        {
            DateTime now= DateTime.Now;
            return (name.Length > 2 ? name.Substring(0, 2) : name) + now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Second.ToString()+DateTime.Now.Ticks.ToString();

        }
    }
}
