// Stand-in for the phone: starts Forms headless, registers the platform's device services, raises
// Appearing/Disappearing as the shown page changes, and records and answers the dialogs a user would see.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace torsaTro.Headless
{
    public class Dialog
    {
        public string Kind, Title, Message;
        public string[] Buttons;
        public override string ToString() => $"{Kind}: {Title} | {Message} [{string.Join(", ", Buttons)}]";
    }

    /// <summary>The phone's UI thread: one thread runs every UI action in order, as the Android main looper does.
    /// An exception escaping an action (an async void handler) is recorded in Phone.Crashes instead of ending the process.</summary>
    public static class UiThread
    {
        static Thread thread;
        static BlockingCollection<Action> queue;
        static readonly MainThreadContext context = new MainThreadContext();

        public static bool IsCurrent => Thread.CurrentThread == thread;

        internal static void Start()
        {
            queue?.CompleteAdding();
            var q = queue = new BlockingCollection<Action>();
            thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(context);
                foreach (var action in q.GetConsumingEnumerable())
                {
                    try { action(); }
                    catch (Exception e) { Phone.Record(Phone.Crashes, e.ToString()); }
                }
            }) { IsBackground = true, Name = "UI" };
            thread.Start();
        }

        public static void Post(Action action)
        {
            try { queue.Add(action); } catch (InvalidOperationException) { }
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Send(Action action)
        {
            if (IsCurrent) { action(); return; }
            Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { action(); } catch (Exception e) { error = e; } finally { done.Set(); } });
            if (!done.Wait(TimeSpan.FromSeconds(120))) throw new TimeoutException("The UI thread is busy");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        class MainThreadContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => UiThread.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => UiThread.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public static class Phone
    {
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<string> Shared = new List<string>();
        public static readonly List<string> OpenedLinks = new List<string>();
        /// <summary>Exceptions that escaped the app's event handlers (on the phone, each would end the app).</summary>
        public static readonly List<string> Crashes = new List<string>();
        /// <summary>Payments the app asked the billing sheet for (none is ever completed).</summary>
        public static readonly List<string> Payments = new List<string>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        /// <summary>Answers the user gives to the next dialogs, in order: a button's text, or a prompt's input.</summary>
        public static readonly Queue<string> Answers = new Queue<string>();
        /// <summary>While set, dialogs stay open: recorded, not answered (the user is still reading them).</summary>
        public static bool Hold;
        public static bool Quit;
        public static bool Loading;
        public static string Imei = "356938035643809";
        /// <summary>The phone's own documents folder (HOME), emptied at every start.</summary>
        public static string DataDir { get; private set; }

        static readonly object sync = new object();
        static List<Page> shown = new List<Page>();
        static readonly HashSet<Page> hooked = new HashSet<Page>();
        static bool refreshing, dirty;
        static readonly object refreshLock = new object();

        public static void Record(List<string> list, string item) { lock (list) list.Add(item); }

        /// <summary>What the Android head does before it loads the app: Forms' services, the device services, a clean phone.</summary>
        public static void Start(string dataDir = null)
        {
            DataDir = dataDir ?? DataDir ?? Path.Combine(Path.GetTempPath(), "torsaTro-phone-" + Environment.ProcessId);
            // A task of the last run may still be writing there: try again until the folder is gone.
            for (var tries = 0; Directory.Exists(DataDir); tries++)
                try { Directory.Delete(DataDir, true); }
                catch (IOException) when (tries < 50) { Thread.Sleep(100); }
            Directory.CreateDirectory(DataDir);
            // The app's documents folder (SpecialFolder.MyDocuments is "" on Linux while HOME/Documents is missing).
            Directory.CreateDirectory(Path.Combine(DataDir, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataDir);

            UiThread.Start();
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, HeadlessResources>();
            DeviceServices.Register();

            foreach (var list in new[] { Toasts, Shared, OpenedLinks, Payments, Crashes }) lock (list) list.Clear();
            lock (Dialogs) Dialogs.Clear();
            Answers.Clear();
            Quit = Loading = Hold = false;
            Xamarin.Essentials.Preferences.Clear();
            Xamarin.Essentials.SecureStorage.RemoveAll();
            Xamarin.Essentials.Connectivity.SetNetworkAccess(Xamarin.Essentials.NetworkAccess.Internet);
            lock (sync) { shown = new List<Page>(); hooked.Clear(); }

            MessagingCenter.Unsubscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(typeof(Phone), Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (p, a) =>
            {
                var answer = Answer("Alert", a.Title, a.Message, new[] { a.Accept, a.Cancel }.Where(b => b != null).ToArray());
                if (!Hold) a.SetResult(answer == null || answer == a.Accept || a.Cancel == null);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Phone), Page.ActionSheetSignalName, (p, a) =>
            {
                var answer = Answer("ActionSheet", a.Title, null, a.Buttons.Concat(new[] { a.Destruction, a.Cancel }).Where(b => b != null).ToArray());
                if (!Hold) a.SetResult(answer ?? a.Cancel);
            });
            MessagingCenter.Subscribe<Page, PromptArguments>(typeof(Phone), Page.PromptSignalName, (p, a) =>
            {
                var answer = Answer("Prompt", a.Title, a.Message, new[] { a.Accept, a.Cancel });
                if (!Hold) a.SetResult(answer);
            });
            Application.Current = null;
        }

        static string Answer(string kind, string title, string message, string[] buttons)
        {
            lock (Dialogs) Dialogs.Add(new Dialog { Kind = kind, Title = title, Message = message, Buttons = buttons });
            lock (Answers) return Answers.Count > 0 ? Answers.Dequeue() : null;
        }

        /// <summary>Loads the app the way the Android head's main activity does, and shows its first page.</summary>
        public static App Launch()
        {
            App app = null;
            Do(() =>
            {
                app = new App();
                Attach(app);
                app.SendStart();
            });
            return app;
        }

        /// <summary>Runs a user's action on the UI thread, so the app's async handlers continue there.</summary>
        public static void Do(Action action) => UiThread.Send(action);

        public static void Attach(Application app)
        {
            Application.Current = app;
            app.PropertyChanged += (s, e) => { if (e.PropertyName == "MainPage") { LeaveModals(app); Hook(app.MainPage); Refresh(); } };
            app.DescendantAdded += (s, e) =>
            {
                Hook(e.Element as Page);
                // The Android head's renderer of RenderStack draws the view into an image; here the "drawing" is its texts.
                if (e.Element is torsaTro.Render.RenderStack stack && stack.OnDrawing == null)
                    stack.OnDrawing = done => done(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", ReadTexts(stack))));
            };
            app.ModalPushed += (s, e) => { Hook(e.Modal); Refresh(); };
            app.ModalPopped += (s, e) => Refresh();
            Hook(app.MainPage);
            Refresh();
        }

        /// <summary>A new main page leaves none of the old one's modal pages on screen; open popups stay over it.</summary>
        static void LeaveModals(Application app)
        {
            if (app.MainPage?.Navigation.ModalStack is IList<Page> modals)
                foreach (var modal in modals.Where(m => !Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Contains(m)).ToList())
                    modals.Remove(modal);
        }

        static void Hook(Page page)
        {
            if (page == null) return;
            lock (sync) if (!hooked.Add(page)) return;
            page.PropertyChanged += (s, e) => { if (e.PropertyName == "CurrentPage" || e.PropertyName == "Detail") Refresh(); };
            // A view added to a page on screen gets its renderer at once.
            page.DescendantAdded += (s, e) => { if (page.IsPlatformEnabled && e.Element is VisualElement v) v.IsPlatformEnabled = true; };
            foreach (var child in page.Descendants().OfType<Page>()) Hook(child);
        }

        /// <summary>The pages the user sees now, outermost first: the main page's chain, under any modal pages; a popup lies over the page below it.</summary>
        static List<Page> Visible()
        {
            var app = Application.Current;
            var result = new List<Page>();
            if (app?.MainPage == null) return result;
            var modals = app.MainPage.Navigation.ModalStack.ToList();
            int firstCovering = modals.FindLastIndex(m => !(m is PopupPage));
            if (firstCovering < 0) Chain(app.MainPage, result);
            foreach (var modal in modals.Skip(Math.Max(firstCovering, 0))) Chain(modal, result);
            return result;
        }

        static void Chain(Page page, List<Page> into)
        {
            while (page != null)
            {
                into.Add(page);
                page = page is IPageContainer<Page> c ? c.CurrentPage
                     : page is FlyoutPage f ? f.Detail
#pragma warning disable CS0618
                     : page is MasterDetailPage md ? md.Detail
#pragma warning restore CS0618
                     : null;
            }
        }

        /// <summary>Raises Disappearing on the pages no longer seen and Appearing on the new ones, as a renderer would.</summary>
        public static void Refresh()
        {
            if (!UiThread.IsCurrent) { UiThread.Send(Refresh); return; }
            // A push from another thread waits for a running refresh, so its page has appeared when the push returns.
            lock (refreshLock)
            {
            lock (sync)
            {
                if (refreshing) { dirty = true; return; }
                refreshing = true;
            }
            try
            {
                do
                {
                    dirty = false;
                    var now = Visible();
                    List<Page> before;
                    lock (sync) { before = shown; shown = now; }
                    foreach (var page in before.Where(p => !now.Contains(p)).Reverse()) page.SendDisappearing();
                    foreach (var page in now)
                    {
                        page.IsPlatformEnabled = true;
                        if (!before.Contains(page)) page.SendAppearing();
                    }
                    // A renderer lays out a page once it is on screen (after Appearing): sizes, SizeChanged, LayoutChanged.
                    foreach (var page in now.Where(p => p.Width <= 0))
                    {
                        foreach (var v in page.Descendants().OfType<VisualElement>()) v.IsPlatformEnabled = true;
                        page.Layout(new Rectangle(0, 0, 360, 640));
                    }
                } while (dirty);
            }
            finally { lock (sync) refreshing = false; }
            }
        }

        /// <summary>The innermost page the user sees (a popup when one is open).</summary>
        public static Page Current { get { lock (sync) return shown.LastOrDefault(); } }

        /// <summary>The pages the user sees, outermost first (containers and the page inside them).</summary>
        public static List<Page> Shown { get { lock (sync) return shown.ToList(); } }

        /// <summary>Waits (polling) until the condition holds, as a user waits for the screen to change.</summary>
        public static bool WaitUntil(Func<bool> condition, int milliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < end)
            {
                if (Holds(condition)) return true;
                Thread.Sleep(20);
            }
            return Holds(condition);
        }

        /// <summary>The user looks at the screen between two UI actions.</summary>
        static bool Holds(Func<bool> condition)
        {
            bool result = false;
            try { UiThread.Send(() => result = condition()); } catch (Exception) { }
            return result;
        }

        /// <summary>The texts on a page as a user reads them: labels, buttons, spans and list cells, in tree order.</summary>
        public static List<string> Texts(Element root)
        {
            List<string> texts = null;
            UiThread.Send(() => texts = ReadTexts(root));
            return texts;
        }

        static List<string> ReadTexts(Element root)
        {
            var texts = new List<string>();
            void Walk(Element e)
            {
                if (e is VisualElement v && !v.IsVisible) return;
                switch (e)
                {
                    case Label l when l.FormattedText != null: texts.Add(string.Concat(l.FormattedText.Spans.Select(s => s.Text))); break;
                    case Label l when !string.IsNullOrEmpty(l.Text): texts.Add(l.Text); break;
                    case Button b when !string.IsNullOrEmpty(b.Text): texts.Add(b.Text); break;
                    case Entry en when !string.IsNullOrEmpty(en.Text): texts.Add(en.Text); break;
                }
                if (e is ListView lv)
                    foreach (var cell in lv.TemplatedItems) Walk(cell);
                else if (e is ViewCell vc) Walk(vc.View);
                else if (e is TextCell tc) { if (!string.IsNullOrEmpty(tc.Text)) texts.Add(tc.Text); }
                else if (e is ItemsView iv && iv.ItemsSource != null)
                    // A CollectionView shows each item through its template, as its renderer realises them.
                    foreach (var item in iv.ItemsSource)
                    {
                        var template = iv.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, iv) : iv.ItemTemplate;
                        if (template?.CreateContent() is View view) { view.BindingContext = item; Walk(view); }
                    }
                else if (e is IElementController ec) foreach (var child in ec.LogicalChildren) Walk(child);
            }
            Walk(root);
            return texts;
        }

        /// <summary>Taps a view: its first tap gesture, or its Clicked event for a button.</summary>
        public static void Tap(View view)
        {
            if (view is Button button) { Do(() => ((IButtonController)button).SendClicked()); return; }
            if (view is ImageButton image) { Do(() => ((IButtonController)image).SendClicked()); return; }
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault()
                ?? throw new InvalidOperationException("Nothing to tap on " + view);
            Do(() => tap.SendTapped(view));
        }
    }
}
