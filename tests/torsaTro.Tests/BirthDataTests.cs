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
        /// <summary>Logs in, taps the home tile and types the birth data into the popup's own entries (easy input,
        /// the zone as the popup shows it, e.g. "82.30E"), after the popup has put its defaults in.</summary>
        protected PopupBD TypeBirthData(string tile, string name, DateTime birth, string lat = "18.58N", string lon = "72.50E", string zone = "82.30E")
        {
            LogIn();
            TapText(Page<HomePage>(), tile);
            var popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => popup.appear && !Phone.Loading && !string.IsNullOrEmpty(Find<Entry>(popup, "entLatt2").Text)), "the popup did not fill in");
            Type(popup, "entName", name);
            Type(popup, "entDate", birth.Day.ToString("00"));
            Type(popup, "entMonth", birth.Month.ToString("00"));
            Type(popup, "entYear", birth.Year.ToString());
            Type(popup, "entHour", birth.Hour.ToString("00"));
            Type(popup, "entminutes", birth.Minute.ToString("00"));
            Type(popup, "entsSeconds", birth.Second.ToString("00"));
            Type(popup, "entLatt1", lat.Split('.')[0]);
            Type(popup, "entLatt2", lat.Split('.')[1].TrimEnd('N', 'S'));
            Pick(popup, "pkrLattSign", lat.EndsWith("S") ? 1 : 0);
            Type(popup, "entLongt1", lon.Split('.')[0]);
            Type(popup, "entLong2", lon.Split('.')[1].TrimEnd('E', 'W'));
            Pick(popup, "pkrLongSign", lon.EndsWith("W") ? 1 : 0);
            Type(popup, "entZone1", zone);
            return popup;
        }

        protected static void Show(PopupBD popup) => Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
    }

    public class BirthDataTests : ChartSession
    {
        readonly ITestOutputHelper output;
        public BirthDataTests(ITestOutputHelper o) { output = o; }

        /// <summary>The planet-position row of a planet: the texts that follow its name in the table.</summary>
        static List<string> Row(List<string> texts, string planet, int after = 0)
        {
            int i = texts.IndexOf("Ascendant");
            while (texts[i] != planet) i += 8;
            return texts.Skip(i + 1).Take(4).ToList();
        }

        kund ShowKund(PopupBD popup)
        {
            Show(popup);
            var page = Page<kund>(30000);
            Assert.True(Phone.WaitUntil(() => Texts(page).Contains("House Positions (Chalit)")), "the SPS page stayed empty");
            return page;
        }

        [Fact]
        public void ShowOnTheSpsTileDrawsTheTypedBirthChartAndCachesIt()
        {
            var page = ShowKund(TypeBirthData("SPS", "Ravi Kumar", Birth));
            var texts = Texts(page);
            Assert.Contains("Lagna Chart  (15 March 1990)", texts);
            Assert.Equal(new[] { "Taurus", "10:05:44", "Rohini", "1" }, Row(texts, "Ascendant"));
            Assert.Equal("Pisces", Row(texts, "Sun")[0]);
            Assert.Equal("Libra", Row(texts, "Moon")[0]);
            Assert.Equal("Ravi Kumar", clsAstroCalc.currentBirthdta.Name);
            Assert.False(string.IsNullOrEmpty(clsAstroCalc.TithiName));
            Assert.Equal(2, clsAstroCalc.varga.Rank);
            Assert.Single(Directory.GetFiles(Phone.DataDir, "19900315104530*", SearchOption.AllDirectories));

            // Sig shows where each lord sits and which houses it owns: Venus, lord of the Taurus ascendant, owns 1 and 6.
            var pp = page.Descendants().OfType<torsaTro.ContentViews.PlanetPositions>().Single();
            Phone.Do(() => Find<CheckBox>(pp, "chkSignifications").IsChecked = true);
            Assert.Equal(new[] { "Venus", "+9", "1", ",6" }, Texts(page).SkipWhile(t => t != "Ascendant").Skip(5).Take(4));
        }

        [Fact]
        public void ANewChartWithoutNetworkIsRefusedButACachedOneOpens()
        {
            var kund = ShowKund(TypeBirthData("SPS", "Ravi Kumar", Birth));
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            clsAstroCalc.pp = null;
            Phone.Do(() => kund.Navigation.PopAsync());
            TapText(Page<HomePage>(), "SPS");
            var popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entName").Text == "Ravi Kumar"));
            Assert.Contains("Lagna Chart  (15 March 1990)", Texts(ShowKund(popup)));
            Assert.NotNull(clsAstroCalc.pp);

            clsAstroCalc.pp = null;
            Phone.Do(() => Phone.Current.Navigation.PopAsync());
            TapText(Page<HomePage>(), "SPS");
            popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(popup, "entName").Text == "Ravi Kumar"));
            Type(popup, "entYear", "1991");
            Show(popup);
            Assert.True(Alerted("Internet Required to Continue"));
        }

        [Fact]
        public void ABadDateOrZoneGivesTheCodesMessage()
        {
            var popup = TypeBirthData("SPS", "Ravi Kumar", new DateTime(1990, 4, 30, 10, 45, 30));
            Type(popup, "entDate", "31");
            Show(popup);
            Assert.True(Toasted("Enter Valid Datetime"));
            Assert.IsType<PopupBD>(Phone.Current);

            Type(popup, "entZone1", "82.30E");
            Type(popup, "entZone1", "82:30E");
            Assert.Equal("82.30E", Find<Entry>(popup, "entZone1").Text);
            Type(popup, "entHour", "25");
            Assert.True(Toasted("Enter Valid Hour"));
        }

        [Fact]
        public void WarTimeFoundForTheBirthIsAskedAndApplied()
        {
            var popup = TypeBirthData("SPS", "Ravi Kumar", new DateTime(1943, 6, 10, 8, 0, 0));
            Phone.Answers.Enqueue("Apply");
            ShowKund(popup);
            Assert.True(Alerted("War/Summer Time Correction found"));
            Assert.Equal("1", clsAstroCalc.currentBirthdta.WarTimeHour);
            Assert.Equal("1", Find<Picker>(popup, "pkrWtHours").SelectedItem);
        }

        [Fact]
        public void TheChartStylePickerDrawsTheSouthAndTheBanglaChart()
        {
            try
            {
                var popup = TypeBirthData("SPS", "Ravi Kumar", Birth);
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
                Assert.Contains("Asc", string.Join("\n", Texts(page)).Split('\n', ' '));
            }
            finally { torsaTro.Models.clsAppSettings.ChartStyle = torsaTro.Models.chartstyle.North; }
        }
    }
}
