using System;
using System.IO;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Pages;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public class HoroscopeTests : ChartSession
    {
        [Fact]
        public void ProbeAll()
        {
            var horo = OpenChart<horoscopePage>("Horoscope");
            var log = "";
            for (int i = 0; i < 14; i++)
            {
                Pick(horo, "pkrPage", i);
                System.Threading.Thread.Sleep(2500);
                log += $"==== {i} {horo.CurrentPage?.GetType().Name} shown={string.Join(",", Phone.Shown.Select(p => p.GetType().Name))}\n" + string.Join(" | ", Texts(horo.CurrentPage)) + "\n";
                lock (Phone.Crashes) { log += "CRASH " + string.Join("\n", Phone.Crashes) + "\n"; Phone.Crashes.Clear(); }
            }
            File.WriteAllText("/tmp/h5/probe.log", log);
        }
    }
}
