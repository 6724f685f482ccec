/*
 * Tests saving a typed birth into a chart group and getting it back through the openTorsatro list.
 * This covers adding, renaming and deleting groups in the save popup, and deleting a saved chart
 * and then syncing. Both tests save through SaveToANewGroup, then use Restart and reopen the list
 * to see what persisted. Groups are read by reflection on catname, as a field or a property.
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
    public class SavedChartTests : ChartSession
    {
        static void SelectGroup(PopupSaveFolder popup, string name) => Phone.Do(() =>
        {
            var list = Find<CollectionView>(popup, "lstFolders");
            // The group is matched by catname whether it is a field or a property. First throws if
            // no group has that name.
            list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<object>().First(g => (string)g.GetType().GetField("catname")?.GetValue(g) == name || g.GetType().GetProperty("catname")?.GetValue(g) as string == name);
        });

        static void NameGroup(string name)
        {
            var add = Page<PopupAddFolder>();
            Type(add, "entFolderName", name);
            Tap(add, "btnok");
            // Waits for the add popup to close, so the next tap reaches the save popup.
            Assert.True(Phone.WaitUntil(() => !(Phone.Current is PopupAddFolder)));
        }

        static List<string> Groups(PopupSaveFolder popup) => ((System.Collections.IEnumerable)Find<CollectionView>(popup, "lstFolders").ItemsSource).Cast<object>()
            .Select(g => g.GetType().GetField("catname")?.GetValue(g) as string ?? g.GetType().GetProperty("catname")?.GetValue(g) as string).ToList();

        /// <summary>Saves the typed birth into a new group "Relatives" (added as "Family", then renamed), after adding and deleting a group "Temp".</summary>
        PopupBD SaveToANewGroup(string name, DateTime birth)
        {
            var popup = FillBirthData("SPS", name, birth);
            TapText(popup, "Save");
            var save = Page<PopupSaveFolder>();
            // A fresh session lists only TorsaTro and Other, so later lists show exactly the
            // groups added here.
            Assert.True(Phone.WaitUntil(() => Groups(save).SequenceEqual(new[] { "TorsaTro", "Other" })), string.Join(",", Groups(save)));
            TapText(save, "Add Group");
            var dismissed = Page<PopupAddFolder>();
            // Popping the top popup acts as the back button. The unnamed group must add nothing.
            Phone.Do(() => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync());   // the back button
            Assert.True(Phone.WaitUntil(() => dismissed.PopupClosedTask.IsCompleted));
            TapText(save, "Add Group");
            NameGroup("Family");
            Assert.Contains("Family", Groups(save));
            SelectGroup(save, "Family");
            TapText(save, "Rename");
            NameGroup("Relatives");
            Assert.Equal(new[] { "TorsaTro", "Other", "Relatives" }, Groups(save));
            TapText(save, "Add Group");
            NameGroup("Temp");
            SelectGroup(save, "Temp");
            // The queued answer replies to the delete confirmation.
            Phone.Answers.Enqueue("Delete");
            TapText(save, "Delete Group");
            Assert.True(Toasted("Delete Successfully"));
            Assert.Equal(new[] { "TorsaTro", "Other", "Relatives" }, Groups(save));
            SelectGroup(save, "Relatives");
            TapText(save, "Save");
            Assert.True(Alerted("Torsatro Saved"));
            return popup;
        }

        [Fact]
        public void AChartSavedToANewGroupIsListedAfterARestartAndOpensIntoThePopup()
        {
            SaveToANewGroup("Meera Iyer", new DateTime(1985, 7, 4, 6, 30, 0));

            Restart();
            var popup = FillBirthData("SPS", "Someone Else", Birth);
            // The sync when the list opens is made to fail, so the list comes from groups stored
            // on the device. The server URL is restored once the group is picked.
            clsSetting.serverBaseUrl = "http://127.0.0.1:9/";   // the sync fails: the stored groups stay
            TapText(popup, "Open");
            var open = Page<openTorsatro>();
            PickGroup(open, "Relatives");
            clsSetting.serverBaseUrl = Server.BaseUrl;
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 1")), string.Join(" | ", Texts(open)));
            Assert.Contains("Meera Iyer", Texts(open));
            var files = Find<ListView>(open, "lstFiles");
            // Tapping the first row loads its chart into a new birth-data popup.
            Phone.Do(() => files.NotifyRowTapped(0, 0, null));

            popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entYear").Text == "1985"));
            Assert.Equal("Meera Iyer", Find<Entry>(popup, "entName").Text);
            // The opened chart becomes the first entry under Recent Torsatro.
            Assert.Equal("Meera Iyer", Texts(popup).SkipWhile(t => t != "Recent Torsatro:").ElementAt(1));
        }

        [Fact]
        public void ASavedChartDeletedInTheListIsGoneAfterASync()
        {
            TapText(SaveToANewGroup("Meera Iyer", new DateTime(1985, 7, 4, 6, 30, 0)), "Open");
            var open = Page<openTorsatro>();
            PickGroup(open, "Relatives");
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 1")), string.Join(" | ", Texts(open)));
            // The first ImageButton of the first row is its delete button.
            var delete = Find<ListView>(open, "lstFiles").TemplatedItems.Cast<ViewCell>().First().View.Descendants().OfType<ImageButton>().First();
            Phone.Answers.Enqueue("Delete");
            Phone.Do(() => ((IButtonController)delete).SendClicked());
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 0")), string.Join(" | ", Texts(open)));

            // The queued answer confirms the sync. The text of that alert is asserted next.
            Phone.Answers.Enqueue("Sync Now");
            TapText(NavigationPage.GetTitleView(open), "Sync Now");
            Assert.True(Alerted("This will Replace Cloud Torsatro"));
            Assert.True(Phone.WaitUntil(() => !Phone.Loading && Texts(open).Contains("Record Found: 0")));
            System.Threading.Thread.Sleep(300);
            Restart();
            TapText(FillBirthData("SPS", "Someone Else", Birth), "Open");
            open = Page<openTorsatro>();
            PickGroup(open, "Relatives");
            // Zero rows after the restart show that both the deletion and the sync left the chart
            // gone.
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 0")), string.Join(" | ", Texts(open)));
        }
    }
}
