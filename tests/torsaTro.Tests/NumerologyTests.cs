/*
 * Sets up the numerology pages and checks that their numbers and reading texts follow from the
 * birth data entered. NumerologySession supplies the moves the tests share. Press finds a button
 * or image button by a predicate, PickDate drives the date picker through its day, month and year
 * views, FillShortInput completes the short birth-data popup, and Tab switches a TabbedPage. The
 * expected numbers are worked out by hand in comments next to the assertions. Reads polls a page's
 * joined texts, because tabs fill in after the input is submitted. Shown is passed as the failure
 * message so a miss prints what was on screen.
 */
using System;
using System.Linq;
using torsaTro.DateTimePicker;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.Numerology;
using torsaTro.Pages.Predictions;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>The moves of the numerology pages: the short birth-data popup and its date picker.</summary>
    public abstract class NumerologySession : AppSession
    {
        protected HomePage Home()
        {
            LogIn();
            return Page<HomePage>();
        }

        /// <summary>Taps a button (or image button) that carries the given text, class id or image.</summary>
        protected static void Press(Element page, Func<View, bool> which)
        {
            // First throws when nothing matches. Image buttons are clicked with SendClicked and
            // plain buttons go through Phone.Tap.
            var view = page.Descendants().OfType<View>().First(v => (v is Button || v is ImageButton) && which(v));
            if (view is ImageButton ib) Phone.Do(() => ib.SendClicked()); else Phone.Tap(view);
        }

        /// <summary>
        /// Matches on a substring of the source's text, so "edit" also finds an "editicon" image
        /// and the first "search" image wins unless a caller picks another.
        /// </summary>
        protected static Func<View, bool> Image(string source) => v => v is ImageButton ib && ib.Source?.ToString().Contains(source) == true;

        /// <summary>Picks a date in the date picker as a user does: day, month, year.</summary>
        protected static void PickDate(int day, int month, int year)
        {
            var picker = Page<DatePkr>();
            // The day is a button labelled with the number. Choosing it reveals Monthview, where
            // the month is chosen by ClassId, and then yearview.
            Press(Find<View>(picker, "dateview"), v => v is Button b && b.Text == day.ToString());
            Assert.True(Phone.WaitUntil(() => Find<View>(picker, "Monthview").IsVisible));
            Press(Find<View>(picker, "Monthview"), v => v.ClassId == month.ToString());
            Assert.True(Phone.WaitUntil(() => Find<View>(picker, "yearview").IsVisible));
            Press(Find<View>(picker, "yearview"), v => v is Button b && b.Text == year.ToString());
            // The pick is complete once the picker is no longer among the shown pages.
            Assert.True(Phone.WaitUntil(() => !Phone.Shown.Contains(picker)));
        }

        /// <summary>Fills the short birth-data popup (name, date through its picker, gender) and submits it.</summary>
        protected static void FillShortInput(string name, int day, int month, int year, bool female = false)
        {
            var popup = Page<bdShortInput>();
            // The popup's appear flag must be set before typing, or its own loading would
            // overwrite the entries.
            Assert.True(Phone.WaitUntil(() => popup.appear), "the popup did not fill in");
            Type(popup, "EntName", name);
            Tap(popup, "btnDate");
            PickDate(day, month, year);
            // Waits until the popup's year button shows the picked year, proving the date reached
            // the popup before submitting.
            Assert.True(Phone.WaitUntil(() => Find<Button>(popup, "btnyear").Text == year.ToString()));
            Phone.Do(() => Find<RadioButton>(popup, female ? "rbtnFeMale" : "rbtnMale").IsChecked = true);
            Tap(popup, "submit");
        }

        protected static string Shown(Page page) => string.Join("\n", Texts(page));

        /// <summary>
        /// Polls the page's joined texts for up to 15000 ms by default.
        /// </summary>
        protected static bool Reads(Page page, string text, int ms = 15000)
            => Phone.WaitUntil(() => string.Join("\n", Texts(page)).Contains(text), ms);

        protected static T Tab<T>(TabbedPage tabs) where T : Page
        {
            // Takes the first child of type T and makes it the current tab inside Phone.Do, so its
            // content loads as if the user switched to it.
            var tab = tabs.Children.OfType<T>().First();
            Phone.Do(() => tabs.CurrentPage = tab);
            return tab;
        }
    }

    public class NumerologyTests : NumerologySession
    {
        [Fact]
        public void TheNumerologyReportGivesThePersonsNumbersAndReadings()
        {
            Tap(Home(), "lblpred");
            FillShortInput("Ravi Kumar", 15, 3, 1990);
            var tabs = Page<NumerologyTabPage>();
            var summary = tabs.Children.OfType<numres>().First();
            // Chaldean: RAVI 2+1+6+1, KUMAR 2+6+4+1+2 = 25 -> 7; day 15 -> 6; 1+5+3+1+9+9+0 = 28 -> 1.
            Assert.True(Reads(summary, "Ravi Kumar"), Shown(summary));
            Assert.Equal("7", Find<Label>(summary, "lblNameNo").Text);
            Assert.Equal("6", Find<Label>(summary, "lblBirthNo").Text);
            Assert.Equal("1", Find<Label>(summary, "lblLifePathNo").Text);
            Assert.Equal("5,6,8", Find<Label>(summary, "lblFriendly").Text);
            Assert.Equal("1,2", Find<Label>(summary, "lblUnfriendly").Text);

            var name = Tab<pgNamePred>(tabs);
            Assert.True(Reads(name, "The name Ravi Kumar adds up to 25 (Chaldean), which reduces to 7"), Shown(name));
            var character = Tab<Character>(tabs);
            Assert.True(Reads(character, "Ravi Kumar, born on day 15 (birth number 6, Venus)"), Shown(character));
            var health = Tab<pgHealth>(tabs);
            Assert.True(Reads(health, "Number 6 people should guard the throat and kidneys"), Shown(health));
            var married = Tab<pgmarriedlife>(tabs);
            Assert.True(Reads(married, "As a husband, number 6"), Shown(married));
            Assert.Contains("a partner born on 5, 6, 8 suits you", Shown(married));   // the Summary's friendly numbers
            var fortunate = Tab<pgfortunatedays>(tabs);
            Assert.True(Reads(fortunate, "Life path 1: dates 1, 10, 19, 28"), Shown(fortunate));
            var qualities = Tab<pgGoodqualities>(tabs);
            Assert.True(Reads(qualities, "possessiveness"), Shown(qualities));
        }

        [Fact]
        public void TheShortInputRefusesAnEmptyNameAndADayWithALeadingZeroKeepsItsReading()
        {
            Tap(Home(), "lblpred");
            var popup = Page<bdShortInput>();
            Assert.True(Phone.WaitUntil(() => popup.appear));
            // Nothing saved yet: the app's sample person, born 01/01/2000.
            Assert.Equal("01", Find<Button>(popup, "btnDate").Text);
            // An empty name is refused with a toast and the popup stays current.
            Type(popup, "EntName", "");
            Tap(popup, "submit");
            Assert.True(Toasted("Enter Name"));
            Assert.Same(popup, Phone.Current);
            Type(popup, "EntName", "Anil Mehra");
            Tap(popup, "submit");
            var tabs = Page<NumerologyTabPage>();
            var character = Tab<Character>(tabs);
            // The sample day 01 is read as day 1, birth number 1.
            Assert.True(Reads(character, "Anil Mehra, born on day 1 (birth number 1, Sun)"), Shown(character));
            var summary = Tab<numres>(tabs);
            Assert.Equal("01/01/2000", Find<Label>(summary, "lblDOB").Text);
        }

        [Fact]
        public void EditingTheNumerologyInputRefreshesEveryTab()
        {
            Tap(Home(), "lblpred");
            FillShortInput("Ravi Kumar", 15, 3, 1990);
            var tabs = Page<NumerologyTabPage>();
            var married = Tab<pgmarriedlife>(tabs);
            Assert.True(Reads(married, "As a husband, number 6"), Shown(married));

            // The edit icon sits in the tab page's title view, not among the tab contents.
            Press(NavigationPage.GetTitleView(tabs), Image("editicon"));
            FillShortInput("Asha Rao", 5, 7, 1985, female: true);
            // The already-open married-life tab must refresh to the new female person without
            // being reselected, with no trace of the previous reading.
            Assert.True(Reads(married, "As a wife, number 5"), Shown(married));
            Assert.DoesNotContain("husband", Shown(married));
            var character = Tab<Character>(tabs);
            Assert.True(Reads(character, "Asha Rao, born on day 5 (birth number 5"), Shown(character));
            Assert.DoesNotContain("Ravi", Shown(character));
            var summary = Tab<numres>(tabs);
            Assert.True(Reads(summary, "5/7/1985"), Shown(summary));
            var name = Tab<pgNamePred>(tabs);
            Assert.True(Reads(name, "The name Asha Rao adds up to"), Shown(name));
        }

        [Fact]
        public void TheForecastGivesThePersonalDayMonthAndYear()
        {
            Tap(Home(), "lbldmpred");
            FillShortInput("Ravi Kumar", 15, 3, 1990);
            var tabs = Page<tabPrediction>();
            var now = DateTime.Now;
            // Sums digits until one digit remains, and maps 0 to 9.
            int Reduce(int n) { while (n > 9) n = n.ToString().Sum(c => c - '0'); return n == 0 ? 9 : n; }
            // The personal year is birth day plus birth month plus the digit sum of the current
            // year. If that digit sum is 8, 15 + 3 + 8 = 26 gives 8. The month then adds the
            // current month and the day adds today's date to the previous result.
            int py = Reduce(15 + 3 + now.Year.ToString().Sum(c => c - '0')), pm = Reduce(py + now.Month), pd = Reduce(pm + now.Day);
            var daily = tabs.Children.OfType<pgDailyPred>().First();
            Assert.True(Reads(daily, "Today " + now.ToString("dd-MM-yyyy") + " for You"), Shown(daily));
            Assert.True(Reads(daily, "Your personal day number is " + pd), Shown(daily));
            var monthly = Tab<pgMonthlyPred>(tabs);
            Assert.True(Reads(monthly, "Your personal month number is " + pm), Shown(monthly));
            var yearly = Tab<pgYearlyPred>(tabs);
            Assert.True(Reads(yearly, "Your personal year number for " + now.Year + " is " + py), Shown(yearly));
        }

        [Fact]
        public void PartnerMatchByNameAndDateJudgesAgainstTheOwnNumbers()
        {
            Tap(Home(), "lblpartner");
            var page = Page<pgMatchPartnerBynameDate>();
            // Nothing entered yet: the app's sample person Jane Doe, 01/01/2000 (namaank 28 -> 1, birth 1, life path 4).
            Assert.Equal("1", Find<Label>(page, "lblvibrationno").Text);
            // Searching before a name is typed is refused with a toast.
            Press(page, Image("search"));
            Assert.True(Toasted("Enter Name First"));
            Type(page, "EntName", "Ravi Kumar");
            Press(page, Image("search"));
            Assert.True(Reads(page, "Ravi Kumar"), Shown(page));
            Assert.Contains("✔️", Texts(Find<ListView>(page, "listViewm")));   // 7's friends 1,2,3,7,9 hold 1

            Type(page, "EntDD", "31");
            Type(page, "EntMM", "2");
            Type(page, "EntYY", "1990");
            // The date-of-birth search is the last search image on the page; the first belongs to
            // the name search.
            var byDob = page.Descendants().OfType<ImageButton>().Where(b => b.Source?.ToString().Contains("search") == true).Last();
            Phone.Do(() => byDob.SendClicked());
            // Day 31 in month 2 is not a real date and is refused.
            Assert.True(Toasted("Enter Correct Date of Birth"));
            Type(page, "EntDD", "15");
            Type(page, "EntMM", "3");
            Phone.Do(() => byDob.SendClicked());
            // birth 6 vs 1: 6's enemies 1,2 -> ❌; life path 1 vs 4 -> N.
            Assert.True(Reads(page, "6 ❌"), Shown(page));
            Assert.Contains("1 N", Texts(Find<ListView>(page, "listViewmbyDOB")));
        }

        [Theory]
        [InlineData("lblhouse", typeof(pgHouse), "enthouseno")]
        [InlineData("lblveh", typeof(pgMatchVehicle), "entcarno")]
        [InlineData("lblphone", typeof(pgMatchPartnerByVehHouseno), "entphno")]
        public void ANumberIsJudgedAgainstTheLifePathAndBirthNumber(string tile, Type pageType, string entry)
        {
            var home = Home();
            Tap(home, tile);
            // Each tile opens its own page type, so the wait checks the type and the message names
            // the expected one.
            Assert.True(Phone.WaitUntil(() => pageType.IsInstanceOfType(Phone.Current)), "expected " + pageType.Name);
            var page = Phone.Current;
            // Edit the person: 15/3/1990 gives life path 1 and birth number 6.
            Press(page, Image("editicon"));
            FillShortInput("Ravi Kumar", 15, 3, 1990);
            Assert.True(Reads(page, "15/3/1990"), Shown(page));
            Type(page, entry, "4411");     // 10 -> 1: 1's friends 1,2,3,9 hold 1 (✔️), its enemies 6,8 hold 6 (❌)
            Press(page, Image("search"));
            Assert.True(Reads(page, "1 ✔️"), Shown(page));
            Assert.Contains("1 ❌", Texts(page));
        }

        [Fact]
        public void TheLoShuGridPlacesTheDigitsOfTheBirthDate()
        {
            Tap(Home(), "lblLoshu");
            var page = Page<pgLoshuGrid>();
            // Image("edit") also matches the editicon image by substring.
            Press(page, Image("edit"));
            FillShortInput("Ravi Kumar", 15, 3, 1990);
            Assert.True(Reads(page, "15/3/1990"), Shown(page));
            var grid = page.Descendants().OfType<torsaTro.ContentViews.Loshugrid>().Single();
            // 1 5 3 1 9 9 0: 1 twice, 9 twice, 3 and 5 once; 2,4,6,7,8 missing.
            Assert.True(Phone.WaitUntil(() => Find<Label>(grid, "lbl1").Text == "11"), Shown(page));
            // Each cell repeats its digit once per occurrence in the birth date, so nine twice
            // reads "99".
            Assert.Equal("99", Find<Label>(grid, "lbl9").Text);
            Assert.Equal("3", Find<Label>(grid, "lbl3").Text);
            Assert.True(Reads(page, "Missing Numbers 2,4,6,7,8"), Shown(page));
        }

        [Fact]
        public void LoShuMatchingNamesTheNumbersEachPartnerSupplies()
        {
            Tap(Home(), "lblLoshumaching");
            var page = Page<pgCompatibilityPArtner>();
            // First person: the app's sample Anil Mehra, 01/01/2000 (digits 1,2: missing 3..9).
            Assert.True(Phone.WaitUntil(() => Find<Entry>(page, "EntName").Text == "Anil Mehra"));
            Type(page, "EntName1", "Asha Rao");
            // The second person's date is set through the same picker that the short popup uses.
            Tap(page, "btnDate1");
            PickDate(15, 3, 1990);
            Tap(page, "btnshowreport");
            // Asha (1,3,5,9) fills 3,5,9 for Anil; Anil (1,2) fills 2 for Asha.
            Assert.True(Reads(page, "Number Fulfilled by Partner Asha Rao for Anil Mehra : 3,5,9"), Shown(page));
            Assert.True(Reads(page, "Number Fulfilled by Partner Anil Mehra for Asha Rao : 2"), Shown(page));
        }
    }
}
