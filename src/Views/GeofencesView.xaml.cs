/*
 * Shows a map page and offers static helpers that draw shaded geofence polygons and recentre the
 * map, always acting on the most recently constructed page held in Current.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace VALSANEX.CheckIn.Views {
    public partial class GeofencesView : ContentPage {
        public static GeofencesView Current { get; set; }

        public GeofencesView() {
            InitializeComponent();
            Current = this;
        }

        public static void AddMapElement(MapElement mapElement) => Current.map.MapElements.Add(mapElement);

        public static void AddGeofence(IEnumerable<Position> positions) {
            var polygon = new Polygon {
                StrokeWidth = 4,
                StrokeColor = Color.FromHex("#1BA1E2"),
                FillColor = Color.FromHex("#881BA1E2")
            };

            // Points are added in enumeration order, which fixes the order of the polygon's edges.
            foreach (var position in positions)
                polygon.Geopath.Add(position);

            AddMapElement(polygon);
        }

        public static void MoveToRegion(Position position) {
            // Returns quietly when no page has been constructed yet.
            if (Current == null)
                return;

            // A 0.2 km radius frames about 400 m across.
            var mapSpan = MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(0.2));
            Current.map.MoveToRegion(mapSpan);
        }
    }
}
