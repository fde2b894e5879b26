/*
 * Backs a popup that composes a message with no receiver. InitializeAsync fills Sender with the
 * session employee's name. Initialize wires Cancel and Save. Save packs SenderId, Topic and
 * Content into a Message and sends it through Api.Employees. Save closes the popup only after the
 * send and the success alert have both completed, while Cancel closes it at once.
 */
using System;
using System.Windows.Input;
using VALSANEX.CheckIn.Factories;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public class MessageGlobalViewModel
      : BaseViewModel
    {
        private string content;
        private string sender;
        private string topic;
        private int SenderId { get; set; }
        /// <summary>
        /// Both commands are created in Initialize, not in the constructor, so they stay null until
        /// Initialize runs; these plain setters raise no change notification.
        /// </summary>
        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        public string Content
        {
            get => this.content;
            set => this.SetProperty(ref this.content, value);
        }

        public string Sender
        {
            get => this.sender;
            set => this.SetProperty(ref this.sender, value);
        }

        public string Topic
        {
            get => this.topic;
            set => this.SetProperty(ref this.topic, value);
        }

        private Api.Employees ApiEmployees { get; }

        public MessageGlobalViewModel(
            INavigationService navigationService,
            AppSettings appSettings,
            SessionManager sessionManager,
            Api.Employees apiEmployees
        )
            : base(navigationService, appSettings, sessionManager)
        {
            this.ApiEmployees = apiEmployees;
        }

        public override void Initialize()
        {
            this.CancelCommand = new Command(async () =>
            {
                await this.NavigationService.PopPopupAsync();
            });
            this.SaveCommand = new Command(async () =>
            {
                try
                {
                    this.InProgress = true;
                    // The member names of this anonymous object come from SenderId, Topic and
                    // Content, and Build<Message>() produces the Message that is sent from it.
                    var message = new
                    {
                        SenderId,
                        Topic,
                        Content
                    };
                    // With no receiver the message goes to all users.
                    await this.ApiEmployees.SendMessageAsync(message.Build<Message>());
                    await this.MainPage.DisplayAlert("Success", "Message sent!", "OK");
                    await this.NavigationService.PopPopupAsync();
                    // finally still runs after this return, so InProgress is cleared on success as
                    // well.
                    return;
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // A failed send shows nothing and leaves the popup open with its text; only
                    // the busy flag is reset, so the user can press Save again.
                    this.InProgress = false;
                }
            });
        }

        public override async System.Threading.Tasks.Task InitializeAsync(Action<object> action = null)
        {
            try
            {
                this.InProgress = true;
                // If the lookup throws, or returns null so that reading Name throws, the error is
                // swallowed and Sender keeps its previous value.
                this.Sender = (await this.SessionManager.EmployeeAsync(true)).Name;
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                this.InProgress = false;
            }
        }
    }
}
