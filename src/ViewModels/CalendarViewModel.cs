/*
 * Shows one day of journals. InitializeAsync picks today, and every real change of SelectedDate
 * starts LoadAsync. LoadAsync asks JournalsManager for that single day, replaces the list and
 * derives the entry and departure times from it. The shift-change button opens the petition popup,
 * and the topic tabs only record the chosen index.
 */
using System;
using System.Linq;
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
    /// The journals of the date chosen in the calendar, with the day's entry and departure times.
    /// </summary>
    public class CalendarViewModel : BaseViewModel
    {
        private JournalsManager JournalsManager { get; }

        private DateTime? selectedDate;
        private int tabTopicSelected;
        private string startAt;
        private string endAt;

        public ICommand ShiftChangeCommand { get; set; }
        public ICommand TabTopicCommand { get; set; }

        /// <summary>
        /// Choosing a date loads its journals.
        /// </summary>
        public DateTime? SelectedDate
        {
            get => selectedDate;
            set
            {
                // SetProperty's result keeps a repeat choice of the same day from reloading.
                // LoadAsync is started without being awaited, so the setter returns at once.
                if (SetProperty(ref selectedDate, value))
                {
                    LoadAsync();
                }
            }
        }

        public int TabTopicSelected
        {
            get => tabTopicSelected;
            set => SetProperty(ref tabTopicSelected, value);
        }

        public string StartAt
        {
            get => startAt;
            set => SetProperty(ref startAt, value);
        }

        public string EndAt
        {
            get => endAt;
            set => SetProperty(ref endAt, value);
        }

        public ObservableList<Journal> Journals { get; set; } = new ObservableList<Journal>();

        public CalendarViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, JournalsManager journalsManager)
            : base(navigationService, appSettings, sessionManager)
        {
            JournalsManager = journalsManager;
        }

        public override void Initialize()
        {
            ShiftChangeCommand = new Command(async () => await NavigationService.PushPopupPageAsync<ShiftChangePetitionViewModel>());
            TabTopicCommand = new Command((object selected) =>
            {
                // A parameter that does not parse selects tab 0.
                int.TryParse(selected?.ToString(), out int index);
                TabTopicSelected = index;
            });
        }

        public override Task InitializeAsync(Action<object> @delegate = null)
        {
            // Assigning the property rather than the field is what triggers the first load.
            SelectedDate = DateTime.Today;

            return Task.CompletedTask;
        }

        /// <summary>
        /// The entry is the day's first check-in and the departure its last check-out.
        /// </summary>
        private async Task LoadAsync()
        {
            try
            {
                InProgress = true;

                // A cleared selection falls back to today.
                var date = SelectedDate ?? DateTime.Today;
                // The same date bounds both ends, so one day is asked for.
                var journals = (await JournalsManager.GetAsync(date, date)).ToList();

                Journals.ResetWith(journals);
                // Takes the first check-in in the order the manager returned. If check-ins at
                // 08:00 and 13:00 come in time order, StartAt is "08:00". With none,
                // DefaultIfEmpty yields "--:--".
                StartAt = journals.Where(item => item.Kind == JournalKind.CheckIn).Select(item => item.EventAt.ToString("HH:mm")).DefaultIfEmpty("--:--").First();
                // Mirrors StartAt using the last check-out. Check-outs at 12:00 and 17:30 in time
                // order give "17:30"; with none, EndAt shows "--:--".
                EndAt = journals.Where(item => item.Kind == JournalKind.CheckOut).Select(item => item.EventAt.ToString("HH:mm")).DefaultIfEmpty("--:--").Last();
            }
            finally
            {
                InProgress = false;
            }
        }
    }
}
