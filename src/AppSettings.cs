/*
 * Holds the app's configuration. Fixed sections (Api, Attendance, Sentry, Timezone) come from a
 * JSON file embedded in the assembly and read by Build. Device-specific values such as the token,
 * credentials and chosen server are read and written straight through the platform settings store
 * on every access, and the employee password goes to secure storage instead. The current journal
 * kind is kept per employee in the Realm database, keyed by the employee code that SessionManager
 * supplies. LastEventAt is written with the Timezone section's format, so it relies on Build
 * having filled Timezone.
 */
using VALSANEX.CheckIn.Api;
using VALSANEX.CheckIn.Database;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Entities;
using IO = System.IO;
using Newtonsoft.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Realms;
using User = VALSANEX.CheckIn.Database.User;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace VALSANEX.CheckIn
{
    public class AppSettings
    {
        /// <summary>
        /// Resolved on each access, so every property below reads and writes the live store with no
        /// cached copy, using the property name as the storage key.
        /// </summary>
        private static ISettings LocalSettings =>
            CrossSettings.Current;

        public Settings.Api Api { get; set; }

        public string AccessToken
        {
            get => LocalSettings.GetValueOrDefault(nameof(AccessToken), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(AccessToken), value);
        }

        public Settings.Attendance Attendance { get; set; }

        public string DeviceUID
        {
            get => LocalSettings.GetValueOrDefault(nameof(DeviceUID), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(DeviceUID), value);
        }

        public string EmployeeUsername
        {
            get => LocalSettings.GetValueOrDefault(nameof(EmployeeUsername), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(EmployeeUsername), value);
        }

        public string EmployeePassword
        {
            // Kept in the device's secure storage, not in the plain settings.
            get => SecureStorage.GetAsync(nameof(EmployeePassword)).Result;
            set
            {
                // A null value deletes the entry rather than storing null.
                if (value == null)
                    SecureStorage.Remove(nameof(EmployeePassword));
                else
                    SecureStorage.SetAsync(nameof(EmployeePassword), value).Wait();
            }
        }

        public string EmployeeLanguage
        {
            get => LocalSettings.GetValueOrDefault(nameof(EmployeeLanguage), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(EmployeeLanguage), value);
        }

        /// <summary>
        /// The server chosen in the server configuration; while empty, the configured one is used.
        /// </summary>
        public string ServerIP
        {
            get => LocalSettings.GetValueOrDefault(nameof(ServerIP), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(ServerIP), value);
        }

        public string ServerPort
        {
            get => LocalSettings.GetValueOrDefault(nameof(ServerPort), default(string));
            set => LocalSettings.AddOrUpdateValue(nameof(ServerPort), value);
        }

        /// <summary>
        /// Reads the kind for the signed-in employee. The first call for an employee creates its
        /// User row with CheckIn, so later reads find one.
        /// </summary>
        public async Task<JournalKind> CurrentJournalKindAsync(SessionManager manager)
        {
            var employee = await manager.EmployeeAsync(true);

            var realm = Manager.Instance;
            var user = realm.All<User>().FirstOrDefault(item => item.Code == employee.Code);

            if (user == null)
            {
                user = new User
                {
                    Code = employee.Code,
                    JournalKind = $"{JournalKind.CheckIn}",
                };

                realm.Write(() =>
                {
                    realm.Add(user);
                });
            }

            // If the stored text matches no member, the parse fails and value keeps the enum's
            // default.
            Enum.TryParse(user.JournalKind, out JournalKind value);

            return value;
        }

        /// <summary>
        /// Stores the kind for the signed-in employee. It inserts a User row when none exists, or
        /// otherwise updates the kind and UpdatedAt inside one write transaction.
        /// </summary>
        public async Task CurrentJournalKindAsync(SessionManager manager, JournalKind value)
        {
            var employee = await manager.EmployeeAsync(true);

            var realm = Manager.Instance;
            var user = realm.All<User>().FirstOrDefault(item => item.Code == employee.Code);

            if (user == null)
            {
                user = new User
                {
                    Code = employee.Code,
                    JournalKind = $"{value}",
                };

                realm.Write(() =>
                {
                    realm.Add(user);
                });
            }
            else
            {
                // Realm objects already in the database can only be changed inside Write, so the
                // update is wrapped here.
                realm.Write(() =>
                {
                    user.JournalKind = $"{value}";
                    user.UpdatedAt = DateTimeOffset.UtcNow;
                });
            }
        }

        public DateTimeOffset? LastEventAt
        {
            get
            {
                var value = LocalSettings.GetValueOrDefault(nameof(LastEventAt), default(string));
                // Missing or unreadable stored text yields null rather than an exception.
                if (string.IsNullOrEmpty(value))
                {
                    return null;
                }

                try
                {
                    return DateTimeOffset.Parse(value);
                }
                catch
                {
                    return null;
                }
            }

            set
            {
                // Null is stored as null text, which the getter returns as null. Other values are
                // formatted with Timezone.Format, so Timezone must be set first.
                LocalSettings.AddOrUpdateValue(nameof(LastEventAt), value == null
                    ? default
                    : value.Value.ToString(Timezone.Format));
            }
        }

        public Settings.Sentry Sentry { get; set; }

        public Settings.Timezone Timezone { get; set; }

        /// <summary>
        /// Loads the embedded resource named after the assembly and deserializes it into a new
        /// instance. For an assembly named A, the resource is A.appSettings.Release.json. The
        /// environment is fixed to Release here.
        /// </summary>
        public static AppSettings Build()
        {
            var typeInfo = typeof(AppSettings).GetTypeInfo();
            var assemblyName = typeInfo.Assembly.GetName().Name;
            var environment = "Release";

            var resourceID = $"{assemblyName}.appSettings.{environment}.json";

            using (var reader = new IO.StreamReader(typeInfo.Assembly.GetManifestResourceStream(resourceID)))
            {
                var value = reader.ReadToEnd();
                return JsonConvert.DeserializeObject<AppSettings>(value);
            }
        }
    }
}
