/*
 * Shows the current year's prediction: the body is the third entry of a JSON string array stored
 * under the app property DailyPrediction. It loads on the first appearance that has a network
 * connection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using torsaTro.Gen_Classes;
using torsaTro.AstroClasses;
using Newtonsoft.Json;


namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgYearlyPred : ContentPage
    {
        /// <summary>
        /// Set only after both labels are filled, so an offline or failed attempt is retried on the
        /// next appearance.
        /// </summary>
        bool appear;
        public string[] text
        {
            get
            {
                return new string[] { lblHeading.Text, lblRes.Text };
            }
        }
        public pgYearlyPred()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                if (!clsGen.NetConnected)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    return;
                }
                appearPage();
            }
        }

        public void appearPage()
        {
            try
            {
                // The value is discarded. The read only tests that the key exists, and a missing
                // key throws, which triggers the fetch below.
                string jsonStr = App.Current.Properties["DailyPrediction"].ToString();
            }
            catch (Exception)
            {
                clsPredictions.getDailyPredictionres();
            }
            try
            {
                string[] strtext = JsonConvert.DeserializeObject<string[]>(App.Current.Properties["DailyPrediction"].ToString());
                DateTime dt = DateTime.Now;
                lblHeading.Text = clsLanguage.getLanguageString("The Year") + " " + dt.Year.ToString() + clsLanguage.getLanguageString(" for You");
                // Needs at least three entries. A shorter array, a missing key or invalid JSON
                // lands in the empty catch, leaving appear false.
                lblRes.Text = strtext[2];
                appear = true;
            }
            catch (Exception)
            {

            }
        }
    }
}
