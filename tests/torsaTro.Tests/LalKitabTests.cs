using System;
using System.IO;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.LalKitab;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class LalKitabTests : ChartSession
    {
        void Dump(string file, Page p)
        {
            System.Threading.Thread.Sleep(3000);
            File.WriteAllText("/tmp/t9/" + file, "shown: " + string.Join(",", Phone.Shown.Select(x => x.GetType().Name)) + "\n" +
                string.Join("\n", Texts(p)) + "\nTOASTS " + string.Join("|", Phone.Toasts) + "\nDIALOGS " + string.Join("|", Phone.Dialogs) + "\nCRASH " + string.Join("\n", Phone.Crashes));
        }

        /// <summary>The Lal Kitab "Predictions" tile shares its text with two others: it is tapped by name,
        /// then the birth popup is filled as FillBirthData fills it.</summary>
        lalKitabtabbed OpenLalKitab()
        {
            LogIn();
            Tap(Page<HomePage>(), "lblLalkitab");
            var popup = Page<torsaTro.Popups.PopupBD>();
            Assert.True(Phone.WaitUntil(() => !string.IsNullOrEmpty(Find<Entry>(popup, "entName").Text)), "the popup did not fill in");
            Phone.Do(() => Find<CheckBox>(popup, "cbeasyinput").IsChecked = true);
            foreach (var (name, text) in new[] { ("entName", "Ravi Kumar"), ("entDate", "15"), ("entMonth", "3"), ("entYear", "1990"), ("entHour", "10"),
                ("entminutes", "45"), ("entsSeconds", "30"), ("entLatt1", "18"), ("entLatt2", "58"), ("entLongt1", "72"), ("entLong2", "50"), ("entZone1", "5.30") })
                Type(popup, name, text);
            foreach (var name in new[] { "pkrLattSign", "pkrLongSign", "pkrWtHours", "pkrWtMin" }) Pick(popup, name, 0);
            Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
            return Page<lalKitabtabbed>(30000);
        }

        [Fact]
        public void ProbeLK()
        {
            var tabs = OpenLalKitab();
            Dump("lk0.txt", tabs.CurrentPage);
            foreach (var c in tabs.Children.ToList())
            {
                Phone.Do(() => tabs.CurrentPage = c);
                Dump("lk_" + c.GetType().Name + ".txt", c);
            }
        }
    }
}
