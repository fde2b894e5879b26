using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Essentials;
using Xunit;
using static Tests.Phones;

namespace Tests
{
    /// <summary>
    /// Home, check in and out, offline journals and geofences.
    /// </summary>
    [Collection("server")]
    public class AttendanceTests
    {
        private readonly ServerFixture server;

        public AttendanceTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void HomeShowsTheKindDueAndSearchesTheJournalsBetweenTwoDates()
        {
            using (var phone = SignedIn())
            {
                Until(phone, @"tap: \uF2F6 Entrada");
                Pick(phone, "date:", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd"));
                Tap(phone, "Buscar");
                Assert.True(server.Saw("GET /api/v1/journals", DateTime.Today.AddDays(-30).ToString("yyyy-MM-dd")));
            }
        }

        [Fact]
        public void ACheckNeedsAPhotoIsSentFlipsTheKindAndCoolsDown()
        {
            using (var phone = SignedIn())
            {
                Tap(phone, "Entrada");
                var screen = Until(phone, "== JournalCheckView");
                Assert.Contains("2 polygons", screen);
                Until(phone, "40.4168");

                Tap(phone, "Enviar");
                UntilAlert(phone, "Toma una foto primero.");
                phone.Run("answer ok");

                Tap(phone, "Tomar foto");
                Until(phone, "image: photo-");
                Tap(phone, "Enviar");
                UntilAlert(phone, "Entrada registrada.");
                phone.Run("answer ok");
                Assert.True(server.Saw("check_in", "Main Office", "evidence 69 bytes"));

                Until(phone, @"tap: \uF2F5 Salida");
                Until(phone, "Main Office");
                Tap(phone, "Salida");
                Until(phone, "== JournalCheckView");
                Tap(phone, "Tomar foto");
                var send = Until(phone, "Cancelar").Split('\n').Last(line => line.Contains("tap:"));
                Assert.Matches(@"tap: \d+$", send);
                phone.Run($"tap {Regex.Match(send, @"\[(\d+)\]").Groups[1].Value}");
                Assert.False(server.Saw("check_out"));
            }
        }

        [Fact]
        public void OutsideEveryGeofenceTheCheckAsksFirst()
        {
            Environment.SetEnvironmentVariable("CHECKIN_LATITUDE", "40.5000");
            try
            {
                using (var phone = SignedIn())
                {
                    Tap(phone, "Entrada");
                    Until(phone, "40.5");
                    Tap(phone, "Tomar foto");
                    Tap(phone, "Enviar");
                    UntilAlert(phone, "Estás fuera de tus geocercas.");
                    phone.Run("answer no");
                    Tap(phone, "Enviar");
                    Assert.Single(phone.Alerts, item => item.Contains("fuera de tus geocercas"));
                }

                // A position that cannot be had counts as outside every geofence.
                Environment.SetEnvironmentVariable("CHECKIN_LATITUDE", "none");
                using (var phone = SignedIn())
                {
                    Tap(phone, "Entrada");
                    UntilAlert(phone, "Algo salió mal");
                    phone.Run("answer ok");
                    Tap(phone, "Enviar");
                    UntilAlert(phone, "Estás fuera de tus geocercas.");
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("CHECKIN_LATITUDE", null);
            }
        }

        [Fact]
        public void JournalsKeptOfflineAreUploadedWhenTheNetworkReturnsAndRemovedAfter()
        {
            var folder = NewDataFolder();
            using (var phone = SignedIn(folder))
            {
                phone.Run("network off");
                try
                {
                    Tap(phone, "Entrada");
                    Tap(phone, "Tomar foto");
                    Tap(phone, "Enviar");
                    UntilAlert(phone, "Entrada registrada.");
                    phone.Run("answer ok");
                    Assert.Contains("CheckIn", File.ReadAllText(Path.Combine(folder, "realm", "VALSANEX.CheckIn.Database.Journal.json")));
                }
                finally
                {
                    phone.Run("network on");
                }

                Assert.True(server.Saw("journals/batch", "1 journals", "CheckIn"));
                Assert.True(phone.Run("wait 1") != null);
                Assert.DoesNotContain("CheckIn", File.ReadAllText(Path.Combine(folder, "realm", "VALSANEX.CheckIn.Database.Journal.json")));
            }
        }

        [Fact]
        public void GeofencesAreListedAndDrawnAndTheChosenOneIsShown()
        {
            using (var phone = SignedIn())
            {
                phone.Run("menu");
                Tap(phone, "Geocercas");
                var screen = Until(phone, "2 polygons");
                Assert.Contains("tap: Main Office", screen);
                Tap(phone, "tap: Warehouse");
                screen = Until(phone, "centre 40.43,-3.69");
                Assert.Contains("Warehouse", screen.Split('\n').First(line => !line.Contains("tap:") && line.Contains("Warehouse")));
            }
        }
    }
}
