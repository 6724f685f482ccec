/*
 * Shows a popup that asks for a name and, if the constructor receives an account list, an account
 * picker. Callers await PopupClosedTask, which completes once with the typed name from Create or
 * with "Cancel" from Cancel or dismissal. The public Foldername and save fields also record the
 * outcome.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using torsaTro.Converter;
using torsaTro.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddFolder : Rg.Plugins.Popup.Pages.PopupPage
    {

        /// <summary>
        /// Completes with the entered name when Create is pressed with text, or "Cancel" when the
        /// popup is cancelled or dismissed.
        /// </summary>
        public Task<string> PopupClosedTask
        {
            get { return taskCompletionSource.Task; }
        }

        /// <summary>
        /// TrySetResult means only the first completion is kept, so the later OnDisappearing call
        /// cannot replace a name already set.
        /// </summary>
        TaskCompletionSource<string> taskCompletionSource;
        public string Foldername = "";
        public bool editorsave = false;
        public bool save = false;
        public PopupAddFolder(bool blnedit, List<linkedAccounts> lstaccount = null, string heading = "")
        {
            InitializeComponent();

            taskCompletionSource = new TaskCompletionSource<string>();
            if (blnedit)
            {
                lblheading.Text = "Rename Group";
                btnok.Text = "Rename";
            }
            if (lstaccount != null)
            {
                // The caller's list loses its first entry, and the picker starts on what was the
                // second. An empty list makes RemoveAt throw.
                lstaccount.RemoveAt(0);
                pkrapps.ItemsSource = lstaccount;
                pkrapps.SelectedIndex = 0;
            }
            else {
                gridGroup.IsVisible = false;
            }
            // This runs after the blnedit branch, so a non-empty heading overrides the rename
            // texts.
            if (!string.IsNullOrEmpty(heading))
            {
                lblheading.Text = heading;
                btnok.Text = "Save";
            }
        }
        private void Cancel_Click(object sender, EventArgs e)
        {
            save = false;
            taskCompletionSource.TrySetResult("Cancel");
            PopupNavigation.Instance.PopAsync(true);
        }

        private void create_Clicked(object sender, EventArgs e)
        {
            // Null or empty text does nothing, and the popup stays open.
            if (!string.IsNullOrEmpty(entFolderName.Text))
            {
                save = true;
                Foldername = entFolderName.Text;
                taskCompletionSource.TrySetResult(entFolderName.Text);
                PopupNavigation.Instance.PopAsync(true);
            }
        }

        protected override void OnDisappearing()
        {
            // A popup dismissed with the back button completes the task as a cancel.
            taskCompletionSource.TrySetResult("Cancel");
        }
    }
}
