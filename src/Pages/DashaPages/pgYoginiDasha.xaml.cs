/*
 * Fills the page's scroll view with a new viewYogniDasha, showing a loading indicator from the
 * platform DependencyService while it is built and hiding it afterward. The first OnAppearing
 * builds the view. The blnAppear flag stops later appearances from rebuilding it.
 * Quickshow_ChangeData rebuilds it whenever that handler fires.
 */
using torsaTro.Interfaces;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgYoginiDasha : ContentPage
    {
        public bool blnAppear;
        public pgYoginiDasha()
        {
            InitializeComponent();
            Gen_Classes.clsGen.CurrentPage = "pgYoginiDasha";
        }
        protected override async void OnAppearing()
        {
            // blnAppear stays true once setData has run, so each later appearance keeps the
            // existing view.
            if (!blnAppear)
            {
                setData();
            }
        }
        void setData()
        {
            startindicator();
            var cont = new torsaTro.ContentViews.viewYogniDasha();
            cont.Margin = new Thickness(10);
            scrlvwr.Content = cont;
            stopindicator();
            blnAppear = true;
        }

        private void Quickshow_ChangeData(object sender, System.EventArgs e)
        {
            setData();
        }

        async void startindicator()
        {
            var indi = DependencyService.Get<IActivityIndicator>();
            indi.ShowLoadingPage("Loading...");
            // setData does not await startindicator, so this delay does not hold back building the
            // view.
            await Task.Delay(20);
        }
        void stopindicator()
        {
            var indi = DependencyService.Get<IActivityIndicator>();
            indi.HideLoadingPage();
        }
    }
}
