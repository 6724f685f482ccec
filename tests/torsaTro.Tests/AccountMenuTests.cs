/*
 * Tests the home page's account tiles the way a user would use them. Each test starts from
 * AppSession's fresh phone and server, logs in, taps tiles by their label text and types into
 * named fields. It then checks the toasts, dialogs, shown pages, app statics and stored
 * preferences that result. The linking test restarts to switch from the linked account to the demo
 * account. The settings test restores the Ayanamsha static itself, because Restart does not reset
 * it.
 */
using System;
using System.Linq;
using torsaTro.Gen_Classes;
using torsaTro.Headless;
using torsaTro.Pages;
using torsaTro.Pages.PaymentPages;
using torsaTro.Popups;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>The home page's account tiles: account settings and linked accounts, bio-data, premium plans, log out.</summary>
    public class AccountMenuTests : AppSession
    {
        /// <summary>
        /// Reads the token from the alert text after the prefix, so "Your Token is: 3f..." gives
        /// "3f...". It takes the last matching dialog, under the same lock Alerted uses, so an
        /// earlier alert cannot be read by mistake.
        /// </summary>
        static string TokenShownIn(pgTorsatroSettings settings)
        {
            Tap(settings, "btnrequestToken");
            Assert.True(Alerted("Your Token is: "));
            lock (Phone.Dialogs) return Phone.Dialogs.Last(d => d.Message?.StartsWith("Your Token is: ") == true).Message.Substring("Your Token is: ".Length);
        }

        [Fact]
        public void AnotherAccountIsLinkedWithItsTokenAndAWrongTokenIsRefused()
        {
            Server.AddAccount("Asha Rao", "asha@torsatro.example", "asha123", DateTime.Today);
            LogIn("asha@torsatro.example", "asha123");
            TapText(Page<HomePage>(), "Account Settings");
            string token = TokenShownIn(Page<pgTorsatroSettings>());
            // 32 lowercase hex digits is the Guid "N" format that Store.NewToken hands out.
            Assert.Matches("^[0-9a-f]{32}$", token);

            // The demo account now logs in, so Asha's account is linked from a different account
            // than the one that showed the token.
            Restart();
            LogIn();
            TapText(Page<HomePage>(), "Account Settings");
            var settings = Page<pgTorsatroSettings>();
            // The list of linked apps must have loaded before an account is added.
            Assert.True(Phone.WaitUntil(() => settings.lstAllApps?.Count > 0));
            // The wrong token goes first. Each attempt must close the popup back to the settings
            // page before the next one, and only the right token adds Asha to the list.
            foreach (var t in new[] { "not-the-token", token })
            {
                Tap(settings, "btnAddAccount");
                var popup = Page<popupAppAccount>();
                Type(popup, "entuserid", "asha@torsatro.example");
                Type(popup, "enttoken", t);
                TapText(popup, "Link");
                Assert.True(Phone.WaitUntil(() => Phone.Current is pgTorsatroSettings));
            }
            Assert.True(Toasted("Unable to Find an account with this Email and Token"));
            Assert.True(Phone.WaitUntil(() => Texts(settings).Contains("(asha@torsatro.example)")), string.Join("|", Texts(settings)));
        }

        [Fact]
        public void ABioDataProfileNeedsItsParentsAndIsSavedUnderItsName()
        {
            LogIn();
            TapText(Page<HomePage>(), "Astro Bio-Data");
            var bio = Page<pgAstroBioData>();
            Type(bio, "entName", "Asha Rao");
            TapText(bio, "Save");
            // Saving with no parents is refused before any name is asked for.
            Assert.True(Toasted("Enter Father Details First"));
            // The test assumes the first "+" opens the father's details and the second the
            // mother's, in the order the buttons appear.
            var plus = bio.Descendants().OfType<Button>().Where(b => b.Text == "+").ToList();
            foreach (var (button, parent) in new[] { (plus[0], "Mohan Rao"), (plus[1], "Sita Rao") })
            {
                Phone.Tap(button);
                var detail = Page<popupAstroDetail>();
                Type(detail, "entname", parent);
                Type(detail, "entDate", "7");
                Type(detail, "entMonth", "3");
                Type(detail, "entYear", "1960");
                Tap(detail, "btnSave");
                Assert.True(Phone.WaitUntil(() => Phone.Current is pgAstroBioData));
            }
            Assert.Contains("Mohan Rao", Texts(bio));
            // The day, month and year typed separately show joined as day-month-year.
            Assert.Contains("7-3-1960", Texts(bio));
            TapText(bio, "Save");
            var name = Page<PopupAddFolder>();
            Type(name, "entFolderName", "Asha for marriage");
            Tap(name, "btnok");
            Assert.True(Toasted("Profile Asha for marriage Saved"), string.Join("|", Phone.Toasts));

            // Going back and opening the tile again shows that the profile was stored and not just
            // kept on the page.
            Phone.Do(() => bio.Navigation.PopAsync());
            TapText(Page<HomePage>(), "Astro Bio-Data");
            var again = Page<pgAstroBioData>();
            Assert.True(Phone.WaitUntil(() => Find<Picker>(again, "pkrProfile").Items.Contains("Asha for marriage")));
        }

        [Fact]
        public void BuyingAPremiumPlanLeavesTheOrderUnpaid()
        {
            LogIn();
            TapText(Page<HomePage>(), "Premium Plans");
            var premium = Page<SubscribePremiumPage>();
            Assert.Contains("₹ 499/-", Texts(premium));
            // Row 1 is the second plan, Quarterly at 499, in the order of the server's plan list.
            Phone.Do(() => Find<ListView>(premium, "lvPlans").NotifyRowTapped(1, null));
            Page<PaymentPage>();
            Assert.True(Alerted("Payment not received"));
            Assert.True(Alerted("Quarterly plan (499) is pending"));
            // A null order list counts as having no orders.
            Assert.DoesNotContain(clsGen.AllOrders ?? new System.Collections.ObjectModel.ObservableCollection<Models.Orders>(), o => o.Payment_Status);
            Phone.Do(() => Phone.Current.Navigation.PopToRootAsync());
            TapText(Page<HomePage>(), "Premium Plans");
            premium = Page<SubscribePremiumPage>();
            Assert.DoesNotContain(clsGen.AllOrders, o => o.Payment_Status);
            // the unpaid order has not begun: no days left, and expired
            Assert.True(Phone.WaitUntil(() => string.Join("|", Texts(premium)).Contains("Days Left|0|Status|Expired")), string.Join("|", Texts(premium)));
        }

        [Fact]
        public void LogOutReturnsToTheLoginPageAndForgetsTheUser()
        {
            LogIn();
            var home = Page<HomePage>();
            // The button must read "Logout" here, which shows the user is logged in.
            Assert.Equal("Logout", Find<Button>(home, "btnLogout").Text);
            Tap(home, "btnLogout");
            Page<loginuser>();
            Assert.Null(App.userdet);
            Assert.False(clsGen.isUserLogin);
            // The saved login must be gone too, or the next launch could log in again by itself.
            Assert.False(Xamarin.Essentials.Preferences.ContainsKey("LoginCredential"));
        }
    
        [Fact]
        public void TheSettingsTileKeepsTheChosenAyanamsaAndPersonalDetailsCloseBackHome()
        {
            LogIn();
            TapText(Page<HomePage>(), "App Settings");
            var settings = Page<settings>();
            try
            {
                // Index 2 of the picker is the KP ayanamsa. Choosing it both sets the static and
                // writes the "AppSettings" preference.
                Pick(settings, "pkrAyan", 2);
                Assert.Equal(Models.Ayanamsa.ayanKP, Models.clsAppSettings.Ayanamsha);
                Assert.True(Xamarin.Essentials.Preferences.ContainsKey("AppSettings"));
                Phone.Do(() => settings.Navigation.PopAsync());
                TapText(Page<HomePage>(), "App Settings");
                Assert.Equal(2, Find<Picker>(Page<settings>(), "pkrAyan").SelectedIndex);
            }
            finally { Models.clsAppSettings.Ayanamsha = Models.Ayanamsa.ayanNCLahari; }
            Phone.Do(() => Phone.Current.Navigation.PopAsync());

            TapText(Page<HomePage>(), "Personal Details");
            var details = Page<personaldet>();
            Type(details, "entGotra", "Kashyap");
            Tap(details, "btnSave");
            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage));
            // Saving keeps the typed gotra on the page object even after the app has gone back to
            // the home page.
            Assert.Equal("Kashyap", details.gotra);
        }
    }
}
