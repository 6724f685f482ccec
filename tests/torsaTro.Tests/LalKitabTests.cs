/*
 * Opens the Lal Kitab tabs through the birth-data popup for Birth and checks what each tab, the
 * read-aloud buttons, the birth-data edit, the quick kundli, Varsh Phal and Grah Paribhasha show.
 * Expected values are derived from clsAstroCalc.lagnachart after the chart has loaded: HouseOf
 * gives each planet's house, and the expected headings, readings and grid cells are built from it.
 * Because the expectations are derived rather than fixed, they follow whatever positions the chart
 * holds. Tabs are switched with ShowTab, and a tab's texts are read only after a wait, since each
 * tab fills itself once it is shown. One test points clsSetting.serverBaseUrl at an unreachable
 * address and sets it back to Server.BaseUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.LalKitab;
using torsaTro.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>
    /// Lal Kitab page tests; each one opens the tabs afresh from the home page.
    /// </summary>
    public class LalKitabTests : ChartSession
    {
        /// <summary>
        /// Index 0 is the ascendant, and 1 to 9 match the planet numbers in lagnachart's "Planets"
        /// column, so Names[p] names planet p.
        /// </summary>
        static readonly string[] Names = { "Ascendant", "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn", "Rahu", "Ketu" };

        /// <summary>Types the birth data as FillBirthData does and taps Show (also for the edit popup).</summary>
        static void FillAndShow(PopupBD popup, DateTime birth, string name = "Ravi Kumar")
        {
            // Unlike TypeBirthData, this does not wait for a filled name, so it also works for the
            // edit popup, which may open without one.
            Assert.True(Phone.WaitUntil(() => popup.appear && !Phone.Loading && !string.IsNullOrEmpty(Find<Entry>(popup, "entLatt2").Text)), "the popup did not fill in");
            // The place is always Mumbai, 18°58' N, 72°50' E, with the zone 82.30E.
            foreach (var (field, text) in new[] { ("entName", name), ("entDate", birth.Day.ToString("00")), ("entMonth", birth.Month.ToString("00")),
                ("entYear", birth.Year.ToString()), ("entHour", birth.Hour.ToString("00")), ("entminutes", birth.Minute.ToString("00")),
                ("entsSeconds", birth.Second.ToString("00")), ("entLatt1", "18"), ("entLatt2", "58"), ("entLongt1", "72"), ("entLong2", "50"), ("entZone1", "82.30E") })
                Type(popup, field, text);
            // Index 0 of both sign pickers is N and E.
            Pick(popup, "pkrLattSign", 0);
            Pick(popup, "pkrLongSign", 0);
            Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
        }

        /// <summary>The Lal Kitab "Predictions" tile shares its text with two others: it is tapped by its name.</summary>
        lalKitabtabbed OpenLalKitab()
        {
            LogIn();
            Tap(Page<HomePage>(), "lblLalkitab");
            FillAndShow(Page<PopupBD>(), Birth);
            // The tabbed page appears only after the chart is computed, hence the 30-second wait.
            return Page<lalKitabtabbed>(30000);
        }

        static T ShowTab<T>(lalKitabtabbed tabs) where T : Page
        {
            // Single throws unless the tabbed page holds exactly one child of that type.
            var tab = tabs.Children.OfType<T>().Single();
            // Setting CurrentPage on the UI thread is what makes the tab load its content.
            Phone.Do(() => tabs.CurrentPage = tab);
            return tab;
        }

        /// <summary>The Lal Kitab house (1-12) of each planet of the current chart.</summary>
        static int HouseOf(int planet) => int.Parse(clsAstroCalc.lagnachart.First(r => r["Planets"] == planet.ToString())["House"]);

        /// <summary>
        /// First label at the given row and column; if there is none, First throws.
        /// </summary>
        static Label Cell(Grid grid, int row, int col) => grid.Children.OfType<Label>().First(l => Grid.GetRow(l) == row && Grid.GetColumn(l) == col);

        /// <summary>The chart builds its labels in code, without names: its own fields are read.</summary>
        static Label ChartLabel(NorthChart1 chart, string name) => (Label)typeof(NorthChart1).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(chart);

        /// <summary>
        /// Chart labels often use FormattedText, where Text is empty, so the spans are joined
        /// instead.
        /// </summary>
        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        /// <summary>Grah Yuti headings the chart calls for: planets sharing a house.</summary>
        static List<string> Yutis() => Enumerable.Range(1, 9).GroupBy(HouseOf).Where(g => g.Count() > 1).OrderBy(g => g.Key)
            .Select(g => string.Join("-", g.Select(p => Names[p])) + " (House " + g.Key + ")").ToList();

        [Fact]
        public void TheTabsShowTheKundliReadingsYutisAndHousesOfTheChart()
        {
            var tabs = OpenLalKitab();
            var kundli = Page<Lalkitab>();
            Assert.True(Phone.WaitUntil(() => Texts(kundli).Contains("Lal Kitab Kundli")));
            // The chart's labels have no names, so ChartLabel reads the private lblhouse1 field.
            var house1 = ChartLabel(kundli.Descendants().OfType<NorthChart1>().Single(), "lblhouse1");
            Assert.StartsWith("Asc", LabelText(house1));
            // Every planet in house 1 must appear in the first house label by the first three
            // letters of its name, e.g. "Sun" or "Jup".
            Assert.All(Enumerable.Range(1, 9).Where(p => HouseOf(p) == 1), p => Assert.Contains(Names[p].Substring(0, 3), LabelText(house1)));

            // Each reading tab shows three planets in number order: 1 to 3 (Sun, Moon, Mars), 4 to
            // 6 (Mercury, Jupiter, Venus), 7 to 9 (Saturn, Rahu, Ketu).
            foreach (var (tab, first) in new (Func<Page>, int)[] { (() => ShowTab<pgLalkitabPred>(tabs), 1), (() => ShowTab<pgGrahphal2>(tabs), 4), (() => ShowTab<pgGrahphal3>(tabs), 7) })
            {
                var page = tab();
                // The first planet's label filling in shows that the tab's reply has arrived.
                Assert.True(Phone.WaitUntil(() => Find<Label>(page, "lblpl1").Text == Names[first]), page.GetType().Name + " stayed empty");
                for (int i = 1; i <= 3; i++)
                {
                    int p = first + i - 1;
                    Assert.Equal(Names[p], Find<Label>(page, "lblpl" + i).Text);
                    var reading = Find<Label>(page, "lblGrahphal" + i).Text;
                    // A reading either starts with the planet and its house number, or speaks of
                    // the planet's "pakka ghar".
                    Assert.True(reading.StartsWith(Names[p] + " in house " + HouseOf(p) + " ") || reading.Contains("pakka ghar"), reading);
                }
            }

            var yuti = ShowTab<lalkitabCombinationGrahphal>(tabs);
            // Only houses holding two or more planets give a heading, and the wait needs every one
            // of them.
            Assert.True(Phone.WaitUntil(() => Yutis().All(Texts(yuti).Contains)), string.Join("|", Texts(yuti)) + " <> " + string.Join("|", Yutis()));

            var houses = ShowTab<pgLalkitabhosuePos>(tabs);
            Assert.True(Phone.WaitUntil(() => houses.Descendants().OfType<ContentViews.LalKitab.pphouseLalkitab>().Any()));
            var houseGrid = Find<Grid>(houses.Descendants().OfType<ContentViews.LalKitab.pphouseLalkitab>().Single(), "gridhousepos");
            for (int h = 1; h <= 12; h++)
                Assert.Equal(string.Join(",", Enumerable.Range(1, 9).Where(p => HouseOf(p) == h).Select(p => Names[p])), LabelText(Cell(houseGrid, h, 1)));
            var planetGrid = Find<Grid>(houses.Descendants().OfType<ContentViews.Lalkitab.planetposLalkitab>().Single(), "grid");
            // Houses run from 1 but unitsMap from 0, so house 1 reads unitsMap[0].
            Assert.Equal(clsAstroCalc.unitsMap[HouseOf(1) - 1], Cell(planetGrid, 2, 1).Text);   // Sun's row
        }

        [Fact]
        public void ReadAloudSpeaksTheShownTabAndStopResetsThePlayButton()
        {
            var tabs = OpenLalKitab();
            var play = Find<ImageButton>(tabs, "playText");
            // The kundli tab is the one shown at first, and it has no text to read.
            Assert.False(play.IsVisible);   // nothing to read on the kundli
            var saturn = ShowTab<pgGrahphal3>(tabs);
            Assert.True(Phone.WaitUntil(() => Find<Label>(saturn, "lblpl1").Text == "Saturn"));
            Assert.True(play.IsVisible);

            // Spoken keeps growing across the test, so only the entries after this count are
            // looked at.
            int before = TextToSpeech.Spoken.Count;
            // The image button is clicked through IButtonController, which raises its Clicked
            // event.
            Phone.Do(() => ((IButtonController)play).SendClicked());
            Assert.True(Phone.WaitUntil(() => TextToSpeech.Spoken.Skip(before).Contains("Ketu")));
            var spoken = TextToSpeech.Spoken.Skip(before).ToList();
            // Of the spoken entries, the planet names come in the tab's order: Saturn, Rahu, Ketu.
            Assert.Equal(new[] { "Saturn", "Rahu", "Ketu" }, spoken.Where(Names.Contains));
            Assert.Contains(spoken, s => s.StartsWith("Saturn in house " + HouseOf(7)) || s.Contains("pakka ghar"));

            Phone.Do(() => ((IButtonController)Find<ImageButton>(tabs, "stopText")).SendClicked());
            // Stop puts the play image back.
            Assert.Equal("play.png", ((FileImageSource)play.Source).File);

            // Played to the end, it starts over from the first sentence.
            before = TextToSpeech.Spoken.Count;
            Phone.Do(() => ((IButtonController)play).SendClicked());
            Assert.True(Phone.WaitUntil(() => TextToSpeech.Spoken.Skip(before).Contains("Ketu")));
            // All three names are spoken again, so the second play starts over from the first
            // sentence.
            Assert.Equal(new[] { "Saturn", "Rahu", "Ketu" }, TextToSpeech.Spoken.Skip(before).Where(Names.Contains));
        }

        [Fact]
        public void EditingTheBirthDataRedrawsTheOpenTabAndHomeGoesBack()
        {
            var tabs = OpenLalKitab();
            var yuti = ShowTab<lalkitabCombinationGrahphal>(tabs);
            Assert.True(Phone.WaitUntil(() => Yutis().All(Texts(yuti).Contains)));
            var before = Yutis();

            // The title view's buttons have no names; the edit button is found by its image file.
            var edit = NavigationPage.GetTitleView(tabs).Descendants().OfType<ImageButton>().Single(b => ((FileImageSource)b.Source).File == "editiconWhite.png");
            Phone.Do(() => ((IButtonController)edit).SendClicked());
            FillAndShow(Page<PopupBD>(), new DateTime(1985, 7, 4, 6, 10, 0), "Asha Rao");
            // The wait needs both the new name in the record and the popup closed, so the redraw
            // is not checked while the popup is still open.
            Assert.True(Phone.WaitUntil(() => clsAstroCalc.currentBirthdta?.Name == "Asha Rao" && !Phone.Shown.OfType<PopupBD>().Any()));
            // A different birth gives different yutis, which shows the chart itself changed.
            Assert.NotEqual(before, Yutis());
            Assert.True(Phone.WaitUntil(() => Yutis().All(Texts(yuti).Contains)), string.Join("|", Texts(yuti)));
            // Editing reloads the tabs in place: the same instance stays current and appears once
            // in the stack.
            Assert.Same(tabs, Page<lalKitabtabbed>());
            Assert.Single(tabs.Navigation.NavigationStack.OfType<lalKitabtabbed>());

            // Home; with a chart in hand the tile opens the tabs again without the birth popup.
            Phone.Tap(NavigationPage.GetTitleView(tabs).Descendants().OfType<Image>().Single(i => i.GestureRecognizers.Any()));
            var home = Page<HomePage>();
            Tap(home, "lblLalkitab");
            // A new tabs page opens straight away from the chart held in memory, and no birth
            // popup is shown.
            Assert.NotSame(tabs, Page<lalKitabtabbed>());
            Assert.DoesNotContain(Phone.Shown, p => p is PopupBD);
        }

        [Fact]
        public void AReadingTabWhoseReplyFailsStaysEmptyAndAsksAgainWhenShownAgain()
        {
            var tabs = OpenLalKitab();
            Page<Lalkitab>();
            // Port 9 on the loopback address has no server behind it, so the reading request
            // fails.
            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";   // the server cannot be reached
            var pred = ShowTab<pgLalkitabPred>(tabs);
            // The failed reply leaves the tab's labels empty.
            Assert.True(string.IsNullOrEmpty(Find<Label>(pred, "lblpl1").Text));

            clsSetting.serverBaseUrl = Server.BaseUrl;
            // Switching to another tab and back shows the reading tab again, which sends its
            // request again.
            ShowTab<Lalkitab>(tabs);
            ShowTab<pgLalkitabPred>(tabs);
            Assert.True(Phone.WaitUntil(() => Find<Label>(pred, "lblpl1").Text == "Sun"));
        }

        [Fact]
        public void QuickLalKitabKundliShowsTheMoonChartAndStepsTheHour()
        {
            OpenLalKitab();
            var kundli = Page<Lalkitab>();
            Phone.Tap((View)Find<ContentView>(kundli, "Quickshow").Content);
            var quick = Page<popQuickKundliLK>();
            // The quick Lal Kitab header keeps the zero-padded 15/03/1990 date.
            Assert.Equal("Ravi Kumar 15/03/1990 10:45:30 Hrs", Find<Label>(quick, "lblname").Text);
            // Each grid holds one north-style chart, whose labels are read through their private
            // fields.
            NorthChart1 Chart(string grid) => Find<Grid>(quick, grid).Children.OfType<NorthChart1>().Single();
            Assert.Equal("Lal Kitab Lagna Chart", ChartLabel(Chart("gridLagnaChart"), "lblChartName").Text);
            Assert.StartsWith("Asc", LabelText(ChartLabel(Chart("gridLagnaChart"), "lblhouse1")));
            Assert.Equal("Lal Kitab Moon Chart", ChartLabel(Chart("gridMoonChart"), "lblChartName").Text);
            Assert.Contains("Moo", LabelText(ChartLabel(Chart("gridMoonChart"), "lblhouse1")));
            int Sign(int p) => int.Parse(clsAstroCalc.lagnachart.First(r => r["Planets"] == p.ToString())["Rashi"]);
            // In the Moon chart the Moon's sign is house 1, so the Sun sits at (Sun sign − Moon
            // sign + 12) % 12 + 1; with signs 12 and 7 that is 17 % 12 + 1 = 6.
            Assert.Contains("Sun", LabelText(ChartLabel(Chart("gridMoonChart"), "lblhouse" + ((Sign(1) - Sign(2) + 12) % 12 + 1))));
            // the Lal Kitab charts carry the signs 1..12 from the first house
            Assert.Equal("1", ChartLabel(Chart("gridMoonChart"), "lblh1").Text);

            // The positions are kept so the next check can see them change after the hour step.
            var positions = Texts(Find<Grid>(quick, "gridPlanetPos"));
            Phone.Tap(quick.Descendants().OfType<Button>().First(b => b.ClassId == "4" && b.Text == "+"));
            // One tap of the hour's plus takes 10:45:30 to 11:45:30, and the header then drops the
            // zero padding.
            Assert.True(Phone.WaitUntil(() => Find<Label>(quick, "lblname").Text == "Ravi Kumar 15/3/1990 11:45:30 Hrs"));
            Assert.True(Phone.WaitUntil(() => !Texts(Find<Grid>(quick, "gridPlanetPos")).SequenceEqual(positions)), "the chart was not recalculated for the new hour");
            // After the step the Moon still sits in house 1 of the Moon chart.
            Assert.Contains("Moo", LabelText(ChartLabel(Chart("gridMoonChart"), "lblhouse1")));
        }

        [Fact]
        public void VarshPhalShowsTheYearsChartAndReadingsAndStepsTheYear()
        {
            // OpenChart goes from the tile through the birth popup with Birth, so the age is the
            // current year minus 1990.
            var varsh = OpenChart<pgLalkitabVarshphal>("Varsh Phal");
            int year = DateTime.Now.Year;
            Assert.True(Phone.WaitUntil(() => Find<Label>(varsh, "lblPrediction").Text.StartsWith($"⬤ Year {year} (age {year - 1990}):")));
            Assert.Equal(year.ToString(), Find<Label>(varsh, "lblcurrentYear").Text);
            Assert.Contains("Varsh Kundli " + year, Texts(varsh));

            // The next-year button is found by its image file "nextwhite".
            var next = NavigationPage.GetTitleView(varsh).Descendants().OfType<ImageButton>().Single(b => ((FileImageSource)b.Source).File == "nextwhite");
            Phone.Do(() => ((IButtonController)next).SendClicked());
            // One click moves both the year and the age on by one.
            Assert.True(Phone.WaitUntil(() => Find<Label>(varsh, "lblPrediction").Text.StartsWith($"⬤ Year {year + 1} (age {year + 1 - 1990}):")));
            Assert.Contains("Varsh Kundli " + (year + 1), Texts(varsh));
        }

        [Fact]
        public void GrahParibhashaGivesEachPlanetInItsHouse()
        {
            var page = OpenChart<pgGrahParibhasha>("Grah Paribhasha");
            // One heading per planet, 1 to 9, built from HouseOf.
            var headings = Enumerable.Range(1, 9).Select(p => Names[p] + " (House " + HouseOf(p) + ")").ToList();
            Assert.True(Phone.WaitUntil(() => headings.All(Texts(page).Contains)), string.Join("|", Texts(page)));
            // The Sun's own reading also names the Sun's pakka ghar.
            Assert.Contains(Texts(page), t => t.StartsWith("⬤ Sun in") && t.Contains("Pakka ghar of Sun"));
        }
    }
}
