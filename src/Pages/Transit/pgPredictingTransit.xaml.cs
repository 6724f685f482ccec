/*
 * Builds a page that compares the stored birth record with a transit moment. It posts the record
 * as JSON to a remote transit service and draws the returned chart in the user's chosen chart
 * style. It also lists per-planet prediction text and can read that text aloud. getResults runs
 * the whole load once per page instance. setResult fills allText, which playText_Clicked speaks
 * from. The cts token and lastplayedindex fields tie the play, pause and stop handlers together,
 * and stopSpeech is the shared reset for all of them.
 */
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Models;
using torsaTro.Gen_Classes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace torsaTro.Pages.Transit
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pgPredictingTransit : ContentPage
    {
        /// <summary>
        /// Set only after a fully successful load, so later OnAppearing calls just close the
        /// indicator instead of rebuilding the page; a failed load is retried on the next
        /// appearance.
        /// </summary>
        bool appear = false;
        /// <summary>
        /// One entry per planet group, in setResult's order; playText_Clicked reads it and fails if
        /// it is still null.
        /// </summary>
        List<string> allText;
        /// <summary>
        /// Resume point for speech: the index of the last allText entry spoken, reset to 0 after a
        /// full pass.
        /// </summary>
        int lastplayedindex = 0;
       
        /// <summary>
        /// Shared by the play and stop handlers; null or cancelled means no speech is in progress.
        /// </summary>
        CancellationTokenSource cts;
        /// <summary>
        /// Indexed by the planet number from the service; element 0 also labels the sign lines in
        /// the detail text.
        /// </summary>
        string[] plnames = clsAstroCalc.getPlanetNamesFull();
        string[] rashinames = clsAstroCalc.getRashiNames(false);

        public pgPredictingTransit()
        {
            InitializeComponent();
            lbltitle.Text = clsLanguage.getLanguageString("Transit in House");
        }

        protected override void OnAppearing()
        {
            getResults();
        }

        /// <summary>
        /// Every step runs on the UI thread after the first await, so the chart and labels can be
        /// added directly to the stack layouts.
        /// </summary>
        async void getResults()
        {
            DateTime now = DateTime.Now;
            if (appear == false)
            {
                Xamarin.Forms.DependencyService.Get<Interfaces.IActivityIndicator>().ShowLoadingPage("Loading...");
                // Short delay gives the loading page a chance to render before the blocking API
                // call below.
                await Task.Delay(100);
            }
            else
            {
                Gen_Classes.clsGen.stopindicator();
                return;
            }

            torsatro bd = null;
            if (Gen_Classes.clsGen.CheckPropertiesContains("bd"))
            {
                bd = JsonConvert.DeserializeObject<torsatro>(Application.Current.Properties["bd"].ToString());
                // A saved record without a transit date uses the current local time as the transit
                // moment.
                if (string.IsNullOrEmpty(bd.TransitDate))
                {
                    bd.TransitDate = now.Day.ToString();
                    bd.TransitMonth = now.Month.ToString();
                    bd.TransitYear = now.Year.ToString();
                    bd.TransitHour = now.Hour.ToString();
                    bd.TransitMinutes = now.Minute.ToString();
                    bd.TransitSeconds = now.Second.ToString();
                }
            }
            else
            {
                bd = new torsatro();
                bd.Date = now.Day.ToString();
                bd.Month = now.Month.ToString();
                bd.Year = now.Year.ToString();
                bd.Hour = now.Hour.ToString();
                bd.Minutes = now.Minute.ToString();
                bd.Seconds = now.Second.ToString();
                bd.Lattitude = "28.40N";
                bd.Longitude = "77.13E";
                bd.TimeZone = "5.30";
                bd.ayanmasa = clsAppSettings.Ayanamsha;
                bd.truerahuketu = clsAppSettings.rahuketu;
                bd.WarTimeHour = "0";
                bd.WarTimeMin = "0";
                bd.WartimeSign = "0";
                bd.TransitDate = now.Day.ToString();
                bd.TransitMonth = now.Month.ToString();
                bd.TransitYear = now.Year.ToString();
                bd.TransitHour = now.Hour.ToString();
                bd.TransitMinutes = now.Minute.ToString();
                bd.TransitSeconds = now.Second.ToString();
            }

            // The transit location always comes from the app's transit place, replacing whatever
            // the record held.
            placeList pl = Gen_Classes.clsGen.getTransitPlace();
            bd.TransitLongitude = pl.longitude + pl.longsign;
            bd.TransitLattitude = pl.latitude + pl.latsign;
            bd.TransitTimeZone = pl.Timezone;
            bd.TransitCity = pl.cityname;
            bd.TransitPlace = pl.placename;
            bd.TransitCountry = pl.country;
            string trsanitinfo = clsLanguage.getDateofBirthString(bd.TransitDate, bd.TransitMonth, bd.TransitYear, bd.TransitHour, bd.TransitMinutes, bd.TransitSeconds, false);
            string birthinfo = clsLanguage.getDateofBirthString(bd.Date, bd.Month, bd.Year, bd.Hour, bd.Minutes, bd.Seconds, false);
            // Synchronous network call; any exception it raises is outside the try below.
            string msg = getResult(bd);
            try
            {
                // The reply is a JSON array of two JSON strings: element 0 holds the prediction
                // rows and element 1 the chart rows keyed by "Rashi" and "Degree".
                string[] stringarr = JsonConvert.DeserializeObject<string[]>(msg);
                var lstdata = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(stringarr[1]);
                var transitlagnadata = JsonConvert.DeserializeObject<List<transGenralDetailed>>(stringarr[0]);

                // The birth ascendant comes from the shared clsAstroCalc.lagnachart, not from this
                // reply, so that state must already be filled.
                int rashino = Convert.ToInt32(clsAstroCalc.lagnachart[0]["Rashi"]);
                // Degree is expected as "d:m:s"; for example, "12:34:56" is shown as 12°:34':56”,
                // and fewer parts throw into the catch below.
                string[] df = clsAstroCalc.lagnachart[0]["Degree"].Split(':');
                string text1 = bd.Name + "\n" + birthinfo + "\n"+
                    bd.Place + "," + bd.City + "," + bd.Country + "\n" +  plnames[0]+ ": " + rashinames[rashino]+" "+ df[0] + "°:"+df[1]+"':"+df[2]+"”";


                // The first chart row of the reply supplies the transit sign and degree, formatted
                // the same way.
                int rashino1 = Convert.ToInt32(lstdata[0]["Rashi"]);
                string[] df1 = lstdata[0]["Degree"].Split(':');
                string text2 = "\n"+ clsLanguage.getLanguageString("Transit Details")+":\n"+ trsanitinfo + "\n"+
                    bd.TransitPlace + "," + bd.TransitCity + "," + bd.TransitCountry + "\n" +  plnames[0] + ": " + rashinames[rashino1] + " " + df1[0] + "°:" + df1[1] + "':" + df1[2] + "”";
                stkDetail.Children.Add(new Label {Text=text1 });
                stkDetail.Children.Add(new Label { Text = text2 });

                string title = clsLanguage.getLanguageString("Transit on Birth Lagna");
                if (clsAppSettings.ChartStyle == chartstyle.North)
                {
                    int i = lstdata.IndexOf(lstdata.FirstOrDefault(X => X["Rashi"] == rashino.ToString()));
                    // The chart is given the birth ascendant sign plus one, so the transit chart
                    // is laid out on the birth ascendant.
                    NorthChartSudarshan chart1 = new NorthChartSudarshan(lstdata, rashino + 1, title, false, 200, 200, Gen_Classes.Tooltype.lagnachart, true, true);
                    chart1.lblHeading.TextColor = Color.FromHex("#0068eb");
                    chart1.lblHeading.FontSize = 14;
                    stkChart.Children.Add(chart1);
                }
                else if (clsAppSettings.ChartStyle == chartstyle.South)
                {
                    stkChart.Children.Add(new SouthChart(lstdata, title, Gen_Classes.Tooltype.lagnachart, true));
                }
                else if (clsAppSettings.ChartStyle == chartstyle.Bangla)
                {
                    stkChart.Children.Add(new BanglaChart(lstdata, title, Gen_Classes.Tooltype.lagnachart));
                }

                // Runs only if chart building succeeded; otherwise allText stays null.
                setResult(transitlagnadata);
                appear = true;
            }
            catch (Exception ex)
            {
                // A toast reports the failure; labels added before the exception stay on the page.
                Xamarin.Forms.DependencyService.Get<Interfaces.IToastMessage>().Show("Error While Generating Charts");
            }
            Gen_Classes.clsGen.stopindicator();
        }

        /// <summary>
        /// Groups rows by planet number in the order each planet first appears. Each planet gets
        /// one framed card with a centred heading and the texts as bullets.
        /// </summary>
        void setResult(List<transGenralDetailed> lst)
        {
            allText = new List<string>();
            foreach (int i in lst.GroupBy(x => x.planet).Select(x => x.Key).ToList())
            {
                List<transGenralDetailed> lstresult = lst.Where(x => x.planet == i).ToList();
                Frame f = new Frame { CornerRadius = 10 };
                f.Margin = new Thickness(10);
                f.Padding = new Thickness(10, 5);
                StackLayout st = new StackLayout();
                Label lbl = new Label { Text = clsAstroCalc.unicodePlanets[i]+"  "+plnames[i] };
                lbl.TextColor = Color.FromHex("#0068eb");
                lbl.FontSize = 20;
                lbl.TextDecorations = TextDecorations.Underline;
                lbl.HorizontalTextAlignment = TextAlignment.Center;
                st.Children.Add(lbl);
                // Each text gets a trailing newline, so joining with "⬤ " puts each bullet at the
                // start of its own line.
                List<string> details = lstresult.Select(x => x.text+"\n").ToList();
                st.Children.Add(new Label { Text = "⬤ " + String.Join("⬤ ", details) });
                // The speech copy keeps the same texts without bullets, one entry per planet card.
                allText.Add(String.Join("\n", details));

                f.Content = st;
                stkPredcition.Children.Add(f);
            }
        }
        private void imgHome_Tapped(object sender, EventArgs e)
        {
            Navigation.PopToRootAsync();
        }
        string getResult(torsatro bd)
        {
            string data1 = JsonConvert.SerializeObject(bd);
            // The language index is sent as a query parameter, so the service returns text in the
            // selected language.
            return clsApi.PostApijson("Transit/transGeneral?lang=" + Gen_Classes.clsGen.getselectLangIndex().ToString(), data1, "http://service.example/");
        }

        /// <summary>
        /// One button both starts and pauses: a "play" icon means start, any other icon means
        /// pause, which cancels the current token.
        /// </summary>
        private async void playText_Clicked(object sender, EventArgs e)
        {
            if (cts == null || cts.IsCancellationRequested)
            {
                cts = new CancellationTokenSource();
            }
            // The icon is switched before speaking, so while text is being read the button shows
            // pause.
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
                string[] text = allText.ToArray();
                int index = Gen_Classes.clsGen.getselectLangIndex();
                foreach (var t in text)
                {
                    if (!string.IsNullOrEmpty(t))
                    {
                        // Splitting on periods only fills Playtext, which decides below whether
                        // any non-empty text exists.
                        if (t.Contains("."))
                        {
                            Playtext.AddRange(t.Split('.'));
                        }
                        else
                        {
                            Playtext.Add((t));
                        }
                    }
                }

                var locales = await TextToSpeech.GetLocalesAsync();
                if (Playtext == null || Playtext.Count <= 0)
                {
                    return;
                }
                // Picks the device locale whose country and language match the selected app
                // language; if none matches, the locale is null.
                var locale = locales.FirstOrDefault(x => x.Country == Gen_Classes.clsGen.countryCode[index] && x.Language == Gen_Classes.clsGen.languageCode[index]);

                var option = new SpeechOptions()
                {
                    Locale = locale
                };
                if (text == null) return;
                // Speaks whole allText entries starting at lastplayedindex; after pause and play,
                // the entry recorded last is spoken again.
                for (int i = lastplayedindex; i < text.Length; i++)
                {
                    // A cancelled or cleared token ends the loop before the next entry without
                    // resetting lastplayedindex.
                    if (cts?.IsCancellationRequested ?? true)
                    {
                        return;
                    }
                    await TextToSpeech.SpeakAsync(text[i], option, cts.Token);
                    lastplayedindex = i;
                }
                // A completed pass resets the resume point, so the next play starts from the first
                // planet.
                lastplayedindex = 0;
            }
            catch (Exception ex)
            {
                // Cancellation of an awaited SpeakAsync lands here, and the same reset then runs a
                // second time below.
                stopSpeech();
            }
            stopSpeech();
        }
        protected override void OnDisappearing()
        {
            stopSpeech();
        }
        private void stopText_Clicked(object sender, EventArgs e)
        {
            stopSpeech();
        }
        /// <summary>
        /// Resets the buttons to the idle state. It cancels and clears the token only when one is
        /// still live, so repeated calls after the first only reset the buttons.
        /// </summary>
        void stopSpeech()
        {
            playText.IsVisible = true;
            playText.Source = "play.png";
            stopText.IsVisible = false;
            // A token that is already cancelled stays in place; playText_Clicked replaces it on
            // the next press.
            if (cts?.IsCancellationRequested ?? true)
                return;
            cts.Cancel();
            cts = null;
        }

        private void ContentPage_Disappearing(object sender, EventArgs e)
        {
            // Same reset as OnDisappearing; calling it twice is harmless because the second call
            // finds no live token.
            stopSpeech();
        }
    }
}
