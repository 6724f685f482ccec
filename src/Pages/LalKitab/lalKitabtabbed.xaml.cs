/*
 * Hosts a tabbed Lal Kitab view whose child pages show a chart, three planet-group prediction
 * tabs, planet combinations and house positions, and can read the current tab's text aloud with
 * text-to-speech. A tab change records the page's numeric ClassId, cancels any speech and shows
 * the play and stop buttons only on tabs that expose text. Playing splits each text block on
 * periods and speaks the sentences one by one. The play, stop and tab-change handlers share one
 * CancellationTokenSource. The edit button opens a popup and sets blnOpen when it closes with
 * "Ok".
 */
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Popups;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.LalKitab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class lalKitabtabbed : TabbedPage
    {
        PopupBD popupBd;
        bool appear;
        bool blnOpen;
        public int selectedpage;
        /// <summary>
        /// Sentence index where playback resumes; reset to 0 on a tab change and after the last
        /// sentence.
        /// </summary>
        int lastplayedindex = 0;
        /// <summary>
        /// Null or cancelled means no speech is in progress.
        /// </summary>
        CancellationTokenSource cts;
        public lalKitabtabbed()
        {
            // Titles use entries 1 to 9, three planet names per prediction tab, so entry 0 is not
            // used here.
            string[] planets = clsAstroCalc.getPlanetNamesFull();
            InitializeComponent();
            lblheading.Text = clsLanguage.getLanguageString("Lal Kitab");
            pg1.Title = lblheading.Text + " " + clsLanguage.getLanguageString("Kundli");
            pg2.Title = planets[1] + "-" + planets[2] + "-" + planets[3];
            pg2_1.Title = planets[4] + "-" + planets[5] + "-" + planets[6];
            pg2_2.Title = planets[7] + "-" + planets[8] + "-" + planets[9];
            pg3.Title = clsLanguage.getLanguageString("Grah Yuti");
            pg4.Title = lblheading.Text + " " + clsLanguage.getLanguageString("House Positions");

            clsGen.CurrentPage = "lalKitabtabbed";
        }

        void CurrentPageHasChanged(System.Object sender, System.EventArgs e)
        {
            var tabbedPage = (TabbedPage)sender;

            // Each child page's ClassId must hold an integer string, or Convert throws; the value
            // later selects the page in reloadCurrentPage and is passed to the popup.
            selectedpage = Convert.ToInt32(tabbedPage.CurrentPage.ClassId.ToString());
            lastplayedindex = 0;
            if (cts != null)
            {
                cts.Cancel();
            }
            visiblePlayButton();
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }

        async void btnEditTorsaTro_Clicked(object sender, EventArgs e)
        {
            blnOpen = false;
            // A new popup is built only when none exists or the old one has left the popup stack,
            // so tapping while it is open only updates its index.
            if (popupBd == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popupBd))
            {
                popupBd = new PopupBD(5);
                // chkPopResult is not awaited, so horoscopeIndex below is set right after the push
                // starts, not after the popup closes.
                chkPopResult();
            }
            popupBd.horoscopeIndex = selectedpage;
        }

        /// <summary>
        /// Clears the appear flag on all six child pages, then calls appearPage only on the page
        /// now shown.
        /// </summary>
        public void setPage()
        {
            pg1.appear = false;
            pg2.appear = false;
            pg3.appear = false;
            pg4.appear = false;
            pg2_1.appear = false;
            pg2_2.appear = false;
            if (CurrentPage is Lalkitab)
            {
                pg1.appearPage();
            }
            else if (CurrentPage is pgLalkitabPred)
            {
                pg2.appearPage();
            }
            else if (CurrentPage is lalkitabCombinationGrahphal)
            {
                pg3.appearPage();
            }
            else if (CurrentPage is pgLalkitabhosuePos)
            {
                pg4.appearPage();
            }
            else if (CurrentPage is pgGrahphal2)
            {
                pg2_1.appearPage();
            }
            else if (CurrentPage is pgGrahphal3)
            {
                pg2_2.appearPage();
            }
        }

        private async void chkPopResult()
        {
            await PopupNavigation.Instance.PushAsync(popupBd);
            // Resumes once the popup closes; only a result of exactly "Ok" sets blnOpen.
            await popupBd.PopupClosedTask;
            if (popupBd.PopupClosedTask.Result == "Ok")
            {
                blnOpen = true;

            }
        }

        /// <summary>
        /// Removing the cached predictions makes appearPage build them again; selectedpage values
        /// outside 0 to 3 reload nothing.
        /// </summary>
        private void reloadCurrentPage()
        {
            Xamarin.Forms.Application.Current.Properties.Remove("Prediction");
            Xamarin.Forms.Application.Current.Properties.Remove("DailyPrediction");
            if (selectedpage == 0)
            {
                pg1.appearPage();
            }
            else if (selectedpage == 1)
            {
                pg2.appearPage();
            }
            else if (selectedpage == 2)
            {
                pg3.appearPage();
            }
            else if (selectedpage == 3)
            {
                pg4.appearPage();
            }
        }

        private async void playText_Clicked(object sender, EventArgs e)

        {

            // A fresh source is made only when none exists or the previous one was cancelled.
            if (cts == null || cts.IsCancellationRequested)
            {
                cts = new CancellationTokenSource();
            }

            // A source containing "play" means idle, so this click starts speech; otherwise it
            // pauses by cancelling, and the loop below stops at its next check with
            // lastplayedindex kept.
            if (playText.Source.ToString().Contains("play"))
            {
                playText.Source = "pause.png";
            }
            else
            {
                playText.Source = "play.png";
                cts.Cancel();
            }
            try
            {
                stopText.IsVisible = true;
                List<string> Playtext = new List<string>();
                string[] text = null;
                int index = clsGen.getselectLangIndex();
                if (CurrentPage is pgLalkitabPred)
                {
                    text = pg2.text;
                }
                else if (CurrentPage is lalkitabCombinationGrahphal)
                {
                    text = pg3.text;
                }
                else if (CurrentPage is pgGrahphal2)
                {
                    text = pg2_1.text;
                }
                else if (CurrentPage is pgGrahphal3)
                {
                    text = pg2_2.text;
                }
                foreach (string item in text)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        // For example "A. B." splits into "A", " B" and "", so empty pieces stay
                        // in the list.
                        Playtext.AddRange(item.Split('.'));
                    }
                }

                IEnumerable<Locale> locales = await TextToSpeech.GetLocalesAsync();
                if (Playtext == null || Playtext.Count <= 0)
                    return;
                // Matches both country and language codes at the selected language index; if no
                // installed locale matches, locale is null.
                var locale = locales.FirstOrDefault(x => x.Country == clsGen.countryCode[index] && x.Language == clsGen.languageCode[index]);
                var option = new SpeechOptions()
                {
                    Locale = locale
                };
                if (text == null)
                    return;
                // Playback resumes from lastplayedindex, which is set only after a sentence
                // finishes, so after a pause the last completed sentence is spoken again. It is
                // reset once every sentence has been spoken.
                for (int i = lastplayedindex; i < Playtext.Count; i++)
                {
                    // Checked before each sentence, so pause, stop or a tab change ends playback
                    // between sentences; a null source counts as cancelled.
                    if (cts?.IsCancellationRequested ?? true)
                        return;
                    await TextToSpeech.SpeakAsync(Playtext[i], option, cts.Token);
                    lastplayedindex = i;
                }
                lastplayedindex = 0;

            }
            catch (Exception)
            {
            }
            // Reached only after the loop completes or an exception is caught; the early returns
            // above leave cts unchanged.
            cts = null;
        }
        private void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }

        /// <summary>
        /// Resets the button to play and cancels only active speech; lastplayedindex is not reset,
        /// so the next play resumes where it stopped.
        /// </summary>
        void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";

            if (cts?.IsCancellationRequested ?? true)
                return;

            cts.Cancel();
            cts = null;
        }

        private void visiblePlayButton()
        {
            // These four page types are the ones playText_Clicked reads text from.
            if (CurrentPage is pgLalkitabPred || CurrentPage is pgGrahphal2 || CurrentPage is pgGrahphal3 || CurrentPage is lalkitabCombinationGrahphal)
            {
                playText.IsVisible = true;
                stopText.IsVisible = true;
            }
            else
            {
                playText.IsVisible = false;
                stopText.IsVisible = false;
            }
        }
    }
}
