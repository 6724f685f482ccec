using System;
using System.Collections.Generic;
using System.Linq;
using torsaTro.AstroClasses;
using torsaTro.Gen_Classes;
using torsaTro.Headless;
using torsaTro.Server;
using Xamarin.Forms;
using Xunit;

namespace torsaTro.Tests
{
    /// <summary>A fresh phone and server stand-in for one test, and the few moves a user makes.</summary>
    public abstract class AppSession : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the server exists by the time
        /// Restart reads its BaseUrl.
        /// </summary>
        protected readonly StandInServer Server = StandInServer.Start();

        protected AppSession() => Restart();

        /// <summary>The app is closed and started again: a fresh process keeps none of its statics.</summary>
        protected void Restart()
        {
            Phone.Start();
            // This is set after Phone.Start, so the restarted app talks to this test's server.
            clsSetting.serverBaseUrl = Server.BaseUrl;
            App.userdet = null;
            clsGen.isUserLogin = false;
            clsAstroCalc.pp = null;
            clsGen.popQkKundli = null;
            clsGen.FolderCategory = new List<clsGroup>();
        }

        public void Dispose()
        {
            Server.Dispose();
            // Unhandled app exceptions fail the test here even when all its asserts passed.
            lock (Phone.Crashes) Assert.True(Phone.Crashes.Count == 0, string.Join("\n", Phone.Crashes));
        }

        /// <summary>
        /// Waits up to ms milliseconds (15 s by default) for a shown page of type T. It returns the
        /// last such page in Phone.Shown, and the failure message names the page on screen.
        /// </summary>
        protected static T Page<T>(int ms = 15000) where T : Page
        {
            Assert.True(Phone.WaitUntil(() => Phone.Shown.OfType<T>().Any(), ms), $"expected {typeof(T).Name}, shown: {Phone.Current?.GetType().Name}");
            return Phone.Shown.OfType<T>().Last();
        }

        /// <summary>
        /// A missing control fails with its name and page, not with a null reference later.
        /// </summary>
        protected static T Find<T>(Element page, string name) where T : Element
            => page.FindByName<T>(name) ?? throw new InvalidOperationException($"no {name} on {page.GetType().Name}");

        /// <summary>
        /// InputView covers both Entry and Editor, so one helper types into either.
        /// </summary>
        protected static void Type(Element page, string name, string text) => Phone.Do(() => Find<InputView>(page, name).Text = text);

        protected static void Pick(Element page, string name, int index) => Phone.Do(() => Find<Picker>(page, name).SelectedIndex = index);

        protected static void Tap(Element page, string name) => Phone.Tap(Find<View>(page, name));

        /// <summary>Taps the view whose label (or its own text) reads the given text.</summary>
        protected static void TapText(Element page, string text)
        {
            var view = page.Descendants().OfType<View>().FirstOrDefault(v =>
                (v is Label l && l.Text == text || v is Button b && b.Text == text) && (v is Button || Tapable(v) != null));
            Phone.Tap(view is Button ? view : Tapable(view) ?? throw new InvalidOperationException("nothing to tap: " + text));
        }

        /// <summary>
        /// Walks up through parent views and stops at the first element that is not a View.
        /// </summary>
        static View Tapable(Element e)
        {
            for (; e is View v; e = e.Parent)
                if (v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) return v;
            return null;
        }

        /// <summary>
        /// The toast must match the text exactly, while Alerted accepts the text anywhere in a
        /// dialog's message or title.
        /// </summary>
        protected static bool Toasted(string text) => Phone.WaitUntil(() => { lock (Phone.Toasts) return Phone.Toasts.Contains(text); });

        protected static bool Alerted(string text) => Phone.WaitUntil(() => { lock (Phone.Dialogs) return Phone.Dialogs.Any(d => d.Message?.Contains(text) == true || d.Title?.Contains(text) == true); });

        protected static List<string> Texts(Element page) => Phone.Texts(page);

        /// <summary>Starts the app and logs in on the login page it opens.</summary>
        protected Page LogIn(string email = "demo@torsatro.example", string password = "demo123")
        {
            Phone.Launch();
            var login = Page<torsaTro.Pages.loginuser>();
            Type(login, "entEmail", email);
            Type(login, "entPassword", password);
            Tap(login, "btnlogin");
            Assert.True(Phone.WaitUntil(() => !(Phone.Current is torsaTro.Pages.loginuser)), "still on the login page: " + string.Join(", ", Phone.Toasts));
            return Phone.Current;
        }
    }
}
