/*
 * Checks match making: a first and a second person entered through the birth-data popup, the
 * results pages for the pair, a first person opened from a saved chart, and the refusals when
 * either person is missing. The match page opens the same PopupBD for each person, so EnterPerson
 * waits for it to reload before typing and then for it to close. Second persons are shown as cards
 * in a CollectionView, and TapOnCard raises a card button's tap without reading the rendered list.
 * Submit leads to Matchmakingres1 and a carousel whose matchCompatible page gives the guna total.
 */
using System;
using System.Collections;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>
    /// Match-making tests; each logs in or restarts before using the match page.
    /// </summary>
    public class MatchMakingTests : ChartSession
    {
        /// <summary>
        /// Second person's birth, with the place left at Mumbai as for Birth.
        /// </summary>
        static readonly DateTime Partner = new DateTime(1992, 8, 21, 6, 30, 0);

        /// <summary>Fills the birth-data popup the match page opened (place Mumbai, as in FillBirthData) and taps OK.</summary>
        static void EnterPerson(string name, DateTime birth)
        {
            // The popup is taken from the current pages, since the match page opened it.
            var popup = Page<PopupBD>();
            // The same popup opens again for the next person: TypeBirthData waits until it has loaded its record.
            TypeBirthData(popup, name, birth);
            Tap(popup, "spOK");
            // OK closes the popup, and the next step needs it gone from the shown pages.
            Assert.True(Phone.WaitUntil(() => !Phone.Shown.Contains(popup)), "the popup stayed open");
        }

        /// <summary>The second-person card at the index, as the list shows it, and its button of the given text.</summary>
        static void TapOnCard(matchMakingBD page, int index, string button)
        {
            var cv = Find<CollectionView>(page, "cvSecondPerson");
            View card = null;
            Phone.Do(() =>
            {
                // A fresh card is built from the item template and bound to the item at index,
                // instead of searching the rendered cells.
                card = (View)cv.ItemTemplate.CreateContent();
                card.BindingContext = ((IList)cv.ItemsSource)[index];
            });
            // Single throws unless the card has exactly one button with that text.
            Phone.Tap(card.Descendants().OfType<Button>().Single(b => b.Text == button));
        }

        static string Read(Page page, string text)
        {
            // The wait's outcome is ignored: the texts are returned either way and the caller's
            // assertion fails on them if needed.
            Phone.WaitUntil(() => string.Join("\n", Texts(page)).Contains(text), 15000);
            return string.Join("\n", Texts(page));
        }

        [Fact]
        public void MatchMakingShowsBothChartsAndTheirCompatibility()
        {
            LogIn();
            Tap(Page<HomePage>(), "lblmatch");
            var page = Page<matchMakingBD>();
            Tap(page, "btAddNew");
            EnterPerson("Ravi Kumar", Birth);
            // The first-person label shows the name, two spaces, then the date and time.
            Assert.StartsWith("Ravi Kumar  15/03/1990 10:45:30", Find<Label>(page, "lblFirstPerson").Text);
            // The first card's New button opens the popup for the second person.
            TapOnCard(page, 0, "New");
            EnterPerson("Asha Rao", Partner);
            // Each card's item is a plain string in the same name, two spaces, date form.
            Assert.StartsWith("Asha Rao  21/08/1992 06:30:00", ((IList)Find<CollectionView>(page, "cvSecondPerson").ItemsSource)[0] as string);

            Assert.StartsWith("Ravi Kumar", Find<Label>(page, "lblFirstPerson").Text);
            Tap(page, "btnSubmit");
            var charts = Page<Matchmakingres1>(30000);
            // The failure message adds the stored "bdMM" application property, to show the data
            // the results were computed from.
            var both = Read(charts, "Asha Rao"); Assert.True(both.Contains("Ravi Kumar"), both + " | " + Application.Current.Properties["bdMM"]);
            Assert.Contains("Asha Rao", Read(charts, "Asha Rao"));
            // Each chart grid holds exactly one child once its chart is drawn.
            Assert.True(Phone.WaitUntil(() => Find<Grid>(charts, "gridChart1").Children.Count == 1 && Find<Grid>(charts, "gridchart2").Children.Count == 1), "the charts were not drawn");

            var carousel = Page<MatchMakingcarousel>();
            var compatible = carousel.Children.OfType<matchCompatible>().Single();
            Phone.Do(() => carousel.CurrentPage = compatible);
            // The compatibility page gives a total "of 36 gunas".
            var result = Read(compatible, "of 36 gunas");
            Assert.Contains("Ravi Kumar (Moon in", result);
            Assert.Contains(") and Asha Rao (Moon in", result);
        }

        [Fact]
        public void TheFirstPersonOpensFromTheSavedCharts()
        {
            // Save a chart into the group "TorsaTro" from the SPS birth-data popup.
            var popup = FillBirthData("SPS", "Meera Iyer", new DateTime(1985, 11, 24, 10, 15, 20));
            TapText(popup, "Save");
            var save = Page<PopupSaveFolder>();
            // The wait lasts until the folder list has any items.
            Assert.True(Phone.WaitUntil(() => ((IEnumerable)Find<CollectionView>(save, "lstFolders").ItemsSource)?.Cast<object>().Any() == true));
            Phone.Do(() =>
            {
                var list = Find<CollectionView>(save, "lstFolders");
                // The group is chosen by its catname rather than by position.
                list.SelectedItem = ((IEnumerable)list.ItemsSource).Cast<object>().First(g => ((dynamic)g).catname == "TorsaTro");
            });
            TapText(save, "Save");
            Assert.True(Alerted("Torsatro Saved"));
            // Closes every popup so that the home page is current again.
            Phone.Do(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAllAsync());
            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage));

            Tap(Page<HomePage>(), "lblmatch");
            var page = Page<matchMakingBD>();
            Tap(page, "btnOpen");
            var open = Page<openTorsatro>();
            PickGroup(open, "TorsaTro");
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Meera Iyer")), string.Join(" | ", Texts(open)));
            // Taps the first saved chart in the group.
            Phone.Do(() => Find<ListView>(open, "lstFiles").NotifyRowTapped(0, 0, null));

            Assert.True(Phone.WaitUntil(() => Phone.Current is matchMakingBD));
            // Opening a saved chart returns to the match page with it as the first person.
            Assert.True(Phone.WaitUntil(() => Find<Label>(page, "lblFirstPerson").Text?.StartsWith("Meera Iyer  24/11/1985 10:15:20") == true), Find<Label>(page, "lblFirstPerson").Text);
        }

        [Fact]
        public void ContinueAsksForBothPeopleAndTheFirstComesFromTheLoadedChart()
        {
            LogIn();
            Tap(Page<HomePage>(), "lblmatch");
            var page = Page<matchMakingBD>();
            Tap(page, "btnSubmit");
            // Submit with nobody entered asks for the first person.
            Assert.True(Alerted("Select First Person's Data"));

            // A chart loaded earlier (the horoscope popup) is the first person.
            Restart();
            OpenChart<horoscopePage>("Horoscope", "Meena Shah");
            // Going back to the root page leaves the loaded horoscope chart in memory.
            Phone.Do(() => Application.Current.MainPage.Navigation.PopToRootAsync());
            Tap(Page<HomePage>(), "lblmatch");
            page = Page<matchMakingBD>();
            // The loaded chart fills the first person by itself; its date starts with 15, the day
            // of Birth.
            Assert.True(Phone.WaitUntil(() => Find<Label>(page, "lblFirstPerson").Text?.StartsWith("Meena Shah  15/") == true), Find<Label>(page, "lblFirstPerson").Text);
            Tap(page, "btnSubmit");
            Assert.True(Alerted("Select Second Person's Data"));
            // Without a second person, Submit stays on the match page.
            Assert.IsType<matchMakingBD>(Phone.Current);
        }
    }
}
