// Stand-in for Xamarin.Forms.Maps' Geocoder (the phone's geocoding service): names the position it is given.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public struct Position
    {
        public Position(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class Geocoder
    {
        /// <summary>
        /// Gives the coordinates to four decimals, not the street addresses that Xamarin.Forms.Maps
        /// returns.
        /// </summary>
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            IEnumerable<string> addresses = new[] { string.Format(CultureInfo.InvariantCulture, "{0:0.0000}, {1:0.0000}", position.Latitude, position.Longitude) };
            return Task.FromResult(addresses);
        }
    }
}
