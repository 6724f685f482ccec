/*
 * A tabbed page with daily, monthly and yearly predictions and a read-aloud control. The only
 * shared state is cts: it is non-null while speech is running. playText_Clicked either starts
 * speaking the texts of the current tab or, if cts is set, stops. stopSpeech resets the play and
 * stop buttons, cancels the token and clears cts. Switching tabs and the stop button both go
 * through stopSpeech, and leaving the page cancels the token.
 */
using System;
using System.Linq;
using System.Threading;
using torsaTro.Gen_Classes;
using torsaTro.Pages.Numerology;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Predictions
{
    /// <summary>
    /// Daily, monthly and yearly forecast of the numerology person; the caller stores the
    /// forecast in "DailyPrediction" before pushing this page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabPrediction : TabbedPage
    {
        /// <summary>
        /// Null while idle; any other value means a speech run owns the play and stop buttons.
        /// </summary>
        CancellationTokenSource cts;
        public tabPrediction()
        {
            InitializeComponent();
            clsGen.CurrentPage = "tabPrediction";
            lblheading.Text = clsLanguage.getLanguageString("Predictions");
            pgDaily.Title = clsLanguage.getLanguageString("Daily");
            pgMonthly.Title = clsLanguage.getLanguageString("Monthly");
            pgYearly.Title = clsLanguage.getLanguageString("Yearly");
        }
        void CurrentPageHasChanged(object sender, EventArgs e)
        {
            stopSpeech();
        }
        void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        /// <summary>
        /// Reads the texts of the shown tab aloud, one entry after another; a second tap stops.
        /// </summary>
        async void playText_Clicked(object sender, EventArgs e)
        {
            // A tap while cts is set acts as a pause: it stops the current run instead of starting
            // a second one.
            if (cts != null)
            {
                stopSpeech();
                return;
            }
            cts = new CancellationTokenSource();
            playText.Source = "pause.png";
            stopText.IsVisible = true;
            try
            {
                string[] text = null;
                // Picks the text array of the tab that is shown. If the current page is none of
                // the three types, text stays null and the Where call below throws into the catch.
                if (CurrentPage is pgDailyPred)
                {
                    text = pgDaily.text;
                }
                else if (CurrentPage is pgMonthlyPred)
                {
                    text = pgMonthly.text;
                }
                else if (CurrentPage is pgYearlyPred)
                {
                    text = pgYearly.text;
                }
                int index = clsGen.getselectLangIndex();
                // Looks for an installed voice locale whose country and language both match the
                // entries at the selected language index. If none matches, the locale is null.
                var locale = (await TextToSpeech.GetLocalesAsync()).FirstOrDefault(x => x.Country == clsGen.countryCode[index] && x.Language == clsGen.languageCode[index]);
                var options = new SpeechOptions() { Locale = locale };
                foreach (string item in text.Where(x => !string.IsNullOrEmpty(x)))
                {
                    // Stops between items when cts was cancelled, or was set to null by stopSpeech
                    // while the previous item was being spoken.
                    if (cts?.IsCancellationRequested ?? true)
                        return;
                    // Each item is awaited before the next one starts, so entries are read in
                    // order, and the token can cut off the item being spoken.
                    await TextToSpeech.SpeakAsync(item, options, cts.Token);
                }
            }
            catch (Exception)
            {
            }
            // Runs after the last item or after an exception, returning the buttons to idle and
            // clearing cts.
            stopSpeech();
        }
        void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }
        /// <summary>
        /// The UI is reset before the cancel, and cts is cleared afterwards, so the next play tap
        /// starts a fresh run.
        /// </summary>
        void stopSpeech()
        {
            playText.Source = "play.png";
            stopText.IsVisible = false;
            cts?.Cancel();
            cts = null;
        }
        void TabbedPage_Disappearing(object sender, EventArgs e)
        {
            // Only cancels the token; the button images and cts are left as they are.
            cts?.Cancel();
        }
    }
}
