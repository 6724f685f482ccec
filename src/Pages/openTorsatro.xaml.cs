/*
 * Shows the locally stored torsatro records grouped into folders and lets the user pick one,
 * filtered by linked account. On each appearance a background task either seeds the local files on
 * first run or syncs them with the server, then reads groups, records and linked accounts from
 * those files. The picker's first selection copies allgroups into lstfoldernames, and the finally
 * block colours the groups by userid, sorts them and selects the first, which fills catbd through
 * ReadFile. Tapping a record stores its JSON under a key chosen by the constructor argument,
 * updates the recent list and closes the page. Deleting marks a record with status 2 and rewrites
 * the local file.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Service;
using torsaTro_Lordenex.Popups;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class openTorsatro : ContentPage, INotifyPropertyChanged
    {
        string torsatrofolder = clsAPItorsatromethods.torsatrofile;
        /// <summary>
        /// Every record in the local data file. ReadFile filters this list, and sync and delete
        /// write it back to disk.
        /// </summary>
        List<torsatro> lstbd = new List<torsatro>();
        ObservableCollection<torsatro> _lstbd = new ObservableCollection<torsatro>();
        /// <summary>
        /// Records of the selected group, shown in lstFiles. ReadFile clears and refills this same
        /// collection rather than replacing it.
        /// </summary>
        public ObservableCollection<torsatro> catbd
        {
            get => _lstbd;
            set
            {
                _lstbd = value;
                OnPropertyChanged("catbd");
            }
        }
        public List<torsatro> mainbdlst { get; set; }
        /// <summary>
        /// Setting this raises no change notification. The picker gets the list directly through
        /// ItemsSource in loadAppsPicker.
        /// </summary>
        public List<linkedAccounts> linkedAccounts
        {
            get => _linkedAccounts;
            set
            {
                _linkedAccounts = value;
            }
        }
        /// <summary>
        /// Holds the constructor's gender argument. lstFiles_ItemTapped uses it to choose where the
        /// tapped record is stored.
        /// </summary>
        string savingtype = "";
        /// <summary>
        /// Groups shown in stkfolder. Reassigning the property raises the change so that the bound
        /// list redraws.
        /// </summary>
        public List<clsGroup> lstfoldernames
        {
            get => _lstfoldernames;
            set
            {
                _lstfoldernames = value;
                OnPropertyChanged("lstfoldernames");
            }
        }

        /// <summary>
        /// Group last picked in stkfolder. ReadFile filters by it, so it must be set before
        /// ReadFile runs.
        /// </summary>
        clsGroup selecteditem;
        /// <summary>
        /// Unfiltered groups read from file in OnAppearing. The picker handler narrows them into
        /// lstfoldernames.
        /// </summary>
        List<clsGroup> allgroups;
        List<clsGroup> _lstfoldernames = new List<clsGroup>();
        List<linkedAccounts> _linkedAccounts;
        /// <summary>
        /// The default empty gender stores the tapped record under the general key. See
        /// lstFiles_ItemTapped.
        /// </summary>
        public openTorsatro(string gender = "")
        {
            InitializeComponent();
            try
            {
                savingtype = gender;
                // The page is its own binding source, so the catbd and lstfoldernames properties
                // bind directly.
                BindingContext = this;
            }
            catch(Exception ex) { }

            clsGen.CurrentPage = "openTorsatro";
            
        }
        Random rnd = new Random();
        Dictionary<string, Color> dictColor;
        /// <summary>
        /// Gives each userid a random colour and copies it onto every group in lstfoldernames with
        /// that userid. A colour that clashes with an earlier one is redrawn once only, so two
        /// users can still share a colour. Colours are drawn fresh on each call. Callers pass
        /// distinct userids because Dictionary.Add throws on a repeated key.
        /// </summary>
        private void GeneratedictColor(List<string> lstusrs)
        {
            dictColor = new Dictionary<string, Color>();
            foreach (string usr in lstusrs)
            {
                Color clr = Color.FromRgb(rnd.Next(0, 256), rnd.Next(0, 256), rnd.Next(0, 256));
                if (dictColor.ContainsValue(clr))
                {
                    clr = Color.FromRgb(rnd.Next(0, 256), rnd.Next(0, 256), rnd.Next(0, 256));
                }
                dictColor.Add(usr, clr);
            }
            foreach (var item in dictColor)
            {
                lstfoldernames.Where(x => x.userid == item.Key).ToList().ForEach(y =>
                {
                    y.color = item.Value;
                });
            }
        }
        /// <summary>
        /// Loading runs in Task.Run, and any exception is swallowed. The finally block still
        /// colours, sorts and selects groups and stops the indicator, so a failed load leaves
        /// whatever groups were already in lstfoldernames.
        /// </summary>
        protected async override void OnAppearing()
        {
            try
            {
                clsUserDetails userpref = App.userdet;
                DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                await Task.Run(async() => {
                    // A missing data file means first run, so the files are seeded instead of
                    // synced. syncNow itself returns early when offline.
                    if (!File.Exists(clsAPItorsatromethods.torsatrofile))
                    {
                        clsAPItorsatromethods.loadDataInFirstRun(userpref);
                    }
                    else
                    {
                        await syncNow(userpref);
                    }
                    // These reads run after either branch, so all three files must exist by now. A
                    // missing file throws, which skips loadAppsPicker.
                    allgroups = JsonConvert.DeserializeObject<List<clsGroup>>(File.ReadAllText(clsAPItorsatromethods.torsatrofoldersfile));
                    lstbd = JsonConvert.DeserializeObject<List<torsatro>>(File.ReadAllText(clsAPItorsatromethods.torsatrofile));
                    linkedAccounts = JsonConvert.DeserializeObject<List<linkedAccounts>>(File.ReadAllText(clsAPItorsatromethods.userAccountLinked));
                });
                loadAppsPicker();
                
                
            }
            catch (Exception ex) { }
            finally
            {
                GeneratedictColor(lstfoldernames.Select(x => x.userid).Distinct().ToList());
                // Sorting descending by catname and then reversing gives ascending order: names B,
                // A, C become C, B, A and then A, B, C. Groups with equal names end up reversed
                // against a stable ascending sort.
                lstfoldernames = lstfoldernames.OrderByDescending(x => x.catname).Reverse().ToList();
                // Selecting the first group raises stkfolder_ItemSelected, which sets selecteditem
                // and fills catbd.
                if (lstfoldernames.Count > 0)
                {
                    stkfolder.SelectedItem = lstfoldernames.FirstOrDefault();
                }
                clsGen.stopindicator();
            }
        }

        /// <summary>
        /// linkedAccounts was just re-read from file, so the two fixed entries go into a fresh list
        /// on each appearance. Index 0 is the ALL entry, which pkrapps_SelectedIndexChanged treats
        /// as no filter. Index 1 stands for the current app's own account, built from the
        /// credentials held in clsGen.
        /// </summary>
        private void loadAppsPicker()
        {
            this.linkedAccounts.Insert(0, new linkedAccounts{ AppName = "ALL"});
            this.linkedAccounts.Insert(1, new linkedAccounts { AppName = "Kundli Chakra 2021", userid = clsGen.userid,Token =clsGen.Token,email=clsGen.email, publickey = clsGen.publickey });
            pkrapps.ItemsSource = this.linkedAccounts;
            // Moving the index from -1 to 0 raises SelectedIndexChanged, which copies allgroups
            // into lstfoldernames.
            pkrapps.SelectedIndex = 0;
        }

        /// <summary>
        /// Sends the local records changed since the last sync, then merges the server's reply into
        /// lstbd by torsatroId and status. It does nothing offline and falls back to first-run
        /// loading when the data file is empty.
        /// </summary>
        private async Task syncNow(clsUserDetails userpref)
        {
            if (!clsGen.NetConnected)
            {
                return;
            }
            
            var phoneTorsatroJSON = File.ReadAllText(clsAPItorsatromethods.torsatrofile);
             if(!string.IsNullOrEmpty(phoneTorsatroJSON))
            {
                var lastsyncedDate = userpref.lastSyncedDate;

                lstbd = JsonConvert.DeserializeObject<List<torsatro>>(File.ReadAllText(clsAPItorsatromethods.torsatrofile));
                // The comparison is inclusive, so a record stamped 10:00:00 against a
                // lastSyncedDate of 10:00:00 is sent again.
                List<torsatro> bdtosync = lstbd.Where(x => x.lastUpdatedt >=lastsyncedDate ).ToList();
                    bdtosync.ForEach(x =>
                {
                    x.Token = userpref.Token;
                    x.Userid = userpref.Userid;
                });
                userpref.lastSyncedDate = lastsyncedDate;
                // Two JSON strings, the changed records and the user details, are wrapped in an
                // array that is serialized once more as the request body.
                string[] objtosend = { JsonConvert.SerializeObject(bdtosync), JsonConvert.SerializeObject(userpref) };

                try
                {
                    string response = clsApi.webResponsePost(JsonConvert.SerializeObject(objtosend), "https://api.example/bd/synclocalData");
                    // Element 0 of the checked status must be "1" for the reply to be used.
                    // Otherwise only the file and preference writes below take place.
                    if (clsApi.chkErrstatus(response)[0] == "1")
                    {

                        // The response is a string array whose element 1 is a JSON object. Each of
                        // its values ("Groups", "linkedAccount", "AllTorsatro") is itself JSON
                        // text, so each needs its own deserialize step.
                        var respdata = JsonConvert.DeserializeObject<string[]>(response)[1];

                        var respjson = JsonConvert.DeserializeObject<Dictionary<string, string>>(respdata);

                        lstfoldernames = JsonConvert.DeserializeObject<List<clsGroup>>(respjson["Groups"]);
                        linkedAccounts = JsonConvert.DeserializeObject<List<linkedAccounts>>(respjson["linkedAccount"]);
                        File.WriteAllText(clsAPItorsatromethods.torsatrofoldersfile, JsonConvert.SerializeObject(lstfoldernames));
                        File.WriteAllText(clsAPItorsatromethods.userAccountLinked, JsonConvert.SerializeObject(linkedAccounts));

                        List<torsatro> updatedbd = JsonConvert.DeserializeObject<List<torsatro>>(respjson["AllTorsatro"]);
                        if (updatedbd.Count > 0)
                        {
                            // Only server deletions of records still held locally need the user's
                            // confirmation. Their lastUpdatedt is reset to the last sync time.
                            var deleteTorsatros = updatedbd.Where(x => x.status ==2 &&  lstbd.Any(y=>y.torsatroId == x.torsatroId)).ToList();
                            deleteTorsatros.ForEach(x => {
                                x.lastUpdatedt = userpref.lastSyncedDate;
                            });

                            bool confirmationResult = false;
                            if (deleteTorsatros.Count > 0)
                            {
                                deleteConfirmation confirmation = new deleteConfirmation(deleteTorsatros);
                                await PopupNavigation.Instance.PushAsync(confirmation, true);
                                // The merge waits here until the popup closes. The default of
                                // false keeps every status 2 record.
                                confirmationResult =await confirmation.PopupClosedTask;
                            }
                            // Status 1 replaces the local record in place or appends it. Status 2
                            // removes it only if confirmed, and status 3 removes it without
                            // asking. Statuses 0 and 5 add it only if absent. Any other status is
                            // ignored.
                            updatedbd.ToList().ForEach(x =>
                            {

                                torsatro alreadybd = lstbd.FirstOrDefault(y => y.torsatroId == x.torsatroId);
                                if (x.status == 1)
                                {
                                    int i = lstbd.IndexOf(alreadybd);
                                    if (i >= 0)
                                    {
                                        lstbd.RemoveAt(i);
                                        lstbd.Insert(i, x);
                                    }
                                    else
                                    {
                                        lstbd.Add(x);
                                    }
                                }
                                else if (x.status == 2)
                                {
                                    if (confirmationResult)
                                        lstbd.Remove(alreadybd);
                                }
                                else if (x.status == 3)
                                {
                                    if (lstbd.Any(y => y.torsatroId == x.torsatroId))
                                        lstbd.Remove(alreadybd);

                                }
                                else if (x.status == 5)
                                {
                                    if (!lstbd.Any(y => y.torsatroId == x.torsatroId))
                                        lstbd.Add(x);
                                }
                                else if (x.status == 0)
                                {
                                    if (!lstbd.Any(y => y.torsatroId == x.torsatroId))
                                        lstbd.Add(x);
                                }
                            });

                            // The sync time advances only when the server returned records. An
                            // empty reply leaves it as it was, so the same local changes are sent
                            // next time.
                            userpref.lastSyncedDate = DateTime.Now;
                            if(selecteditem!=null)
                            {
                                // Refreshes the visible list for the group that was selected
                                // before the sync.
                                ReadFile(selecteditem.catid, selecteditem.userid);
                            }


                        }
                    }

                }
                catch (Exception ex)
                {
                }
                // The data file is rewritten whether or not the request succeeded. The groups and
                // linked accounts files are written above, only from a successful reply.
                phoneTorsatroJSON = JsonConvert.SerializeObject(lstbd);
                File.WriteAllText(clsAPItorsatromethods.torsatrofile, phoneTorsatroJSON);
               
                // Saves userpref, with any advanced lastSyncedDate, under the login key so that
                // the next sync starts from it.
                Xamarin.Essentials.Preferences.Set("LoginCredential", JsonConvert.SerializeObject(userpref));
            }
            else
            {
                clsAPItorsatromethods.loadDataInFirstRun(userpref);
            }
        }

        #region propertyChange

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event declared here. The catbd and lstfoldernames setters call this for the
        /// bound views.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }


        #endregion

        #region eventhandler
        /// <summary>
        /// Remembers the group and fills catbd from it. A null selection throws at model.catid, and
        /// the exception is swallowed, leaving selecteditem null.
        /// </summary>
        private void stkfolder_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                var b = (ListView)sender;

                clsGroup model = (clsGroup)b.SelectedItem;
                selecteditem = model;
                ReadFile(model.catid, model.userid);
            }
            catch (Exception ex) { }

        }

        /// <summary>
        /// Stores the tapped record's JSON in Application.Current.Properties under a key picked
        /// from savingtype, adds it to the recent list and pops the page.
        /// </summary>
        private void lstFiles_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var torsatrojson = JsonConvert.SerializeObject(((ListView)sender).SelectedItem);
            try
            {
                if (string.IsNullOrEmpty(savingtype))
                {
                    Application.Current.Properties["SelectedTorsaTro"] = torsatrojson;
                }
                else
                {
                    if (savingtype == "Male")
                    {
                        Application.Current.Properties["SelectedTorsaTroMale"] = torsatrojson;
                    }
                    else if (savingtype == "Female")
                    {
                        Application.Current.Properties["SelectedTorsaTroFemale"] = torsatrojson;


                    }
                    else if (savingtype == "AstroBioData")
                    {
                        // This case stores the record and closes the page without touching the
                        // recent list or the bd property.
                        Application.Current.Properties["selectedAstroBioData"] = torsatrojson;
                        Navigation.PopAsync();
                        return;
                    }
                }
                
                    //Add Recent Torsatro in list

                    List<torsatro> recentList = new List<torsatro>();
                    // Recent records are kept in Preferences as a JSON list, newest first.
                    if (Preferences.ContainsKey("Recentopen"))
                    {

                        recentList = JsonConvert.DeserializeObject<List<torsatro>>(Preferences.Get("Recentopen", ""));
                    }

                    // Deserializing the JSON gives a separate object, so later changes to the list
                    // item do not reach the stored entry.
                    torsatro openBd = JsonConvert.DeserializeObject<torsatro>(torsatrojson);

                    Application.Current.Properties["bd"] = JsonConvert.SerializeObject(openBd);

                    // An id already present is taken out first, so reopening a record moves it to
                    // the front instead of adding a duplicate.
                    if (recentList.Any(x => x.torsatroId == openBd.torsatroId))
                    {
                        recentList.Remove(recentList.FirstOrDefault(x => x.torsatroId == openBd.torsatroId));
                    }
                    // The list is trimmed before the insert, so it holds at most six entries: a
                    // list of six loses index 5, and the new record makes six again.
                    if (recentList.Count > 5)
                    {
                        recentList.RemoveAt(5);
                    }
                    recentList.Insert(0, openBd);
                    Preferences.Set("Recentopen", JsonConvert.SerializeObject(recentList));
                
            }
            catch (Exception ex) { }
            // Reached on success, after a caught exception, and for savingtype values other than
            // the three named. Those other values store nothing under a selection key.
            Navigation.PopAsync();





        }

        /// <summary>
        /// Asks first, then runs syncNow off the UI thread. The finally block redoes the colouring
        /// and sorting because the sync can replace lstfoldernames.
        /// </summary>
        private async  void syncNow_Tapped(object sender, EventArgs e)
        {
            if(await DisplayAlert("Sync Now","This will Replace Cloud Torsatro with Your Mobile Torsatro.","Sync Now","No"))
            {
                try
                {
                    clsUserDetails userpref = App.userdet;
                    clsGen.startindicator();
                await Task.Run(async () =>
                {
                    
                    await syncNow(userpref);
                });
                }
                catch { }
                finally
                {
                    GeneratedictColor(lstfoldernames.Select(x => x.userid).Distinct().ToList());
                    lstfoldernames = lstfoldernames.OrderByDescending(x => x.catname).Reverse().ToList();
                    if (lstfoldernames.Count > 0 && selecteditem != null)
                    {
                        // This restores the group that was selected before the sync, matched on
                        // both catid and userid. With none selected, none is restored.
                        stkfolder.SelectedItem = lstfoldernames.FirstOrDefault(x => x.catid == selecteditem.catid && x.userid == selecteditem.userid);
                    }
                    clsGen.stopindicator();

                }
            }
            
        }

        /// <summary>
        /// Marks the record deleted with status 2 and a timestamp cut to whole seconds. Online, a
        /// successful editStatus call removes it from lstbd, and a failed call restores the old
        /// status. Offline it stays in lstbd with status 2 and a current stamp, so the next sync's
        /// date filter sends it. With no user details, nothing is written or refreshed.
        /// </summary>
        private async  void btnDeleteTorsatro_Clicked(object sender, EventArgs e)
        {   
            if(await DisplayAlert("Kundli Chakra 2021","Are You Sure? You want to Delete this Torsatro.","Delete","Cancel"))
            {
                DateTime dt = DateTime.Now;
                // catbd holds the same instances as lstbd, so this parameter is the record inside
                // lstbd.
                torsatro torsatro = (torsatro)((ImageButton)sender).CommandParameter;

                    clsUserDetails userpref = App.userdet;
                    var oldstatus = torsatro.status;
                    torsatro.status = 2;
                    torsatro.lastUpdatedt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
                    if (userpref != null)
                    {
                        torsatro.Token = userpref.Token;
                        torsatro.Userid = userpref.Userid;

                        if (clsGen.NetConnected)
                        {

                            if (ApiService.chkErrstatus(clsApi.webResponsePost(JsonConvert.SerializeObject(torsatro), "https://api.example/bd/editStatus"))[0] == "1")
                            {
                                lstbd.Remove(torsatro);
                            }
                            else
                            {
                                torsatro.status = oldstatus;
                            }
                        }

                        // ReadFile hides status 2 records, so an offline deletion also disappears
                        // from view. A failed server call has restored the old status, so that row
                        // stays.
                        File.WriteAllText(clsAPItorsatromethods.torsatrofile, JsonConvert.SerializeObject(lstbd));
                        ReadFile(torsatro.catid,torsatro.Userid);
                    }
                clsGen.stopindicator();
            }
            

            

       
        }
        /// <summary>
        /// The filter reads catid and userid from selecteditem and leaves out status 2 records. If
        /// selecteditem is null, the exception is swallowed after catbd has already been cleared.
        /// The list then shows empty, and the count label keeps its old text.
        /// </summary>
        private void ReadFile(string key,string userid)
        {
            try
            {
                catbd.Clear();
                // ToList takes a snapshot of lstbd before filtering.
                foreach (torsatro c in lstbd.ToList().Where(x => x.catid == selecteditem.catid && x.Userid == selecteditem.userid && x.status != 2).ToList())
                {
                    catbd.Add(c);
                }


                lstFiles.ItemsSource = catbd;

                recordfound.Text = "Record Found: " + catbd.Count;
            }
            catch (Exception ex) { }
        }
        #endregion
        
        /// <summary>
        /// Index 0, the ALL entry, shows every group without selecting one. Any other entry keeps
        /// only the groups whose userid matches that account, sorts them by catname ascending and
        /// selects the first, which reloads catbd.
        /// </summary>
        private void pkrapps_SelectedIndexChanged(object sender, EventArgs e)
        {
            if(pkrapps.SelectedItem != null)
            {
                if (pkrapps.SelectedIndex == 0)
                {
                    lstfoldernames = allgroups;
                    return;
                }else

                {
                    linkedAccounts link = (linkedAccounts)pkrapps.SelectedItem;
                    lstfoldernames = allgroups.Where(x=>x.userid == link.userid).OrderByDescending(x => x.catname).Reverse().ToList();

                }
                stkfolder.SelectedItem = lstfoldernames.FirstOrDefault();
               

            }
            
        }
    }
}
