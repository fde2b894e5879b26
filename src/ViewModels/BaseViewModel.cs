/*
 * Shared base of the view models. It holds the navigation service, settings and session given by
 * the container, the busy flag the views bind to, and the popup callback. Initialize is for
 * synchronous setup such as commands, and the InitializeAsync overloads are for loading; here both
 * do nothing. AlertAsync turns any exception into a single alert.
 */
using System;
using System.Threading.Tasks;
using Flurl.Http;
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;
using Manager = VALSANEX.CheckIn.Localization.Manager;

namespace VALSANEX.CheckIn.ViewModels
{
    public abstract class BaseViewModel : BindableBase, IViewModel
    {
        private bool inProgress;

        public INavigationService NavigationService { get; }

        public AppSettings AppSettings { get; }

        public SessionManager SessionManager { get; }

        /// <summary>
        /// Read at each use, so it follows whatever page the application currently has as its root.
        /// </summary>
        public Page MainPage => Application.Current.MainPage;

        /// <summary>
        /// True while the screen is busy; the views show their activity indicator.
        /// </summary>
        public bool InProgress
        {
            get => inProgress;
            set => SetProperty(ref inProgress, value);
        }

        /// <summary>
        /// Callback a popup hands its result to.
        /// </summary>
        public Action<object> Delegate { get; set; }

        /// <summary>
        /// Leaves the services null, so only view models that never use them can rely on this
        /// constructor.
        /// </summary>
        protected BaseViewModel()
        {
        }

        protected BaseViewModel(INavigationService navigationService, AppSettings appSettings)
        {
            NavigationService = navigationService;
            AppSettings = appSettings;
        }

        protected BaseViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager)
            : this(navigationService, appSettings)
        {
            SessionManager = sessionManager;
        }

        public virtual void Initialize()
        {
        }

        public virtual Task InitializeAsync(Action<object> @delegate = null) => Task.CompletedTask;

        public virtual Task InitializeAsync(object data) => Task.CompletedTask;

        public virtual void RemoveSubscribers()
        {
        }

        /// <summary>
        /// Dispose only calls RemoveSubscribers, so view models put their unsubscribing in that
        /// override.
        /// </summary>
        public virtual void Dispose()
        {
            RemoveSubscribers();
        }

        /// <summary>
        /// Shows an error: a HandledException or the server's error_message as it is, anything else as
        /// an internal error, which is reported.
        /// </summary>
        protected async Task AlertAsync(Exception exception)
        {
            var message = Manager.Get("InternalError");

            if (exception is HandledException)
            {
                message = exception.Message;
            }
            else if (exception is FlurlHttpException http && http.Call.HttpStatus != null)
            {
                // Only an answered call has a status. A timeout or lost connection falls to the
                // last branch and is logged as an internal error. A reply without error_message
                // keeps the generic text.
                var response = await http.GetResponseJsonAsync<Api.Operations.Response>();
                message = response?.ErrorMessage ?? message;
            }
            else
            {
                // Only unexpected errors are reported. Handled messages and server answers are
                // shown without logging.
                LoggerManager.CaptureException(exception);
            }

            await MainPage.DisplayAlert(Manager.Get("Error"), message, Manager.Get("Accept"));
        }
    }
}
