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

        [Fact]
        public void AChartDeletedOnAnotherDeviceIsListedForConfirmationAtTheNextSyncAndConfirmingRemovesIt()
        {
            var popup = FillBirthData("SPS", "Meera Iyer", new System.DateTime(1985, 7, 4, 6, 30, 0));
            TapText(popup, "Save");
            var save = Page<PopupSaveFolder>();
            Phone.Do(() =>
            {
                var list = Find<CollectionView>(save, "lstFolders");
                list.SelectedItem = ((System.Collections.IEnumerable)list.ItemsSource).Cast<dynamic>().First(g => g.catname == "Other");
            });
            TapText(save, "Save");
            Assert.True(Alerted("Torsatro Saved"));
            System.Threading.Thread.Sleep(1100); // the sync below comes a second after the save (stamps are in whole seconds)

            TapText(popup, "Open");
            var open = Page<openTorsatro>();
            Assert.True(Phone.WaitUntil(() => !Phone.Loading && Texts(open).Contains("Other")), string.Join(" | ", Texts(open)));

            // A later login carries the server's sync mark; meanwhile the other device deletes the chart.
            Restart();
            popup = FillBirthData("SPS", "Someone Else", Birth);
            var user = new { App.userdet.Userid, App.userdet.Token };
            var id = (string)JArray.Parse(Post("bd/getall", user)).OfType<JObject>().Single(r => (string)r["Name"] == "Meera Iyer")["torsatroId"];
            Assert.Equal("Successfull", Post("bd/editStatus", new { torsatroId = id, user.Userid, user.Token, status = 2 }));
            TapText(popup, "Open");
            var confirm = Page<deleteConfirmation>();
            Assert.True(Phone.WaitUntil(() => Texts(confirm).Contains("Received Delete Request of 1 torsatro")), string.Join(" | ", Texts(confirm)));
            Assert.Contains("Meera Iyer", Texts(confirm));
            Tap(confirm, "btnConfirm");

            open = Page<openTorsatro>();
            var folders = Find<ListView>(open, "stkfolder");
            Assert.True(Phone.WaitUntil(() => !Phone.Loading && Texts(open).Contains("Other")), string.Join(" | ", Texts(open)));
            Phone.Do(() => folders.SelectedItem = folders.ItemsSource.Cast<dynamic>().First(g => g.catname == "Other"));
            Assert.True(Phone.WaitUntil(() => Texts(open).Contains("Record Found: 0")), string.Join(" | ", Texts(open)));
            Assert.DoesNotContain(JArray.Parse(Post("bd/getall", user)), r => (string)r["torsatroId"] == id);
        }
    }
}
