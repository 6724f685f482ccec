using System;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public abstract partial class ChartSession : AppSession
    {
        /// <summary>A person born at Mumbai (18.58N, 72.50E, zone 82.30E = 5:30).</summary>
        protected static readonly DateTime Birth = new DateTime(1990, 3, 15, 10, 45, 30);

        /// <summary>Picks a group in Open Torsatro once the page has loaded (its own pick of the first group comes at the end of loading).</summary>
        protected static void PickGroup(torsaTro.Pages.openTorsatro open, string group)
        {
            var folders = Find<ListView>(open, "stkfolder");
            Assert.True(Phone.WaitUntil(() => !Phone.Loading && Texts(open).Contains(group)), string.Join(" | ", Texts(open)));
            Phone.Do(() => folders.SelectedItem = folders.ItemsSource.Cast<dynamic>().First(g => g.catname == group));
        }

        /// <summary>Logs in, taps the home tile and types the birth data into the popup once it has filled in its
        /// defaults (the place as easy input, the zone as the popup shows it, e.g. "82.30E"); returns the popup, ready for its Show or OK.</summary>
        protected PopupBD FillBirthData(string tile, string name, DateTime birth, string lat = "18.58N", string lon = "72.50E", string zone = "82.30E")
        {
            LogIn();
            var home = Page<torsaTro.Pages.HomePage>();
            TapText(home, tile);
            var popup = Page<PopupBD>();
            TypeBirthData(popup, name, birth, lat, lon, zone);
            return popup;
        }

        /// <summary>Types the birth data into the popup shown once it has (re)loaded its record.</summary>
        protected static void TypeBirthData(PopupBD popup, string name, DateTime birth, string lat = "18.58N", string lon = "72.50E", string zone = "82.30E")
        {
            Assert.True(Phone.WaitUntil(() => popup.appear && !Phone.Loading && !string.IsNullOrEmpty(Find<Entry>(popup, "entLatt2").Text)
                && !string.IsNullOrEmpty(Find<Entry>(popup, "entName").Text)), "the popup did not fill in");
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
            Type(popup, "entZone1", zone);   // the zone's meridian: 82°30' E is IST, 5:30
        }

        /// <summary>The user goes from the home tile through the birth-data popup to the page it opens.</summary>
        protected T OpenChart<T>(string tile, string name = "Ravi Kumar") where T : Page
        {
            var popup = FillBirthData(tile, name, Birth);
            Tap(popup, popup.FindByName<View>("spOK").IsVisible ? "spOK" : "spShowKundli");
            return Page<T>(30000);
        }
    }
}
