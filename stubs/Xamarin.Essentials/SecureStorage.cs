// Stand-in for Xamarin.Essentials' secure storage, which on a phone is the device's keystore: only the
// members the app calls. Each value is a file <data folder>/secure/<key> (data folder: CHECKIN_DATA, read
// at each call), kept apart from the settings; this machine has no keystore to encrypt it with.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        public static Task<string> GetAsync(string key)
        {
            var path = PathOf(key);
            return Task.FromResult(File.Exists(path) ? File.ReadAllText(path) : null);
        }

        public static Task SetAsync(string key, string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            var path = PathOf(key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, value);
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            var path = PathOf(key);
            if (!File.Exists(path))
            {
                return false;
            }
            File.Delete(path);
            return true;
        }

        private static string PathOf(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }
            var folder = Environment.GetEnvironmentVariable("CHECKIN_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".checkin-data");
            }
            return Path.Combine(folder, "secure", key);
        }
    }
}
