/*
 * Code-behind of the check popup that lets static callers draw on the map of the popup constructed
 * most recently. Each new instance replaces Current. AddGeofence draws the given positions as one
 * filled polygon, and MoveToRegion centers the map with a 0.2 km radius. While no popup has been
 * created, neither call changes anything.
 */
using System.Collections.Generic;
using VALSANEX.CheckIn.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JournalCheckView : CustomPopupPage
    {
        /// <summary>
        /// The popup shown last; the static helpers draw on its map.
        /// </summary>
        static JournalCheckView Current { get; set; }

        public JournalCheckView()
        {
            InitializeComponent();
            Current = this;
        }

        public static void AddGeofence(IEnumerable<Position> positions)
        {
            var polygon = new Polygon
            {
                StrokeWidth = 4,
                StrokeColor = Color.FromHex("#1BA1E2"),
                FillColor = Color.FromHex("#881BA1E2")
            };

            foreach (var position in positions)
            {
                polygon.Geopath.Add(position);
            }

            // The polygon is still built when Current is null, and is then dropped.
            Current?.map.MapElements.Add(polygon);
        }

        public static void MoveToRegion(Position position) =>
            Current?.map.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(0.2)));
    }
}
