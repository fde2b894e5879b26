// Stand-in for Xamarin.Essentials: it replaces the served Xamarin.Essentials package, which throws off a phone.
// Only the members the app uses, driven by environment variables.
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5
    }

    public class GeolocationRequest
    {
        public GeolocationRequest()
        {
        }

        public GeolocationRequest(GeolocationAccuracy accuracy)
        {
            DesiredAccuracy = accuracy;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    // The device position comes from CHECKIN_LATITUDE / CHECKIN_LONGITUDE, read at each call.
    public static class Geolocation
    {
        /// <summary>
        /// The requested accuracy is ignored here, while Xamarin.Essentials passes it to the
        /// device's location service.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            var latitude = Coordinate("CHECKIN_LATITUDE", 40.41680, 90);
            var longitude = Coordinate("CHECKIN_LONGITUDE", -3.70380, 180);
            return Task.FromResult(new Location(latitude, longitude));
        }

        private static double Coordinate(string variable, double fallback, double limit)
        {
            var text = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrWhiteSpace(text))
            {
                return fallback;
            }
            if (!double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                || Math.Abs(value) > limit)
            {
                throw new FormatException(variable + " must be a number between -" + limit + " and " + limit + ".");
            }
            return value;
        }
    }
}
