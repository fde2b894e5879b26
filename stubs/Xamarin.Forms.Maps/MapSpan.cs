// Stand-in for the Xamarin.Forms.Maps library (no registry here serves it): only the members the app uses.
using System;

namespace Xamarin.Forms.Maps
{
    // The part of the map shown: a centre and the degrees of latitude and longitude it spans.
    public class MapSpan
    {
        private const double KilometersPerDegree = 111.32;

        private MapSpan(Position center, double latitudeDegrees, double longitudeDegrees, Distance radius)
        {
            Center = center;
            LatitudeDegrees = latitudeDegrees;
            LongitudeDegrees = longitudeDegrees;
            Radius = radius;
        }

        public Position Center { get; }

        public double LatitudeDegrees { get; }

        public double LongitudeDegrees { get; }

        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            var latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;
            var cosine = Math.Cos(center.Latitude * Math.PI / 180.0);
            var longitudeDegrees = cosine > 1e-9 ? Math.Min(360.0, latitudeDegrees / cosine) : 360.0;
            return new MapSpan(center, latitudeDegrees, longitudeDegrees, radius);
        }
    }
}
