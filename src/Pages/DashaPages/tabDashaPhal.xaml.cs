/*
 * Shows Dasha Phal predictions for one selected year in two tabs and can read the visible tab's
 * text aloud. The year buttons change the year and call getDashaResult, which posts the stored
 * birth data to the web API. On success it stores the reply in application properties and
 * refreshes the visible tab; on failure it rolls the year back to the last loaded one. Play, pause
 * and stop share one CancellationTokenSource, and the resume position is reset when speech
 * finishes or the tab changes.
 */
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.DashaPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class tabDashaPhal : TabbedPage
    {
        /// <summary>
        /// Selected year for requests; only its Year part is used, and it starts at today's date.
        /// </summary>
        DateTime now = DateTime.Now;
        /// <summary>
        /// Index into the unsplit text array where the next play starts.
        /// </summary>
        int lastplayedindex;
        /// <summary>
        /// Shared by play and stop; null or cancelled means no usable speech session.
        /// </summary>
        CancellationTokenSource cts;
        public tabDashaPhal()
        {
            InitializeComponent();
            // Each tab title joins two separately translated words with a space.
            pgAntardasha.Title = clsLanguage.getLanguageString("Antar") + " " + clsLanguage.getLanguageString("Dasha");
            pgPratyantardasha.Title = clsLanguage.getLanguageString("Pratyantar") + " " + clsLanguage.getLanguageString("Dasha");
            lblheading.Text = clsLanguage.getLanguageString("Dasha Phal");
            // Only updated after a successful load, so the catch reads it as the last good year.
            lblcurrentYear.Text = now.Year.ToString();
        }
        void imgHome_Tapped(object sender, EventArgs e)
        {
            // Replaces the whole main page, so this tabbed page leaves the navigation stack.
            Application.Current.MainPage = new NavigationPage(new HomePage());
        }
        void previousbtn_Clicked(object sender, EventArgs e)
        {
            now = now.AddYears(-1);
            // Fire-and-forget, because getDashaResult is async void.
            getDashaResult();
        }
        void nextbtn_Clicked(object sender, EventArgs e)
        {
            now = now.AddYears(+1);
            getDashaResult();
        }
        async void getDashaResult()
        {
            try
            {
                DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                // The web call runs off the UI thread; the pages are refreshed back on it.
                await Task.Run(() =>
                {
                    string postjsondata = JsonConvert.SerializeObject(AstroClasses.clsAstroCalc.currentBirthdta);
                    // The query carries the year and the language index; the body is the
                    // serialized birth data.
                    string outputdata = clsApi.PostApijson("Pred/getDashaPhal?year=" + now.Year.ToString() + "&lang=" + clsGen.getselectLangIndex().ToString(), postjsondata, "http://api.example/");
                    // The result is stored in application properties for the tab pages to read. An
                    // empty or error reply is not stored: the previous year's result stays, and the
                    // catch below tells the user.
                    if (clsApi.chkErrstatus(outputdata)[0] != "1")
                        throw new Exception(outputdata);
                    Application.Current.Properties.Remove("DashaPhalResult");
                    Application.Current.Properties["DashaPhalResult"] = outputdata;
                });
                // Clearing both appear flags makes each tab reload from the new stored result when
                // shown; only the visible tab is refreshed now. A reply that cannot be read
                // throws here, into the catch.
                pgAntardasha.appear = false;
                pgPratyantardasha.appear = false;
                if (this.CurrentPage is pgAntarDashaPhal)
                {
                    ((pgAntarDashaPhal)this.CurrentPage).setData();
                }
                else if (this.CurrentPage is pgPAntarDashaPhal)
                {
                    ((pgPAntarDashaPhal)this.CurrentPage).setData();
                }
                // Updating the label last keeps it out of step with now until the load has worked.
                lblcurrentYear.Text = now.Year.ToString();
            }
            catch (Exception)
            {
                // Moves now back to the displayed year: with label 2024 and now in 2025,
                // AddYears(2024 - 2025 = -1) gives 2024.
                now = now.AddYears(int.Parse(lblcurrentYear.Text) - now.Year);
                // The alert is not awaited, so the loading page is hidden right away.
                _ = DisplayAlert(lblheading.Text, "Could not load the result for the selected year.", "OK");
            }
            finally
            {
                DependencyService.Get<IActivityIndicator>().HideLoadingPage();
            }
        }
        async void playText_Clicked(object sender, EventArgs e)
        {
            // Creates a fresh source when there is none or the last one was cancelled.
            if (cts == null || cts.IsCancellationRequested) { cts = new CancellationTokenSource(); }

            // The button works as a play/pause toggle, told apart by whether the image source's
            // string form contains "play".
            if (playText.Source.ToString().Contains("play"))
            {
                playText.Source = "pause.png";
            }
            else
            {
                playText.Source = "play.png";
                // Cancelling ends the SpeakAsync of an earlier call that is still running; this
                // call then returns at the loop check.
                cts.Cancel();
            }
            IEnumerable<Locale> locales;
            Locale locale;
            try
            {
                stopText.IsVisible = true;
                List<string> Playtext = new List<string>();
                if (this.CurrentPage is pgAntarDashaPhal)
                {
                    Playtext = pgAntardasha.alltext;
                }
                else if (this.CurrentPage is pgPAntarDashaPhal)
                {
                    Playtext = pgPratyantardasha.alltext;
                }
                string[] text = Playtext.ToArray();
                Playtext = new List<string>();
                var SelectedIndex = clsGen.getselectLangIndex();
                foreach (var t in text)
                {
                    if (!String.IsNullOrEmpty(t))
                    {
                        // Splits sentences on periods; for example, "A. B" becomes "A" and " B".
                        if (t.Contains(".")) { Playtext.AddRange(t.Split('.')); }
                        else { Playtext.Add(t); }
                    }
                }
                locales = await TextToSpeech.GetLocalesAsync();
                if (Playtext == null || Playtext.Count <= 0)
                {
                    return;
                }
                // Picks the locale matching both codes for the selected language; FirstOrDefault
                // gives null when none matches.
                locale = locales.FirstOrDefault(x => x.Country == clsGen.countryCode[SelectedIndex] && x.Language == clsGen.languageCode[SelectedIndex]);
                var option = new SpeechOptions { Locale = locale };
                if (text == null)
                {
                    return;
                }
                // Resumes from lastplayedindex, which holds the last item already spoken, so a
                // resume repeats that item; it resets to 0 when the tab changes or all items are spoken. The loop
                // speaks the unsplit text array, not the sentence-split Playtext list, which only
                // gates the empty-check.
                for (int i = lastplayedindex; i < text.Length; i++)
                {
                    // Stops quietly on pause, on stop, or when the source was set to null.
                    if (cts?.IsCancellationRequested ?? true) { return; }
                    await TextToSpeech.SpeakAsync(text[i], option, cts.Token);
                    lastplayedindex = i;
                }
                // A full pass through the text restarts the next play from the first item.
                lastplayedindex = 0;
            }
            catch (Exception)
            {
                stopSpeech();
            }
            // Restores the controls after the loop ends or after the catch; the early returns
            // above skip this.
            stopSpeech();
        }
        void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }
        void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";
            stopText.IsVisible = false;
            // An already cancelled or null source needs no further cancel; the next play creates a
            // new one.
            if (cts?.IsCancellationRequested ?? true) { return; }
            cts.Cancel();
            cts = null;
        }
        void TabbedPage_CurrentPageChanged(object sender, EventArgs e)
        {
            stopSpeech();
            // The other tab holds different text, so its reading starts from the first item.
            lastplayedindex = 0;
        }
        void TabbedPage_Disappearing(object sender, EventArgs e)
        {
            stopSpeech();
        }
    }
}
