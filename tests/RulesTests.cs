/*
 * Checks three rules directly on app classes, without any screen: key lookup and the default
 * language in the localization Manager, the check cooldown that JournalsManager derives from the
 * settings' last event time, and the polygon test in the check view model. Each test builds its
 * own objects. Only the static Manager and the data-folder environment variable persist between
 * tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALSANEX.CheckIn;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.ViewModels.Popups;
using Xunit;
using Manager = VALSANEX.CheckIn.Localization.Manager;

namespace Tests
{
    /// <summary>
    /// The rules of the app that need no screen: translations, the check cooldown and geofences.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void DottedKeysAreReadFromTheChosenLanguageAndUnknownKeysStayAsTheyAre()
        {
            // Initialize sets a static language, so order matters: the later null call switches
            // this same Manager, and the asserts after it read the Spanish texts.
            Manager.Initialize("en");
            Assert.Equal("Home", Manager.Get("Menu.Home"));
            // A missing key comes back unchanged rather than empty or as an error.
            Assert.Equal("No.Such.Key", Manager.Get("No.Such.Key"));

            // With null, the expected code is "es", so Spanish is the fallback language.
            Manager.Initialize(null);
            Assert.Equal("es", Manager.CurrentLanguage.Code);
            Assert.Equal("Inicio", Manager.Get("Menu.Home"));
        }

        [Fact]
        public void CooldownCountsDownFromTheLastEventAndThenAllowsTheNextCheck()
        {
            // A fresh data folder keeps this manager from reading stored events left by other
            // runs.
            Environment.SetEnvironmentVariable("CHECKIN_DATA", Phones.NewDataFolder());
            var settings = new AppSettings
            {
                Attendance = new VALSANEX.CheckIn.Settings.Attendance { CooldownTime = 60 },
                Timezone = new VALSANEX.CheckIn.Settings.Timezone { Format = "yyyy-MM-ddTHH:mm:sszzz" }
            };
            var manager = new JournalsManager(settings, null);

            // No last event is set yet, so a check is allowed at once.
            Assert.True(manager.AllowCheckEvent);

            settings.LastEventAt = DateTimeOffset.UtcNow.AddSeconds(-10);
            // With a 60 second cooldown and the last event 10 seconds ago, about 50 seconds
            // remain; the 48 to 50 range allows for rounding and the time spent between reads.
            Assert.InRange(manager.CheckEventCooldown, 48, 50);
            Assert.False(manager.AllowCheckEvent);

            // 61 seconds is past the 60 second cooldown, and reading AllowCheckEvent then clears
            // LastEventAt, so this read changes the settings.
            settings.LastEventAt = DateTimeOffset.UtcNow.AddSeconds(-61);
            Assert.True(manager.AllowCheckEvent);
            Assert.Null(settings.LastEventAt);
        }

        [Fact]
        public void APositionIsInsideAGeofenceOnlyWithinItsPolygon()
        {
            var square = new List<GeofenceCoordinate>
            {
                new GeofenceCoordinate { Latitude = 40.4160, Longitude = -3.7050 },
                new GeofenceCoordinate { Latitude = 40.4160, Longitude = -3.7025 },
                new GeofenceCoordinate { Latitude = 40.4175, Longitude = -3.7025 },
                new GeofenceCoordinate { Latitude = 40.4175, Longitude = -3.7050 }
            };
            // All dependencies are null, so PointInPolygon works only from its arguments.
            var viewModel = new JournalCheckViewModel(null, null, null, null);

            // The absolute longitude goes first and latitude second; this point lies within
            // latitude 40.4160 to 40.4175 and longitude 3.7025 to 3.7050, while the next lies
            // beyond both bounds.
            Assert.True(viewModel.PointInPolygon(Math.Abs(-3.7038), 40.4168, square));
            Assert.False(viewModel.PointInPolygon(Math.Abs(-3.6890), 40.4305, square));
        }
    }
}
