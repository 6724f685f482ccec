/*
 * Headless UI tests of the prediction carousel, Dasha Phal, Sarvatobhadra chakra, naming and
 * name-matching screens. The ChartSession helpers open a page of a given type by filling the
 * birth-data popup, tap image buttons by their picture file, and poll for text to appear. Each
 * test drives pickers, checkboxes and buttons, polls with Phone.WaitUntil, and then asserts on the
 * texts shown. One test calls clsPredictions directly with a hand-built longitude array. Another
 * points clsSetting.serverBaseUrl at an unreachable address to check failure handling, then sets
 * it back to Server.BaseUrl.
 */
using System;
using System.Globalization;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.DashaPages;
using torsaTro.Pages.Predictions;
using torsaTro.Pages.Transit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public abstract partial class ChartSession
    {
        /// <summary>As OpenChart, for another birth.</summary>
        protected T OpenTyped<T>(string tile, DateTime birth) where T : Page
        {
            var popup = FillBirthData(tile, "Ravi Kumar", birth);
            // Taps spOK when it is visible and spShowKundli otherwise, so one helper confirms
            // whichever of the two the popup shows.
            Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
            // Page<T> is given 30000 here, while other calls in these tests use its default.
            return Page<T>(30000);
        }

        /// <summary>Taps an image button (of the page or of its title bar) by its picture.</summary>
        protected static void TapImage(Page page, string source)
        {
            // Pages without a custom title bar give null here; the Where below drops it before
            // descendants are walked.
            var bar = NavigationPage.GetTitleView(page);
            // Matches on the start of the image file name and takes the first hit, searching the
            // page before the bar. If several buttons share the prefix, the first in tree order
            // wins, and First throws when none match.
            var button = new Element[] { page, bar }.Where(e => e != null).SelectMany(e => e.Descendants()).OfType<ImageButton>()
                .First(b => (b.Source as FileImageSource)?.File?.StartsWith(source) == true);
            // SendClicked raises the button's Clicked as a tap would, wrapped in Phone.Do like the
            // other UI changes in these tests.
            Phone.Do(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>
        /// Substring match over all the element's texts, polled for up to 15000. It returns false
        /// on timeout instead of throwing, so callers wrap it in Assert.True and pass the page
        /// texts as the failure message.
        /// </summary>
        protected static bool Shows(Element page, string text) => Phone.WaitUntil(() => Texts(page).Any(t => t.Contains(text)), 15000);
    }

    public class PredictionTests : ChartSession
    {
        static readonly DateTime Born = Birth;  // 15 March 1990 10:45:30, Mumbai

        /// <summary>
        /// Opens the Predictions tile for Born and waits until pkrPage lists 8 entries, the
        /// carousel's pages; the tests below pick by index into that list.
        /// </summary>
        PredictionCarosl OpenCarousel()
        {
            var car = OpenTyped<PredictionCarosl>("Predictions", Born);
            Assert.True(Phone.WaitUntil(() => Find<Picker>(car, "pkrPage").Items.Count == 8));
            return car;
        }

        [Fact]
        public void PredictionsOpenOnTheMoonsNakshatraTurnPagesAndReadAloud()
        {
            var car = OpenCarousel();
            // The carousel's first page reads the Moon's nakshatra and pada.
            Assert.True(Shows(car.CurrentPage, "Born in Swati (pada 2)"), string.Join("\n", Texts(car.CurrentPage)));

            TapImage(car, "nextwhite");
            Assert.True(Phone.WaitUntil(() => car.CurrentPage is pgRashiPhal));
            Assert.True(Shows(car.CurrentPage, "Moon (Libra)"));
            // Only utterances after this count are checked (Skip(before)), so speech left over
            // from earlier steps cannot satisfy the wait.
            int before = TextToSpeech.Spoken.Count;
            TapImage(car, "play");
            var reading = Find<Label>(car.CurrentPage, "lbl1Rasph1").Text;
            // The spoken text is expected to be the label text with a period appended, matched
            // exactly.
            Assert.True(Phone.WaitUntil(() => TextToSpeech.Spoken.Skip(before).Contains(reading + ".")));
            TapImage(car, "previouswhite");
            Assert.True(Phone.WaitUntil(() => car.CurrentPage is torsaTro.Pages.Numerology.pgNakPhal));

            before = TextToSpeech.Spoken.Count;
            TapImage(car, "play");
            Assert.True(Phone.WaitUntil(() => TextToSpeech.Spoken.Skip(before).Any(t => t.Contains("Swati"))));
            // stopText is shown while reading is under way; tapping the stop picture must hide it
            // again.
            Assert.True(Find<ImageButton>(car, "stopText").IsVisible);
            TapImage(car, "stop");
            Assert.True(Phone.WaitUntil(() => !Find<ImageButton>(car, "stopText").IsVisible));
        }

        [Fact]
        public void CarouselPagesReadTheChart()
        {
            var car = OpenCarousel();
            // Index 2 is the page that names the Moon's house.
            Pick(car, "pkrPage", 2);
            Assert.True(Shows(car.CurrentPage, "Moon in the 6th house"));
            Pick(car, "pkrPage", 3);   // gems of the lords of the 1st, 5th and 9th from a Taurus lagna
            Assert.True(Shows(car.CurrentPage, "Sign of First House is Taurus and Its lord is Venus"));
            Assert.Contains(Texts(car.CurrentPage), t => t.Contains("Mercury..i.e..Emerald"));
            Assert.Contains(Texts(car.CurrentPage), t => t.Contains("Saturn..i.e..Blue Sapphire"));
            // Index 6 is the Kaal Sarp page, whose table starts with Rahu in tbPl1 and has Ketu in
            // tbPl5.
            Pick(car, "pkrPage", 6);
            Assert.True(Shows(car.CurrentPage, "Kaal Sarp Dosh is not present in the chart"));
            Assert.Equal("Rahu", Find<Label>(car.CurrentPage, "tbPl1").Text);
            Assert.Equal("Ketu", Find<Label>(car.CurrentPage, "tbPl5").Text);
            // Index 7 is the Sadesati page.
            Pick(car, "pkrPage", 7);
            Assert.True(Shows(car.CurrentPage, "Moon Sign: Libra"));
            Assert.Contains("Sadesati is not running", string.Join("\n", Texts(car.CurrentPage)));
            // Unlike the joined-text check above, this needs one text element to equal the date
            // exactly.
            Assert.Contains("24-Oct-2038", Texts(car.CurrentPage));
        }

        [Fact]
        public void ManglikDoshShowsItsParihaarAndDetails()
        {
            // Born at dawn: an Aquarius lagna puts Mars (exalted in Capricorn) in the 12th house.
            var car = OpenTyped<PredictionCarosl>("Predictions", new DateTime(1990, 3, 15, 5, 30, 30));
            // Same readiness wait as OpenCarousel, repeated because this chart uses a different
            // birth time.
            Assert.True(Phone.WaitUntil(() => Find<Picker>(car, "pkrPage").Items.Count == 8));
            Pick(car, "pkrPage", 4);
            Assert.True(Shows(car.CurrentPage, "Mars in 12th house (Capricorn)"), string.Join("\n", Texts(car.CurrentPage)));
            Assert.True(Shows(car.CurrentPage, "Manglik, cancelled: Mars is exalted in Capricorn"));
            // Index 5 lists the parihaar; the test then returns to index 4, because manglikPred is
            // tapped on that page.
            Pick(car, "pkrPage", 5);
            Assert.True(Shows(car.CurrentPage, "Parihar present: Mars is exalted in Capricorn."));
            Pick(car, "pkrPage", 4);
            Tap(car.CurrentPage, "manglikPred");
            var details = Page<manglikPrediction>();
            Assert.True(Shows(details, "In Ravi Kumar's chart Mars is in Capricorn"));
        }

        [Fact]
        public void KaalSarpAndGemsFollowTheirRules()
        {
            // Sun..Saturn all between Rahu (Aries 10) and Ketu (Libra 10): Rahu in the 4th from a Capricorn lagna.
            var pp = new double[14];
            pp[1] = 275; pp[9] = 10; pp[10] = 190;
            // Places Sun through Saturn at 50, 65, 80, 95, 110, 125 and 140 (p = 2 gives 50, p = 8
            // gives 140), all inside the 10 to 190 arc from Rahu to Ketu.
            for (int p = 2; p <= 8; p++) pp[p] = 20 + p * 15;
            var ks = new clsPredictions().getKaalSarp(pp);
            Assert.Equal("Shankhpal Kaal Sarp Dosh is present in the chart", ks["Dosh"]);
            // At 250 Saturn falls outside 10..190, so the seven planets no longer share one side
            // of the axis.
            pp[8] = 250;   // Saturn crosses to the other side
            ks = new clsPredictions().getKaalSarp(pp);
            Assert.Equal("Kaal Sarp Dosh is not present in the chart", ks["Dosh"]);
            // When no dosh is found, the result carries no Prediction entry at all.
            Assert.False(ks.ContainsKey("Prediction"));

            // pp still holds the Capricorn lagna at 275; Saturn's new place does not change which
            // lords are chosen.
            var gems = clsPredictions.getGemsPrediction(pp);   // Capricorn lagna: Saturn, Venus (Taurus), Mercury (Virgo)
            // The first column of the three rows is compared as strings, in the order of the lords
            // named above.
            Assert.Equal(new[] { "7", "6", "4" }, new[] { gems[0, 0], gems[1, 0], gems[2, 0] });
            // Row 1, the Venus row, names a gem beginning with Diamond_.
            Assert.StartsWith("Diamond_", gems[1, 2]);
        }

        [Fact]
        public void EditingTheBirthDataReloadsThePageShown()
        {
            var car = OpenCarousel();
            Pick(car, "pkrPage", 2);
            Assert.True(Shows(car.CurrentPage, "Moon in the 6th house"));
            // The edit icon opens the birth-data popup prefilled with the current chart.
            TapImage(car, "editiconWhite");
            var popup = Page<torsaTro.Popups.PopupBD>();
            // Waits for the year to be prefilled; on failure, the message lists all six date and
            // time entries.
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entYear").Text == "1990"), string.Join(",", new[] { "entDate", "entMonth", "entYear", "entHour", "entminutes", "entsSeconds" }.Select(n => n + "=" + Find<Entry>(popup, n).Text)));
            // Moving the day from 15 to 20 moves the Moon from the 6th to the 8th house, as the
            // assertion below expects.
            Type(popup, "entDate", "20");
            Tap(popup, "spShowKundli");
            // Waits for the page at index 2 to be current again, the one that was shown before
            // editing; on failure, the message lists the pages shown and any toasts.
            Assert.True(Phone.WaitUntil(() => Phone.Current is pgGrahPhal), string.Join(",", Phone.Shown.Select(p => p.GetType().Name)) + string.Join("|", Phone.Toasts));
            Assert.True(Shows(car.CurrentPage, "Moon in the 8th house"), string.Join("\n", Texts(car.CurrentPage)));
            // Exactly one Moon reading must remain, so the reload replaces the old text instead of
            // adding to it.
            Assert.Equal(1, Texts(car.CurrentPage).Count(t => t.StartsWith("Moon in the ")));
        }

        /// <summary>
        /// Pulls every "(dd-MMM-yyyy to dd-MMM-yyyy)" pair from the texts. Parsing uses the
        /// invariant culture, so English month abbreviations are required; three letters that are
        /// not a month make ParseExact throw.
        /// </summary>
        static (DateTime from, DateTime to)[] Periods(Page page) => Texts(page)
            .Select(t => System.Text.RegularExpressions.Regex.Match(t, @"\((\d\d-\w{3}-\d{4}) to (\d\d-\w{3}-\d{4})\)"))
            .Where(m => m.Success)
            .Select(m => (DateTime.ParseExact(m.Groups[1].Value, "dd-MMM-yyyy", CultureInfo.InvariantCulture), DateTime.ParseExact(m.Groups[2].Value, "dd-MMM-yyyy", CultureInfo.InvariantCulture)))
            .ToArray();

        /// <summary>
        /// True only when at least one period is found and every one spans the year; for example,
        /// 01-Jan-2023 to 15-Jun-2025 covers 2024. An empty page gives false, so the waits keep
        /// polling.
        /// </summary>
        static bool Covers(Page page, int year)
        {
            var p = Periods(page);
            return p.Length > 0 && p.All(x => x.from.Year <= year && x.to.Year >= year);
        }

        [Fact]
        public void DashaPhalGoesYearByYear()
        {
            var tabs = OpenTyped<tabDashaPhal>("Dasha Phal", Born);
            int year = DateTime.Now.Year;
            Assert.True(Phone.WaitUntil(() => Covers(tabs.CurrentPage, year), 15000), string.Join("\n", Texts(tabs.CurrentPage)));
            Assert.Contains(Texts(tabs.CurrentPage), t => t.StartsWith("You will be under influence of") && t.EndsWith("Antar Dasha during this period"));

            TapImage(tabs, "nextwhite");
            Assert.True(Phone.WaitUntil(() => Find<Label>(tabs, "lblcurrentYear").Text == (year + 1).ToString() && Covers(tabs.CurrentPage, year + 1), 15000));
            TapImage(tabs, "previouswhite");
            // Also waits for loading to finish before the next tap.
            Assert.True(Phone.WaitUntil(() => Find<Label>(tabs, "lblcurrentYear").Text == year.ToString() && Covers(tabs.CurrentPage, year) && !Phone.Loading, 15000));
            TapImage(tabs, "previouswhite");
            Assert.True(Phone.WaitUntil(() => Find<Label>(tabs, "lblcurrentYear").Text == (year - 1).ToString() && Covers(tabs.CurrentPage, year - 1), 15000));

            // Children[1] is the second tab, whose readings end with pratyantar Dasha.
            Phone.Do(() => tabs.CurrentPage = tabs.Children[1]);
            Assert.True(Phone.WaitUntil(() => Covers(tabs.CurrentPage, year - 1) && Texts(tabs.CurrentPage).Any(t => t.EndsWith("pratyantar Dasha during this period")), 15000));
            Assert.True(Phone.WaitUntil(() => !Phone.Loading));

            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";   // the server cannot be reached: the year and both tabs stay
            TapImage(tabs, "nextwhite");
            Assert.True(Alerted("Could not load the result for the selected year."));
            // The failed load leaves the year label on the year before.
            Assert.Equal((year - 1).ToString(), Find<Label>(tabs, "lblcurrentYear").Text);
            Phone.Do(() => tabs.CurrentPage = tabs.Children[0]);
            Assert.True(Phone.WaitUntil(() => Covers(tabs.CurrentPage, year - 1) && !Phone.Loading, 15000));
            // Restored here, so the following sleep and later tests use the working server.
            clsSetting.serverBaseUrl = Server.BaseUrl;
            System.Threading.Thread.Sleep(1000);   // the year's reply reaches both tabs before the user leaves
        }

        [Fact]
        public void SarvatobhadraPlacesBirthAndTransitPlanets()
        {
            var sbc = OpenTyped<torsaTro.ContentViews.viewSBC>("SBC", Born);
            // The birth Moon in Swati pada 2 sits in that mansion's third cell.
            Assert.True(Phone.WaitUntil(() => Find<StackLayout>(sbc, "stkN15C2").Children.OfType<Label>().Any(l => l.Text == "Mo" && l.TextColor == Color.Red)));
            // Expects at least 13 two-letter labels drawn in blue, alongside the red birth Moon
            // above.
            Assert.True(Phone.WaitUntil(() => sbc.Descendants().OfType<Label>().Count(l => l.TextColor == Color.Blue && l.Text?.Length == 2) >= 13));
            System.Threading.Thread.Sleep(500);   // the user waits for the chakra to be drawn
        }

        [Fact]
        public void SarvatobhadraTransitAndVedhaBoxesHideThePlanetsAndDrawTheLines()
        {
            var sbc = OpenTyped<torsaTro.ContentViews.viewSBC>("SBC", Born);
            // Counts visible labels whose ClassId starts with "lbl" plus the layer name; labels
            // without a ClassId never count. It runs inside Phone.Do and returns the captured
            // count.
            int Visible(string layer) { int n = 0; Phone.Do(() => n = sbc.Descendants().OfType<Label>().Count(l => l.ClassId == null ? false : l.ClassId.StartsWith("lbl" + layer) && l.IsVisible)); return n; }
            // Counts the Line shapes on uicanvas, all of them or only those the filter accepts.
            int Lines(Func<Xamarin.Forms.Shapes.Line, bool> which = null) { int n = 0; Phone.Do(() => n = Find<AbsoluteLayout>(sbc, "uicanvas").Children.OfType<Xamarin.Forms.Shapes.Line>().Count(which ?? (l => true))); return n; }
            Assert.True(Phone.WaitUntil(() => Visible("Transit") >= 13 && Visible("Birth") >= 13 && Lines() > 0), $"{Visible("Birth")} {Visible("Transit")} {Lines()}");

            Phone.Do(() => Find<CheckBox>(sbc, "chkTransit").IsChecked = false);   // also unticks the transit vedha
            // Unticking transit must hide every transit label and every line, but leave the birth
            // labels.
            Assert.True(Phone.WaitUntil(() => Visible("Transit") == 0 && Lines() == 0 && Visible("Birth") >= 13), $"{Visible("Birth")} {Visible("Transit")} {Lines()}");
            Assert.False(Find<CheckBox>(sbc, "chkVedhTransit").IsChecked);
            Assert.False(Find<StackLayout>(sbc, "stkVedTransit").IsVisible);
            // The birth Moon still reads "Mo" in Swati's second pada.
            Assert.Contains("Mo", Texts(Find<StackLayout>(sbc, "stkN15C2")));

            // Ticking the birth vedha brings lines back while the transit labels stay hidden.
            Phone.Do(() => Find<CheckBox>(sbc, "chkVedhBirth").IsChecked = true);
            Assert.True(Phone.WaitUntil(() => Lines() > 0 && Visible("Birth") >= 13 && Visible("Transit") == 0), $"{Visible("Birth")} {Visible("Transit")} {Lines()}");
            // Every birth planet draws its vedha, the first one (the ascendant, in its own colour) too.
            Assert.True(Phone.WaitUntil(() => Lines(l => ((SolidColorBrush)l.Stroke).Color == torsaTro.Gen_Classes.clsGen.getPlanetColor("0")) > 0));
            System.Threading.Thread.Sleep(500);
        }

        [Fact]
        public void NaamkaranSuggestsNamesOfTheMoonsPada()
        {
            var page = OpenTyped<pgNamkaranSuggest>("Naamkaran", Born);
            Assert.True(Shows(page, "Naamakshar: Re (Swati pada 2, Moon in Libra)"));
            var names = Texts(Find<ListView>(page, "lstViewNames"));
            // At least one suggested name starts with R, the naamakshar's letter.
            Assert.Contains(names, n => n.StartsWith("R"));
        }

        [Fact]
        public void NameSearchListsNamesOfTheLettersAndGender()
        {
            LogIn();
            TapText(Page<HomePage>(), "Name Search");
            var page = Page<pgNameCheck>();
            // Taps search before typing; the test expects no search to run.
            TapImage(page, "searchicon");    // nothing typed: no search
            Type(page, "entName", "Ra");
            TapImage(page, "searchicon");
            var list = Find<ListView>(page, "lstViewNames");
            Assert.True(Phone.WaitUntil(() => Texts(list).Count > 0));
            var male = Texts(list);
            // The first list, with the gender picker at its initial entry, includes Ravi.
            Assert.Contains("Ravi", male);
            Pick(page, "pkrGender", 1);
            TapImage(page, "searchicon");
            // Waits for a non-empty list that differs from the first one, since the old list stays
            // until the new search fills it.
            Assert.True(Phone.WaitUntil(() => Texts(list).Count > 0 && !Texts(list).SequenceEqual(male)));
            Assert.DoesNotContain("Ravi", Texts(list));
            TapImage(page, "eraser");
            // The eraser empties the result list.
            Assert.True(Phone.WaitUntil(() => Texts(list).Count == 0));
        }

        [Fact]
        public void MatchByNameComparesTheNakshatrasOfTheNames()
        {
            LogIn();
            TapText(Page<HomePage>(), "Check Compatibility");
            var page = Page<pgMatchbyNak>();
            Type(page, "ent1", "Ra");
            var boys = Find<ListView>(page, "listViewm");
            // Picks the first name offered for "Ra" by setting SelectedItem directly, as a tap on
            // the row would.
            Phone.Do(() => boys.SelectedItem = ((System.Collections.IEnumerable)boys.ItemsSource).Cast<nakbyname>().First());
            Type(page, "ent2", "Pa");
            var girls = Find<ListView>(page, "listViewf");
            Phone.Do(() => girls.SelectedItem = ((System.Collections.IEnumerable)girls.ItemsSource).Cast<nakbyname>().First());
            Tap(page, "btngetResult");
            var result = Page<tabpageMatchbyname>();
            // The result page must show both names' nakshatras.
            Assert.True(Shows(result, "Chitra"), string.Join("\n", Texts(result)));
            Assert.True(Shows(result, "Uttara Phalguni"), string.Join("\n", Texts(result)));
        }
    }
}
