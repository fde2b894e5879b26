/*
 * Drives the sign-in screen by holding the entered credentials and a password-visibility toggle
 * and showing the app version. It also wires commands that open the forgot-password and
 * server-configuration popups or submit the credentials. Submitting runs SignInAsync, which calls
 * the session manager and, on success, the navigation service's InitializeAsync, while failures
 * become alerts. The commands are created in Initialize, so they are null before it runs.
 */
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Localization;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.ViewModels.Popups;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels
{
    public class SignInviewModel : BaseViewModel
    {
        public ICommand ForgotPasswordCommand { get; set; }
        public ICommand ServerConfigurationCommand { get; set; }
        public ICommand ShowPasswordCommand { get; set; }
        public ICommand SubmitCommand { get; set; }

        private string applicationVersion;
        public string ApplicationVersion
        {
            get { return this.applicationVersion; }
            set { SetProperty(ref this.applicationVersion, value); }
        }

        private string username;
        public string Username
        {
            get { return this.username; }
            set { SetProperty(ref this.username, value); }
        }

        private string password;
        public string Password
        {
            get { return this.password; }
            set { SetProperty(ref this.password, value); }
        }

        private bool showPassord;
        public bool ShowPassord
        {
            get { return this.showPassord; }
            set { SetProperty(ref this.showPassord, value); }
        }

        public SignInviewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager)
            : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            // The version text is the platform version string prefixed with "v".
            this.ApplicationVersion = $"v{AppInfo.VersionString}";

            this.ForgotPasswordCommand = new Command(async () => await this.NavigationService.PushPopupPageAsync<ForgotPasswordViewModel>());
            this.ServerConfigurationCommand = new Command(async () => await this.NavigationService.PushPopupPageAsync<ServerConfigurationViewModel>());
            // Each execution flips ShowPassord, so two taps return it to its starting value.
            this.ShowPasswordCommand = new Command(() => this.ShowPassord = !this.ShowPassord);
            this.SubmitCommand = new Command(async () => await SignInAsync());
        }

        private async System.Threading.Tasks.Task SignInAsync()
        {
            // Null and empty values are both rejected before the try block, so InProgress is never
            // raised for a missing credential. Whitespace-only input passes this check.
            if (string.IsNullOrEmpty(this.Username) || string.IsNullOrEmpty(this.Password))
            {
                await this.MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("SignIn.CredentialsMissing"), Manager.Get("Accept"));
                return;
            }

            try
            {
                this.InProgress = true;
                await this.SessionManager.SignInAsync(this.Username, this.Password);
                // Reached only if SignInAsync returns without throwing.
                await this.NavigationService.InitializeAsync(false);
            }
            catch (InvalidOperationException e)
            {
                // The exception message is treated as a localization key and passed through
                // Manager.Get before it is displayed.
                string message = Manager.Get(e.Message);
                await this.MainPage.DisplayAlert(Manager.Get("Error"), message, Manager.Get("Accept"));
                LoggerManager.CaptureException(e);
                // The finally block still runs after this return, clearing InProgress.
                return;
            }
            catch (HandledException e)
            {
                // Unlike the other two handlers, this one shows the message as it is, without
                // Manager.Get, and does not log it.
                await this.MainPage.DisplayAlert(Manager.Get("Error"), e.Message, Manager.Get("Accept"));
            }
            catch (Exception e)
            {
                await this.MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("InternalError"), Manager.Get("Accept"));
                LoggerManager.CaptureException(e);
            }
            finally
            {
                this.InProgress = false;
            }
        }
    }
}
