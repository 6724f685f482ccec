using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Popups;
using torsaTro_Lordenex.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class SyncConfirmationTests : ChartSession
    {
        /// <summary>The other device of the same account: posts JSON to a bd route of the server stand-in.</summary>
        string Post(string route, object body)
        {
            using var http = new HttpClient();
            var resp = http.PostAsync(Server.BaseUrl.TrimEnd('/') + "/" + route, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json")).Result;
            return resp.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Saves the chart of the birth-data popup in the group "Other".</summary>
        void SaveInOther(PopupBD popup)
        {
            TapText(popup, "Save");
            var save = Page<PopupSaveFolder>();
            Phone.Do(() =>
            {
                var list = Find<CollectionView>(save, "lstFolders");
                list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<dynamic>().First(g => g.catname == "Other");
            });
            TapText(save, "Save");
            Assert.True(Alerted("Torsatro Saved"));
        }

        /// <summary>The other device deletes the chart; this phone opens its saved charts and is asked to confirm.</summary>
        deleteConfirmation DeletedElsewhereThenOpened(PopupBD popup, string id)
        {
            Assert.Equal("Successfull", Post("bd/editStatus", new { torsatroId = id, App.userdet.Userid, App.userdet.Token, status = 2 }));
            TapText(popup, "Open");
            var confirm = Page<deleteConfirmation>();
            Assert.True(Phone.WaitUntil(() => Texts(confirm).Contains("Received Delete Request of 1 torsatro")), string.Join(" | ", Texts(confirm)));
            Assert.Contains("Meera Iyer", Texts(confirm));
            return confirm;
        }

        [Fact]
        public void AChartDeletedOnAnotherDeviceIsListedForConfirmationAtTheNextSyncAndConfirmingRemovesIt()
        {
            var popup = FillBirthData("SPS", "Meera Iyer", new System.DateTime(1985, 7, 4, 6, 30, 0));
            SaveInOther(popup);
            System.Threading.Thread.Sleep(1100); // the sync below comes a second after the save (stamps are in whole seconds)

            TapText(popup, "Open");
            var open = Page<openTorsatro>();
            Assert.True(Phone.WaitUntil(() => !Phone.Loading && Texts(open).Contains("Other")), string.Join(" | ", Texts(open)));

            // A later login carries the server's sync mark; meanwhile the other device deletes the chart.
            Restart();
            popup = FillBirthData("SPS", "Someone Else", Birth);
            var user = new { App.userdet.Userid, App.userdet.Token };
            var id = (string)JArray.Parse(Post("bd/getall", user)).OfType<JObject>().Single(r => (string)r["Name"] == "Meera Iyer")["torsatroId"];
            Tap(DeletedElsewhereThenOpened(popup, id), "btnConfirm");

            open = Page<openTorsatro>();
            PickGroup(open, "Other");
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 0")), string.Join(" | ", Texts(open)));
            Assert.DoesNotContain(JArray.Parse(Post("bd/getall", user)), r => (string)r["torsatroId"] == id);
        }

        [Fact]
        public void AChartRestoredAndDeletedAgainOnAnotherDeviceIsOfferedForConfirmationAgain()
        {
            var popup = FillBirthData("SPS", "Meera Iyer", new System.DateTime(1985, 7, 4, 6, 30, 0));
            SaveInOther(popup);
            System.Threading.Thread.Sleep(1100); // the deletion below is stamped a second after the save

            // Before this phone syncs, the other device deletes the chart: the phone's older copy does not undo it.
            var user = new { App.userdet.Userid, App.userdet.Token };
            var id = (string)JArray.Parse(Post("bd/getall", user)).OfType<JObject>().Single(r => (string)r["Name"] == "Meera Iyer")["torsatroId"];
            Tap(DeletedElsewhereThenOpened(popup, id), "btnCancel");   // restore
            Assert.True(Phone.WaitUntil(() => Phone.Current is openTorsatro && !Phone.Loading));

            // After a later login it is deleted again on the other device: the next sync offers it again.
            Restart();
            popup = FillBirthData("SPS", "Someone Else", Birth);
            System.Threading.Thread.Sleep(1100); // a second after the restore
            DeletedElsewhereThenOpened(popup, id);
        }
    }
}
