/*
 * Shows a detailed transit reading for a stored or default birth record, and can read that reading
 * aloud. On first appearance getResults builds the request record and sets the transit place. It
 * then posts the record through getResult and unpacks the reply into info labels, a chart in the
 * configured style and, through setResult, one framed prediction block per planet. setResult also
 * fills allText, which playText_Clicked speaks with Xamarin.Essentials text-to-speech, one entry
 * per planet. The token source cts and lastplayedindex are shared between the play handler and
 * stopSpeech, which the stop button and the disappearing hooks call.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Gen_Classes;
using torsaTro.Interfaces;
using torsaTro.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static torsaTro.AstroClasses.clsAstroCalc;
using static torsaTro.Gen_Classes.clsGen;
using static torsaTro.Gen_Classes.clsLanguage;
namespace torsaTro.Pages.Transit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgPredictingTransitDetailed : ContentPage
    {
        /// <summary>
        /// Set only after the charts and predictions are built, so later appearances skip
        /// rebuilding and do not append a second copy of the content.
        /// </summary>
        bool appear = false;
        string[] plnames = getPlanetNamesFull();
        string[] rashinames = getRashiNames(false);
        /// <summary>
        /// One speakable entry per planet, filled by setResult; null until a load has succeeded.
        /// </summary>
        List<string> allText;
        int lastplayedindex = 0;
        /// <summary>
        /// Cancels speech in progress; stopSpeech cancels and clears it, and the play handler
        /// replaces it when it is null or already cancelled.
        /// </summary>
        CancellationTokenSource cts;
        public pgPredictingTransitDetailed()
        {
            InitializeComponent();
            lbltitle.Text = clsLanguage.getLanguageString("Transit in House Detailed");
        }

        protected override void OnAppearing()
        {
            getResults();
        }
        /// <summary>
        /// Runs the full load once per page instance. The 100 ms delay lets the loading page render
        /// before the synchronous API call. Any failure while parsing or building views ends in a
        /// toast, and the indicator is stopped on every path.
        /// </summary>
        async void getResults()
        {
            DateTime transitdate = DateTime.Now;
            if (!appear)
            {
                DependencyService.Get<IActivityIndicator>().ShowLoadingPage("Loading...");
                await Task.Delay(100);
            }
            else
            {
                stopindicator();
                return;
            }
            // A saved birth record under the "bd" property is reused, with the current time filled
            // in if it has no transit date. Without one, a record is made with the current time as
            // both birth and transit time, fixed coordinate and time-zone strings, and settings
            // from clsAppSettings.
            torsatro bd = null;
            if (clsGen.CheckPropertiesContains("bd"))
            {
                bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                if (String.IsNullOrEmpty(bd.TransitDate))
                {
                    bd.TransitDate = transitdate.Day.ToString();
                    bd.TransitMonth = transitdate.Month.ToString();
                    bd.TransitYear = transitdate.Year.ToString();
                    bd.TransitHour = transitdate.Hour.ToString();
                    bd.TransitMinutes = transitdate.Minute.ToString();
                    bd.TransitSeconds = transitdate.Second.ToString();
                }
            }
            else
            {
                bd = new torsatro();
                bd.Date = transitdate.Day.ToString();
                bd.Month = transitdate.Month.ToString();
                bd.Year = transitdate.Year.ToString();
                bd.Hour = transitdate.Hour.ToString();
                bd.Minutes = transitdate.Minute.ToString();
                bd.Seconds = transitdate.Second.ToString();
                bd.Lattitude = "28.40N";
                bd.Longitude = "77.13E";
                bd.TimeZone = "5.30";
                bd.ayanmasa = clsAppSettings.Ayanamsha;
                bd.truerahuketu = clsAppSettings.rahuketu;
                bd.WarTimeHour = "0";
                bd.WarTimeMin = "0";
                bd.WartimeSign = "0";
                bd.TransitDate = transitdate.Day.ToString();
                bd.TransitMonth = transitdate.Month.ToString();
                bd.TransitYear = transitdate.Year.ToString();
                bd.TransitHour = transitdate.Hour.ToString();
                bd.TransitMinutes = transitdate.Minute.ToString();
                bd.TransitSeconds = transitdate.Second.ToString();
                
            }
            // The transit place always comes from getTransitPlace and overrides any place in the
            // saved record; the sign letters are appended to the coordinate values.
            placeList pl = getTransitPlace();
            bd.TransitLongitude = pl.longitude + pl.longsign;
            bd.TransitLattitude = pl.latitude + pl.latsign;
            bd.TransitTimeZone = pl.Timezone;
            bd.TransitCity = pl.cityname;
            bd.TransitPlace = pl.placename;
            bd.TransitCountry = pl.country;
            string res = getResult(bd);

            try
            {
                string gchart = clsLanguage.getLanguageString("Transit on Birth Lagna");
                string transitdate1 = getDateofBirthString(bd.TransitDate, bd.TransitMonth, bd.TransitYear, bd.TransitHour, bd.TransitMinutes, bd.TransitSeconds, false);
                string birthdate = getDateofBirthString(bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds, false);
                // The reply is a JSON array of strings. Element 0 holds the prediction list, and
                // element 1 holds the planet positions as dictionaries with Rashi and Degree keys.
                string[] astroCalculation = JsonConvert.DeserializeObject<string[]>(res);
                List<Dictionary<string, string>> planetdata = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(astroCalculation[1]);
                List<transGenralDetailed> tt = JsonConvert.DeserializeObject<List<transGenralDetailed>>(astroCalculation[0]);
                // The birth lagna is read from the static clsAstroCalc.lagnachart, which must
                // already hold data. An empty chart, or a Degree without three colon-separated
                // parts, throws and lands in the toast branch. A Degree of "12:34:56" is shown as
                // 12°:34':56”.
                int rashino = Convert.ToInt32(clsAstroCalc.lagnachart[0]["Rashi"]);
                var deg1 = clsAstroCalc.lagnachart[0]["Degree"].Split(':');
                var infotext = bd.Name + "\n" + birthdate + "\n" + bd.Place + "," + bd.City + "," + bd.Country + "\n" + plnames[0] + ": " + rashinames[rashino] + " " + deg1[0] + "°:" + deg1[1] + "':" + deg1[2] + "”";

                // The first planetdata entry supplies the transit sign and degree, shown under the
                // name plnames[0].
                int rasi = Convert.ToInt32(planetdata[0]["Rashi"]);
                var deg = planetdata[0]["Degree"].Split(':');
                var infotexttransit = "\n" + getLanguageString("Transit Details") + ":\n" + transitdate1 + "\n" + bd.TransitPlace + "," + bd.TransitCity + "," + bd.TransitCountry + "\n" + getLanguageString("Transit") + " " + plnames[0] + ": " + rashinames[rasi] + " " + deg[0] + "°:" + deg[1] + "':" + deg[2] + "”";
                Label lblinfo = new Label { Text = infotext };
                Label lblinfotransit = new Label { Text = infotexttransit };
                stkDetail.Children.Add(lblinfo);
                stkDetail.Children.Add(lblinfotransit);
                if (clsAppSettings.ChartStyle == chartstyle.North)
                {
                    int currRashi = planetdata.IndexOf(planetdata.FirstOrDefault(x => x["Rashi"] == rashino.ToString()));
                    // The lagna sign is passed as rashino + 1, so a rashi index of 0 goes in as 1.
                    var chart = new NorthChartSudarshan(planetdata, rashino + 1, gchart, false, 200, 200, Tooltype.lagnachart, true, true);
                    chart.lblHeading.TextColor = headingColor;
                    chart.lblHeading.FontSize = 14;
                    stkChart.Children.Add(chart);
                }
                else if (clsAppSettings.ChartStyle == chartstyle.South)
                {
                    // South and Bangla charts take only the planet data and the heading; if the
                    // style matches none of the three, no chart is added.
                    stkChart.Children.Add(new SouthChart(planetdata, gchart, Tooltype.lagnachart, true));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
                    stkChart.Children.Add(new BanglaChart(planetdata, gchart, Tooltype.lagnachart));
                }
                // appear is set only after every view was added, so a failed load runs again on
                // the next appearance.
                setResult(tt);
                appear = true;
            }
            catch (Exception)
            {
                DependencyService.Get<IToastMessage>().Show("Error While Generating Charts");
            }
        stopindicator();
        }
        /// <summary>
        /// Returns to the root page of the navigation stack.
        /// </summary>
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            this.Navigation.PopToRootAsync();
        }
        /// <summary>
        /// Groups predictions by planet in the order each planet first appears, and adds one frame
        /// per planet headed by its symbol and name. Each text gets a trailing newline, so texts A
        /// and B show as "⬤ A\n⬤ B\n", while allText gets "A\n\nB\n" for speech. allText is
        /// recreated here, so it holds only the latest load.
        /// </summary>
        void setResult(List<transGenralDetailed> lst)
        {
            allText = new List<string>();
            foreach (int i in lst.GroupBy(x => x.planet).Select(x => x.Key).ToList())
            {
                List<transGenralDetailed> tt = lst.Where(x => x.planet == i).ToList();
                Frame frameadd = new Frame
                {
                    CornerRadius = 10,
                    Margin = new Thickness(10),
                    Padding = new Thickness(10,5)
                };
                StackLayout stkadd = new StackLayout();
                Label lbltitle = new Label
                {
                    Text = clsAstroCalc.unicodePlanets[i] + "  " + plnames[i],
                    TextColor=Color.FromHex("#0068eb"),
                    FontSize=20,
                    TextDecorations=TextDecorations.Underline,
                    HorizontalTextAlignment=TextAlignment.Center
                };
                stkadd.Children.Add(lbltitle);
                var texttt = tt.Select(x => x.text + "\n").ToList();
                Label lbl = new Label
                {
                    Text = "⬤ "+string.Join("⬤ ", texttt)

                };
                allText.Add(string.Join("\n", texttt));
                stkadd.Children.Add(lbl);
                frameadd.Content = stkadd;
                stkPredcition.Children.Add(frameadd);
            }
        }
        /// <summary>
        /// Serializes the whole record as the POST body and passes the selected language index in
        /// the query string; the response string is returned unparsed.
        /// </summary>
        string getResult(torsatro bd)
        {
            string postData = JsonConvert.SerializeObject(bd);
            return clsApi.PostApijson("Transit/transGeneralDetailed?lang=" + clsGen.getselectLangIndex(), postData, "http://astro-api.example/");
        }
        private async void playText_Clicked(object sender, EventArgs e)
        {

            // A new token source is made only when none exists or the old one was cancelled, as
            // happens after a pause or stop.
            if (cts == null || cts.IsCancellationRequested)
                cts = new CancellationTokenSource();
            // The button image doubles as its state. A play icon starts speech and switches to
            // pause; any other icon pauses by cancelling the token, while lastplayedindex is kept.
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

                var Playtext = new List<string>();
                var text = allText.ToArray();
                int index = clsGen.getselectLangIndex();
                foreach (var item in text)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        if (item.Contains("."))
                        {
                            Playtext.AddRange(item.Split('.'));
                        }
                        else
                        {
                            Playtext.Add(item);
                        }
                    }
                }
                var locales = await TextToSpeech.GetLocalesAsync();
                if (Playtext == null || Playtext.Count <= 0)
                    return;
                // The voice is the first installed locale whose country and language match the
                // codes stored at the selected language index.
                Xamarin.Essentials.Locale locale = locales.FirstOrDefault(x => x.Country == clsGen.countryCode[index] && x.Language == clsGen.languageCode[index]);
                var option = new SpeechOptions()
                {
                    Locale = locale
                };
                if (text == null)
                    return;
                // Playback resumes from lastplayedindex. That value records the last item that
                // finished speaking and is kept across presses until the whole list has been spoken.
                for (var i = lastplayedindex; i < text.Length; i++)
                {
                    // Cancellation is checked before each entry, so a pause or stop takes effect
                    // between entries; returning here skips the stopSpeech call after the catch.
                    if (cts?.IsCancellationRequested ?? true)
                        return;
                    await TextToSpeech.SpeakAsync(text[i], option, cts.Token);
                    lastplayedindex = i;
                }
                // Reaching the end resets the position, so the next press starts again with the
                // first planet.
                lastplayedindex = 0;
            }
            catch (Exception)
            {
                stopSpeech();
            }

            stopSpeech();
        }
        /// <summary>
        /// Leaving the page stops speech so that it does not continue after navigation.
        /// </summary>
        protected override void OnDisappearing()
        {
            stopSpeech();

        }
        private void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }
        /// <summary>
        /// Resets the buttons to the idle state on every call, but cancels and clears the token
        /// only when one exists and is not already cancelled.
        /// </summary>
        void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";
            stopText.IsVisible = false;
            if (cts?.IsCancellationRequested ?? true)
                return;
            cts.Cancel();
            cts = null;
        }
        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Repeated calls only reset the buttons, because the first call cancels and clears the
            // token.
            stopSpeech();
        }
    }
}
