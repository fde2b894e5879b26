/*
 * Bootstraps the app in its constructor: sets the global HTTP client factory, builds settings and
 * registers them for dependency resolution, starts connectivity, localization and logging, then
 * shows a blank navigation root while navigation initializes asynchronously.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.Views;

using Flurl.Http;

using Autofac;

namespace VALSANEX.CheckIn
{
    public partial class App : Application
    {
        #region Initialization Calls
        public App()
        {
            InitializeComponent();

            // Global Flurl setting, so every later Flurl request gets its client from this
            // factory.
            FlurlHttp.Configure(flurl => flurl.HttpClientFactory = new UntrustedCertClientFactory());

            AppSettings settings = AppSettings.Build();
            DependencyContainer.Initialize<AppSettings>(settings);

            ConnectivityManager.Initialize();

            Localization.Manager.Initialize(settings.EmployeeLanguage);
            LoggerManager.Initialize(settings.Sentry);

            MainPage = new NavigationPage(new BlankView());

            // The database initializes after the navigation task ends, even if it faulted; a null
            // service skips both.
            DependencyContainer.Resolve<INavigationService>()?.InitializeAsync(false)
                .ContinueWith(result => Database.Manager.Initialize());
        }

        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
        #endregion Initialization Calls
    }
}
