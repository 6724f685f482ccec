// Stand-in for Plugin.Geolocator: reads the device location that the Essentials stand-in holds.
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }
}

namespace Plugin.Geolocator
{
    public class CrossGeolocator
    {
        public static CrossGeolocator Current { get; } = new CrossGeolocator();
        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// The timeout is ignored here, unlike Plugin.Geolocator, which gives up after it.
        /// </summary>
        public Task<Abstractions.Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            var here = Geolocation.Current ?? throw new InvalidOperationException("Location unavailable");
            return Task.FromResult(new Abstractions.Position(here.Latitude, here.Longitude));
        }
    }
}
