// Stand-in for Xamarin.Essentials: the device's part of the members the app calls, done on this machine.
// Key/values are kept in memory; the network state, compass heading and location are set by the platform
// stand-in (or a test), the way the phone's sensors and radio would set them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message = null) : base(message) { }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message = null) : base(message) { }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message = null) : base(message) { }
    }

    public static class Permissions
    {
    }

    public static class ColorConverters
    {
        /// <summary>#RGB, #RRGGBB or #AARRGGBB.</summary>
        public static System.Drawing.Color FromHex(string hex)
        {
            hex = hex.TrimStart('#');
            if (hex.Length == 3) hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6) hex = "FF" + hex;
            return System.Drawing.Color.FromArgb(Convert.ToInt32(hex, 16));
        }
    }

    public static class Preferences
    {
        /// <summary>
        /// These values live in memory only and are lost when the process ends, unlike the library,
        /// which stores them on the device.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static bool ContainsKey(string key) { lock (values) return values.ContainsKey(key); }
        public static void Remove(string key) { lock (values) values.Remove(key); }
        public static void Clear() { lock (values) values.Clear(); }
        public static string Get(string key, string defaultValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool Get(string key, bool defaultValue) => bool.TryParse(Get(key, (string)null), out var b) ? b : defaultValue;
        public static void Set(string key, string value) { lock (values) { if (value == null) values.Remove(key); else values[key] = value; } }
        public static void Set(string key, bool value) => Set(key, value.ToString());
    }

    public static class SecureStorage
    {
        /// <summary>
        /// These values are kept in a plain dictionary and are not encrypted, unlike the library,
        /// which uses the platform's key store.
        /// </summary>
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static Task<string> GetAsync(string key) { lock (values) return Task.FromResult(values.TryGetValue(key, out var v) ? v : null); }
        public static Task SetAsync(string key, string value) { lock (values) values[key] = value; return Task.CompletedTask; }
        public static void RemoveAll() { lock (values) values.Clear(); }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) { NetworkAccess = access; }
        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess access = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => access;
        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>The radio's part: the network state changes.</summary>
        public static void SetNetworkAccess(NetworkAccess value)
        {
            if (access == value) return;
            access = value;
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
        }
    }

    public static class AppInfo
    {
        public static string PackageName => "com.torsatro.app";
    }

    public struct DevicePlatform
    {
        readonly string name;
        DevicePlatform(string name) { this.name = name; }
        public static DevicePlatform Android { get; } = new DevicePlatform("Android");
        public override string ToString() => name ?? "";
    }

    public struct DeviceIdiom
    {
        readonly string name;
        DeviceIdiom(string name) { this.name = name; }
        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public override string ToString() => name ?? "";
    }

    public enum DeviceType { Unknown, Physical, Virtual }

    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;
        /// <summary>
        /// The model, manufacturer and Android platform are fixed here, while the library reports
        /// the real device.
        /// </summary>
        public static string Model => "Headless";
        public static string Manufacturer => "torsaTro";
        public static string VersionString => Environment.OSVersion.Version.ToString();
        public static DevicePlatform Platform => DevicePlatform.Android;
        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
        public static DeviceType DeviceType => DeviceType.Virtual;
    }

    public static class VersionTracking
    {
        /// <summary>
        /// This can be set and starts true, and the version is fixed, unlike the library, which
        /// derives both from stored launch history and the app package.
        /// </summary>
        public static bool IsFirstLaunchEver { get; set; } = true;
        public static string CurrentVersion => "1.0";
    }

    public enum SensorSpeed { Default, UI, Game, Fastest }

    public struct CompassData
    {
        public CompassData(double heading) { HeadingMagneticNorth = heading; }
        public double HeadingMagneticNorth { get; }
    }

    public class CompassChangedEventArgs : EventArgs
    {
        public CompassChangedEventArgs(CompassData reading) { Reading = reading; }
        public CompassData Reading { get; }
    }

    public static class Compass
    {
        static double heading;

        public static bool IsMonitoring { get; private set; }
        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;

        /// <summary>
        /// The speed and filter arguments are ignored, and the stored heading is raised at once.
        /// </summary>
        public static void Start(SensorSpeed speed, bool applyLowPassFilter)
        {
            if (IsMonitoring) throw new InvalidOperationException("Compass has already been started.");
            IsMonitoring = true;
            SetHeading(heading);
        }

        public static void Stop() => IsMonitoring = false;

        /// <summary>The sensor's part: the phone turns to a new heading.</summary>
        public static void SetHeading(double value)
        {
            heading = value;
            if (IsMonitoring)
                ReadingChanged?.Invoke(null, new CompassChangedEventArgs(new CompassData(value)));
        }
    }

    public class Locale
    {
        public Locale(string language, string country, string name, string id) { Language = language; Country = country; Name = name; Id = id; }
        public string Language { get; }
        public string Country { get; }
        public string Name { get; }
        public string Id { get; }
    }

    public class SpeechOptions
    {
        public Locale Locale { get; set; }
        public float? Pitch { get; set; }
        public float? Volume { get; set; }
    }

    public static class TextToSpeech
    {
        static readonly List<string> spoken = new List<string>();

        /// <summary>What the speaker said, in order.</summary>
        public static IReadOnlyList<string> Spoken { get { lock (spoken) return spoken.ToList(); } }

        public static Task<IEnumerable<Locale>> GetLocalesAsync()
        {
            var codes = new[] { ("en", "IN", "English"), ("hi", "IN", "Hindi"), ("en", "US", "English") };
            return Task.FromResult(codes.Select(c => new Locale(c.Item1, c.Item2, c.Item3, c.Item1 + "-" + c.Item2)));
        }

        /// <summary>
        /// Only the text is recorded: no sound is made and the options are ignored.
        /// </summary>
        public static Task SpeakAsync(string text, SpeechOptions options = null, CancellationToken cancelToken = default)
        {
            cancelToken.ThrowIfCancellationRequested();
            lock (spoken) spoken.Add(text);
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        public static string Text { get; private set; }
        public static Task SetTextAsync(string text) { Text = text; return Task.CompletedTask; }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy) { DesiredAccuracy = accuracy; }
        public GeolocationAccuracy DesiredAccuracy { get; }
    }

    public class Location
    {
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public static class Geolocation
    {
        /// <summary>Where the device is; null while it has no fix.</summary>
        public static Location Current { get; set; }

        /// <summary>
        /// The accuracy is ignored and the preset location is returned, with no permission check or
        /// fix request.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request) => Task.FromResult(Current);
    }
}
