/*
 * Shows today's and tomorrow's predictions from a JSON string array stored in the application
 * properties under "DailyPrediction". OnAppearing calls appearPage only while nothing has loaded
 * yet and a connection is reported. appearPage fills four labels, which text returns as a
 * snapshot.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using torsaTro.Gen_Classes;
namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgDailyPred : ContentPage
    {
        /// <summary>
        /// Set only after the labels are filled, so a failed load is retried on the next
        /// appearance.
        /// </summary>
        bool appear = false;
        public string[] text { get { return new string[] { lbltoday.Text, lbltodayres.Text, lblnextday.Text, lblnextdayres.Text }; } }
        public pgDailyPred()
        {
            InitializeComponent();

        }
        protected override void OnAppearing()
        {
            
            if (!appear)
            {
                if (!torsaTro.Gen_Classes.clsGen.NetConnected)
                    DisplayAlert("Kundli Chakra 2021", "Internet Required to Continue", "Ok");
                else
                    appearPage();
            }
        }
        public void appearPage()
        {
            DateTime dt_toDay = DateTime.Now;
            string result = "";
            try
            {
                result = Xamarin.Forms.Application.Current.Properties["DailyPrediction"].ToString();
            }
            catch (Exception ex)
            {
            }
            try
            {
                string[] str = JsonConvert.DeserializeObject<string[]>(result);
                // Element 0 holds today's text and element 3 tomorrow's; each piece split at '.'
                // goes on its own line, e.g. "A. B" becomes "A", newline, " B".
                string[] str1 = str[0].Split('.');
                string[] str2 = str[3].Split('.');
                string[] strDates = str[1].Split('.');
                lbltoday.Text = clsLanguage.getLanguageString("Today") + " " + dt_toDay.ToString("dd-MM-yyyy") + " " + clsLanguage.getLanguageString("for You");
                lbltodayres.Text = string.Join("\n", str1);
                lblnextday.Text = clsLanguage.getLanguageString("Tomorrow") + " " + dt_toDay.AddDays(1).ToString("dd-MM-yyyy") + " " + clsLanguage.getLanguageString("for You");
                lblnextdayres.Text = string.Join("\n", str2);
                // Any exception above skips this, leaving the labels as they were.
                appear = true;
            }
            catch(Exception ex)
            {

            }
        }
    }
}
