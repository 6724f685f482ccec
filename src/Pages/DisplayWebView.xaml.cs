/*
 * Loads the given address into an embedded web view. A busy indicator stays up until navigation
 * finishes, and the home image returns to the root page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    /// <summary>
    /// Shows a web address (terms, banners) inside the app.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplayWebView : ContentPage
    {
        public DisplayWebView(string url, string title)
        {
            InitializeComponent();
            Title = title;
            lblTitle.Text = title;
            webView.Source = url;
            Gen_Classes.clsGen.CurrentPage = "DisplayWebView";
        }

        /// <summary>
        /// Navigated fires when a load ends, whether it succeeded or failed, so the spinner is
        /// hidden either way.
        /// </summary>
        private void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            activity.IsRunning = false;
            activity.IsVisible = false;
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
    }
}
