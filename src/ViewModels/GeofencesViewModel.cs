/*
 * Shows the signed-in employee's geofences. InitializeAsync reads them from the session, fills the
 * list, and draws each one on the map from its coordinates through GeofencesView's static methods.
 * It then selects the first geofence. Selecting a geofence shows its name and moves the map to its
 * first coordinate.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.Views;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// The employee's geofences on the map and in a list; choosing one moves the map to it.
    /// </summary>
    public class GeofencesViewModel : BaseViewModel
    {
        private string shownGeofence;

        public ICommand GeofenceSelectedCommand { get; set; }

        public string ShownGeofence
        {
            get => shownGeofence;
            set => SetProperty(ref shownGeofence, value);
        }

        public ObservableList<Geofence> Geofences { get; set; } = new ObservableList<Geofence>();

        public GeofencesViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager)
            : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            GeofenceSelectedCommand = new Command<Geofence>(geofence =>
            {
                // A null geofence, or one with no coordinates, leaves the map and the shown name
                // unchanged.
                var item = geofence?.Coordinates.FirstOrDefault();

                if (item == null)
                {
                    return;
                }

                ShownGeofence = geofence.Name;
                // The map centers on the geofence's first coordinate, not on its middle.
                GeofencesView.MoveToRegion(new Position(item.Latitude, item.Longitude));
            });
        }

        public override async Task InitializeAsync(Action<object> @delegate = null)
        {
            try
            {
                InProgress = true;

                var employee = await SessionManager.EmployeeAsync(true);

                Geofences.ResetWith(employee.Geofences);

                foreach (var geofence in employee.Geofences)
                {
                    GeofencesView.AddGeofence(geofence.Coordinates.Select(item => new Position(item.Latitude, item.Longitude)));
                }

                // Running the command directly reuses its empty checks, so with no geofences the
                // map simply stays where it is.
                GeofenceSelectedCommand.Execute(Geofences.FirstOrDefault());
            }
            catch (Exception ex)
            {
                await AlertAsync(ex);
            }
            finally
            {
                InProgress = false;
            }
        }
    }
}
