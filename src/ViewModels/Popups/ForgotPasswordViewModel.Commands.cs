/*
 * Backs the forgot-password popup, where the user enters an email and two commands either close
 * the popup or submit the email to the employees API. The commands are created in Initialize
 * rather than the constructor, so they stay null until Initialize runs.
 */
using System;
using System.Windows.Input;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public partial class ForgotPasswordViewModel : BaseViewModel
    {
        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        private string email;
        public string Email
        {
            get { return this.email; }
            set { SetProperty(ref this.email, value); }
        }

        /// <summary>
        /// Employees API client injected through the constructor and used only by SaveCommand.
        /// </summary>
        private Api.Employees ApiEmployees { get; }

        public ForgotPasswordViewModel(INavigationService navigationService, AppSettings appSettings, Managers.SessionManager sessionManager, Api.Employees apiEmployees) : base(navigationService, appSettings, sessionManager)
        {
            ApiEmployees = apiEmployees;
        }

        public override void Initialize()
        {
            this.CancelCommand = new Command(async () => await this.NavigationService.PopPopupAsync());

            // Sends the reset request, shows a confirmation naming the entered email, then closes the popup.
            this.SaveCommand = new Command(async () =>
            {
                // The alert and the popup close run only after ForgotPasswordAsync completes. If
                // any step throws, AlertAsync reports it and the popup stays open. A null Email
                // still concatenates, giving "Code Sent to ".
                try
                {
                    await this.ApiEmployees.ForgotPasswordAsync(this.Email);
                    await this.MainPage.DisplayAlert("Forgot password", "Code Sent to " + this.Email, "Accept");
                    await this.NavigationService.PopPopupAsync();
                }
                catch (Exception ex)
                {
                    await this.AlertAsync(ex);
                }
            });
        }
    }
}
