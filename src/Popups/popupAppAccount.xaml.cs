/*
 * Shows a popup where the user picks an app, enters a token and a user id, and links them as a
 * linkedAccounts record. Callers await PopupClosedTask, which completes with "Ok" or "Cancel" when
 * a button closes the popup; after "Ok" they read selectedApp. The list constructor fills the
 * picker and selects its first app.
 */
using torsaTro.Interfaces;
using torsaTro.Pages;
using torsaTro.Render;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupAppAccount : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Set only by link_Clicked after its checks pass, so it stays null after a cancel.
        /// </summary>
        public linkedAccounts selectedApp;
        /// <summary>
        /// Holds the popup's single result; whichever button sets it first decides what awaiting
        /// callers receive.
        /// </summary>
        private TaskCompletionSource<string> taskCompletionSource;
        private List<clsApps> lstAllApps;

        public Task<string> PopupClosedTask { get { return taskCompletionSource.Task; } }

        /// <summary>
        /// With this constructor the picker has no items, so link_Clicked stops at its
        /// null-selection check.
        /// </summary>
        public popupAppAccount()
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
        }

        public popupAppAccount(List<clsApps> lst)
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
            lstAllApps = lst;
            pkrApps.ItemsSource = lst;
            pkrApps.SelectedIndex = 0;
        }

        /// <summary>
        /// Posts to the catalog endpoint and loads the returned JSON app array into the picker; a
        /// deserialization failure is swallowed and leaves the picker unchanged.
        /// </summary>
        private void getAllApps()
        {
            string url = "http://dev.appcatalog.example/?devTokenDEV_TOKEN_PLACEHOLDER";

            string _response = clsApi.webResponsePost("", url);
            try
            {
                List<clsApps> lstAppsList = JsonConvert.DeserializeObject<List<clsApps>>(_response);
                pkrApps.ItemsSource = lstAppsList;
                pkrApps.SelectedIndex = 0;
            }
            catch (Exception)
            { }
        }

        private void cancel_Clicked(object sender, EventArgs e)
        {
            // TrySetResult is false once a result exists, so a repeated tap does not pop the popup
            // twice.
            if (!taskCompletionSource.TrySetResult("Cancel"))
                return;
            PopupNavigation.Instance.PopAsync(true);
        }

        private void link_Clicked(object sender, EventArgs e)
        {
            // Whitespace-only text passes this check.
            if (string.IsNullOrEmpty(enttoken.Text) || string.IsNullOrEmpty(entuserid.Text))
            {
                DependencyService.Get<IToastMessage>().Show("Required Field Empty");
                return;
            }
            // SelectedItem is null when the picker has no items or nothing is selected; the list
            // constructor sets index 0 but an empty list leaves nothing selected.
            clsApps selectedItem = (clsApps)pkrApps.SelectedItem;
            if (selectedItem == null)
                return;
            selectedApp = new linkedAccounts()
            {
                AppName = selectedItem.AppName,
                publickey = selectedItem.publickey,
                linkDate = DateTime.Now,
                Token = enttoken.Text,
                email = entuserid.Text
            };
            // The result can be set only once per popup instance; a second tap on Link or Cancel
            // before the popup closes is ignored.
            if (!taskCompletionSource.TrySetResult("Ok"))
                return;
            PopupNavigation.Instance.PopAsync(true);
        }
    }

    /// <summary>
    /// Picker item whose AppName and publickey are copied into linkedAccounts on link.
    /// </summary>
    public class clsApps
    {
        public string AppName { get; set; }
        public string publickey { get; set; }
    }
}
