// Stand-in for the phone platform's Forms services (what Forms.Init sets up on Android), headless:
// one UI thread runs main-thread calls, timers and the animation ticker in order; sizes are estimates.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace torsaTro.Headless
{
    class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !UiThread.IsCurrent;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here, whereas Xamarin.Forms on Android reports the system's light or dark
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => UiThread.Post(action);
        public Ticker CreateTicker() => new TimerTicker();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        public Color GetNamedColor(string name) => Color.Default;

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12,
            _ => 14,
        };

        /// <summary>
        /// Estimates the size from the text alone: 8 units per character, capped at the width
        /// constraint, with a fixed height of 20. For example, "Hello" gives 40 by 20. Android
        /// instead measures the rendered native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = view switch { Label l => l.Text, Button b => b.Text, Entry e => e.Text ?? e.Placeholder, _ => null };
            if (text == null) return new SizeRequest(new Size(0, 0));
            var size = new Size(Math.Min(text.Length * 8, double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint), 20);
            return new SizeRequest(size);
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using var client = new HttpClient();
            return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("No isolated storage on the headless platform");

        /// <summary>
        /// Only records the link, whereas Android opens it in another app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Phone.Record(Phone.OpenedLinks, uri.ToString());
        public void QuitApplication() => Phone.Quit = true;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => UiThread.Post(() => { if (!callback()) timer.Dispose(); }), null, interval, interval);
        }

        class TimerTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => UiThread.Post(() => SendSignals()), null, 0, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }
    }

    class HeadlessDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    class HeadlessResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
