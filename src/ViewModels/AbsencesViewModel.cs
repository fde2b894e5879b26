/*
 * Drives the absences screen. Initialize sets both dates to today and wires the commands;
 * InitializeAsync then loads the user's name from the session. Submitting checks the type and
 * reason, posts the absence and clears those two fields. Switching to tab 1 fetches the history
 * anew each time. Every API failure goes through AlertAsync, and InProgress is true only while a
 * request runs.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using VALSANEX.CheckIn.ViewModels.Popups;
using Xamarin.Forms;
using Manager = VALSANEX.CheckIn.Localization.Manager;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// Absence requests: tab 0 sends a request (type, dates and reason), tab 1 lists the employee's
    /// absences.
    /// </summary>
    public class AbsencesViewModel : BaseViewModel
    {
        private Api.Employees ApiEmployees { get; }

        private int tabSelected;
        private object absenceType;
        private DateTime initAt;
        private DateTime endAt;
        private string reason;
        private string userName;

        public ICommand TabCommand { get; set; }
        public ICommand AbsenceTypeCommand { get; set; }
        public ICommand InitAtCommand { get; set; }
        public ICommand EndAtCommand { get; set; }
        public ICommand SubmitCommand { get; set; }

        public int TabSelected
        {
            get => tabSelected;
            set => SetProperty(ref tabSelected, value);
        }

        /// <summary>
        /// The item chosen in the absence types popup: its Text is shown, its Value is sent.
        /// </summary>
        public object AbsenceType
        {
            get => absenceType;
            set => SetProperty(ref absenceType, value);
        }

        public DateTime InitAt
        {
            get => initAt;
            set => SetProperty(ref initAt, value);
        }

        public DateTime EndAt
        {
            get => endAt;
            set => SetProperty(ref endAt, value);
        }

        public string Reason
        {
            get => reason;
            set => SetProperty(ref reason, value);
        }

        public string UserName
        {
            get => userName;
            set => SetProperty(ref userName, value);
        }

        public ObservableList<Absence> Items { get; set; } = new ObservableList<Absence>();

        public AbsencesViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, Api.Employees apiEmployees)
            : base(navigationService, appSettings, sessionManager)
        {
            ApiEmployees = apiEmployees;
        }

        public override void Initialize()
        {
            InitAt = DateTime.Today;
            EndAt = DateTime.Today;

            // The tab index arrives as a command parameter of any type. Anything that does not
            // parse becomes 0, which shows the request form.
            TabCommand = new Command(async (object selected) =>
            {
                int.TryParse(selected?.ToString(), out int index);
                TabSelected = index;

                // The history is reloaded on every switch to tab 1 and is not cached.
                if (index == 1)
                {
                    await HistoryAsync();
                }
            });
            // The popup hands its chosen item back through the callback, which assigns it to
            // AbsenceType.
            AbsenceTypeCommand = new Command(async () => await NavigationService.PushPopupPageAsync<AbsenceTypesViewModel>(item => AbsenceType = item));
            // On cancel DateAsync returns the current value, so InitAt is reassigned to itself and
            // SetProperty raises nothing.
            InitAtCommand = new Command(async () => InitAt = await DateAsync("InitAt", InitAt));
            EndAtCommand = new Command(async () => EndAt = await DateAsync("EndAt", EndAt));
            SubmitCommand = new Command(async () => await SubmitAsync());
        }

        public override async Task InitializeAsync(Action<object> @delegate = null)
        {
            try
            {
                // Only the name is kept. If the call fails, UserName stays as it was and the error
                // is shown.
                UserName = (await SessionManager.EmployeeAsync(true)).Name;
            }
            catch (Exception ex)
            {
                await AlertAsync(ex);
            }
        }

        /// <summary>
        /// Asks for a date (yyyy-MM-dd); a cancelled or unreadable answer keeps the current one.
        /// </summary>
        private async Task<DateTime> DateAsync(string titleKey, DateTime current)
        {
            // initialValue pre-fills the current date in the same pattern the parse below expects.
            var text = await MainPage.DisplayPromptAsync(Manager.Get(titleKey), Manager.Get("Absence.DateFormat"),
                Manager.Get("Accept"), Manager.Get("Cancel"), initialValue: current.ToString("yyyy-MM-dd"));

            // Only a zero-padded year-month-day parses. A cancelled prompt gives null, and a
            // single-digit month fails the exact pattern; both return current.
            return DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var value)
                ? value
                : current;
        }

        private async Task SubmitAsync()
        {
            // This check runs before InProgress is set, so an incomplete form never shows the
            // indicator or reaches the server.
            if (AbsenceType == null || string.IsNullOrWhiteSpace(Reason))
            {
                await MainPage.DisplayAlert(Manager.Get("Alert"), Manager.Get("Absence.Missing"), Manager.Get("Accept"));
                return;
            }

            try
            {
                InProgress = true;

                // The chosen item's Value is read dynamically as a string and parsed as an
                // AbsenceType member name. A value that names no member throws here, and the error
                // is shown and logged as internal by AlertAsync.
                await ApiEmployees.CreateAbsenceAsync(new Absence
                {
                    Type = Enum.Parse<Models.Entities.AbsenceType>((string)((dynamic)AbsenceType).Value),
                    StartAt = InitAt,
                    EndAt = EndAt,
                    Reason = Reason
                });

                // Type and reason are cleared only after the server accepts the request; the dates
                // stay for the next one.
                AbsenceType = null;
                Reason = null;

                await MainPage.DisplayAlert(Manager.Get("Alert"), Manager.Get("Absence.Sent"), Manager.Get("Accept"));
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

        private async Task HistoryAsync()
        {
            try
            {
                InProgress = true;
                // The fetch completes before ResetWith runs, so a failed fetch leaves the previous
                // history on screen.
                Items.ResetWith(await ApiEmployees.AbsencesAsync());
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
