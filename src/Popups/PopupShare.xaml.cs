/*
 * Shows a share text built from the app name and this package's store address, and completes
 * PopupClosedTask with "Share" or "Cancel" so the awaiting caller can continue.
 */
using System;
using System.Threading.Tasks;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Popups
{
    /// <summary>
    /// Shares the app's store link. The caller (HomePage share_Tapped) awaits PopupClosedTask and
    /// then pops this popup itself.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupShare : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Results are set with TrySetResult, so only the first button tapped decides the result,
        /// and later taps do not throw.
        /// </summary>
        TaskCompletionSource<string> taskCompletionSource;
        public Task<string> PopupClosedTask => taskCompletionSource.Task;
        string shareText;

        public PopupShare()
        {
            InitializeComponent();
            taskCompletionSource = new TaskCompletionSource<string>();
            shareText = clsGen.appname + "\nhttps://play.google.com/store/apps/details?id=" + AppInfo.PackageName;
            lblheading.Text = clsLanguage.getLanguageString("Share");
            lblMessage.Text = shareText;
        }

        private void btnShare_Clicked(object sender, EventArgs e)
        {
            // The text goes to the platform IShare service before the task completes, so the
            // caller resumes only after the share has been requested.
            DependencyService.Get<IShare>().Share(shareText);
            taskCompletionSource.TrySetResult("Share");
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            taskCompletionSource.TrySetResult("Cancel");
        }
    }
}
