/*
 * Uploads locally stored Journal records to the API while the network is available, then deletes
 * them locally. Constructing an instance subscribes it to ConnectivityManager and records current
 * availability, and a change back to available starts StartAsync on the main thread. StartAsync
 * repeats a delay followed by an upload attempt until one succeeds or connectivity drops. Both
 * flags are static, so every instance shares them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace VALSANEX.CheckIn.Database
{
    using VALSANEX.CheckIn.Api;
    using VALSANEX.CheckIn.Localization;
    using VALSANEX.CheckIn.Managers;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class Synchronize : IConnectivity
    {
        /// <summary>
        /// Set while a StartAsync loop runs, so a call made during that time returns at once
        /// instead of starting a second loop.
        /// </summary>
        private static bool inProcess;
        /// <summary>
        /// Mirrors connectivity; the retry loop ends once this becomes false.
        /// </summary>
        private static bool synchronize;

        public Api.Journals ApiJournals { get; private set; }
        private AppSettings AppSettings { get; set; }

        public Synchronize(AppSettings appSettings, Api.Journals apiJournals)
        {
            ApiJournals = apiJournals;
            AppSettings = appSettings;
            try
            {
                // Unsubscribing first keeps this instance from being registered twice; an
                // exception from it is ignored.
                ConnectivityManager.Unsubscribe(this);
            }
            catch { }
            ConnectivityManager.Subscribe(this);
            synchronize = ConnectivityManager.IsAvailable;
        }

        public void ConnectivityChanged(ConnectivityChangedEventArgs e)
        {
            synchronize = ConnectivityManager.IsAvailable;
            if (synchronize)
            {
                Device.BeginInvokeOnMainThread(async () => await StartAsync());
            }
        }

        public async Task StartAsync()
        {
            if (inProcess)
            {
                return;
            }
            try
            {
                inProcess = true;

                var completed = false;
                while (!completed && synchronize)
                {
                    // The wait comes before every attempt, including the first: with
                    // RetrySynchronizeTime set to 30, the first upload starts after 30 seconds.
                    await Task.Delay(TimeSpan.FromSeconds(AppSettings.Attendance.RetrySynchronizeTime));
                    completed = await this.JournalsAsync();
                }
            }
            catch
            {
            }
            finally
            {
                // Cleared even after an exception, so later calls can start a new loop.
                inProcess = false;
            }
        }

        /// <summary>
        /// Returns true when there is nothing to send or the upload succeeded, and false on any
        /// exception, which makes StartAsync try again.
        /// </summary>
        private async Task<bool> JournalsAsync()
        {
            try
            {
                var realm = Manager.Instance;
                var entities = realm.All<Journal>();
                if (!entities.Any())
                {
                    return true;
                }

                var message = string.Format(Localization.Manager.Get("Journals.Synchronizing"), entities.Count());
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading(message);
                await Task.Delay(TimeSpan.FromSeconds(1));

                await ApiJournals.PostAsync(entities);
                // Records are removed only after PostAsync completes, so a failed post leaves them
                // in place for the next attempt.
                realm.Write(() =>
                {
                    realm.RemoveRange(entities);
                });
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.CaptureException(ex);
                return false;
            }
            finally
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }
    }
}
