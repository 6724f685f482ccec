/*
 * Lists the given records in a popup and, depending on the button pressed, posts them as JSON to a
 * confirm or a restore endpoint. PopupClosedTask reports the outcome to the code that opened the
 * popup.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro_Lordenex.Popups {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class deleteConfirmation : PopupPage {

        /// <summary>
        /// Completed by the first button pressed; TrySetResult keeps that answer, so a double tap
        /// or pressing both buttons does not throw.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        /// <summary>
        /// Callers await this after pushing the popup, and it completes only when a button is
        /// pressed.
        /// </summary>
        public Task<bool> PopupClosedTask => taskCompletionSource.Task;

        public List<torsaTro.Models.torsatro> deletedBD = new List<torsaTro.Models.torsatro>();
        public deleteConfirmation(List<torsaTro.Models.torsatro> bd) {
            taskCompletionSource = new TaskCompletionSource<bool>();
            InitializeComponent();
            deletedBD = bd;
            // For three records this shows "Received Delete Request of 3 torsatro".
            lblMessage.Text = "Received Delete Request of " + bd.Count.ToString() + " torsatro";
            lstFiles.ItemsSource = bd;
        }
        private void btnConfirm_Clicked(object sender, EventArgs e) {
            // After an answer is recorded, later taps return before posting again.
            if (taskCompletionSource.Task.IsCompleted) return;
            string[] chkConfirm = torsaTro.clsApi.chkErrstatus(torsaTro.clsApi.webResponsePost(JsonConvert.SerializeObject(deletedBD), "http://dev.api.example/bd/confirmDelete"));
            // Success requires the first status element to be "1", and then every open popup is
            // closed; otherwise only this one is.
            if (chkConfirm[0] == "1") {
                taskCompletionSource.TrySetResult(true);
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync();
            }
            else {
                taskCompletionSource.TrySetResult(false);
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
            }
        }

        private void btnCancel_Clicked(object sender, EventArgs e) {
            if (taskCompletionSource.Task.IsCompleted) return;
            string[] chkConfirm = torsaTro.clsApi.chkErrstatus(torsaTro.clsApi.webResponsePost(JsonConvert.SerializeObject(deletedBD), "http://dev.api.example/bd/restoreBD"));
            // The restore reply is not checked, so cancelling always yields false.
            taskCompletionSource.TrySetResult(false);
            Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
        }
    }
}
