/*
 * Shows a set of prediction pages as a carousel, kept in step with a picker and with previous and
 * next buttons: a picker choice moves the carousel, and a swipe moves the picker. Each page change
 * stops any speech and shows the play button only on the three pages that supply text. The edit
 * button pushes a PopupBD popup and awaits how it closes. When the page reappears, some close
 * results push the popup again. Text-to-speech reads the current page's string array one entry at
 * a time, and the play loop, the stop button, page changes and leaving the page all share one
 * CancellationTokenSource.
 */
using torsaTro.Gen_Classes;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PredictionCarosl : CarouselPage
    {
        Popups.PopupBD popupBd;
        /// <summary>
        /// Ensures the picker items are added only on the first appearance, so later appearances do
        /// not duplicate them.
        /// </summary>
        bool appear;
        /// <summary>
        /// Set when the popup closes with "Ok"; while it is true, reappearing does not push the
        /// popup again.
        /// </summary>
        bool blnOpen;
        /// <summary>
        /// Read on the first appearance to choose the starting page, and updated on each picker
        /// change.
        /// </summary>
        public int selectedpage;
        /// <summary>
        /// Index of the last string fully spoken, used to resume reading; it is reset to 0 on every
        /// page change.
        /// </summary>
        private int lastplayedindex;
        /// <summary>
        /// Shared by the play loop and stopSpeech; null or cancelled means nothing is currently
        /// speaking.
        /// </summary>
        private CancellationTokenSource cts;
        clsLanguage lang = new clsLanguage();

        public PredictionCarosl()
        {
            InitializeComponent();
            clsGen.CurrentPage = "PredictionCarosl";
        }

        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }

        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when nothing is chosen, and this guard keeps Children from being
            // indexed with -1.
            if (pkrPage.SelectedIndex >= 0)
            {
                CurrentPage = Children[pkrPage.SelectedIndex];
                selectedpage = pkrPage.SelectedIndex;
            }
        }

        private void carosulepage_CurrentPageChanged(object sender, EventArgs e)
        {
            int index = carosulepagePred.Children.IndexOf(carosulepagePred.CurrentPage);
            // Setting the picker fires Picker_SelectedIndexChanged, which sets CurrentPage to the
            // page already shown, so a swipe and the picker stay aligned without a loop.
            pkrPage.SelectedIndex = index;
            lastplayedindex = 0;
            stopSpeech();
            visiblePlayButton();
        }
        protected override void OnAppearing()
        {
            if (!appear)
            {
                // The order of these items must match the order of Children, because a picker
                // index is used directly as a child index.
                pkrPage.Items.Add(clsLanguage.getLanguageString("Nakshatra Phal"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Rashi Phal"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Grah Phal"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Gem Suggestions"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Manglik") + " " + clsLanguage.getLanguageString("Dosha"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Manglik") + " " + clsLanguage.getLanguageString("Dosha") + " " + clsLanguage.getLanguageString("Parihar"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Kaalsarp") + " " + clsLanguage.getLanguageString("Dosha"));
                pkrPage.Items.Add(clsLanguage.getLanguageString("Sadesati Upaay"));
                // Assigning the index fires the change handler, which moves the carousel to the
                // starting page.
                pkrPage.SelectedIndex = selectedpage;
                appear = true;
            }
            else
            {
                if (!blnOpen)
                {
                    if (popupBd != null)
                    {
                        // The "Open", "Save" and "Place" results all push the popup again through
                        // chkPopResult; any other result, or a popup still open, does nothing.
                        if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted && popupBd.PopupClosedTask.Result == "Open")
                        {
                            chkPopResult();

                        }
                        else if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted && popupBd.PopupClosedTask.Result == "Save")
                        {
                            chkPopResult();
                        }
                        else if (popupBd.PopupClosedTask != null && popupBd.PopupClosedTask.IsCompleted && popupBd.PopupClosedTask.Result == "Place")
                        {
                            chkPopResult();
                        }

                    }
                }
            }
        }

        public void setPage()
        {
            // Clears every child's appear flag first, then loads data only into the page now
            // shown.
            pageManglikDosh.appear = false;
            pageKaalsarp.appear = false;
            pageGems.appear = false;
            pageGrahPhal.appear = false;
            pageNakPhal.appear = false;
            pageRashiPhal.appear = false;
            pagesadesati.appear = false;
            manglikparihar.appear = false;



            if (CurrentPage is pgManglikDosh)
            {
                pageManglikDosh.setData();

            }

            else if (CurrentPage is Predictions.pgKaalsarp)
            {
                pageKaalsarp.setData();
            }

            else if (CurrentPage is Predictions.pgGems)
            {
                pageGems.setData();
            }
            else if (CurrentPage is pgGrahPhal)
            {
                pageGrahPhal.setData();
            }
            else if (CurrentPage is Numerology.pgNakPhal)
            {
                pageNakPhal.setData();
            }
            else if (CurrentPage is Predictions.pgRashiPhal)
            {
                pageRashiPhal.setData();
            }
            else if (CurrentPage is Predictions.pgManglikParihaar)
            {
                manglikparihar.setData();
            }
            else if (CurrentPage is Predictions.pgSadeSati)
            {
                pagesadesati.setData();
            }
        }

        private void carosulepage_Disappearing(object sender, EventArgs e)
        {
            if (cts != null)
            {
                // Cancelling the shared token ends an active SpeakAsync when the page goes away.
                cts.Cancel();
            }

        }

        private async void btnEditTorsaTro_Clicked(object sender, EventArgs e)
        {
            int index = pkrPage.SelectedIndex;
            blnOpen = false;
            // A new popup is built and shown only if none exists or the old one is no longer on
            // the popup stack; otherwise only horoscopeIndex is updated.
            if (popupBd == null || !PopupNavigation.Instance.PopupStack.Any(x => x == popupBd))
            {
                popupBd = new Popups.PopupBD(3);
                chkPopResult();
            }
            // chkPopResult returns at its first await, so this assignment runs after the push has
            // started.
            popupBd.horoscopeIndex = index;

        }

        private async void chkPopResult()
        {
            await PopupNavigation.Instance.PushAsync(popupBd);

            await popupBd.PopupClosedTask;
            // Only "Ok" sets blnOpen; the other results are left for OnAppearing to act on.
            if (popupBd.PopupClosedTask.Result == "Ok")
            {
                blnOpen = true;
            }

        }

        private void previous_Clicked(object sender, EventArgs e)
        {
            if (pkrPage.SelectedIndex > 0)
                pkrPage.SelectedIndex -= 1;
        }

        private void next_Clicked(object sender, EventArgs e)
        {
            // With 8 items, index 7 is the last one, so next does nothing there; changing
            // SelectedIndex moves the carousel through the picker handler.
            if (pkrPage.Items.Count - 1 != pkrPage.SelectedIndex)
                pkrPage.SelectedIndex += 1;
        }

        protected override bool OnBackButtonPressed()
        {
            // While a popup is open, back closes it instead of leaving this page.
            if (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Count > 0)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

                return true;
            }

            return base.OnBackButtonPressed();
        }

        private async void playText_Clicked(object sender, EventArgs e)
        {

            // A fresh source is needed because a cancelled CancellationTokenSource cannot be
            // reused.
            if (cts == null || cts.IsCancellationRequested)
                cts = new CancellationTokenSource();
            // A second tap while speaking switches the icon back to play and cancels, so the loop
            // below returns before it speaks again while lastplayedindex keeps the resume point.
            if (playText.Source.ToString().Contains("play"))
                playText.Source = "pause.png";
            else
            {
                playText.Source = "play.png";
                cts.Cancel();
            }
            Locale locale;
            try
            {
                stopText.IsVisible = true;
                string[] text = null;
                int index = clsGen.getselectLangIndex();
                if (CurrentPage is Numerology.pgNakPhal)
                {
                    text = pageNakPhal.getText;
                }
                else if (CurrentPage is pgGrahPhal)
                {
                    text = pageGrahPhal.text;
                }
                else if (CurrentPage is Predictions.pgRashiPhal)
                {
                    text = pageRashiPhal.text;
                }

                // Matches the selected language index against both the country and language
                // tables; if nothing matches, locale is null.
                locale = (await TextToSpeech.GetLocalesAsync()).FirstOrDefault(x => x.Country == clsGen.countryCode[index] && x.Language == clsGen.languageCode[index]);
                var option = new SpeechOptions
                {

                    Locale = locale,
                };
                if (text == null)
                    return;
                // Reading restarts at 0 once the final string was the last one spoken: with 5
                // strings and lastplayedindex 4, playback begins again at 0.
                if (lastplayedindex == text.Length - 1)
                    lastplayedindex = 0;
                for (int i = lastplayedindex; i < text.Length; i++)
                {
                    // The check treats a null source as cancelled, and each string is checked
                    // before it is spoken.
                    if (cts?.IsCancellationRequested ?? true)
                        return;
                    // Cancelling mid-speech throws, and the empty catch swallows it so the handler
                    // ends quietly.
                    await TextToSpeech.SpeakAsync(text[i], option, cts.Token);
                    lastplayedindex = i;
                }
            }
            catch (Exception)
            { }
            // This line is reached only after the loop finishes or an exception is caught; the
            // early returns above leave cts as it is.
            cts = null;
        }

        private void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }

        private void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";
            stopText.IsVisible = false;
            // There is nothing to cancel if the source is null or already cancelled, but the
            // buttons are still reset.
            if (cts?.IsCancellationRequested ?? true)
                return;
            cts.Cancel();
            cts = null;
        }

        private void visiblePlayButton()
        {
            // Only these three pages expose text for playText_Clicked to read, so the speech
            // buttons are hidden elsewhere.
            if (CurrentPage is Numerology.pgNakPhal || CurrentPage is pgGrahPhal || CurrentPage is Predictions.pgRashiPhal)
                playText.IsVisible = true;
            else
            {
                playText.IsVisible = false;
                stopText.IsVisible = false;
            }
        }

    }
}
