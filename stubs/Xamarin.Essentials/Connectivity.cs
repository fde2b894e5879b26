// Stand-in for Xamarin.Essentials: it replaces the served Xamarin.Essentials package, which throws off a phone.
// Only the members the app uses, driven by environment variables.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown = 0,
        None = 1,
        Local = 2,
        ConstrainedInternet = 3,
        Internet = 4
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access)
        {
            NetworkAccess = access;
        }

        public NetworkAccess NetworkAccess { get; }
    }

    // Starts offline when CHECKIN_NETWORK is "off", online otherwise; the phone stand-in and tests switch it.
    public static class Connectivity
    {
        private static readonly object Sync = new object();
        private static NetworkAccess? access;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get
            {
                lock (Sync)
                {
                    if (access == null)
                    {
                        access = InitialAccess();
                    }
                    return access.Value;
                }
            }
        }

        public static void SetNetworkAccess(NetworkAccess value)
        {
            lock (Sync)
            {
                var current = access ?? InitialAccess();
                access = value;
                if (current == value)
                {
                    return;
                }
            }
            ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(value));
        }

        private static NetworkAccess InitialAccess()
        {
            var setting = Environment.GetEnvironmentVariable("CHECKIN_NETWORK");
            return string.Equals(setting?.Trim(), "off", StringComparison.OrdinalIgnoreCase)
                ? NetworkAccess.None
                : NetworkAccess.Internet;
        }
    }
}
