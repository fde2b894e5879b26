/*
 * Drives a popup where the signed-in employee takes a photo and records a check-in or check-out at
 * the device's current location. InitializeAsync draws the employee's geofences on the map, reads
 * the device location, and starts an unawaited loop that copies the cooldown from JournalsManager
 * every second until it reaches zero and then re-evaluates SaveCommand. SaveCommand first tests
 * the location against the geofences, asking the user to confirm when it falls outside them, and
 * remembers that answer. It then uploads the photo through JournalsManager and flips the stored
 * journal kind for the next event. Dispose cancels and disposes the token source handed to the
 * loop's Task.Run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Plugin.Media;
using Plugin.Media.Abstractions;
using VALSANEX.CheckIn.Api.Operations.Journals;
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Localization;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.ViewModels;
using VALSANEX.CheckIn.Views.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public class JournalCheckViewModel : BaseViewModel
    {
        #region Private

        //Private properties
        private JournalsManager JournalsManager { get; set; }
        /// <summary>
        /// Photo from the latest TakePhotoCommand run; SaveCommand opens its stream for the upload,
        /// and its Path is copied into AlbumPath.
        /// </summary>
        private MediaFile MediaFile { get; set; }
        /// <summary>
        /// Created in InitializeAsync and passed to the countdown Task.Run; Dispose cancels and
        /// disposes it.
        /// </summary>
        private CancellationTokenSource ObserveCooldown { get; set; }

        //Private fields
        private bool? proceedCheckOperation;

        #endregion

        #region Commands

        //Commands
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Takes the tapped Geofence as its parameter and centres the map on that geofence's first
        /// coordinate.
        /// </summary>
        public ICommand GeofenceSelectedCommand { get; set; }

        public ICommand SaveCommand { get; set; }

        public ICommand TakePhotoCommand { get; set; }

        #endregion

        #region Properties

        //Private fields
        private string albumPath;
        /// <summary>
        /// Cooldown value mirrored from JournalsManager by the background loop; zero means the
        /// button shows the Send text instead of a number.
        /// </summary>
        private int checkEventCooldown;
        /// <summary>
        /// Latitude and Longitude stay null until InitializeAsync gets a location, and
        /// InsideAnyGeofences treats null as outside every geofence.
        /// </summary>
        private double? latitude;
        private double? longitude;
        private string sendText;
        private bool showCameraPhoto;

        //Properties
        public string AlbumPath
        {
            get => albumPath;
            set
            {
                SetProperty(ref albumPath, value);
                // The preview shows only once a non-empty photo path exists, so clearing the path
                // hides it again.
                ShowCameraPhoto = !string.IsNullOrEmpty(value);
            }
        }

        public int CheckEventCooldown
        {
            get => checkEventCooldown;
            set => SetProperty(ref checkEventCooldown, value);
        }

        public double? Latitude
        {
            get => latitude;
            set => SetProperty(ref latitude, value);
        }

        public double? Longitude
        {
            get => longitude;
            set => SetProperty(ref longitude, value);
        }

        public string SendText
        {
            get => sendText;
            set => SetProperty(ref sendText, value);
        }

        public bool ShowCameraPhoto
        {
            get => showCameraPhoto;
            set => SetProperty(ref showCameraPhoto, value);
        }

        /// <summary>
        /// Filled once from the employee in InitializeAsync and used both for the list and for the
        /// point-in-polygon test.
        /// </summary>
        public ObservableList<Geofence> Geofences { get; set; } = new ObservableList<Geofence>();

        #endregion

        #region Constructors

        public JournalCheckViewModel(Services.INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, JournalsManager journalsManager) : base(
            navigationService, appSettings, sessionManager)
        {
            JournalsManager = journalsManager;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The empty catch swallows any failure from Cancel, so the token source is still disposed
        /// and base.Dispose still runs.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ObserveCooldown?.Cancel();
            }
            catch
            {
            }
            finally
            {
                ObserveCooldown?.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Builds the commands; they stay null until this method runs.
        /// </summary>
        public override void Initialize()
        {
            //Commands
            CancelCommand = new Command(async () => { await NavigationService.PopPopupAsync(); });


            GeofenceSelectedCommand = new Command<Geofence>(geofence =>
            {
                if (geofence == null)
                {
                    return;
                }

                // A geofence with no coordinates is ignored, and only its first vertex is used as
                // the map centre.
                var item = geofence.Coordinates.FirstOrDefault();
                if (item == null)
                {
                    return;
                }

                JournalCheckView.MoveToRegion(new Xamarin.Forms.Maps.Position(item.Latitude, item.Longitude));
            });

            // Its CanExecute reads JournalsManager.AllowCheckEvent, but that is only re-evaluated
            // when ChangeCanExecute is called, which the countdown loop does after the cooldown
            // reaches zero.
            SaveCommand = new Command(async () =>
            {
                // The geofence answer is computed only while the field is null. After that it
                // sticks for this view model, so once the user cancels the outside-geofence
                // prompt, every later Save returns at the next check without asking again.
                if (proceedCheckOperation == null)
                {
                    proceedCheckOperation = await InsideAnyGeofences();
                }

                if (proceedCheckOperation != true)
                {
                    return;
                }

                Stream mediaFileStream = null;

                try
                {
                    InProgress = true;

                    await Task.Delay(400);

                    //Validations...
                    if (string.IsNullOrEmpty(AlbumPath) || !File.Exists(AlbumPath))
                    {
                        // The early return still passes through finally, which clears InProgress;
                        // the stream is still null there.
                        await MainPage.DisplayAlert(Manager.Get("Alert"), Manager.Get("JournalCheck.CameraCapture"),
                            Manager.Get("Accept"));
                        return;
                    }

                    //Initialize file stream and model
                    mediaFileStream = MediaFile.GetStream();

                    // The format gives eight decimals, so 40.4168 becomes "40.41680000", and a
                    // missing value becomes "0.00000000". ToString uses the current culture, so
                    // the decimal separator follows the device locale.
                    var model = new Create()
                    {
                        Latitude = Latitude.GetValueOrDefault().ToString("0.00000000"),
                        Longitude = Longitude.GetValueOrDefault().ToString("0.00000000"),
                        DeviceId = DeviceInfo.Model
                    };

                    // It stays empty if the stored kind matches neither case; then nothing is
                    // uploaded and the success message is formatted with an empty string.
                    var kindText = string.Empty;

                    //Journal process according the current device kind
                    switch (await AppSettings.CurrentJournalKindAsync(SessionManager))
                    {
                        // The upload runs before the kind flips, so if it throws the stored kind
                        // is unchanged and the next attempt repeats the same event.
                        case JournalKind.CheckIn:
                            await JournalsManager.CheckInAsync(model, AlbumPath, mediaFileStream);
                            await AppSettings.CurrentJournalKindAsync(SessionManager, JournalKind.CheckOut);
                            kindText = Manager.Get("JournalKind.CheckIn");
                            break;

                        case JournalKind.CheckOut:
                            await JournalsManager.CheckOutAsync(model, AlbumPath, mediaFileStream);
                            await AppSettings.CurrentJournalKindAsync(SessionManager, JournalKind.CheckIn);
                            kindText = Manager.Get("JournalKind.CheckOut");
                            break;
                    }

                    //Success notification
                    var message = string.Format(Manager.Get("JournalCheck.Success"), kindText);

                    await MainPage.DisplayAlert(Manager.Get("Alert"), message, Manager.Get("Accept"));

                    await NavigationService.PopPopupAsync();

                    // Delegate is the callback stored by InitializeAsync; it runs only after the
                    // popup has been popped and receives null.
                    Delegate?.Invoke(null);
                }
                catch (HandledException handledException)
                {
                    // A HandledException's own message is shown as it is, while any other
                    // exception gets a generic alert and is logged.
                    await MainPage.DisplayAlert(Manager.Get("Error"), handledException.Message,
                        Manager.Get("Accept"));
                }
                catch (Exception ex)
                {
                    await MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("InternalError"),
                        Manager.Get("Accept"));
                    LoggerManager.CaptureException(ex);
                }
                finally
                {
                    InProgress = false;
                    // The stream is closed on every path, including after a failed upload.
                    mediaFileStream?.Close();
                }
            }, () => JournalsManager.AllowCheckEvent);
            //CanExecute function that block the Command (should be called the ChangeCanExecute on the Command object to evaluate it again)

            TakePhotoCommand = new Command(async () =>
            {
                //Delay 400 milliseconds to allow the CPU process the other UI draw before the Dialog take focus...
                await Task.Delay(400);

                try
                {
                    // A cancelled capture yields null, which skips the AlbumPath update below.
                    MediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()
                    {
                        CompressionQuality = 60,
                        PhotoSize = PhotoSize.Medium
                    });

                    //Save path to preview picture...
                    if (MediaFile != null)
                    {
                        AlbumPath = MediaFile.Path;
                    }
                }
                catch (Exception ex)
                {
                    // Capture failures are only logged; the user sees no alert.
                    LoggerManager.CaptureException(ex);
                }
            });
        }

        public override async Task InitializeAsync(Action<object> @delegate = null)
        {
            //Start observing cooldown time event
            CheckEventCooldown = JournalsManager.CheckEventCooldown;
            ObserveCooldown = new CancellationTokenSource();

            // The task is not awaited, so the countdown runs alongside the loading below. It waits
            // one second before each read, so the body runs at least once even when the cooldown
            // is already zero. Then it calls ChangeCanExecute so SaveCommand picks up
            // AllowCheckEvent again.
            Task.Run(async () =>
            {
                do
                {
                    await Task.Delay(TimeSpan.FromSeconds(1));
                    CheckEventCooldown = JournalsManager.CheckEventCooldown;
                    SetupUI();
                } while (CheckEventCooldown > 0);

                //Force button state update
                ((Command) SaveCommand).ChangeCanExecute();
            }, ObserveCooldown.Token);

            // Kept for SaveCommand, which invokes it after a successful check event.
            Delegate = @delegate;

            try
            {
                InProgress = true;

                var employee = await SessionManager.EmployeeAsync(true);

                // With no employee, no geofences are drawn and no location is read, so Latitude
                // stays null and a later Save treats the device as outside.
                if (employee == null)
                {
                    return;
                }

                //Add geofences
                Geofences.AddRange(employee.Geofences);

                // Each geofence is drawn as one polygon built from its coordinates in list order.
                foreach (var geofence in employee.Geofences)
                {
                    JournalCheckView.AddGeofence(geofence.Coordinates.Select(item =>
                        new Xamarin.Forms.Maps.Position(item.Latitude, item.Longitude)));
                }

                //Get current device location
                var location = await Geolocation.GetLocationAsync(
                    new GeolocationRequest(DependencyService.Get<DependencyServices.IGeolocationAccuracy>()
                        .Accuracy));

                Latitude = location.Latitude;
                Longitude = location.Longitude;

                // Value is safe here because both properties were assigned just above.
                JournalCheckView.MoveToRegion(new Xamarin.Forms.Maps.Position(Latitude.Value, Longitude.Value));

                //Setup UI stuff...
                SetupUI();
            }
            catch (HandledException handledException)
            {
                await MainPage.DisplayAlert(Manager.Get("Error"), handledException.Message,
                    Manager.Get("Accept"));
            }
            catch (Exception ex)
            {
                await MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("InternalError"),
                    Manager.Get("Accept"));
                LoggerManager.CaptureException(ex);
            }
            finally
            {
                InProgress = false;
            }
        }

        #endregion

        #region Auxiliary

        private void SetupUI()
        {
            // For example, a cooldown of 5 shows "5" on the button, while 0 shows the localized
            // Send text.
            SendText = CheckEventCooldown == 0 ? Manager.Get("Send") : CheckEventCooldown.ToString();
        }

        /// <summary>
        /// Both the device position and every vertex are taken as absolute values, so a point at
        /// (-12, -77) tests the same as one at (12, 77). The check passes Longitude as X and
        /// Latitude as Y.
        /// </summary>
        private async Task<bool> InsideAnyGeofences()
        {
            //Inside any geofence process...
            //Avoid roda geofences that may be located on the inverse area relative to the received Position
            var result = Latitude.HasValue && Longitude.HasValue && Geofences.Any(i => PointInPolygon(Math.Abs(Longitude.Value), Math.Abs(Latitude.Value),
                i.Coordinates.ToList()));

            if (result)
            {
                return true;
            }

            // With two buttons DisplayAlert returns true for Accept, so accepting lets the save go
            // ahead outside every geofence; Cancel returns false and stops it.
            return await MainPage.DisplayAlert(Manager.Get("Alert"), Manager.Get("JournalCheck.OutsideGeofence"),
                Manager.Get("Accept"), Manager.Get("Cancel"));
        }

        /// <summary>
        /// Sums the signed angle that each polygon edge subtends at the point. For a point inside,
        /// the sum is about ±2π; for a point outside it is about 0, so anything above 1 radian
        /// counts as inside. Example: the square (0,0),(1,0),(1,1),(0,1) with point (0.5,0.5) gives
        /// four angles of π/2, a sum of 2π, and true. The point (2,0.5) sums to 0 and gives false.
        /// An empty list throws on the index -1.
        /// </summary>
        public bool PointInPolygon(double X, double Y, IList<GeofenceCoordinate> points)
        {
            // j starts at the last vertex, so the closing edge from the last vertex to the first
            // is counted before the loop adds edges i to i+1.
            var j = points.Count - 1;
            //Get angle with previous and first items because the range bound...
            var sum = GetAngle(Math.Abs(points[j].Longitude), Math.Abs(points[j].Latitude), X, Y,
                Math.Abs(points[0].Longitude), Math.Abs(points[0].Latitude));

            //Iterate over intermediate items to get the sum angle (360 degree or 0 degree)
            for (int i = 0; i < j; i++)
            {
                sum += GetAngle(Math.Abs(points[i].Longitude), Math.Abs(points[i].Latitude), X, Y,
                    Math.Abs(points[i + 1].Longitude), Math.Abs(points[i + 1].Latitude));
            }

            return Math.Abs(sum) > 1;
        }

        /// <summary>
        /// Signed angle at B from ray BA to ray BC, in radians between -π and π, positive when
        /// turning counter-clockwise. Example: A=(1,0), B=(0,0), C=(0,1) gives dot 0 and cross 1,
        /// and Atan2(1,0) is π/2.
        /// </summary>
        public static double GetAngle(double Ax, double Ay, double Bx, double By, double Cx, double Cy)
        {
            var dot_product = DotProduct(Ax, Ay, Bx, By, Cx, Cy);
            var cross_product = CrossProductLength(Ax, Ay, Bx, By, Cx, Cy);

            return Math.Atan2(cross_product, dot_product);
        }

        /// <summary>
        /// Equals |BA||BC|cosθ, the cosine part that Atan2 pairs with the cross product.
        /// </summary>
        private static double DotProduct(double Ax, double Ay, double Bx, double By, double Cx, double Cy)
        {
            // Get the vectors' coordinates.
            var BAx = Ax - Bx;
            var BAy = Ay - By;
            var BCx = Cx - Bx;
            var BCy = Cy - By;

            // Calculate the dot product.
            return (BAx * BCx + BAy * BCy);
        }

        /// <summary>
        /// Equals |BA||BC|sinθ, and its sign gives the turn direction; together with the dot
        /// product it fixes the quadrant for Atan2.
        /// </summary>
        public static double CrossProductLength(double Ax, double Ay, double Bx, double By, double Cx, double Cy)
        {
            // Get the vectors' coordinates.
            var BAx = Ax - Bx;
            var BAy = Ay - By;
            var BCx = Cx - Bx;
            var BCy = Cy - By;

            // Calculate the Z coordinate of the cross product.
            return (BAx * BCy - BAy * BCx);
        }

        #endregion
    }
}
