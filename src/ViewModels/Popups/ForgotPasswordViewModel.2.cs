using System;
using System.Windows.Input;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public class ForgotPasswordViewModel : BaseViewModel
    {
        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        private string email;
        public string Email
        {
            get { return this.email; }
            set { SetProperty(ref this.email, value); }
        }

        public ForgotPasswordViewModel(INavigationService navigationService, AppSettings appSettings, Managers.SessionManager sessionManager) : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            // Closes the popup without using Email.
            this.CancelCommand = new Command(async () => await this.NavigationService.PopPopupAsync());

            // Shows a confirmation naming the entered email, then closes the popup.
            this.SaveCommand = new Command(async () =>
            {
                try
                {
                    // A null Email concatenates as empty text, so the alert still appears.
                    await this.MainPage.DisplayAlert("Forgot password", "Code Sent to " + this.Email, "Accept");
                    await this.NavigationService.PopPopupAsync();
                }
                catch (Exception)
                {
                }
            });
        }
    }
}
