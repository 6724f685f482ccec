/*
 * Fills this month's prediction page on its first successful appearance when a connection is
 * reported. appearPage reads a JSON string array from the "DailyPrediction" application property,
 * takes its second element and shows it one sentence per line under a localized month heading;
 * text returns both label contents.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Newtonsoft.Json;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgMonthlyPred : ContentPage
    {               
        /// <summary>
        /// Set only after both labels are filled, so a failed load is retried on the next
        /// appearance.
        /// </summary>
        bool appear = false;
        public string[] text
        {
            get
            {
                return new string[2] { lblthisMonth.Text, lblthiosmonthres.Text };
            }
        }
        public pgMonthlyPred()
        {
            InitializeComponent();

        }

        protected override void OnAppearing()
        {
            if (!appear)
            {
                if (!Gen_Classes.clsGen.NetConnected)
                {
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                    return;
                }
                appearPage();
            }
        }
        public void appearPage()
        {
            DateTime dt = DateTime.Now;
            string data = "";
            try
            {
                data = Application.Current.Properties["DailyPrediction"].ToString();
            }
            catch (Exception)
            {
            }
            try
            {
                // An empty data string or an array with fewer than two elements throws here,
                // leaving labels unchanged and appear false.
                string[] thisMonth = JsonConvert.DeserializeObject<string[]>(data)[1].Split('.');

                // dt.Month runs 1–12, so March reads monthname[2].
                lblthisMonth.Text = Gen_Classes.clsLanguage.getLanguageString("This Month") + " " + Gen_Classes.clsLanguage.getLanguageString(Gen_Classes.clsGen.monthname[dt.Month - 1]) + Gen_Classes.clsLanguage.getLanguageString(" for You");
                // Splitting "A. B." gives "A", " B" and "", so the result ends with a blank line.
                lblthiosmonthres.Text = string.Join("\n", thisMonth);
                appear = true;
            }
            catch (Exception)
            {
            }

        }
    }
}
