using Xamarin.Essentials;

namespace VALSANEX.CheckIn.Managers
{
    /// <summary>
    /// IConnectivity interface
    /// </summary>
    public interface IConnectivity
    {
        /// <summary>
        /// It is called when the connectivity has changed
        /// </summary>
        /// <param name="e">A ConnectivityChangedEventArgs that contains the method parameters</param>
        void ConnectivityChanged(ConnectivityChangedEventArgs e);
    }
}
