/*
 * Loads the signed-in employee from the session manager when the profile page initializes and
 * exposes it through Employee. InProgress stays raised for the duration of the load.
 */
using System.Threading.Tasks;
using VALSANEX.CheckIn.Errors;
using VALSANEX.CheckIn.Localization;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;

namespace VALSANEX.CheckIn.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        private Employee employee;
        public Employee Employee
        {
            get { return this.employee; }
            set { SetProperty(ref this.employee, value); }
        }

        public ProfileViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager)
            : base(navigationService, appSettings, sessionManager)
        {
        }

        public override async Task InitializeAsync(System.Action<object> action = null)
        {
            try
            {
                this.InProgress = true;
                // Employee is assigned only when EmployeeAsync succeeds, so on failure it keeps
                // its previous value.
                this.Employee = await this.SessionManager.EmployeeAsync(true);
            }
            catch (HandledException e)
            {
                // HandledException messages are shown as they are. Any other exception gets the
                // generic localized InternalError text and is logged.
                await this.MainPage.DisplayAlert(Manager.Get("Error"), e.Message, Manager.Get("Accept"));
            }
            catch (System.Exception e)
            {
                await this.MainPage.DisplayAlert(Manager.Get("Error"), Manager.Get("InternalError"), Manager.Get("Accept"));
                LoggerManager.CaptureException(e);
            }
            finally
            {
                // Runs on success and on both failure paths, so the busy flag is always cleared.
                this.InProgress = false;
            }
        }
    }
}
