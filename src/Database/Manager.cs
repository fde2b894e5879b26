using Realms;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Database
{
    /// <summary>
    /// The phone's local database.
    /// </summary>
    public static class Manager
    {
        /// <summary>
        /// A Realm instance belongs to the thread that gets it, so each use asks for its own.
        /// </summary>
        public static Realm Instance => Realm.GetInstance();

        /// <summary>
        /// Called once navigation has started: uploads the journals left from before and, through
        /// Synchronize's subscription, those kept while the network is away.
        /// </summary>
        public static void Initialize()
        {
            var synchronize = DependencyContainer.Resolve<Synchronize>();

            Device.BeginInvokeOnMainThread(async () => await synchronize.StartAsync());
        }
    }
}
