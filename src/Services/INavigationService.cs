using System;
using System.Threading.Tasks;
using VALSANEX.CheckIn.ViewModels;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Services
{
    /// <summary>
    /// Page navigation interface
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Current page
        /// </summary>
        Page CurrentPage { get; }

        /// <summary>
        /// Current detail page
        /// </summary>
        Page CurrentDetailPage { get; set; }

        /// <summary>
        /// Main page
        /// </summary>
        Page MainPage { get; }

        /// <summary>
        /// Application navigation initializer
        /// </summary>
        /// <param name="reset">Should reset flag</param>
        /// <returns>Void</returns>
        Task InitializeAsync(bool reset = false);

        /// <summary>
        /// Go back in application
        /// </summary>
        /// <returns>Void</returns>
        Task BackAsync();

        /// <summary>
        /// Pop popup page
        /// </summary>
        /// <returns>Void</returns>
        Task PopPopupAsync();

        /// <summary>
        /// Push page to stack
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <param name="clearStack">Clear page stack flag</param>
        /// <returns>Void</returns>
        Task PushPageAsync<TViewModel>(bool clearStack = false)
            where TViewModel : IViewModel;

        /// <summary>
        /// Push page to stack with parameters
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <typeparam name="TParameter">Parameter type</typeparam>
        /// <param name="parameter">Specified paramete</param>
        /// <param name="clearStack">Clear page stack flag</param>
        /// <returns>Void</returns>
        Task PushPageAsync<TViewModel, TParameter>(TParameter parameter, bool clearStack = false)
            where TViewModel : IViewModel;

        /// <summary>
        /// Push page to stack
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <param name="clearStack">Clear page stack flag</param>
        /// <returns>Void</returns>
        Task PushModalPageAsync<TViewModel>(bool clearStack = false)
            where TViewModel : IViewModel;

        /// <summary>
        /// Push page to stack with parameters
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <typeparam name="TParameter">Parameter type</typeparam>
        /// <param name="parameter">Specified paramete</param>
        /// <param name="clearStack">Clear page stack flag</param>
        /// <returns>Void</returns>
        Task PushModalPageAsync<TViewModel, TParameter>(TParameter parameter, bool clearStack = false)
            where TViewModel : IViewModel;

        /// <summary>
        /// Push page to stack
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <param name="action">Method calling after page created</param>
        /// <returns>Void</returns>
        Task PushPopupPageAsync<TViewModel>(Action<object> action = null)
            where TViewModel : IViewModel;

        /// <summary>
        /// Push page to stack with parameters
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <typeparam name="TParameter">Parameter type</typeparam>
        /// <param name="parameter">Specified paramete</param>
        /// <returns>Void</returns>
        Task PushPopupPageAsync<TViewModel, TParameter>(TParameter parameter)
            where TViewModel : IViewModel;

        /// <summary>
        /// Present blank page
        /// </summary>
        /// <returns>Void</returns>
        Task PresentBlank();

        /// <summary>
        /// Present detail page
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <returns>Void</returns>
        Task PresentDetailAsync<TViewModel>();

        /// <summary>
        /// Present detail page with parameters
        /// </summary>
        /// <typeparam name="TViewModel">View model type</typeparam>
        /// <typeparam name="TParameter">Parameter type</typeparam>
        /// <param name="parameter">Specified parameter</param>
        /// <returns>Void</returns>
        Task PresentDetailAsync<TViewModel, TParameter>(TParameter parameter);

        /// <summary>
        /// Check whether navigation can go back
        /// </summary>
        /// <returns>True if a page can be popped</returns>
        bool CanGoBack();
    }
}
