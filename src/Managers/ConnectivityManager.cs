/*
 * Holds the current network access state and forwards Xamarin.Essentials connectivity changes to
 * registered IConnectivity subscribers. Initialize must run first to read the current state and
 * attach the change handler.
 */
using System.Collections.Generic;
using Xamarin.Essentials;

namespace VALSANEX.CheckIn.Managers
{
    public static class ConnectivityManager
    {
        static List<IConnectivity> Subscribers { get; set; } = new List<IConnectivity>();

        static NetworkAccess NetworkAccess { get; set; }

        public static bool IsAvailable =>
            NetworkAccess == Xamarin.Essentials.NetworkAccess.Internet ||
            NetworkAccess == Xamarin.Essentials.NetworkAccess.ConstrainedInternet;

        public static void Initialize()
        {
            NetworkAccess = Connectivity.NetworkAccess;

            // Removing the handler before adding it means repeated Initialize calls attach it
            // once, so subscribers are not notified twice.
            Connectivity.ConnectivityChanged -= Connectivity_ConnectivityChanged;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
        }

        public static void Subscribe(IConnectivity @delegate)
        {
            // Duplicate subscriptions are ignored, so each subscriber gets one call per change.
            if (!Subscribers.Contains(@delegate))
            {
                Subscribers.Add(@delegate);
            }
        }

        public static void Unsubscribe(IConnectivity @delegate)
        {
            if (Subscribers.Contains(@delegate))
            {
                Subscribers.Remove(@delegate);
            }
        }

        private static void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The state is updated before notification, so subscribers see the new IsAvailable.
            // Subscribing or unsubscribing inside a callback changes the list while it is being
            // enumerated.
            NetworkAccess = e.NetworkAccess;

            foreach (var subscriber in Subscribers)
            {
                subscriber.ConnectivityChanged(e);
            }
        }
    }
}
