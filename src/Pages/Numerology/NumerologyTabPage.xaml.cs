/*
 * Shows numerology results for one person as tabs and can read the current tab's text aloud. The
 * person's details come from the application Properties under NumerologyInput. Editing them in a
 * popup writes them back and reloads only the visible tab, leaving the other tabs flagged to
 * reload later. Tab changes record the tab's numeric ClassId, which reloadCurrentPage uses to
 * choose what to refresh. One CancellationTokenSource is shared by the play, stop, tab-change and
 * disappearing handlers so that any of them can end speech, and stopSpeech also resets the play
 * and stop buttons.
 */
using torsaTro.Gen_Classes;
using torsaTro.Models;
using torsaTro.Popups;
using Plugin.Media;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Numerology
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumerologyTabPage : TabbedPage
    {
        /// <summary>
        /// Numeric ClassId of the selected tab, set on each tab change, and 0 until the first
        /// change; reloadCurrentPage picks the tab to refresh from it.
        /// </summary>
        int currentpageindex;
        /// <summary>
        /// Person being shown, read once in the constructor and changed in place by the edit popup.
        /// </summary>
        bdshort numero;
        int lastplayedindex;
        ActivityIndicator activity = new ActivityIndicator();
        /// <summary>
        /// Null before the first play and after stopSpeech cancels a live token source.
        /// </summary>
        CancellationTokenSource cts;
        public NumerologyTabPage()
        {
            InitializeComponent();
            lblheading.Text = clsLanguage.getLanguageString("Numerology") + " " + clsLanguage.getLanguageString("Result");
            CurrentPageChanged += CurrentPageHasChanged;
            // NumerologyInput must already hold a bdshort when this page is built, or the lookup
            // or cast fails.
            numero = (bdshort)Xamarin.Forms.Application.Current.Properties["NumerologyInput"];
            clsGen.CurrentPage = "NumerologyTabPage";
            loadlang();
        }
        private void loadlang()
        {
            pg1.Title=clsLanguage.getLanguageString("Summary");
            pg4.Title = clsLanguage.getLanguageString("Character");
            pg5.Title = clsLanguage.getLanguageString("Health");
            pg6.Title = clsLanguage.getLanguageString("Vocation");
            pg7.Title = clsLanguage.getLanguageString("Marriage and Friends");
            pg8.Title = clsLanguage.getLanguageString("Married Life");
            pg9.Title = clsLanguage.getLanguageString("Fortunate");
            pg10.Title = clsLanguage.getLanguageString("Qualities");
            pgyourname.Title = clsLanguage.getLanguageString("Your Name");
        }
        private void CurrentPageHasChanged(object sender, EventArgs e)
        {
            var parent = (TabbedPage)sender;
            // Each tab's ClassId must hold an integer, since it is parsed as that tab's index.
            currentpageindex = Convert.ToInt32(parent.CurrentPage.ClassId.ToString());
            lastplayedindex = 0;
            // Any speech for the previous tab is cancelled, and its loop ends at its next check.
            if (cts != null)
            {
                cts.Cancel();
            }
            visiblePlayButton();
        }
        #region Header related events and method
        void imgHome_Tapped(System.Object sender, System.EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        private async void btnEditTorsaTro_Clicked(object sender, EventArgs e)
        {
            bdShortInput popup = new bdShortInput() { dd = numero.Date, mm = numero.Month, yy = numero.Year, name = numero.Name, gender = numero.gender };
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup, true);
            // Only the result "save" applies the edits; any other result leaves numero unchanged.
            var result = await popup.PopupClosedTask;
            if (result == "save")
            {
                var name = popup.name;
                var dob = popup.DOB;
                numero.Date = popup.dd;
                numero.Month = popup.mm;
                numero.Year = popup.yy;
                numero.Name = popup.name;
                numero.gender = popup.gender;
                // numero is changed in place and stored back so later readers of NumerologyInput
                // get the new name, date and gender.
                Xamarin.Forms.Application.Current.Properties["NumerologyInput"] = numero;
                reloadCurrentPage();
            }
        }
        private void reloadCurrentPage()
        {
            // The other tabs still show the earlier person; they reload when next shown.
            pg1.appear = pgyourname.appear = pg4.appear = pg5.appear = pg6.appear = false;
            pg7.appear = pg8.appear = pg9.appear = pg10.appear = false;
            // Under index 0 the tab is chosen by page type, and this branch keeps the cached
            // predictions.
            if (currentpageindex == 0)
            {
                if (CurrentPage is numres)
                {
                    pg1.appearPage();
                }
                else if (CurrentPage is pgNamePred)
                {
                    pgyourname.appearPage();
                }
                
            }
            else
            {
                // The cached predictions are dropped and getnumPRedictionres is called before a
                // detail tab reloads; indices 1 and 2 get this recompute but no tab refresh.
                Xamarin.Forms.Application.Current.Properties.Remove("Prediction");
                Xamarin.Forms.Application.Current.Properties.Remove("DailyPrediction");
                clsNumerology.getnumPRedictionres();
                if (currentpageindex == 3)
                {
                    pg4.appearPage();
                }
                else if (currentpageindex == 4)
                {
                    pg5.appearPage();
                }
                else if (currentpageindex == 5)
                {
                    pg6.appearPage();
                }
                else if (currentpageindex == 6)
                {
                    pg7.appearPage();
                }
                else if (currentpageindex == 7)
                {
                    pg8.appearPage();
                }
                else if (currentpageindex == 8)
                {
                    pg9.appearPage();
                }
                else if (currentpageindex == 9)
                {
                    pg10.appearPage();
                }
            }
        }
        #endregion
        #region Indicator method
        /// <summary>
        /// Centers and starts the shared indicator, then waits 200 ms; because the method is async
        /// void, callers cannot await that delay.
        /// </summary>
        public async void startindicator()
        {
            activity.HorizontalOptions = LayoutOptions.Center;
            activity.VerticalOptions = LayoutOptions.Center;
            activity.IsRunning = true;
            await System.Threading.Tasks.Task.Delay(200);
        }
        #endregion

        #region Mic Play method
        private async void playText_Clicked(object sender, EventArgs e)
        {
            // A new token source is made when none exists or the last one was cancelled. A tap
            // during speech reuses the live one, so cancelling it below also stops the running
            // call.
            if (cts == null || cts.IsCancellationRequested)
            {
                cts = new CancellationTokenSource();
            }
            // The image toggles between play and pause. Tapping pause sets it back to play and
            // cancels, so the next tap makes a new token source and reads from the first entry
            // again rather than resuming.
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
                var index = clsGen.getselectLangIndex();
                // The text comes from whichever detail tab is showing, and each tab exposes its
                // content as a string array.
                if (this.CurrentPage is Character)
                {
                    text = pg4.text;
                }
                else if (this.CurrentPage is pgHealth)
                {
                    text = pg5.text;
                }
                else if (this.CurrentPage is pgvocation)
                {
                    text = pg6.text;
                }
                else if (this.CurrentPage is pgmarragenadfriends)
                {
                    text = pg7.text;
                }
                else if (this.CurrentPage is pgmarriedlife)
                {
                    text = pg8.text;
                }
                else if (this.CurrentPage is pgfortunatedays)
                {
                    text = pg9.text;
                }
                else if (this.CurrentPage is pgGoodqualities)
                {
                    text = pg10.text;
                }
                else if (this.CurrentPage is pgNamePred)
                {
                    text = pgyourname.text;
                }
                // Playtext collects the non-empty entries, split at full stops, and serves only to
                // check below that there is something to read; the loop speaks the entries of text
                // whole.
                foreach (var item in text)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        if (item.Contains("."))
                            Playtext.AddRange(item.Split('.'));
                        else
                            Playtext.Add(item);
                    }
                }
                var settings = await TextToSpeech.GetLocalesAsync();
                if (Playtext != null && Playtext.Count > 0)
                {
                    // The locale must match both the country code and the language code at the
                    // selected language index; if no installed locale matches, locale is null.
                    var locale = settings.FirstOrDefault(x => x.Country == clsGen.countryCode[index] && x.Language == clsGen.languageCode[index]);
                    var options = new SpeechOptions()
                    {
                        Locale = locale
                    };
                    if (text != null)
                    {
                        for (int i = 0; i < text.Length; i++)
                        {
                            // This check runs before each entry, so a cancel from pause, stop, a
                            // tab change or the page disappearing ends the loop, and a null token
                            // source counts as cancelled. Returning here skips the stopSpeech call
                            // at the end.
                            if (cts?.IsCancellationRequested ?? true)
                            {
                                return;
                            }
                            await TextToSpeech.SpeakAsync(text[i], options, cts.Token);
                            // Holds the index of the last entry that finished speaking; a tab
                            // change resets it to 0.
                            lastplayedindex = i;
                        }
                    }
                }
            }
            catch (Exception)
            {
                stopSpeech();
            }
            // Runs after normal completion, and again after the catch has already run it.
            stopSpeech();
        }
        void playPauseButton()
        {
        }
        private void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }
        /// <summary>
        /// Resets the buttons first, then cancels and clears the token source only if it is still
        /// live. A token source that is already cancelled stays and is replaced on the next play
        /// tap.
        /// </summary>
        private void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";
            stopText.IsVisible = false;
            if (cts?.IsCancellationRequested ?? true)
            {
                return;
            }
            cts.Cancel();
            cts = null;
        }
        /// <summary>
        /// The summary tab hides both play and stop. Other tabs show only play, and stop appears
        /// once playback starts.
        /// </summary>
        private void visiblePlayButton()
        {
            if (this.CurrentPage is numres )
            {
                playText.IsVisible = false;
                stopText.IsVisible = false;
            }
            else
            {
                playText.IsVisible = true;
            }
        }
        #endregion

        /// <summary>
        /// Cancels any playback when the page leaves the screen. The token source is not cleared,
        /// and the next play tap replaces it.
        /// </summary>
        void TabbedPage_Disappearing(System.Object sender, System.EventArgs e)
        {
            if (cts != null)
            {
                cts.Cancel();
            }
        }
    }
}
