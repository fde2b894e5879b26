/*
 * Lists the users the employee can message. The list loads once when the page initializes and
 * again on each search, both times with the current Query. Picking a user opens the message popup
 * with that user as its data. The global button opens the global message popup.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.ViewModels.Popups;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// The users one can write to, narrowed by the search text.
    /// </summary>
    public class ContactsViewModel : BaseViewModel
    {
        private Api.Employees ApiEmployees { get; }

        private string query;

        public ICommand MessageGlobalCommand { get; set; }
        public ICommand SearchCommand { get; set; }
        public ICommand SelectedCommand { get; set; }

        public string Query
        {
            get => query;
            set => SetProperty(ref query, value);
        }

        public ObservableList<User> Users { get; set; } = new ObservableList<User>();

        public ContactsViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, Api.Employees apiEmployees)
            : base(navigationService, appSettings, sessionManager)
        {
            ApiEmployees = apiEmployees;
        }

        public override void Initialize()
        {
            MessageGlobalCommand = new Command(async () => await NavigationService.PushPopupPageAsync<MessageGlobalViewModel>());
            SearchCommand = new Command(async () => await SearchAsync());
            // The tapped User is handed to the popup as its initialization data.
            SelectedCommand = new Command<User>(async user => await NavigationService.PushPopupPageAsync<MessageViewModel, User>(user));
        }

        /// <summary>
        /// The first load uses Query as it stands; when it is still null, UsersAsync sends an empty
        /// query.
        /// </summary>
        public override Task InitializeAsync(Action<object> @delegate = null) => SearchAsync();

        private async Task SearchAsync()
        {
            try
            {
                InProgress = true;
                // The list is replaced rather than appended, so each search shows only its own
                // results. On failure the old results stay.
                Users.ResetWith(await ApiEmployees.UsersAsync(Query));
            }
            catch (Exception ex)
            {
                await AlertAsync(ex);
            }
            finally
            {
                InProgress = false;
            }
        }
    }
}
