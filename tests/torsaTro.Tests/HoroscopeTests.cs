/*
 * Drives the app from the birth-data popup into the horoscope carousel and checks what each page
 * shows for one fixed birth, reading only the texts on screen. Every test but the Western-tile one
 * starts with OpenHoroscope, which fills the popup and waits for the first chart page. Show moves
 * the carousel's picker to an index and waits for a text belonging to that page. After slices the
 * page's text list behind a label so that one row can be compared. Helpers that change or read
 * views run that work inside Phone.Do.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.ContentViews;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.DashaPages;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>Home → Horoscope → birth data → the horoscope carousel (horoscopePage) and its 14 pages, for a
    /// person born 15 March 1990 10:45:30 at 18.58N 72.50E, zone 82.30E (5.30): Taurus ascendant, Sun in Pisces,
    /// Moon in Libra (Swati 2).</summary>
    public class HoroscopeTests : ChartSession
    {
        /// <summary>The user opens the horoscope from the home tile and types the birth data into the popup.</summary>
        horoscopePage OpenHoroscope(string name = "Ravi Kumar")
        {
            // FillBirthData is given the home tile's title. Birth is the session's fixed birth
            // moment, the one the class summary describes, and every expected value below follows
            // from it.
            var popup = FillBirthData("Horoscope", name, Birth);
            Tap(popup, "spShowKundli");
            // The explicit 30000 wait leaves room for the chart computation that spShowKundli
            // starts.
            var horo = Page<horoscopePage>(30000);
            // The first page builds the planet table (clsAstroCalc.lstPP) that later pages show: the user sees it first.
            Assert.True(Phone.WaitUntil(() => Texts(Page<kund>()).Contains("House Positions (Chalit)") && !Phone.Loading), "the chart page stayed empty");
            return horo;
        }

        /// <summary>Chooses a page with the carousel's picker and waits until it shows the given text.</summary>
        static T Show<T>(horoscopePage horo, int index, string shows) where T : Page
        {
            // The index is the carousel position. The tests use 0 for the lagna chart, 1 for the
            // panchang and so on up to 13 for the Kota chakra.
            Pick(horo, "pkrPage", index);
            var page = Page<T>();
            // Waiting for both the text and the end of loading keeps the test from reading a
            // half-filled page. The failure message lists everything the page shows.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains(shows) && !Phone.Loading), $"{typeof(T).Name} lacks {shows}: {Shown(page)}");
            return page;
        }

        /// <summary>
        /// Joins the visible texts with " | " so that a failed assertion prints the whole page on
        /// one line.
        /// </summary>
        static string Shown(Element page) => string.Join(" | ", Texts(page));

        /// <summary>The texts that follow the first text equal to <paramref name="start"/> (after <paramref name="from"/>).</summary>
        static List<string> After(Element page, string start, int count, string from = null)
        {
            var texts = Texts(page);
            // When from is given, the search starts at from's index. If from is absent, IndexOf
            // gives -1 and Math.Max turns that into 0, so the whole list is searched. Example:
            // After(kund, "Sun", 2, "Planet Positions (NC Lahari)") takes the Sun row of that
            // table and not any earlier "Sun" text.
            int i = texts.IndexOf(start, from == null ? 0 : Math.Max(texts.IndexOf(from), 0));
            Assert.True(i >= 0, $"no {start}: {string.Join(" | ", texts)}");
            // Near the end of the list, Take may return fewer than count texts. The equality
            // checks then fail instead of throwing.
            return texts.Skip(i + 1).Take(count).ToList();
        }

        /// <summary>
        /// The title view is a layout of buttons addressed by position. The tests use 0 as
        /// previous, 2 as next, 3 to edit the birth data and 4 to go home.
        /// </summary>
        static View TitleButton(horoscopePage horo, int index) => ((Layout<View>)NavigationPage.GetTitleView(horo)).Children[index];

        /// <summary>
        /// Activates the toolbar item with exactly this text, as a tap would. Single throws if no
        /// item, or more than one, carries the text.
        /// </summary>
        static void Menu(horoscopePage horo, string text) => Phone.Do(() => ((IMenuItemController)horo.ToolbarItems.Single(t => t.Text == text)).Activate());

        static void QuickShowPlus(ContentPage page, string stepper)
        {
            // The first Grid inside the page's only QuickShow view is what opens popQuickKundli.
            Phone.Tap(page.Descendants().OfType<QuickShow>().Single().Descendants().OfType<Grid>().First());
            var quick = Page<popQuickKundli>();
            var label = quick.Descendants().OfType<Label>().First(l => l.Text == stepper);
            // The + button is found among the siblings of the label named by stepper. With "Year"
            // it moves the birth on by one year.
            var plus = ((Layout<View>)label.Parent).Descendants().OfType<Button>().First(b => b.Text == "+");
            Phone.Tap(plus);
        }

        [Fact]
        public void TheLagnaChartPageShowsTheTypedBirthAndHomeGoesBack()
        {
            var horo = OpenHoroscope();
            var kund = Page<kund>();
            Assert.True(Phone.WaitUntil(() => Texts(kund).Contains("House Positions (Chalit)")), Shown(kund));
            Assert.Contains("Lagna Chart  (15 March 1990)", Texts(kund));
            // The four texts after Ascendant are its sign, its position in the sign, its nakshatra
            // and its pada.
            Assert.Equal(new[] { "Taurus", "10:05:44", "Rohini", "1" }, After(kund, "Ascendant", 4));
            Assert.Equal(new[] { "Pisces", "00:38:58" }, After(kund, "Sun", 2, "Planet Positions (NC Lahari)"));

            // Title button 4 is home. Page<HomePage> fails unless the home page comes up.
            Phone.Tap(TitleButton(horo, 4));
            Page<HomePage>();
        }

        [Fact]
        public void NextPreviousAndThePickerMoveThroughThePagesAndThePanchangIsTheBirthDays()
        {
            var horo = OpenHoroscope();
            Page<kund>();
            // Next from the chart page lands on picker index 1, which is the panchang page.
            Phone.Tap(TitleButton(horo, 2));
            var panchang = Page<PanchangDetails>();
            Assert.Equal(1, Find<Picker>(horo, "pkrPage").SelectedIndex);
            Assert.True(Phone.WaitUntil(() => Texts(panchang).Contains("Phalguna")), Shown(panchang));
            var texts = Texts(panchang);
            Assert.Contains("Krishna", texts);
            Assert.Contains("Pisces 00:38:58", texts);      // Sun at birth
            Assert.Contains("Libra 12:36:30", texts);       // Moon at birth
            Assert.Contains("Krishna Chaturthi", texts);

            Pick(horo, "pkrPage", 13);
            Page<pgKotaChakra>();
            Phone.Tap(TitleButton(horo, 2));                 // the last page has no next
            Assert.Equal(13, Find<Picker>(horo, "pkrPage").SelectedIndex);
            // Previous from index 13 moves to 12, the Yogini dasha page, which shows that previous
            // still works at the end of the list.
            Phone.Tap(TitleButton(horo, 0));
            Page<pgYoginiDasha>();
            Assert.Equal(12, Find<Picker>(horo, "pkrPage").SelectedIndex);
        }

        [Fact]
        public void TheAvakhadaChakraIsTheMoonsSwati()
        {
            // Index 2 is the Avakhada chakra. Each row is read as the single text that follows its
            // label.
            var page = Show<pgAvkahda>(OpenHoroscope(), 2, "Janam Nak Lord");
            Assert.Equal(new[] { "Swati - 2" }, After(page, "Janam Nakshatra", 1));
            Assert.Equal(new[] { "Rahu" }, After(page, "Janam Nak Lord", 1));
            Assert.Equal(new[] { "Venus" }, After(page, "Janam Rashi Lord", 1));
            Assert.Equal(new[] { "Antya" }, After(page, "Nadi", 1));
        }

        [Fact]
        public void VedicAspectsListJupitersDrishtiAndPlutosYutiOnTheMoon()
        {
            var page = Show<pgDrashayGrah>(OpenHoroscope(), 3, "Drishti of");
            // The Moon's row is located by its longitude 12:36:30. The five texts after it start
            // with its nakshatra and pada, followed by the planets that aspect it or sit with it.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("12:36:30")), Shown(page));
            var moon = After(page, "12:36:30", 5);
            Assert.Equal(new[] { "Swati", "2" }, moon.Take(2));
            Assert.Contains("Jupiter", moon);   // Jupiter in Gemini casts its 5th-house aspect on Libra
            Assert.Contains("Pluto", moon);     // Pluto sits with the Moon in Libra
        }

        [Fact]
        public void TheWesternWheelPlacesEachPlanetInItsSign()
        {
            // On the western wheel each sign label is followed by the planets drawn in that sign.
            // For example, Libra yields the Moon and then Pluto.
            var page = Show<pgWesternWheel>(OpenHoroscope(), 4, "Aspects");
            Assert.Equal(new[] { "Sun" }, After(page, "Pisces", 1));
            Assert.Equal(new[] { "Moon", "Pluto" }, After(page, "Libra", 2));
            Assert.Equal(new[] { "Ascendant" }, After(page, "Taurus", 1));
            Assert.Contains("Con 4°\n0", Texts(page));      // Sun and Mercury 3.7° apart
        }

        [Fact]
        public void TheWesternTileDrawsTheSampleChart()
        {
            // The Western tile needs no birth data, so this test only logs in.
            LogIn();
            TapText(Page<HomePage>(), "Western");
            var page = Page<torsaTro.Test.Testpage>();
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("Ascendant")), Shown(page));
            Assert.Contains("Sun", Texts(page));
        }

        [Fact]
        public void RetrogradeShowsOnlyPlutoWithItsReading()
        {
            // The Pluto entry's label, with its glyph and two spaces, must match exactly.
            var page = Show<pgRetroGration>(OpenHoroscope(), 5, "♇  Pluto");
            // Exactly one text holds the Pluto reading, and no reading exists for Saturn.
            Assert.Single(Texts(page), t => t.Contains("Retrograde Pluto"));
            Assert.DoesNotContain(Texts(page), t => t.Contains("Retrograde Saturn"));
        }

        [Fact]
        public void PlanetAndHouseAspectsAreComputedFromTheChart()
        {
            var horo = OpenHoroscope();
            var aspects = Show<Aspects>(horo, 6, "Plu");
            // An aspect cell reads the aspect name with its rounded orb, a line break, then the
            // exact angle. "Con 4°\n0" is the Sun–Mercury conjunction, and "Opp 8°\n180" is an
            // opposition 8° from exact.
            Assert.True(Phone.WaitUntil(() => Texts(aspects).Contains("Con 4°\n0")), Shown(aspects));
            Assert.True(Phone.WaitUntil(() => Texts(aspects).Contains("Opp 8°\n180")), Shown(aspects));

            // Index 7 is the house-aspect page, recognised by its H12 label.
            var house = Show<pgHouseAspects>(horo, 7, "H12");
            Assert.True(Phone.WaitUntil(() => Texts(house).Contains("Con 0°\n0")), Shown(house));   // the ascendant on the 1st cusp
        }

        [Fact]
        public void MaitriTablesPutTheMoonInTheSunsEighthAsATemporaryEnemy()
        {
            var page = Show<Maitri>(OpenHoroscope(), 8, "Panchda Maitri");
            // Natural: Sun→Moon friends. Temporary: Libra is 8th from Pisces → enemy; Panchda: friend + enemy = Sam.
            Assert.Equal(new[] { "-", "Mitra" }, After(page, "Ket", 3, "Naisargik Maitri").Skip(1));
            Assert.Equal(new[] { "-", "Shatru" }, After(page, "Ket", 3, "Tatkalik Maitri").Skip(1));
            Assert.Equal(new[] { "-", "Sam" }, After(page, "Ket", 3, "Panchda Maitri").Skip(1));
            // A row holds its planet's view of the others: the Moon holds Mars neutral, Mars holds the Moon a friend.
            var natural = Find<Grid>(page, "grid1");
            // Finds the label at a grid row and column. Single fails if that cell holds no label
            // or several.
            Label cell(int row, int col) => natural.Children.OfType<Label>().Single(l => Grid.GetRow(l) == row && Grid.GetColumn(l) == col);
            // Cells (2,3) and (3,2) mirror each other yet differ, because each row keeps its own
            // planet's view.
            Assert.Equal("Sam", cell(2, 3).Text);
            Assert.Equal("Mitra", cell(3, 2).Text);
        }

        [Fact]
        public void VimshottariDashaStartsInRahuForTheMoonInSwati()
        {
            var page = Show<pgDasha>(OpenHoroscope(), 9, "MD");
            // The table is read only after 06-03-2000, the end of the Rahu period, has appeared.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("06-03-2000")), Shown(page));
            var texts = Texts(page);
            // After "Ending" the maha dasha lords are listed in order. Rahu leads for a Moon in
            // Swati.
            Assert.Equal(new[] { "Rahu", "Jupiter", "Saturn", "Mercury", "Ketu", "Venus", "Sun", "Moon", "Mars" }, After(page, "Ending", 9));
            // The dates after Mars are Rahu's start at birth and its end, then Jupiter's start and
            // its end 16 years later.
            Assert.Equal(new[] { "15-03-1990", "06-03-2000", "06-03-2000", "06-03-2016" }, After(page, "Mars", 4, "Ending"));

            // Star/sub lords are shown side by side; the KP style redraws them as the lord grid.
            var view = page.Descendants().OfType<DashaView>().Single();
            Phone.Do(() => Find<CheckBox>(view, "chkboxSPS").IsChecked = true);
            Assert.True(Phone.WaitUntil(() => Texts(page).Any(t => t.StartsWith("SL: "))), Shown(page));
            Phone.Do(() => Find<RadioButton>(view, "rbtnKP").IsChecked = true);
            // KP style replaces the "SL: " labels with the NL-SL grid. The check therefore
            // requires the new label and the absence of the old ones at once.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("NL-SL : ") && !Texts(page).Any(t => t.StartsWith("SL: "))), Shown(page));
        }

        [Fact]
        public void AntarDashaBlocksFollowTheMahaDashas()
        {
            // Index 10 is the antar dasha page, recognised by the header of its Jupiter block.
            var page = Show<pgAntarDasha>(OpenHoroscope(), 10, "Jup - 16 Year");
            Assert.Contains("Period: 06/03/2000 - 06/03/2016", Texts(page));
            Assert.Contains("Rah -  ", Texts(page));      // the first block starts before birth: no length shown
            // There is one dashaDisplay block per maha dasha, nine in all.
            Assert.Equal(9, page.Descendants().OfType<dashaDisplay>().Count());
        }

        [Fact]
        public void SudarshanRingsStartAtTheMoonsAndSunsSigns()
        {
            var page = Show<pgSudarshanChakra>(OpenHoroscope(), 11, "Pl");
            // The texts after Lib and Pis begin with the sign's lord and the degrees of the planet
            // placed there. Libra also carries the Moon's nakshatra and pada.
            Assert.Equal(new[] { "Venus", "12:36:30", "Venus", "Swati-2" }, After(page, "Lib", 4));
            Assert.Equal(new[] { "Jupiter", "00:38:58" }, After(page, "Pis", 2));
        }

        [Fact]
        public void YoginiDashaStartsWithPingalaForSwati()
        {
            var page = Show<pgYoginiDasha>(OpenHoroscope(), 12, "Yogini");
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("Pingala")), Shown(page));
            // The Pingala row reads its lord, its start at birth, its end and the next yogini,
            // Dhanya.
            Assert.Equal(new[] { "Sun", "15-03-1990", "24-04-1991", "Dhanya" }, After(page, "Pingala", 4));
        }

        [Fact]
        public void KotaChakraDesignsOneAndTwoPlaceThePlanetsInTheirMansions()
        {
            var page = Show<pgKotaChakra>(OpenHoroscope(), 13, "Design 2");
            // Design 1 numbers the 28 mansions. 4. Rohi holds the ascendant and 15. Swat holds the
            // Moon.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("4. Rohi")), Shown(page));
            Assert.Equal(new[] { "Ascendant" }, After(page, "4. Rohi", 1));
            Assert.Equal(new[] { "Moon" }, After(page, "15. Swat", 1));

            // Choosing rbtn2 swaps in kotaChakra2. The test waits for it to appear before reading
            // the mansions again.
            Phone.Do(() => Find<RadioButton>(page, "rbtn2").IsChecked = true);
            Assert.True(Phone.WaitUntil(() => page.Descendants().OfType<kotaChakra2>().Any()), Shown(page));
            Assert.Equal(new[] { "Moon" }, After(page, "15. Swat", 1));
            // Sun and Mercury share 26. P.Bh, so both names follow the label.
            Assert.Equal(new[] { "Sun", "Mercury" }, After(page, "26. P.Bh", 2));
        }

        [Fact]
        public void DailyPanchangAndChartIsSharedAsText()
        {
            var horo = OpenHoroscope();
            Page<kund>();
            // This menu item shares text, and the test reads it from Phone.Shared.
            Menu(horo, "Daily Panchang & Chart");
            // Shared is read under its own lock. On timeout, the message lists the crashes the
            // session recorded.
            Assert.True(Phone.WaitUntil(() => { lock (Phone.Shared) return Phone.Shared.Count > 0; }), string.Join("\n", Phone.Crashes));
            var text = Phone.Shared.Single();
            Assert.Contains("Phalguna", text);
            Assert.Contains("Swati", text);
            Assert.Contains("Day Hora", text);
            Assert.Contains("Janam Nakshatra", text);
        }

        [Fact]
        public void ShareOnTheLagnaChartPageSharesItsDrawing()
        {
            var horo = OpenHoroscope();
            var kund = Page<kund>();
            Assert.True(Phone.WaitUntil(() => Texts(kund).Contains("House Positions (Chalit)")), Shown(kund));
            Menu(horo, "Share");
            Assert.True(Phone.WaitUntil(() => { lock (Phone.Shared) return Phone.Shared.Count > 0; }), string.Join("\n", Phone.Crashes));
            // An image share is recorded with an "image: " prefix followed by text that includes
            // the chart's title.
            Assert.StartsWith("image: ", Phone.Shared.Single());
            Assert.Contains("Lagna Chart  (15 March 1990)", Phone.Shared.Single());
        }

        [Fact]
        public void QuickShowSwitchesTheChartOfTheAntarDashaPage()
        {
            var page = Show<pgAntarDasha>(OpenHoroscope(), 10, "Jup - 16 Year");
            // The quick-show popup recomputes the chart on the page already open.
            // currentBirthdta.Year is a string, hence "1991".
            QuickShowPlus(page, "Year");
            Assert.True(Phone.WaitUntil(() => clsAstroCalc.currentBirthdta.Year == "1991"));
            // A year later the Moon is further on in Swati: the Rahu period now ends 21/09/1995.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("Period: 21/09/1995 - 21/09/2011")), Shown(page));
            // The old period must be gone, not just joined by the new one.
            Assert.DoesNotContain("Period: 06/03/2000 - 06/03/2016", Texts(page));
        }

    
        /// <summary>What the user reads on the dasha table's rows the search marks (the yellow-green band).</summary>
        static List<string> Marked(DashaView view)
        {
            var rows = new List<string>();
            // The grid is read inside Phone.Do. rows is filled there and returned afterwards.
            Phone.Do(() =>
            {
                var grid = view.FindByName<Grid>("mainGrid");
                // A marked row is found by its coloured BoxView background. The other views in
                // that row have their texts joined with spaces, for example "Jupiter 06-03-2000
                // 06-03-2016".
                foreach (var r in grid.Children.OfType<BoxView>().Where(b => b.Color == Color.FromHex("#e7ff89")).Select(b => Grid.GetRow(b)))
                    rows.Add(string.Join(" ", grid.Children.Where(c => !(c is BoxView) && Grid.GetRow(c) == r).SelectMany(c => Texts(c))));
            });
            return rows;
        }

        static popupDashaSearch OpenSearch(DashaView view)
        {
            // The search button is the first ImageButton whose file source is searchicon.png.
            var search = view.Descendants().OfType<ImageButton>().First(b => (b.Source as FileImageSource)?.File == "searchicon.png");
            // SendClicked raises the button's Clicked as a tap would.
            Phone.Do(() => ((IButtonController)search).SendClicked());
            return Page<popupDashaSearch>();
        }

        static void Search(popupDashaSearch popup, Action choose)
        {
            // choose sets the popup's fields inside Phone.Do, and only then is Search tapped.
            Phone.Do(choose);
            TapText(popup, "Search");
        }

        [Fact]
        public void DashaSearchByDatePlanetsAndCombinationMarksThePeriod()
        {
            var page = Show<pgDasha>(OpenHoroscope(), 9, "MD");
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("06-03-2000")), Shown(page));
            var view = page.Descendants().OfType<DashaView>().Single();

            var popup = OpenSearch(view);   // 10 June 2005 falls in the Jupiter maha dasha
            // The date fields are buttons whose Text holds the value. The test sets that Text
            // directly.
            Search(popup, () => { Find<Button>(popup, "btnDate").Text = "10"; Find<Button>(popup, "btnMonth").Text = "6"; Find<Button>(popup, "btnyear").Text = "2005"; });
            Assert.True(Phone.WaitUntil(() => Marked(view).SequenceEqual(new[] { "Jupiter 06-03-2000 06-03-2016" })), string.Join(";", Marked(view)));

            popup = OpenSearch(view);       // Jupiter → Saturn: Jupiter's antar dashas, Saturn's marked
            // Going by the marked result, picker index 7 is Jupiter and 8 is Saturn. The table
            // switches to Jupiter's antar dashas.
            Search(popup, () => { Find<RadioButton>(popup, "rbtnDasha").IsChecked = true; Find<Picker>(popup, "pkrDs1").SelectedIndex = 7; Find<Picker>(popup, "pkrDs2").SelectedIndex = 8; });
            Assert.True(Phone.WaitUntil(() => Marked(view).SequenceEqual(new[] { "Jupiter Saturn 24-04-2002 05-11-2004" })), string.Join(";", Marked(view)));
            Assert.Contains("Vimshottari Antar Dasha", Texts(page));

            popup = OpenSearch(view);       // Saturn with Mercury, in either order
            // Indexes 8 and 9 pick Saturn and Mercury.
            Search(popup, () => { Find<RadioButton>(popup, "rbtnCombinationsearch").IsChecked = true; Find<Picker>(popup, "pkrcs1").SelectedIndex = 8; Find<Picker>(popup, "pkrcs2").SelectedIndex = 9; });
            var list = Find<ListView>(popup, "lstcombinationalsearch");
            // Each match gives three texts: the pair and its start and end dates. Six texts
            // therefore mean two matches, one for each order.
            Assert.True(Phone.WaitUntil(() => Texts(list).Count == 6), string.Join(" | ", Texts(list)));
            Assert.Equal(new[] { "Saturn-Mercury", "10-03-2019", "17-11-2021", "Mercury-Saturn", "27-06-2049", "06-03-2052" }, Texts(list));
            // Tapping row 0 marks that Saturn-Mercury period in the dasha table behind the popup.
            Phone.Do(() => list.NotifyRowTapped(0, (Cell)null));
            Assert.True(Phone.WaitUntil(() => Marked(view).Count == 1 && Marked(view)[0].Contains("10-03-2019 17-11-2021")), string.Join(";", Marked(view)));
            TapText(popup, "Cancel");
            // Cancel must remove the search popup from the shown pages.
            Assert.True(Phone.WaitUntil(() => !Phone.Shown.OfType<popupDashaSearch>().Any()));
        }

        [Fact]
        public void EditingTheBirthDataRedrawsEveryPageShownAfterwards()
        {
            var horo = OpenHoroscope();
            // Each page is shown once before the edit, so the later checks land on pages already
            // built with the old chart.
            Show<pgAvkahda>(horo, 2, "Swati - 2");
            Show<pgWesternWheel>(horo, 4, "Aspects");
            Show<pgSudarshanChakra>(horo, 11, "Swati-2");
            Show<pgYoginiDasha>(horo, 12, "Pingala");
            Show<pgKotaChakra>(horo, 13, "15. Swat");
            Pick(horo, "pkrPage", 0);
            // Title button 3 reopens the birth-data popup, filled with the current values.
            Phone.Tap(TitleButton(horo, 3));
            var popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entYear").Text == "1990"));
            Type(popup, "entDate", "20");   // five days on the Moon is in Sagittarius
            Tap(popup, "spShowKundli");
            var kund = Page<kund>();
            Assert.True(Phone.WaitUntil(() => Texts(kund).Contains("Lagna Chart  (20 March 1990)") && !Phone.Loading), Shown(kund));
            // Pages seen before the edit carry the new chart too: the Moon now in Mula 4, Sagittarius.
            var avk = Show<pgAvkahda>(horo, 2, "Mula - 4");
            Assert.DoesNotContain("Swati - 2", Texts(avk));
            Assert.Contains("Moon", After(Show<pgWesternWheel>(horo, 4, "Aspects"), "Sagittarius", 2));
            Show<pgSudarshanChakra>(horo, 11, "Mula-4");
            // With the Moon in Mula the first yogini is Ulka, running from the new birth date to
            // 22-08-1990.
            Assert.Equal(new[] { "Saturn", "20-03-1990", "22-08-1990" }, After(Show<pgYoginiDasha>(horo, 12, "Ulka"), "Ulka", 3));
            var kota = Show<pgKotaChakra>(horo, 13, "Mula");
            // The Moon moves to the 19th mansion, Mula, in the Kota chakra.
            Assert.True(Phone.WaitUntil(() => After(kota, "19. Mula", 1)[0] == "Moon"), Shown(kota));
        }
    }
}
