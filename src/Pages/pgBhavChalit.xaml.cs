/*
 * Hosts a DashaView inside the scroll viewer. On first appearance it shows the activity indicator,
 * waits briefly, queues the view build onto the main thread and then hides the indicator. Later
 * appearances are skipped by the appear flag, and the quick-show ChangeData event rebuilds the
 * view.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static torsaTro.AstroClasses.clsAstroCalc;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgDasha : ContentPage
    {
        /// <summary>
        /// Set after the first OnAppearing, so returning to the page keeps the existing view
        /// instead of rebuilding it.
        /// </summary>
        public bool appear = false;
        public pgDasha()
        {
            InitializeComponent();

            clsGen.CurrentPage = "pgDasha";

        }
        protected override async void OnAppearing()
        {
            if (appear) return;
            await startindicator();
            Task.Run(() =>
            {
                this.Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    setData();
                });
            });
            stopindicator();

            appear = true;
        }
        public void setData()
        {
            // Clearing first drops the old view before a new DashaView replaces it.
            scrlvwr.Content = null;
            scrlvwr.Content = new DashaView() { Margin = new Thickness(10) };
        }
        async Task startindicator()
        {
            activity.IsRunning = true;
            activity.IsEnabled = true;
            activity.IsVisible = true;
            await Task.Delay(200);
        }
        void stopindicator()
        {
            activity.IsEnabled = false;
            activity.IsVisible = false;
            activity.IsRunning = false;
        }
        private void Quickshow_ChangeData(object sender, EventArgs e)
        {
            setData();
        }
    }
}
