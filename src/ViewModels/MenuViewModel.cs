/*
 * Builds the side menu: items that each present one detail page or sign out, the language list,
 * the version label and the signed-in employee's name. Everything except the name is set before
 * Initialize first awaits, so it already exists when the caller regains control. The name arrives
 * only after the employee lookup finishes. Choosing a language saves its code, switches the
 * localization manager and starts navigation over.
 */
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Services;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Manager = VALSANEX.CheckIn.Localization.Manager;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// A menu entry whose IsSelected raises change notification so the view can highlight it;
    /// Title, Icon and Command are plain properties set once.
    /// </summary>
    public class MenuItem : BindableBase
    {
        private bool isSelected;

        public ICommand Command { get; set; }

        public string Title { get; set; }

        public string Icon { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

    }

    public class MenuViewModel : BaseViewModel
    {
        private string applicationVersion;

        private ImageSource avatar;

        private string userName;

        private Localization.Language selectedLanguage;

        private bool showAvatar;

        /// <summary>
        /// A plain list assigned once in Initialize; replacing it later would raise no change
        /// notification.
        /// </summary>
        public List<MenuItem> Items { get; set; }

        public ICommand SelectedIndexChangedCommand { get; set; }

        public string ApplicationVersion
        {
            get { return applicationVersion; }
            set { SetProperty(ref applicationVersion, value); }
        }

        public ImageSource Avatar
        {
            get { return avatar; }
            // Setting any value, null included, turns ShowAvatar on, and nothing here turns it off
            // again.
            set { SetProperty(ref avatar, value); ShowAvatar = true; }
        }

        public string Username
        {
            get { return userName; }
            set { SetProperty(ref userName, value); }
        }

        public VALSANEX.CheckIn.Localization.Language SelectedLanguage
        {
            get { return selectedLanguage; }
            set { SetProperty(ref selectedLanguage, value); }
        }

        public bool ShowAvatar
        {
            get { return showAvatar; }
            set { SetProperty(ref showAvatar, value); }
        }

        public ObservableList<VALSANEX.CheckIn.Localization.Language> Languages { get; set; } = new ObservableList<Localization.Language>();

        public MenuViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager) : base(navigationService, appSettings, sessionManager)
        {

        }

        /// <summary>
        /// Callers cannot await this async void method; the code up to the employee lookup runs
        /// synchronously.
        /// </summary>
        public override async void Initialize()
        {
            ApplicationVersion = "v" + AppInfo.VersionString;
            // Only the first entry starts selected. Each command presents its view model as the
            // detail page. Titles come from Manager.Get when the list is built, so they use the
            // language that is current when Initialize runs.
            Items = new List<MenuItem>
            {
                new MenuItem {Icon = "\uF015", IsSelected = true, Title = Manager.Get("Menu.Home"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<JournalsViewModel>();})},
                new MenuItem {Icon = "\uF2BB", Title = Manager.Get("Menu.Profile"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<ProfileViewModel>();})},
                new MenuItem {Icon = "\uF5A0", Title = Manager.Get("Menu.Geofences"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<GeofencesViewModel>();})},
                new MenuItem {Icon = "\uF274", Title = Manager.Get("Menu.Absences"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<AbsencesViewModel>();})},
                new MenuItem {Icon = "\uF133", Title = Manager.Get("Menu.Calendar"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<CalendarViewModel>();})},
                new MenuItem {Icon = "\uF0C0", Title = Manager.Get("Menu.Contacts"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<ContactsViewModel>();})},
                new MenuItem {Icon = "\uF0AE", Title = Manager.Get("Menu.Management"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<ManagementViewModel>();})},
                new MenuItem {Icon = "\uF080", Title = Manager.Get("Menu.Reports"), Command = new Command(async () => { await NavigationService.PresentDetailAsync<ReportsViewModel>();})},
                new MenuItem {Icon = "\uF057", Title = Manager.Get("Menu.SignOut"), Command = new Command(async () => {
                    // InProgress is set just before the try, and the finally block clears it
                    // whether sign-out succeeds or fails.
                    InProgress = true;
                    try
                    {
                        // A blank page is shown first, then the session is ended, and only then is
                        // navigation started again. If any step throws, the later steps are
                        // skipped and the error is shown through AlertAsync.
                        await NavigationService.PresentBlank();
                        await SessionManager.SignOutAsync();
                        await NavigationService.InitializeAsync(false);
        
                    }
                    catch (Exception ex) { await AlertAsync(ex); }
                    finally { InProgress = false; }
                })},
            };

            Languages.AddRange(Manager.Languages);
            SelectedLanguage = Manager.CurrentLanguage;
            SelectedIndexChangedCommand = new Command(() =>
            {
                // Stores the chosen language's code in AppSettings, switches Manager to it and
                // then starts navigation over with true; the restart is not awaited.
                AppSettings.EmployeeLanguage = SelectedLanguage.Code;
                Manager.Update(SelectedLanguage);
                NavigationService.InitializeAsync(true);
            });

            try
            {
                // A cached employee is used for the menu name; an expired session is renewed once.
                Models.Entities.Employee employee = await SessionManager.EmployeeAsync(retryOperation: true);
                Username = employee.Name;
            }

            catch (HandledException hex)
            {
                await MainPage.DisplayAlert(Manager.Get("Error"), hex.Message, Manager.Get("Accept"));
            }

            catch (Exception ex)
            {
                await MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("InternalError"), Manager.Get("Accept"));
                LoggerManager.CaptureException(ex);
            }
        }
    }
}
