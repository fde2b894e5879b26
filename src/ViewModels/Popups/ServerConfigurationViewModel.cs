using System;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    /// <summary>
    /// IP and Port are kept as raw strings. Nothing here parses or range-checks them, so any text,
    /// including empty, is accepted. Saved, they are the server of the next requests.
    /// </summary>
    public class ServerConfigurationViewModel
    : BaseViewModel
    {
        private string ip;
        private string port;

        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public string IP
        {
            get => this.ip;
            set => this.SetProperty(ref this.ip, value);
        }

        public string Port
        {
            get => this.port;
            set => this.SetProperty(ref this.port, value);
        }

        public ServerConfigurationViewModel(
            INavigationService navigationService,
            AppSettings appSettings,
            SessionManager sessionManager
        )
            : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            this.CancelCommand = new Command(async () =>
            {
                await this.NavigationService.PopPopupAsync();
            });
            // Save keeps the address, then closes the popup the same way Cancel does.
            this.SaveCommand = new Command(async () =>
            {
                this.AppSettings.ServerIP = this.IP;
                this.AppSettings.ServerPort = this.Port;
                await this.NavigationService.PopPopupAsync();
            });
        }

        public override async System.Threading.Tasks.Task InitializeAsync(Action<object> action = null)
        {
            // Shows the server in use: the saved one, else the configured one.
            var configured = new Uri(this.AppSettings.Api.V1.Url);
            this.IP = this.AppSettings.ServerIP ?? configured.Host;
            this.Port = this.AppSettings.ServerPort ?? $"{configured.Port}";

            // Calls the base overload with its default arguments.
            await base.InitializeAsync();
        }
    }
}
