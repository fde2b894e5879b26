/*
 * Loads and updates the absence requests a manager reviews. Pending requests are fetched in
 * InitializeAsync. The second list holds either approved or rejected requests, chosen by
 * TabCompletedSelected, and is fetched again whenever the completed tab changes. Approving or
 * rejecting asks for confirmation, sends the new status to the API and removes the item from
 * Pending, but those commands do not refresh Completed. The commands are created in Initialize, so
 * they are null until it has run.
 */
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels
{
    public class ManagementViewModel : BaseViewModel
    {
        private Api.Employees ApiEmployees { get; }

        private int tabSelected;
        private int tabCompletedSelected;

        /// <summary>
        /// Maps the completed-tab index to a status: 0 gives Approved, and every other value, such
        /// as 1, gives Rejected.
        /// </summary>
        private AbsenceStatus CurrentAbsenceStatus
        {
            get
            {
                return TabCompletedSelected == 0 ? AbsenceStatus.Approved : AbsenceStatus.Rejected;
            }
        }

        #region Commands

        public ICommand ApproveCommand { get; set; }
        public ICommand RejectCommand { get; set; }
        public ICommand TabCommand { get; set; }
        public ICommand TabCompletedCommand { get; set; }

        #endregion

        /// <summary>
        /// Index of the outer tab; setting it only raises change notification and loads nothing.
        /// </summary>
        public int TabSelected
        {
            get { return tabSelected; }
            set { SetProperty(ref tabSelected, value); }
        }

        public int TabCompletedSelected
        {
            get { return tabCompletedSelected; }
            set { SetProperty(ref tabCompletedSelected, value); }
        }

        /// <summary>
        /// Both lists are refilled through ResetWith rather than reassigned, so a bound view keeps
        /// the same collection object.
        /// </summary>
        public ObservableList<Absence> Pending { get; set; } = new ObservableList<Absence>();

        public ObservableList<Absence> Completed { get; set; } = new ObservableList<Absence>();

        public ManagementViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager, Api.Employees apiEmployees) : base(navigationService, appSettings, sessionManager)
        {
            ApiEmployees = apiEmployees;
        }

        public override void Initialize()
        {
            ApproveCommand = new Command<Absence>(async (Absence item) =>
            {
                try
                {
                    // InProgress is raised before the confirmation dialog, so it stays set while
                    // the user decides; the finally block clears it on every path, including
                    // cancel and failure.
                    InProgress = true;

                    var confirmed = await MainPage.DisplayAlert("Approvement", "Do you want to approve this absence request?", "Accept", "Cancel");

                    // On cancel nothing is sent. If the API call throws, the item stays in Pending
                    // and the exception is caught below with no message shown.
                    if (confirmed)
                    {
                        // The server's answer comes before removal, so the row stays visible while
                        // InProgress is true and then disappears.
                        await ApiEmployees.SetAbsenceStatusAsync(item.Id, AbsenceStatus.Approved);
                        Pending.Remove(item);
                        await MainPage.DisplayAlert("Success!", "Absence approved!", "Accept");
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    InProgress = false;
                }
            });

            // Same flow as ApproveCommand, with the Rejected status.
            RejectCommand = new Command<Absence>(async (Absence item) =>
            {
                try
                {
                    InProgress = true;

                    var confirmed = await MainPage.DisplayAlert("Rejection", "Do you want to eject this absence request?", "Accept", "Cancel");

                    if (confirmed)
                    {
                        await ApiEmployees.SetAbsenceStatusAsync(item.Id, AbsenceStatus.Rejected);
                        Pending.Remove(item);
                        await MainPage.DisplayAlert("Success!", "Absence rejected!", "Accept");
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    InProgress = false;
                }
            });

            TabCommand = new Command((object selected) =>
            {
                // TryParse leaves index at 0 when selected is null or not numeric, so such a value
                // selects the first tab, while "1" selects the second.
                int.TryParse(selected?.ToString(), out int index);
                TabSelected = index;
            });

            TabCompletedCommand = new Command(async (object selected) =>
            {
                int.TryParse(selected?.ToString(), out int index);
                TabCompletedSelected = index;
                // The completed list depends on CurrentAbsenceStatus, so it is fetched again after
                // the index changes.
                await UpdateAsync();
            });
        }

        public async override Task InitializeAsync(Action<object> @delegate = null)
        {
            try
            {
                InProgress = true;
                // The two requests run one after the other; if the first throws, the second is
                // skipped and Completed keeps its previous content.
                Pending.ResetWith(await ApiEmployees.AbsenceRequestsAsync(AbsenceStatus.Pending));
                Completed.ResetWith(await ApiEmployees.AbsenceRequestsAsync(CurrentAbsenceStatus));
            }
            catch (Exception)
            {
            }
            finally
            {
                InProgress = false;
            }
        }

        private async Task UpdateAsync()
        {
            try
            {
                InProgress = true;
                Completed.ResetWith(await ApiEmployees.AbsenceRequestsAsync(CurrentAbsenceStatus));
            }
            catch (Exception)
            {
            }
            finally
            {
                InProgress = false;
            }
        }
    }
}
