using System;
using torsaTro.Headless;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    public abstract partial class ChartSession : AppSession
    {
        /// <summary>A person born at Mumbai (18.58N, 72.50E, zone 5.30).</summary>
        protected static readonly DateTime Birth = new DateTime(1990, 3, 15, 10, 45, 30);

        /// <summary>Logs in, taps the home tile and fills the birth-data popup with typed input, then taps the
        /// popup's Show or OK; returns the popup (for its own checks) once it has been filled.</summary>
        protected PopupBD FillBirthData(string tile, string name, DateTime birth)
        {
            LogIn();
            var home = Page<torsaTro.Pages.HomePage>();
            TapText(home, tile);
            var popup = Page<PopupBD>();
            Assert.True(Phone.WaitUntil(() => !string.IsNullOrEmpty(Find<Entry>(popup, "entName").Text)), "the popup did not fill in");
            Phone.Do(() => Find<CheckBox>(popup, "cbeasyinput").IsChecked = true);
            Type(popup, "entName", name);
            Type(popup, "entDate", birth.Day.ToString());
            Type(popup, "entMonth", birth.Month.ToString());
            Type(popup, "entYear", birth.Year.ToString());
            Type(popup, "entHour", birth.Hour.ToString());
            Type(popup, "entminutes", birth.Minute.ToString());
            Type(popup, "entsSeconds", birth.Second.ToString());
            Type(popup, "entLatt1", "18");
            Type(popup, "entLatt2", "58");
            Type(popup, "entLongt1", "72");
            Type(popup, "entLong2", "50");
            Type(popup, "entZone1", "5.30");
            Pick(popup, "pkrLattSign", 0);
            Pick(popup, "pkrLongSign", 0);
            Pick(popup, "pkrWtHours", 0);
            Pick(popup, "pkrWtMin", 0);
            return popup;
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
