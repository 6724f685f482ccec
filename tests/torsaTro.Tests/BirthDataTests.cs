using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace torsaTro.Tests
{
    public class BirthDataTests : ChartSession
    {
        readonly ITestOutputHelper output;
        public BirthDataTests(ITestOutputHelper o) { output = o; }

        [Fact]
        public void Probe()
        {
            var page = OpenChart<kund>("SPS");
            System.Threading.Thread.Sleep(2000);
            output.WriteLine(string.Join(" | ", Texts(page)));
            output.WriteLine(string.Join("\n", Phone.Crashes));
            output.WriteLine(string.Join("\n", Phone.Toasts));
        }
    }
}
