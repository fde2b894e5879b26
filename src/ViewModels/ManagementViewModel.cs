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
        private int tabSelected;
        private int tabCompletedSelected;

        private AbsenceStatus CurrentAbsenceStatus
        {
            get
            {
                // Any value other than 0 maps to Rejected, so a third completed tab would show
                // rejected items too.
                return TabCompletedSelected == 0 ? AbsenceStatus.Approved : AbsenceStatus.Rejected;
            }
        }

        #region Commands

        public ICommand ApproveCommand { get; set; }
        public ICommand RejectCommand { get; set; }
        public ICommand TabCommand { get; set; }
        public ICommand TabCompletedCommand { get; set; }

        #endregion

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

        public ObservableList<Absence> Pending { get; set; } = new ObservableList<Absence>();

        public ObservableList<Absence> Completed { get; set; } = new ObservableList<Absence>();

        public ManagementViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager) : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            // Commands are built in Initialize rather than the constructor, so they stay null
            // until Initialize has run.
            ApproveCommand = new Command<Absence>(async (Absence item) =>
            {
                try
                {
                    // InProgress is set before the confirmation prompt and cleared in finally, so
                    // it is reset whether the user cancels or an exception is swallowed.
                    InProgress = true;

                    var confirmed = await MainPage.DisplayAlert("Approvement", "Do you want to approve this absence request?", "Accept", "Cancel");

                    if (confirmed)
                    {
                        // The delay runs before removal, so the row stays visible while InProgress
                        // is true and then disappears.
                        await Task.Delay(400);
                        // Remove is by reference; an item no longer in Pending is simply not
                        // removed, and the success alert still shows.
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

            RejectCommand = new Command<Absence>(async (Absence item) =>
            {
                try
                {
                    InProgress = true;

                    var confirmed = await MainPage.DisplayAlert("Rejection", "Do you want to eject this absence request?", "Accept", "Cancel");

                    if (confirmed)
                    {
                        await Task.Delay(400);
                        // Approve and Reject both only remove the item from Pending; the item is
                        // never added to Completed here.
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
                // The TryParse result is ignored, so a null or non-numeric parameter leaves index
                // at 0 and selects the first tab.
                int.TryParse(selected?.ToString(), out int index);
                TabSelected = index;
            });

            TabCompletedCommand = new Command(async (object selected) =>
            {
                // Index 0 here means Approved and any other value means Rejected, through
                // CurrentAbsenceStatus.
                int.TryParse(selected?.ToString(), out int index);
                TabCompletedSelected = index;
                // This waits for the update before the command finishes, but Command does not
                // await it, so taps can overlap.
                await UpdateAsync();
            });
        }

        public async override Task InitializeAsync(Action<object> @delegate = null)
        {
            try
            {
                InProgress = true;
                await Task.Delay(400);
                Pending.ResetWith(Items(AbsenceStatus.Pending));
                Completed.ResetWith(Items(CurrentAbsenceStatus));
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
                await Task.Delay(400);
                Completed.ResetWith(Items(CurrentAbsenceStatus));
            }
            catch (Exception)
            {
            }
            finally
            {
                InProgress = false;
            }
        }

        #region MOCK 

        private List<Absence> Items(AbsenceStatus absenceStatus)
        {
            // Each call draws fresh random values, so reasons and hours differ on every call. Each
            // offset is between 1 and 99 hours before now.
            Random r = new Random();
            Func<int> rand = () => r.Next(1, 100);

            return new List<Absence>
            {
                new Absence { Status = absenceStatus, Reason = "I'm tired " + rand(), CreatedAt = DateTime.Now.AddHours(-rand()), StartAt =  DateTime.Now.AddHours(-rand()), EndAt = DateTime.Now.AddHours(-rand()) },
                new Absence { Status = absenceStatus, Reason = "So mush stress " + rand(), CreatedAt = DateTime.Now.AddHours(-rand()), StartAt =  DateTime.Now.AddHours(-rand()), EndAt = DateTime.Now.AddHours(-rand()) },
                new Absence { Status = absenceStatus, Reason = "Bite me " + rand(), CreatedAt = DateTime.Now.AddHours(-rand()), StartAt =  DateTime.Now.AddHours(-rand()), EndAt = DateTime.Now.AddHours(-rand()) },
                new Absence { Status = absenceStatus, Reason = "I like you " + rand(), CreatedAt = DateTime.Now.AddHours(-rand()), StartAt =  DateTime.Now.AddHours(-rand()), EndAt = DateTime.Now.AddHours(-rand()) }
            };
        }

        #endregion
    }
}
