/*
 * Runs a popup that lets the user pick a group (category) and a file name, and hands the chosen
 * group id back through an awaitable task. A picker lists "ALL", the current user and the linked
 * accounts read from disk, and its selection filters the group list shown from
 * clsGen.FolderCategory. Add, rename and delete actions post to the backend with the credentials
 * of the relevant account, then refresh the list and rewrite the local group file. Callers await
 * PopupClosedTask, which completes once with either the selected catid or "Cancel", and then read
 * save and Filename.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using torsaTro.Pages;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupSaveFolder : PopupPage,INotifyPropertyChanged
    {
        /// <summary>
        /// Completed at most once: TrySetResult in the cancel and save handlers lets only the first
        /// close win, so a second tap returns without popping again.
        /// </summary>
        private TaskCompletionSource<string> taskCompletionSource;
        public clsGroup selecteditem;
        private string jsonlogincredential;
        public bool save;
        string folderpath;
        /// <summary>
        /// Created in the constructor, so the task exists before a caller can await it.
        /// </summary>
        public Task<string> PopupClosedTask
        {
            get
            {
                return this.taskCompletionSource.Task;
            }
        }

        private ObservableCollection<clsGroup> _lstfoldernames;
        public ObservableCollection<clsGroup> lstfoldernames
        {
            get { return _lstfoldernames; }
            // Raises the change notification explicitly so the bound list view picks up each new
            // collection, since reassignListItemSource always replaces the collection rather than
            // editing it.
            set { _lstfoldernames = value;OnPropertyChanged("lstfoldernames"); }
        }
        private List<linkedAccounts> _linkedAccounts;
        public List<linkedAccounts> linkedAccounts
        {
            get { return _linkedAccounts; }
            set { _linkedAccounts = value; }
        }


        public string Filename = "";
        public PopupSaveFolder(string filename)
        {
            this.InitializeComponent();
            this.BindingContext = this;
            // The linked-accounts file must deserialize to a list, because loadAppsPicker inserts
            // into it straight away.
            this.linkedAccounts = JsonConvert.DeserializeObject<List<linkedAccounts>>(System.IO.File.ReadAllText(clsAPItorsatromethods.userAccountLinked));
            folderpath = clsAPItorsatromethods.torsatrofile;
            taskCompletionSource = new TaskCompletionSource<string>();
            jsonlogincredential = JsonConvert.SerializeObject(App.userdet);
            // Loads the categories only when none are cached, so the filters in
            // reassignListItemSource have data to work on.
            if (clsGen.FolderCategory == null || clsGen.FolderCategory.Count <= 0)
            {
                clsGen.getbCategoryFolder();
            }
            // Must run before the picker is used, since it fixes the picker layout the handlers
            // rely on: index 0 is "ALL" and index 1 is the current user.
            loadAppsPicker();
            this.entFileName.Text = filename;
            DependencyService.Get<IActivityIndicator>().HideLoadingPage();
        }
        async void startIndicator()
        {
            // The short delay lets the current UI pass finish before the loading page is shown.
            await Task.Delay(50);
            DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
        }
        void loadAppsPicker()
        {
            // These two entries are inserted ahead of the file's accounts. The current user's
            // entry carries clsGen credentials, so lookups by userid can find it.
            linkedAccounts.Insert(0, new linkedAccounts() { AppName = "ALL" });
            linkedAccounts.Insert(1, new linkedAccounts
            {
                AppName = "Kundli Chakra 2021",
                userid = clsGen.userid,
                Token = clsGen.Token,
                email = clsGen.email,
                publickey=clsGen.publickey
            });
            pkrapps.ItemsSource = linkedAccounts;
            pkrapps.SelectedIndex = 0;
        }
        private void Button_Clicked(object sender, EventArgs e)
        {
            // If the task was already completed by Save, this returns and the popup is not popped
            // a second time.
            if (!taskCompletionSource.TrySetResult("Cancel"))
                return;
            PopupNavigation.Instance.PopAsync(true);
        }


        private async void btnSave_Click(object sender, EventArgs e)
        {
            // Validation runs in this order: group first, then file name. Each failure shows a
            // toast and leaves the popup open.
            if (selecteditem == null)
            {
                DependencyService.Get<IToastMessage>().Show("Select Group", true);
            }
            else if (string.IsNullOrEmpty(entFileName.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Enter File Name", true);
            }
            else
            {
                // save and Filename are set before the task completes, because a continuation
                // awaiting PopupClosedTask may run inside TrySetResult and read them at once.
                save = true;
                Filename = entFileName.Text;
                if (!taskCompletionSource.TrySetResult(selecteditem.catid))
                    return;
                try
                {
                    // PopAsync is awaited, so this catch sees its failures as well.
                    await PopupNavigation.Instance.PopAsync(true);
                }
                catch (Exception ex)
                {
                    await DisplayAlert("Error", ex.Message, "Ok");
                }
            }
        }

        private void Button_Clicked_1(object sender, EventArgs e)
        {

        }
        private void lstFolders_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void OnPropertyChanged([CallerMemberName]string propertyname = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }

        private void lstFolders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selecteditem = (clsGroup)((CollectionView)sender).SelectedItem;
        }

        private async void addFolder_tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                await DisplayAlert("Kundli Chakra 2021", "Internet Connection Required to create category", "OK");
                return;
            }
            // The popup gets its own list copy, so changes it makes to that list do not alter this
            // page's picker source.
            PopupAddFolder popup = new PopupAddFolder(false,new List<linkedAccounts>(linkedAccounts),"");
            await PopupNavigation.Instance.PushAsync(popup, true);
            try
            {
                var s = await popup.PopupClosedTask;

                if(popup.save)
                {
                    string jsonlogc = "";
                    linkedAccounts selectedacc = null;
                    // This reads the add popup's own picker, not this page's. At index 0 the
                    // current user's credentials are sent. Otherwise the credentials come from the
                    // account whose userid matches the popup's selection.
                    if(popup.pkrapps.SelectedIndex==0)
                    {
                        selectedacc = new linkedAccounts();
                        selectedacc.userid = clsGen.userid;
                        jsonlogc = JsonConvert.SerializeObject(App.userdet);
                    }
                    else
                    {
                        selectedacc = linkedAccounts.FirstOrDefault(x => x.userid == ((linkedAccounts)popup.pkrapps.SelectedItem).userid);
                        jsonlogc = JsonConvert.SerializeObject(new clsUserDetails { Userid = selectedacc.userid, Token = selectedacc.Token });
                    }
                    // The new name is escaped into the query string. The response is expected to
                    // be the full updated category list.
                    string jsonresult = clsApi.PostApijson("bd/addcat?newcat=" + Uri.EscapeDataString(s ?? ""), jsonlogc, "https://dev.app-backend.example/");
                    try
                    {
                        // If parsing fails, a toast is shown and the previous list stays in place.
                        // The refresh and file write below then run with that list.
                        clsGen.FolderCategory = JsonConvert.DeserializeObject<List<clsGroup>>(jsonresult);
                    }
                    catch (Exception)
                    {
                        DependencyService.Get<IToastMessage>().Show("Error While Adding Group", true);
                    }
                    reassignListItemSource();
                    clsAPItorsatromethods.createGroupfile(clsGen.FolderCategory);
                }
            }
            catch (Exception ex)
            {
               DisplayAlert("Error", ex.Message, "Ok");
            }
        }

        private async void editGroupName_tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                await DisplayAlert("Kundli Chakra 2021", "Internet Connection Required to create category", "OK");
                return;
            }
            if (selecteditem != null)
            {
                PopupAddFolder popup = new PopupAddFolder(true,null,"");
                await PopupNavigation.Instance.PushAsync(popup, true);
                try
                {
                    var s = await popup.PopupClosedTask;
                    if(popup.save)
                    {
                        string jsonlogc = "";
                        linkedAccounts selectedacc = null;
                        // On this page, index 1 is the current user. "ALL" (index 0) and linked
                        // accounts take the else branch and look up the account by the group's
                        // userid. For example, a current-user group under "ALL" matches the
                        // inserted index-1 entry, whose Token is clsGen.Token.
                        if (pkrapps.SelectedIndex == 1)
                        {
                            selectedacc = new linkedAccounts();
                            selectedacc.userid = clsGen.userid;
                            jsonlogc = JsonConvert.SerializeObject(App.userdet);
                        }
                        else
                        {
                            selectedacc = linkedAccounts.FirstOrDefault(x => x.userid == selecteditem.userid);
                            jsonlogc = JsonConvert.SerializeObject(new clsUserDetails { Userid = selectedacc.userid, Token = selectedacc.Token });
                        }
                        string result = clsApi.PostApijson("bd/editcat?newcatname=" + Uri.EscapeDataString(s ?? "") + "&oldcat=" + Uri.EscapeDataString(selecteditem.catname ?? ""), jsonlogc, "https://dev.app-backend.example/");
                        // The local rename only happens when the response text contains this
                        // marker. Otherwise nothing changes locally.
                        if(result.Contains("Successfull"))
                        {
                            // The entry is matched on both catid and userid, because different
                            // accounts can share a catid in the combined list.
                            clsGen.FolderCategory.FirstOrDefault(x => x.catid == selecteditem.catid&&x.userid==selecteditem.userid).catname = s;
                            reassignListItemSource();
                            clsAPItorsatromethods.createGroupfile(clsGen.FolderCategory);
                        }
                    }
                }
                catch(Exception)
                {

                }
            }
            else
            {
                DependencyService.Get<IToastMessage>().Show("Select Group to Edit", true);
            }
        }
        void reassignListItemSource()
        {
            if (pkrapps.SelectedItem != null)
            {
                // Index 0 ("ALL") shows every cached group unfiltered. Any other entry shows only
                // the groups whose userid matches that account.
                if (pkrapps.SelectedIndex == 0)
                {
                    lstfoldernames = new ObservableCollection<clsGroup>(clsGen.FolderCategory);
                }
                else
                {
                    linkedAccounts link = (linkedAccounts)pkrapps.SelectedItem;
                    // Sorting descending and then reversing gives ascending order by catname. For
                    // example, B, A, C becomes C, B, A and then A, B, C.
                    lstfoldernames = new ObservableCollection<clsGroup>(clsGen.FolderCategory.Where(x => x.userid == link.userid).OrderByDescending(x=>x.catname).Reverse().ToList());
                }
            }
        }

        private async void DeleteGroup_Tapped(object sender, EventArgs e)
        {
            if (!clsGen.NetConnected)
            {
                await DisplayAlert("Kundli Chakra 2021", "Internet Connection Required to create category", "OK");
                return;
            }
            // The count is taken from the list currently shown, so under a filtered account the
            // last group visible for that account cannot be deleted.
            if (lstfoldernames.Count<=1)
            {
                DependencyService.Get<IToastMessage>().Show("Atleast one Group should be available.", true);
            }
            else if (selecteditem == null)
            {
                DependencyService.Get<IToastMessage>().Show("Select Group to Delete", true);
            }
            else
            {
                // Deleting a group also removes the saved items in it. The confirmation returns
                // true only for the "Delete" button.
                if (await DisplayAlert("Kundli Chakra 2021", $"Are You Sure? You want to delete All Torsatro Saved in {selecteditem.catname} Group", "Delete", "No"))
                {
                    string jsonlogc = "";
                    if (pkrapps.SelectedIndex == 1)
                    {
                        jsonlogc = JsonConvert.SerializeObject(App.userdet);
                    }
                    else
                    {
                        var selectedacc = linkedAccounts.FirstOrDefault(x => x.userid == selecteditem.userid);
                        jsonlogc = JsonConvert.SerializeObject(new clsUserDetails { Userid = selectedacc.userid, Token = selectedacc.Token });
                    }
                    // Success is detected by this substring in the response. Only then is the
                    // group removed from the cache and the list refreshed.
                    if (clsApi.PostApijson("bd/delgroup?catname=" + Uri.EscapeDataString(selecteditem.catname ?? ""), jsonlogc, "https://dev.app-backend.example/").Contains("Successful"))
                    {
                        clsGen.FolderCategory.Remove(selecteditem);
                        reassignListItemSource();
                        DependencyService.Get<IToastMessage>().Show("Delete Successfully");
                    }
                    // The group file is rewritten from the cache whether or not the delete
                    // succeeded.
                    clsAPItorsatromethods.createGroupfile(clsGen.FolderCategory);
                }
            }
        }

        private void pkrapps_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the account rebuilds the visible list, but selecteditem keeps whatever
            // group was selected before the change.
            reassignListItemSource();
        }
    }
}
