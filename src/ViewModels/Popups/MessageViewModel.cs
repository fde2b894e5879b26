/*
 * Backs a popup that sends a message to one user. InitializeAsync must be given the target User:
 * it fills Receiver and ReceiverId from it and Sender from the session employee, and it raises an
 * alert on any error. Save packs SenderId, ReceiverId, Topic and Content into a Message and sends
 * it through Api.Employees. It then shows a success alert and closes the popup, while Cancel only
 * closes it.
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
    public class MessageViewModel
        : BaseViewModel
    {
        private string content;
        private string receiver;
        private string sender;
        private string topic;
        /// <summary>
        /// ReceiverId stays 0 until InitializeAsync parses the user's Id, and Save sends whatever
        /// value it holds when pressed.
        /// </summary>
        private int ReceiverId { get; set; }
        private int SenderId { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand SaveCommand { get; set; }

        public string Content
        {
            get => this.content;
            set => this.SetProperty(ref this.content, value);
        }

        public string Receiver
        {
            get => this.receiver;
            set => this.SetProperty(ref this.receiver, value);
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

        public MessageViewModel(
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
                    // The shape matches the global popup's message, with ReceiverId added to
                    // address a single recipient.
                    var message = new
                    {
                        SenderId,
                        ReceiverId,
                        Topic,
                        Content
                    };
                    await this.ApiEmployees.SendMessageAsync(message.Build<Message>());
                    await this.MainPage.DisplayAlert("Success", "Message sent!", "OK");
                    await this.NavigationService.PopPopupAsync();
                    return;
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    // A failed send is swallowed with no alert, unlike the errors in
                    // InitializeAsync, and the popup stays open for another try.
                    this.InProgress = false;
                }
            });
        }

        public override async System.Threading.Tasks.Task InitializeAsync(object data)
        {
            try
            {
                this.InProgress = true;
                // Anything that is not a User, including null, throws here. The catch below
                // shows it, and the method returns with InProgress false.
                if (!(data is User user))
                {
                    throw new InvalidCastException(nameof(MessageViewModel));
                }

                // Receiver is set before the Id is parsed, so if parsing fails the name is already
                // shown while ReceiverId keeps its old value.
                this.Receiver = user.FullName;
                // int.Parse throws FormatException for text such as "abc" and OverflowException
                // beyond int range, and both go to the catch; "42" gives 42.
                this.ReceiverId = int.Parse(user.Id);

                // Awaited while InProgress is still true, so the busy state shows during the
                // fetch. Any exception it raises is shown like the type check above.
                var employee = await this.SessionManager.EmployeeAsync(true);
                // A null employee makes this line throw NullReferenceException, which is handled
                // by the same catch.
                this.Sender = employee.Name;
            }
            catch (Exception ex)
            {
                // finally runs only after AlertAsync completes, so InProgress stays true until
                // then.
                await this.AlertAsync(ex);
            }
            finally
            {
                this.InProgress = false;
            }
        }
    }
}
