/*
 * Drives the home screen. On start and on each search, it asks the app settings which journal kind
 * is due for the session, sets the check button's title, icon and color from that kind, and
 * reloads the journal list for the chosen start and end days. The check command opens the check
 * popup, whose callback runs the same refresh, so the button and the list reflect a new check as
 * soon as it succeeds.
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
using Manager = VALSANEX.CheckIn.Localization.Manager;

namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// Home: the check button shows the kind of journal that is due, and the list shows the journals
    /// between the two chosen dates.
    /// </summary>
    public class JournalsViewModel : BaseViewModel
    {
        /// <summary>
        /// Set once in the constructor; UpdateAsync reads from it the journals between
        /// SearcherStartAt and SearcherEndAt.
        /// </summary>
        private JournalsManager JournalsManager { get; }

        private Color checkColor;
        private string checkIcon;
        private string checkTitle;
        private DateTime searcherStartAt;
        private DateTime searcherEndAt;

        public ICommand CheckCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        public Color CheckColor
        {
            get => checkColor;
            set => SetProperty(ref checkColor, value);
        }

        public string CheckIcon
        {
            get => checkIcon;
            set => SetProperty(ref checkIcon, value);
        }

        public string CheckTitle
        {
            get => checkTitle;
            set => SetProperty(ref checkTitle, value);
        }

        public DateTime SearcherStartAt
        {
            get => searcherStartAt;
            set => SetProperty(ref searcherStartAt, value);
        }

        public DateTime SearcherEndAt
        {
            get => searcherEndAt;
            set => SetProperty(ref searcherEndAt, value);
        }

        /// <summary>
        /// Read anew on every access, so it follows the clock past midnight; Initialize builds the
        /// default search range from it.
        /// </summary>
        public DateTime Today => DateTime.Today;

        public ObservableList<Journal> Journals { get; set; } = new ObservableList<Journal>();

        public JournalsViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, JournalsManager journalsManager)
            : base(navigationService, appSettings, sessionManager)
        {
            JournalsManager = journalsManager;
        }

        public override void Initialize()
        {
            // The default range runs from seven days before today through today, so on the 10th
            // the list covers the 3rd to the 10th.
            SearcherStartAt = Today.AddDays(-7);
            SearcherEndAt = Today;

            // After a successful check the popup calls back, so the button and the list are refreshed.
            CheckCommand = new Command(async () => await NavigationService.PushPopupPageAsync<JournalCheckViewModel>(async _ => await UpdateAsync()));
            SearchCommand = new Command(async () => await UpdateAsync());
        }

        /// <summary>
        /// The delegate is ignored; the first load is the same refresh that a search or a finished
        /// check triggers.
        /// </summary>
        public override Task InitializeAsync(Action<object> @delegate = null) => UpdateAsync();

        private async Task UpdateAsync()
        {
            try
            {
                // InProgress is cleared in finally, so a failed lookup or load still ends the busy
                // state.
                InProgress = true;

                var kind = await AppSettings.CurrentJournalKindAsync(SessionManager);

                // The localization key is built from the enum name, so JournalKind.CheckIn is
                // looked up for the check-in kind.
                CheckTitle = Manager.Get($"JournalKind.{kind}");
                // CheckIn gets one glyph and the GrayAqua resource; every other kind shares the
                // second glyph and Red.
                CheckIcon = kind == JournalKind.CheckIn ? "\uF2F6" : "\uF2F5";
                CheckColor = (Color)Application.Current.Resources[kind == JournalKind.CheckIn ? "GrayAqua" : "Red"];

                // Reached only after the kind lookup and the resource reads succeed; an exception
                // at an earlier step leaves the previous list in place and goes to AlertAsync.
                Journals.ResetWith(await JournalsManager.GetAsync(SearcherStartAt, SearcherEndAt));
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
