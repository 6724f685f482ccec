using System;
using System.IO;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class MenuTests : ChartSession
    {
        [Theory]
        [InlineData("Language")]
        [InlineData("Alerts")]
        [InlineData("Header & Footer")]
        [InlineData("Share")]
        [InlineData("Vastu Compass")]
        [InlineData("Vastu Plot")]
        [InlineData("Remedies")]
        [InlineData("Send Message")]
        [InlineData("Ask Question")]
        [InlineData("Account Settings")]
        [InlineData("App Settings")]
        [InlineData("Personal Details")]
        [InlineData("Astro Bio-Data")]
        [InlineData("Premium Plans")]
        [InlineData("About Us")]
        [InlineData("Contact Us")]
        public void ProbeTile(string tile)
        {
            LogIn();
            var home = Page<HomePage>();
            System.Threading.Thread.Sleep(1500);
            var log = "/tmp/m11/probe_" + tile.Replace(" ", "_").Replace("&","and") + ".log";
            try { TapText(home, tile); } catch (Exception e) { File.WriteAllText(log, "TAP FAIL " + e); return; }
            System.Threading.Thread.Sleep(3000);
            var cur = Phone.Current;
            File.WriteAllText(log, "shown: " + string.Join(",", Phone.Shown.Select(p => p.GetType().Name)) + "\n" +
                string.Join("\n", Texts(cur)) + "\nTOASTS " + string.Join("|", Phone.Toasts) + "\nDIALOGS " + string.Join("|", Phone.Dialogs) + "\nCRASH " + string.Join("\n", Phone.Crashes));
            lock (Phone.Crashes) Phone.Crashes.Clear();
        }
    }
}
