using System;
using System.IO;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class PredictionProbe : ChartSession
    {
        [Theory]
        [InlineData("Predictions")]
        [InlineData("Dasha Phal")]
        [InlineData("SBC")]
        [InlineData("Naamkaran")]
        [InlineData("Name Search")]
        [InlineData("Transit on Lagna")]
        [InlineData("Transit in House")]
        [InlineData("Transit in House Detailed")]
        [InlineData("Check Compatibility")]
        public void Probe(string tile)
        {
            var log = "/tmp/p6/probe_" + tile.Replace(" ", "_") + ".log";
            try
            {
                LogIn();
                var home = Page<HomePage>();
                System.Threading.Thread.Sleep(1000);
                TapText(home, tile);
                System.Threading.Thread.Sleep(1500);
                if (Phone.Current is torsaTro.Popups.PopupBD popup)
                {
                    Assert.True(Phone.WaitUntil(() => !string.IsNullOrEmpty(Find<Entry>(popup, "entName").Text)));
                    Type(popup, "entName", "Ravi Kumar");
                    Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
                    System.Threading.Thread.Sleep(1500);
                    if (tile == "Predictions" && !(Phone.Current is PredictionCarosl)) { TapText(Page<HomePage>(), tile); }
                }
                System.Threading.Thread.Sleep(5000);
            }
            catch (Exception e) { File.AppendAllText(log, "EXC " + e + "\n"); }
            var cur = Phone.Current;
            File.WriteAllText(log + ".out", "shown: " + string.Join(",", Phone.Shown.Select(p => p.GetType().Name)) + "\n" +
                string.Join("\n", cur == null ? new System.Collections.Generic.List<string>() : Texts(cur)) + "\nTOASTS " + string.Join("|", Phone.Toasts) + "\nDIALOGS " + string.Join("|", Phone.Dialogs) + "\nCRASH " + string.Join("\n", Phone.Crashes));
            lock (Phone.Crashes) Phone.Crashes.Clear();
        }
    }
}
