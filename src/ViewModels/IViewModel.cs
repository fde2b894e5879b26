using System;
using System.Threading.Tasks;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// Application view model interface
    /// </summary>
    public interface IViewModel : IDisposable
    {
        /// <summary>
        /// Method that calling at view model initialization
        /// </summary>
        void Initialize();

        /// <summary>
        /// Method that calling at async view model initialization
        /// </summary>
        /// <param name="delegate">View model data</param>
        /// <returns>Void</returns>
        Task InitializeAsync(Action<object> @delegate = null);

        /// <summary>
        /// Method that calling at async view model initialization with data parameters
        /// </summary>
        /// <param name="data">View model data</param>
        /// <returns>Void</returns>
        Task InitializeAsync(object data);

        /// <summary>
        /// Method that calling at view model removing subscribers
        /// </summary>
        void RemoveSubscribers();
    }
}
