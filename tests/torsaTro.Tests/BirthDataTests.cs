/*
 * Drives the app's birth-data popup on the headless phone and checks what each route out of it
 * produces. In most tests, FillBirthData types a person, Show taps whichever button the popup
 * offers, and ShowKund waits for the SPS chart page. Assertions read the page's texts in table
 * order and the static state in clsAstroCalc (currentBirthdta, pp, varga), which the app fills and
 * the tests clear between steps. Tests that change app-wide settings or the simulated position
 * undo them in a finally block, so later tests start from the defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace torsaTro.Tests
{
    public abstract partial class ChartSession
    {
        /// <summary>
        /// The popup shows either spOK or spShowKundli, never both, so the visible one is the
        /// button that goes on to the chart.
        /// </summary>
        protected static void Show(PopupBD popup) => Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
    }

    /// <summary>
    /// Birth-data popup tests built on ChartSession's login and typing helpers; each test starts
    /// from the home tile.
    /// </summary>
    public class BirthDataTests : ChartSession
    {
        /// <summary>The planet-position row of a planet: the texts that follow its name in the table.</summary>
        static List<string> Row(List<string> texts, string planet, int after = 0)
        {
            // Rows are eight texts apart starting at "Ascendant". If "Ascendant" is absent,
            // IndexOf gives -1 and texts[-1] throws. A planet that never appears runs the index
            // past the end, which also throws.
            int i = texts.IndexOf("Ascendant");
            while (texts[i] != planet) i += 8;
            // The four texts right after the name, e.g. the ascendant's sign, degree, nakshatra
            // and a number; with "Ascendant" at 10, Sun is expected at 18 and its row is texts 19
            // to 22.
            return texts.Skip(i + 1).Take(4).ToList();
        }

        kund ShowKund(PopupBD popup)
        {
            // Show is called before waiting, because the chart page only exists after the tap.
            Show(popup);
            // Charts are computed remotely, hence the long 30-second wait for the page.
            var page = Page<kund>(30000);
            // The page is pushed before its tables are filled, so the test also waits for the
            // house table heading.
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("House Positions (Chalit)")), "the SPS page stayed empty");
            return page;
        }

        [Fact]
        public void ShowOnTheSpsTileDrawsTheTypedBirthChartAndCachesIt()
        {
            // Birth is 15 March 1990, 10:45:30 at Mumbai, so the heading carries that date.
            var page = ShowKund(FillBirthData("SPS", "Ravi Kumar", Birth));
            var texts = Texts(page);
            Assert.Contains("Lagna Chart  (15 March 1990)", texts);
            Assert.Equal(new[] { "Taurus", "10:05:44", "Rohini", "1" }, Row(texts, "Ascendant"));
            Assert.Equal("Pisces", Row(texts, "Sun")[0]);
            Assert.Equal("Libra", Row(texts, "Moon")[0]);
            Assert.Equal("Ravi Kumar", clsAstroCalc.currentBirthdta.Name);
            Assert.False(string.IsNullOrEmpty(clsAstroCalc.TithiName));
            Assert.Equal(2, clsAstroCalc.varga.Rank);
            // The stored chart is named after the birth time as yyyyMMddHHmmss: 1990-03-15
            // 10:45:30 gives "19900315104530", and exactly one such file must exist under the data
            // folder.
            Assert.Single(Directory.GetFiles(Phone.DataDir, "19900315104530*", SearchOption.AllDirectories));

            // Sig shows where each lord sits and which houses it owns: Venus, lord of the Taurus ascendant, owns 1 and 6.
            var pp = page.Descendants().OfType<torsaTro.ContentViews.PlanetPositions>().Single();
            // UI properties are set inside Phone.Do so the change runs on the app's UI thread.
            Phone.Do(() => Find<CheckBox>(pp, "chkSignifications").IsChecked = true);
            // Skip(5) passes "Ascendant" and the next four texts; the four after that are the
            // columns the checkbox adds.
            Assert.Equal(new[] { "Venus", "+9", "1", ",6" }, Texts(page).SkipWhile(t => t != "Ascendant").Skip(5).Take(4));
        }

        [Fact]
        public void ANewChartWithoutNetworkIsRefusedButACachedOneOpens()
        {
            var kund = ShowKund(FillBirthData("SPS", "Ravi Kumar", Birth));
            // The first show ran with the network on; from here every request has to fail.
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            // Clearing pp first lets the NotNull check below show that it was filled again while
            // offline.
            clsAstroCalc.pp = null;
            Phone.Do(() => kund.Navigation.PopAsync());
            TapText(Page<HomePage>(), "SPS");
            var popup = Page<PopupBD>();
            // The reopened popup loads the last record, and the name proves it has done so before
            // Show is tapped.
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entName").Text == "Ravi Kumar"));
            Assert.Contains("Lagna Chart  (15 March 1990)", Texts(ShowKund(popup)));
            Assert.NotNull(clsAstroCalc.pp);

            // pp is cleared again so the second attempt cannot reuse the chart now in memory.
            clsAstroCalc.pp = null;
            Phone.Do(() => Phone.Current.Navigation.PopAsync());
            TapText(Page<HomePage>(), "SPS");
            popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entName").Text == "Ravi Kumar"));
            // A different year turns the record into a chart that was never stored, so it needs
            // the network.
            Type(popup, "entYear", "1991");
            Show(popup);
            Assert.True(Alerted("Internet Required to Continue"));
        }

        [Fact]
        public void ABadDateOrZoneGivesTheCodesMessage()
        {
            // The popup starts with 30 April, so typing 31 as the day gives 31 April, which does
            // not exist.
            var popup = FillBirthData("SPS", "Ravi Kumar", new DateTime(1990, 4, 30, 10, 45, 30));
            Type(popup, "entDate", "31");
            Show(popup);
            Assert.True(Toasted("Enter Valid Datetime"));
            // The popup stays the current page, so the bad date stops the flow before any chart
            // opens.
            Assert.IsType<PopupBD>(Phone.Current);

            Type(popup, "entZone1", "82.30E");
            // The colon form is typed over the dotted one; the entry still holds "82.30E", so the
            // colon text is not kept.
            Type(popup, "entZone1", "82:30E");
            Assert.Equal("82.30E", Find<Entry>(popup, "entZone1").Text);
            // An hour of 25 is outside 0 to 23 and is refused as it is typed, without Show.
            Type(popup, "entHour", "25");
            Assert.True(Toasted("Enter Valid Hour"));
        }

        [Fact]
        public void WarTimeFoundForTheBirthIsAskedAndApplied()
        {
            var popup = FillBirthData("SPS", "Ravi Kumar", new DateTime(1943, 6, 10, 8, 0, 0));
            // The answer is queued before the prompt appears, because the prompt comes up while
            // ShowKund is waiting.
            Phone.Answers.Enqueue("Apply");
            ShowKund(popup);
            Assert.True(Alerted("War/Summer Time Correction found"));
            // The applied correction is written both into the birth record and into the popup's
            // picker.
            Assert.Equal("1", clsAstroCalc.currentBirthdta.WarTimeHour);
            Assert.Equal("1", Find<Picker>(popup, "pkrWtHours").SelectedItem);
        }

        [Fact]
        public void TheChartStylePickerDrawsTheSouthAndTheBanglaChart()
        {
            // Picking a chart style changes the app-wide clsAppSettings.ChartStyle, so finally
            // restores North for the other tests.
            try
            {
                var popup = FillBirthData("SPS", "Ravi Kumar", Birth);
                // Index 1 of PkrChart gives the south chart, which replaces the north one.
                Pick(popup, "PkrChart", 1);
                var page = ShowKund(popup);
                Assert.Single(page.Descendants().OfType<torsaTro.ContentViews.SouthChart>());
                Assert.Empty(page.Descendants().OfType<torsaTro.ContentViews.NorthChart1>());
                Assert.Contains("Lagna Chart  (15 March 1990)", Texts(page));

                clsAstroCalc.pp = null;
                Phone.Do(() => page.Navigation.PopAsync());
                TapText(Page<HomePage>(), "SPS");
                popup = Page<PopupBD>();
                Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entName").Text == "Ravi Kumar"));
                Pick(popup, "PkrChart", 2);
                page = ShowKund(popup);
                Assert.Single(page.Descendants().OfType<torsaTro.ContentViews.BanglaChart>());
                // The Bangla chart puts several words in one label, so texts are split on newlines
                // and spaces before "Asc" is looked for as a word.
                Assert.Contains("Asc", string.Join("\n", Texts(page)).Split('\n', ' '));
            }
            finally { torsaTro.Models.clsAppSettings.ChartStyle = torsaTro.Models.chartstyle.North; }
        }

        static string[] Place(PopupBD popup)
        {
            string[] place = null;
            // Seven values in a fixed order: latitude degrees and minutes, longitude degrees and
            // minutes, zone, then the latitude and longitude sign pickers.
            Phone.Do(() => place = new[] { "entLatt1", "entLatt2", "entLongt1", "entLong2", "entZone1" }.Select(n => Find<Entry>(popup, n).Text)
                .Concat(new[] { "pkrLattSign", "pkrLongSign" }.Select(n => (string)Find<Picker>(popup, n).SelectedItem)).ToArray());
            return place;
        }

        [Fact]
        public void APlaceSearchedFromThePopupFillsItsLatitudeLongitudeAndZone()
        {
            var popup = FillBirthData("SPS", "Ravi Kumar", Birth);
            Tap(popup, "btnSearchPlace");
            var search = Page<searchplace>();
            // India as the selected country shows that the country list has loaded, so choosing
            // Nepal afterwards is not overwritten.
            Assert.True(Phone.WaitUntil(() => Find<Picker>(search, "pkrCountry").SelectedItem as string == "India"), "no country list");
            Phone.Do(() => Find<Picker>(search, "pkrCountry").SelectedItem = "Nepal");
            Type(search, "entPlace", "Kathmandu");
            Tap(search, "btnSearch");
            var places = Find<ListView>(search, "lstPlaces");
            // The failure message lists the search page's texts, to show what came back instead of
            // places.
            Assert.True(Phone.WaitUntil(() => (places.ItemsSource as System.Collections.IList)?.Count > 0), string.Join(" | ", Texts(search)));
            Assert.Contains("Nepal", Texts(search));
            // Raises the ListView's own row tap for the first result.
            Phone.Do(() => places.NotifyRowTapped(0, 0, null));

            // Picking a place closes the search page and hands back a popup; the test waits for it
            // to show a latitude of 27.
            Assert.True(Phone.WaitUntil(() => Phone.Current is PopupBD p && Find<Entry>(p, "entLatt1").Text == "27"), "the popup did not come back with the place");
            // The popup is taken again from Phone.Current, because the one returned may be a
            // different instance.
            popup = (PopupBD)Phone.Current;
            // Kathmandu comes back as 27°42' N, 85°19' E with the zone "86.15E", while the name
            // typed earlier is kept.
            Assert.Equal(new[] { "27", "42", "85", "19", "86.15E", "N", "E" }, Place(popup));
            Assert.Equal("Ravi Kumar", Find<Entry>(popup, "entName").Text);
            Assert.StartsWith("Kathmandu", Find<Button>(popup, "btnSearchPlace").Text);
        }

        [Fact]
        public void CurrentLocationFillsThePopupWithThePhonesPosition()
        {
            try
            {
                var popup = FillBirthData("SPS", "Ravi Kumar", Birth);
                // A simulated position south of the equator, so the latitude sign must become S.
                Xamarin.Essentials.Geolocation.Current = new Xamarin.Essentials.Location(-33.8688, 151.2093);
                Tap(popup, "btnCurrentLocation");
                Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entLatt1").Text == "33"), "the position was not taken");
                // Minutes are cut off, not rounded: 0.8688 × 60 = 52.1 gives 52, and 0.2093 × 60 =
                // 12.56 gives 12, not 13. The zone keeps the typed 82.30E.
                Assert.Equal(new[] { "33", "52", "151", "12", "82.30E", "S", "E" }, Place(popup));
                Assert.Equal("-33.8688,  151.2093", Find<Button>(popup, "btnSearchPlace").Text);
            }
            finally { Xamarin.Essentials.Geolocation.Current = null; }
        }

        [Fact]
        public void PersonalDetailsSavedInTheirPopupGoIntoTheRecord()
        {
            var popup = FillBirthData("SPS", "Ravi Kumar", Birth);
            // The details link is tapped by the label's own text.
            TapText(popup, Find<Label>(popup, "lblPersonal").Text);
            var det = Page<personaldet>();
            Type(det, "entGrandFather", "Mohan Kumar");
            Type(det, "entGrandMother", "Sita Devi");
            Type(det, "entPhone", "9820012345");
            Type(det, "entEmail", "ravi@example.com");
            Type(det, "entGotra", "Kashyap");
            Type(det, "entCaste", "Kayastha");
            Tap(det, "btnSave");
            // Save closes the details popup and returns to the birth-data popup.
            Assert.True(Phone.WaitUntil(() => Phone.Current is PopupBD), "the details popup stayed open");
            // The details reach currentBirthdta only when the chart is shown.
            ShowKund(popup);
            var bd = clsAstroCalc.currentBirthdta;
            Assert.Equal(new[] { "Mohan Kumar", "Sita Devi", "9820012345", "ravi@example.com", "Kashyap", "Kayastha" },
                new[] { bd.GrandFather, bd.GrandMother, bd.Phone, bd.Email, bd.Gotra, bd.Cast });
        }

        [Fact]
        public void QuickKundliStepsTheTimeRedrawsTheChartAndSavesNotes()
        {
            var popup = FillBirthData("SPS", "Ravi Kumar", Birth);
            // Saving first stores the chart in a folder, so the quick-kundli notes have a record
            // to be written to.
            TapText(popup, "Save");
            var save = Page<PopupSaveFolder>();
            Assert.True(Phone.WaitUntil(() => Texts(save).Contains("TorsaTro")));
            Phone.Do(() =>
            {
                var list = Find<CollectionView>(save, "lstFolders");
                // The first folder in the list is taken, without checking its name.
                list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<object>().First();
            });
            TapText(save, "Save");
            Assert.True(Alerted("Torsatro Saved"));
            Assert.True(Phone.WaitUntil(() => Phone.Current is PopupBD));
            var kund = ShowKund((PopupBD)Phone.Current);
            Assert.Equal(new[] { "Taurus", "10:05:44", "Rohini", "1" }, Row(Texts(kund), "Ascendant"));

            // QuickShow's content view carries the tap gesture, so the tap goes to Content rather
            // than the QuickShow itself.
            Phone.Tap((View)Find<torsaTro.ContentViews.QuickShow>(kund, "Quickshow").Content);
            var quick = Page<popQuickKundli>();
            Assert.Contains("Ravi Kumar 15/03/1990 10:45:30 Hrs", Texts(quick));
            // The step buttons have no names; ClassId "4" with "+" is the hour's plus button.
            var plusHour = quick.Descendants().OfType<Button>().First(b => b.ClassId == "4" && b.Text == "+");
            for (int i = 0; i < 3; i++) Phone.Tap(plusHour);
            // Three taps take 10 to 13. The wait also needs loading to have finished, so the chart
            // has been recomputed before the texts are read.
            Assert.True(Phone.WaitUntil(() => clsAstroCalc.currentBirthdta.Hour == "13" && !Phone.Loading), clsAstroCalc.currentBirthdta.Hour);
            // After stepping, the header shows day and month without leading zeros: 15/3/1990,
            // where the first header showed 15/03/1990.
            Assert.Contains("Ravi Kumar 15/3/1990 13:45:30 Hrs", Texts(quick));
            // The chart page behind the popup redraws in place; the ascendant moves on from Taurus
            // to Gemini.
            Assert.True(Phone.WaitUntil(() => Row(Texts(kund), "Ascendant")[0] != "Taurus"), "the chart did not reload");
            Assert.Equal("Gemini", Row(Texts(kund), "Ascendant")[0]);

            Type(quick, "editornotes", "Check the dasha in 2030");
            // The first ImageButton in the quick popup saves the notes.
            Phone.Tap(quick.Descendants().OfType<ImageButton>().First());
            Assert.True(Alerted("Notes Saved"));
            Assert.Equal("Check the dasha in 2030", clsAstroCalc.currentBirthdta.Notes);
        }
    }
}
