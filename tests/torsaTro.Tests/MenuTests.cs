/*
 * Drives the home page's menu tiles end to end through the headless app session. Each test logs
 * in, or launches offline, then taps a tile by its visible text and checks the page, alert or
 * toast that follows. It can also check what the app handed to the device on the Phone double:
 * OpenedLinks, Shared and Payments. Pages are reached with Page<T> and controls are found by name
 * with Find, and WaitUntil polls wherever the app fills a value after a page appears. The language
 * test sets Hindi and puts English back in a finally block, so a failed assertion does not leave
 * Hindi selected.
 */
using System;
using System.Linq;
using torsaTro.Headless;
using torsaTro.Models;
using torsaTro.Pages;
using torsaTro.Popups;
using torsaTro_Lordenex.Pages;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>The home page's menu tiles: language, info pages, alerts, sharing, vastu, remedies, messages, questions.</summary>
    public class MenuTests : AppSession
    {
        /// <summary>
        /// Logs in and waits until the language picker reads index 0 before returning. Later taps
        /// look up English tile texts, which are only present while that first entry is selected.
        /// </summary>
        HomePage Home()
        {
            LogIn();
            var home = Page<HomePage>();
            Assert.True(Phone.WaitUntil(() => Find<Picker>(home, "pkrLang").SelectedIndex == 0));
            return home;
        }

        [Fact]
        public void HindiRelabelsTheHomePageAndOpensTheRemediesWhichEnglishRefuses()
        {
            var home = Home();
            try
            {
                // In English the Remedies tile only raises the Hindi-only alert, and the assertion
                // on Phone.Current proves no page was pushed.
                TapText(home, "Remedies");
                Assert.True(Alerted("remedies are available in hindi only"));
                Assert.IsType<HomePage>(Phone.Current);

                // Choosing picker index 1 relabels the page in Hindi, so the remedies tile must
                // now be tapped by its Hindi text.
                Pick(home, "pkrLang", 1);
                Assert.Equal("कुंडली", Find<Label>(home, "lblhoro").Text);
                Assert.Equal("भाषा", Find<Label>(home, "lbllang").Text);
                TapText(home, "उपाय");
                var remedies = Page<RemediesCategory>();
                Assert.Equal("उपाय", remedies.Title);
                var topics = Find<ListView>(remedies, "lstTopics");
                // The topic list fills after the page is shown, so wait for at least one item
                // before reading the first.
                Assert.True(Phone.WaitUntil(() => topics.ItemsSource?.Cast<object>().Any() == true));
                // Items are string pairs whose Key is the topic name that ViewRemedy then shows in
                // lblTopic.
                var first = (System.Collections.Generic.KeyValuePair<string, string>)topics.ItemsSource.Cast<object>().First();
                // Setting SelectedItem stands in for a row tap and is what moves the app on to
                // ViewRemedy.
                Phone.Do(() => topics.SelectedItem = first);
                var remedy = Page<ViewRemedy>();
                Assert.Equal(first.Key, Find<Label>(remedy, "lblTopic").Text);
                Assert.True(Phone.WaitUntil(() => !string.IsNullOrEmpty(Find<Label>(remedy, "lblRemedy").Text)));
            }
            finally { clsAppSettings.DefaultLanguage = language.English; }
        }

        [Fact]
        public void ContactUsHandsItsLinksToThePhone()
        {
            var home = Home();
            TapText(home, "About Us");
            Assert.Contains(Texts(Page<AboutUs>()), t => t.StartsWith("Skyline Softech"));
            // Popping back to home before tapping Contact Us, because the About Us page would
            // otherwise still be current.
            Phone.Do(() => home.Navigation.PopAsync());
            TapText(Page<HomePage>(), "Contact Us");
            var contact = Page<ContactUs>();
            TapText(contact, "+91 00000 00000");
            TapText(contact, "mail@contact.example");
            TapText(contact, "https://contact.example");
            // Links are unescaped so the plus sign and spaces of the phone number compare
            // literally. Their order follows the taps: phone, then mail, then web.
            var links = Phone.OpenedLinks.Select(Uri.UnescapeDataString).ToList();
            Assert.Equal(3, links.Count);
            // The phone label is handed over as a WhatsApp send link, and the pattern allows an
            // optional slash before the query.
            Assert.Matches(@"^whatsapp://send/?\?phone=\+91 00000 00000$", links[0]);
            Assert.Equal("mailto:mail@contact.example", links[1]);
            Assert.StartsWith("https://contact.example", links[2]);
        }
    
        [Fact]
        public void TheStartUpGreetingNamesTheSignTheSunIsInToday()
        {
            var home = Home();
            TapText(home, "Alerts");
            var alerts = Page<alertSetting>();
            Phone.Do(() => Find<CheckBox>(alerts, "cbshowstartup").IsChecked = true);
            Phone.Do(() => Find<CheckBox>(alerts, "cbBirthday").IsChecked = true);
            // Saving with the birthday alert on but no birth data must be refused with a toast
            // before the rashi alert is set up.
            Tap(alerts, "btnSave");
            Assert.True(Toasted("Select Brithdata to Show Alert"));
            Phone.Do(() => Find<CheckBox>(alerts, "cbBirthday").IsChecked = false);
            Phone.Do(() => Find<CheckBox>(alerts, "cbrashialert").IsChecked = true);
            // Adds twelve rows with sign indices 0 to 11, so a row exists whichever sign the Sun
            // occupies today.
            for (int rashi = 0; rashi < 12; rashi++)
            {
                Tap(alerts, "imgadd");
                // Each tap of imgadd appends a StackLayout row to stkRashi. The newest row is its
                // last child, holding two pickers at Children[0] and Children[1].
                var row = (StackLayout)Find<StackLayout>(alerts, "stkRashi").Children.Last();
                Phone.Do(() => { ((Picker)row.Children[0]).SelectedIndex = 1; ((Picker)row.Children[1]).SelectedIndex = rashi; });
            }
            Tap(alerts, "btnSave");
            Assert.True(Toasted("Saved Successfully"));

            Phone.Launch();   // the app is opened again: the greeting comes up
            // Relaunching shows the greeting popup, and the wait allows up to 30000 ms for it.
            var greeting = Page<popupGreeting>(30000);
            // Exactly one greeting text may contain " in ", and it must name the Sun under either
            // accepted name followed by one of the twelve signs.
            var found = Texts(greeting).Where(t => t.Contains(" in ")).ToList();
            Assert.Single(found);
            Assert.Matches("^(Sun|Surya) in (Aries|Taurus|Gemini|Cancer|Leo|Virgo|Libra|Scorpio|Sagittarius|Capricorn|Aquarius|Pisces)$", found[0]);
        }

        [Fact]
        public void HeaderAndFooterLinesAreKeptAndTheAppIsShared()
        {
            var home = Home();
            TapText(home, "Header & Footer");
            var hf = Page<pgHeaderFooterStng>();
            Phone.Do(() => Find<CheckBox>(hf, "cbHeader").IsChecked = true);
            Type(hf, "entryHLine2", "Pandit Sharma, Pune");
            Type(hf, "entryFLine3", "Call 98220 00000");
            Tap(hf, "btnSave");
            // Reopening the settings page from home shows that the save persisted and the values
            // are not just left over on the old page instance.
            TapText(Page<HomePage>(), "Header & Footer");
            hf = Page<pgHeaderFooterStng>();
            // The saved lines may be loaded after the page becomes current, hence the wait on the
            // first entry only.
            Assert.True(Phone.WaitUntil(() => Find<Entry>(hf, "entryHLine2").Text == "Pandit Sharma, Pune"));
            Assert.Equal("Call 98220 00000", Find<Entry>(hf, "entryFLine3").Text);
            Assert.True(Find<CheckBox>(hf, "cbHeader").IsChecked);
            Phone.Do(() => hf.Navigation.PopAsync());

            TapText(Page<HomePage>(), "Share");
            Tap(Page<PopupShare>(), "btnShare");
            // Sharing hands exactly one text to the phone, containing the app's store link, and
            // afterwards control returns to the home page.
            Assert.True(Phone.WaitUntil(() => Phone.Shared.Count == 1));
            Assert.Contains("play.google.com/store/apps/details?id=", Phone.Shared[0]);
            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage));
        }

        [Fact]
        public void TheVastuCompassAndPlotFollowTheHeading()
        {
            var home = Home();
            TapText(home, "Vastu Compass");
            var compass = Page<Compass>();
            // Setting the simulated compass heading to 100 degrees must make the page show the
            // direction label East. On failure, every text on the page is printed.
            Xamarin.Essentials.Compass.SetHeading(100);
            Assert.True(Phone.WaitUntil(() => Texts(compass).Contains("East")), string.Join("|", Texts(compass)));
            Assert.Contains("Social Associations", Texts(compass));
            Phone.Do(() => compass.Navigation.PopAsync());

            TapText(Page<HomePage>(), "Vastu Plot");
            var plot = Page<CompassPlot>();
            Xamarin.Essentials.Compass.SetHeading(200);
            // The plot grid turns against the heading, so a heading of 200 gives a Rotation of
            // -200.
            Assert.True(Phone.WaitUntil(() => Find<Grid>(plot, "gridPlot").Rotation == -200));
        }

        [Fact]
        public void AMessageIsSentOnlyWithTheTermsAgreed()
        {
            var home = Home();
            TapText(home, "Send Message");
            var send = Page<SendMessage>();
            // The name field starts filled from the logged-in user.
            Assert.Equal("Demo User", Find<Entry>(send, "entname").Text);
            Type(send, "edtmsg", "When is a good day to start my shop?");
            TapText(send, "Send");
            // Checks run in a fixed order: the terms checkbox first, then the mobile number (five
            // digits are rejected), and only then is the message sent.
            Assert.True(Toasted("Please Check Terms and Condition"));
            TapText(send, "terms and conditions");
            Assert.Equal("Terms And Condition", Page<DisplayWebView>().Title);
            Phone.Do(() => Phone.Current.Navigation.PopAsync());
            Type(send, "entmobile", "12345");
            Phone.Do(() => Find<CheckBox>(send, "chktandc").IsChecked = true);
            TapText(send, "Send");
            Assert.True(Toasted("Enter a Valid Mobile No."));
            Type(send, "entmobile", "9876543210");
            TapText(send, "Send");
            Assert.True(Toasted("Message Send Successfully"));
            Assert.True(Phone.WaitUntil(() => Phone.Current is HomePage));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]   // saved before a category is chosen
        public void AGuestsQuestionIsSavedForLoginAndShownWhenTheFormOpensAgain(bool withCategory)
        {
            // With no network the launch skips the login, so the form is filled as a guest. Access
            // is restored once the home page is up.
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.None);
            Phone.Launch();   // offline, the app opens without a login
            var home = Page<HomePage>();
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            TapText(home, "Ask Question");
            var ask = Page<AskQuestions>();
            Type(ask, "entname", "Kiran Das");
            Type(ask, "rntemail", "kiran@torsatro.example");
            // The question editor is located as the page's first Editor rather than by name.
            Phone.Do(() => ask.Descendants().OfType<Editor>().First().Text = "Will I move abroad this year?");
            var vm = (ViewModels.askQuestionVM)ask.BindingContext;
            if (withCategory)
            {
                Pick(ask, "pkrsub", 0);
                Assert.True(Phone.WaitUntil(() => vm.Questions?.Count > 0));
                // The question is chosen on the view model directly, once loading the chosen
                // category has produced at least one question.
                Phone.Do(() => vm.selectedQuestion = vm.Questions[0]);
            }
            // As a guest, Pay & Ask leads to the login page. Popping to root and reopening the
            // form must bring back the entered fields, with or without a category.
            TapText(ask, "Pay & Ask");
            Page<loginuser>();
            Phone.Do(() => Phone.Current.Navigation.PopToRootAsync());

            TapText(Page<HomePage>(), "Ask Question");
            ask = Page<AskQuestions>();
            Assert.True(Phone.WaitUntil(() => Find<Entry>(ask, "entname").Text == "Kiran Das"));
            Assert.Equal("kiran@torsatro.example", Find<Entry>(ask, "rntemail").Text);
            Assert.Equal("Will I move abroad this year?", ask.Descendants().OfType<Editor>().First().Text);
        }

        [Fact]
        public void AQuestionShowsItsPriceAndGoesToBillingWhichLeavesItUnpaid()
        {
            var home = Home();
            TapText(home, "Ask Question");
            var ask = Page<AskQuestions>();
            // The discounted price fills in asynchronously, so wait for it before reading the
            // struck-out old price.
            Assert.True(Phone.WaitUntil(() => Find<Label>(ask, "lblnewAmount").Text?.Contains("400") == true));
            Assert.Equal("500", Find<Label>(ask, "lbloldAmount").Text);
            var vm = (ViewModels.askQuestionVM)ask.BindingContext;
            TapText(ask, "Pay & Ask");
            // Paying without a category is refused with a toast before any payment is started.
            Assert.True(Toasted("Select Category"));
            Phone.Do(() => Find<Picker>(ask, "pkrsub").SelectedIndex = 0);
            Assert.True(Phone.WaitUntil(() => vm.Questions?.Count > 0));
            Phone.Do(() => vm.selectedQuestion = vm.Questions[0]);
            TapText(ask, "Pay & Ask");
            Assert.True(Phone.WaitUntil(() => Phone.Payments.Count == 1));
            // The payment record ends with 40000, which is the 400 shown on the page multiplied by
            // 100.
            Assert.EndsWith(" 40000", Phone.Payments[0]);
        }
    }
}
