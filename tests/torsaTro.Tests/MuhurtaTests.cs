/*
 * Tests the muhurta tiles, each opened from home after login. ShowYog taps Generate and returns
 * once a result grid has a date heading or the no-result label is visible, so the callers decide
 * which outcome they expected. Headings are checked against the picker's month, and WeekdayOf
 * recomputes the weekday from each heading's own date. Reads that must see a finished screen go
 * through OnScreen. A server failure is simulated by pointing clsSetting.serverBaseUrl at an
 * unreachable local port, and it is restored from Server.BaseUrl before navigation continues.
 */
using System;
using System.Globalization;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.Muhurta;
using torsaTro_Lordenex.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class MuhurtaTests : AppSession
    {
        /// <summary>
        /// Logs in, taps the home tile with the given text and waits for the page of type T.
        /// </summary>
        T OpenTile<T>(string tile) where T : Page
        {
            LogIn();
            TapText(Page<HomePage>(), tile);
            return Page<T>();
        }

        /// <summary>The date headings of a yog grid (they span both columns), e.g. "18 December 2026 Friday".</summary>
        static string[] Headings(Element page, string grid) =>
            Find<Grid>(page, grid).Children.OfType<Label>().Where(l => Grid.GetColumnSpan(l) == 2).Select(l => l.Text).ToArray();

        /// <summary>
        /// Uses the invariant culture so the month-and-year text matches English month names
        /// whatever the test machine's culture.
        /// </summary>
        static string MonthOf(DateTime d) => d.ToString("MMMM yyyy", CultureInfo.InvariantCulture);

        /// <summary>
        /// Drops the final word of a heading, parses the rest as "dd MMMM yyyy" and returns that
        /// date's true weekday. A heading in any other format makes ParseExact throw.
        /// </summary>
        static string WeekdayOf(string heading) =>
            DateTime.ParseExact(heading.Substring(0, heading.LastIndexOf(' ')), "dd MMMM yyyy", CultureInfo.InvariantCulture).DayOfWeek.ToString();

        /// <summary>Reads the page between two steps of the app's handlers (as the screen is drawn).</summary>
        static bool OnScreen(Func<bool> condition)
        {
            // The condition runs inside Phone.Do and stores its answer in this captured local,
            // which is read once Do returns.
            bool result = false;
            Phone.Do(() => result = condition());
            return result;
        }

        static void ShowYog(Page page, params string[] grids)
        {
            Tap(page, "btnGenerate");
            // Either outcome ends the wait: headings in any listed grid, or lblNoResult visible.
            Assert.True(Phone.WaitUntil(() => OnScreen(() => grids.Any(g => Headings(page, g).Length > 0) || Find<Label>(page, "lblNoResult").IsVisible)));
        }

        /// <summary>The user searches a place on the place page and picks the first match.</summary>
        static void ChoosePlace(Page page, string place)
        {
            Tap(page, "btnSearchPlace");
            var search = Page<searchplace>();
            Type(search, "entPlace", place);
            Tap(search, "btnSearch");
            var list = Find<ListView>(search, "lstPlaces");
            Assert.True(Phone.WaitUntil(() => (list.ItemsSource as System.Collections.IList)?.Count > 0));
            // NotifyRowTapped on row 0 stands in for the user picking the first match. The search
            // page then closes, which the wait on Phone.Current confirms.
            Phone.Do(() => list.NotifyRowTapped(0, null));
            Assert.True(Phone.WaitUntil(() => Phone.Current == page));
        }

        [Fact]
        public void AmritSiddhiYogListsThePeriodsOfTheChosenMonthAndPlace()
        {
            var page = OpenTile<pgAmratSiddhiYog>("Amrit Siddhi");
            var picker = Find<DatePicker>(page, "datePick");
            // Before any choice the place button shows the default place, Delhi.
            Assert.Equal("Delhi,Delhi,India", Find<Button>(page, "btnSearchPlace").Text);
            ShowYog(page, "gridAmrit", "gridVish");
            string[] Periods() => Texts(Find<Grid>(page, "gridAmrit")).Concat(Texts(Find<Grid>(page, "gridVish"))).ToArray();
            var delhi = Periods();
            foreach (var grid in new[] { "gridAmrit", "gridVish" })
                Assert.All(Headings(page, grid), h => { Assert.Contains(MonthOf(picker.Date), h); Assert.EndsWith(WeekdayOf(h), h); });
            Assert.True(Headings(page, "gridAmrit").Length + Headings(page, "gridVish").Length > 0);
            // each list shows whenever it has periods, the other one too
            Assert.Equal(Headings(page, "gridAmrit").Length > 0, Find<StackLayout>(page, "spAmritYog").IsVisible);
            Assert.Equal(Headings(page, "gridVish").Length > 0, Find<StackLayout>(page, "spVishYog").IsVisible);

            // Next moves the picker one month forward, and two taps of Previous end one month
            // before today. Only the month number is compared.
            Tap(page, "btnNext");
            var next = picker.Date;
            Assert.Equal(DateTime.Today.AddMonths(1).Month, next.Month);
            ShowYog(page, "gridAmrit", "gridVish");
            Assert.All(Headings(page, "gridAmrit").Concat(Headings(page, "gridVish")), h => Assert.Contains(MonthOf(next), h));
            Tap(page, "btnPrevious");
            Tap(page, "btnPrevious");
            Assert.Equal(DateTime.Today.AddMonths(-1).Month, picker.Date.Month);

            // The date is reset to today first, so the periods for the new place are compared with
            // the Delhi periods of the same month.
            Phone.Do(() => picker.Date = DateTime.Today);
            ChoosePlace(page, "Mumbai");
            Assert.StartsWith("Mumbai,", Find<Button>(page, "btnSearchPlace").Text);
            ShowYog(page, "gridAmrit", "gridVish");
            Assert.NotEqual(delhi, Periods());   // the periods start and end at Mumbai's sunrise
        }

        [Fact]
        public void AmritSiddhiShowsNoResultWhenTheServerFailsAndNeedsTheInternet()
        {
            var page = OpenTile<pgAmratSiddhiYog>("Amrit Siddhi");
            ShowYog(page, "gridAmrit", "gridVish");
            // Nothing listens on port 9 of the local machine, so Generate fails and must show the
            // no-result label.
            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";   // the server cannot be reached
            Tap(page, "btnGenerate");
            Assert.True(Phone.WaitUntil(() => OnScreen(() => Find<Label>(page, "lblNoResult").IsVisible)));
            // On failure both sections are hidden and the grids are emptied, not left with the
            // earlier results.
            Assert.False(Find<StackLayout>(page, "spAmritYog").IsVisible);
            Assert.False(Find<StackLayout>(page, "spVishYog").IsVisible);
            Assert.Empty(Headings(page, "gridAmrit").Concat(Headings(page, "gridVish")));

            clsSetting.serverBaseUrl = Server.BaseUrl;
            Phone.Do(() => page.Navigation.PopToRootAsync());
            var home = Page<HomePage>();
            // Offline, the tile itself is refused with an alert and home stays current.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            TapText(home, "Amrit Siddhi");
            Assert.True(Alerted("Internet Required"));
            Assert.IsType<HomePage>(Phone.Current);
        }

        [Fact]
        public void SarvarthSiddhiYogListsThePeriodsOfTheMonth()
        {
            var page = OpenTile<pgSarvarthSiddhiYog>("Sarvartha Siddhi");
            var picker = Find<DatePicker>(page, "datePick");
            ShowYog(page, "gridSarvarth");
            Assert.True(Find<StackLayout>(page, "spSarvarthYog").IsVisible);
            var headings = Headings(page, "gridSarvarth");
            Assert.NotEmpty(headings);
            Assert.All(headings, h => { Assert.Contains(MonthOf(picker.Date), h); Assert.EndsWith(WeekdayOf(h), h); });

            Tap(page, "btnNext");
            ShowYog(page, "gridSarvarth");
            Assert.All(Headings(page, "gridSarvarth"), h => Assert.Contains(MonthOf(DateTime.Today.AddMonths(1)), h));
        }

        /// <summary>Chooses the start month, year and period on the daily lagna page and taps Generate.</summary>
        static string[] DailyLagna(pgDailyLagnaRashi page, int month, int year, int period, string lastDay)
        {
            // The month is 1-based, so the picker index is month - 1. The year is selected by its
            // text, and period index 0 means one month and 1 means two, as the callers' comments
            // say.
            Pick(page, "pktmonth", month - 1);
            Phone.Do(() => Find<Picker>(page, "pktYear").SelectedItem = year.ToString());
            Pick(page, "pktmonths", period);
            Tap(page, "btnGenerate");
            var grid = Find<Grid>(page, "gridLagnaVeiw");
            // The last expected date marks a fully drawn grid. On failure the first 40 texts are
            // printed.
            Assert.True(Phone.WaitUntil(() => OnScreen(() => Texts(grid).Contains(lastDay))), string.Join("|", Texts(grid).Take(40)));
            return Texts(grid).ToArray();
        }

        [Fact]
        public void DailyLagnaTabulatesTheRisingTimeOfEachSignForEveryDayOfThePeriod()
        {
            var page = OpenTile<pgDailyLagnaRashi>("Daily Lagna");
            var texts = DailyLagna(page, 3, 2024, 0, "31-03-24");   // March 2024, 1 month
            var dates = texts.Where(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d\d-\d\d-\d\d$")).ToList();
            // March has 31 days, so there are 31 dd-MM-yy cells running from 01-03-24 to 31-03-24.
            Assert.Equal(31, dates.Count);
            Assert.Equal("01-03-24", dates.First());
            Assert.Equal("31-03-24", dates.Last());
            Assert.Contains("March", texts);
            // twelve sign headings after each "Date", all different, then a rising time for each sign
            int at = Array.IndexOf(texts, "Date");
            // Index at holds "Date", at+1 to at+12 hold the sign headings, at+13 holds the first
            // row's date, and at+14 to at+25 hold that day's twelve rising times.
            Assert.Equal(12, texts.Skip(at + 1).Take(12).Distinct().Count());
            Assert.All(texts.Skip(at + 14).Take(12), t => Assert.Matches(@"^\d\d:\d\d$", t));
        }

        [Fact]
        public void DailyLagnaNamesTheMonthsOfAPeriodThatCrossesTheYear()
        {
            var page = OpenTile<pgDailyLagnaRashi>("Daily Lagna");
            var texts = DailyLagna(page, 12, 2024, 1, "31-01-25");   // December 2024, 2 months
            var months = new[] { "December", "January" };
            // Across the year boundary each month name appears once and in order, December before
            // January. The two 31-day months give 62 date cells.
            Assert.Equal(months, texts.Where(months.Contains));
            Assert.Equal(31 + 31, texts.Count(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"^\d\d-\d\d-\d\d$")));
        }

        [Fact]
        public void HoraListsTodaysDayAndNightHorasFromTheLordOfTheDay()
        {
            var page = OpenTile<pageHora>("Hora");
            var day = Find<Grid>(page, "gridDayHora");
            var night = Find<Grid>(page, "gridNightHora");
            // Each grid has twelve rows of two labels, so 24 children means all hours are drawn.
            // Lords reads column 0 of rows 0 to 11.
            Assert.True(Phone.WaitUntil(() => OnScreen(() => day.Children.Count == 24 && night.Children.Count == 24)));
            Assert.StartsWith(DateTime.Today.ToString("dd MMMM yyyy", CultureInfo.InvariantCulture) + " " + DateTime.Today.DayOfWeek, Find<Label>(page, "lblDate").Text);
            string[] Lords(Grid g) => Enumerable.Range(0, 12).Select(r => g.Children.OfType<Label>().Single(l => Grid.GetRow(l) == r && Grid.GetColumn(l) == 0).Text).ToArray();
            // the hours follow the Chaldean order Saturn, Jupiter, Mars, Sun, Venus, Mercury, Moon, and day one begins with its lord
            var chaldean = new[] { "Saturn", "Jupiter", "Mars", "Sun", "Venus", "Mercury", "Moon" };
            // Indexed by DayOfWeek, where Sunday is 0. On a Sunday the lord is Sun, start is 3,
            // and the hours run Sun, Venus, Mercury, Moon, Saturn and onward, wrapping every 7.
            var dayLord = new[] { "Sun", "Moon", "Mars", "Mercury", "Jupiter", "Venus", "Saturn" }[(int)DateTime.Today.DayOfWeek];
            int start = Array.IndexOf(chaldean, dayLord);
            // The twelve day lords followed by the twelve night lords must continue that one
            // sequence for 24 hours.
            Assert.Equal(Enumerable.Range(0, 24).Select(i => chaldean[(start + i) % 7]), Lords(day).Concat(Lords(night)));
        }

        [Fact]
        public void HoraTellsWhenItCannotBeGenerated()
        {
            LogIn();
            var home = Page<HomePage>();
            // With the server unreachable, opening Hora reports the failure as a toast.
            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";   // the server cannot be reached
            TapText(home, "Hora");
            Assert.True(Toasted("Error While Generating Hora"));
        }

        [Fact]
        public void HinduParvListsTheFestivalsOfTheYearByDate()
        {
            var page = OpenTile<PageHinduParv>("Hindu Parv");
            var grid = Find<Grid>(page, "gridParv");
            int year = DateTime.Today.Year;
            // Waits until the list shows Diwali, as a sign the festivals for the year have been
            // drawn.
            Assert.True(Phone.WaitUntil(() => OnScreen(() => Texts(grid).Contains("Diwali"))));
            Assert.Equal(year.ToString(), Find<Label>(page, "lblYear").Text);
            string[] Dates() => grid.Children.OfType<Label>().Where(l => Grid.GetColumn(l) == 0).Select(l => l.Text).ToArray();
            Assert.All(Dates(), d => { Assert.Contains(" " + year + " ", d); Assert.EndsWith(WeekdayOf(d), d); });
            var parsed = Dates().Select(d => DateTime.ParseExact(d.Substring(0, d.LastIndexOf(' ')), "dd MMMM yyyy", CultureInfo.InvariantCulture)).ToList();
            // The column-0 dates, parsed back, must already be in ascending order.
            Assert.Equal(parsed.OrderBy(d => d), parsed);

            // The next-year button has no name, so it is found by its image file "next" and
            // clicked through IButtonController.
            var next = page.Descendants().OfType<ImageButton>().Single(b => ((FileImageSource)b.Source).File == "next");
            Phone.Do(() => ((IButtonController)next).SendClicked());
            // Waits until every date belongs to the next year and Diwali appears again, so the old
            // year's rows have been replaced.
            Assert.True(Phone.WaitUntil(() => OnScreen(() => Dates().Length > 0 && Dates().All(d => d.Contains(" " + (year + 1) + " ")) && Texts(grid).Contains("Diwali"))));
            Assert.Equal((year + 1).ToString(), Find<Label>(page, "lblYear").Text);
        }
    }
}
