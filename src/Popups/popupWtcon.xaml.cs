/*
 * A popup page that reports how it was closed as an awaitable string. Each button handler
 * completes the shared task with "Cancel" or "Apply", then pops the page, so code awaiting
 * PopupClosedTask resumes with that label.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class popupWtcon : PopupPage
    {
        private TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask { get { return taskCompletionSource.Task; } }

        public popupWtcon()
        {
            InitializeComponent();

            // Viewが閉じられたことを通知するタスク
            taskCompletionSource = new TaskCompletionSource<string>();
            
        }

        /// <summary>
        /// TrySetResult ignores any later completion, so a second tap on either button keeps the
        /// first result.
        /// </summary>
        private void Cancel_Clicked(object sender, EventArgs e)
        {   taskCompletionSource.TrySetResult("Cancel");
            PopupNavigation.Instance.PopAsync(true);}

        private void Applu_clicked(object sender, EventArgs e)
        {   taskCompletionSource.TrySetResult("Apply");
            PopupNavigation.Instance.PopAsync(true);}

    }
}
