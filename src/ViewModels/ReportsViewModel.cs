/*
 * Tracks which report tab is selected by updating TabSelected from the parameter passed to
 * TabCommand. The command exists only after Initialize runs.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using VALSANEX.CheckIn.Managers;
using VALSANEX.CheckIn.Services;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels
{
    public class ReportsViewModel : BaseViewModel
    {
        public ICommand TabCommand { get; set; }

        private int tabSelected;
        public int TabSelected
        {
            get { return this.tabSelected; }
            set { SetProperty(ref this.tabSelected, value); }
        }

        public ReportsViewModel(INavigationService navigationService, AppSettings appSettings, SessionManager sessionManager)
            : base(navigationService, appSettings, sessionManager)
        {
        }

        public override void Initialize()
        {
            TabCommand = new Command((selected) =>
            {
                // TryParse leaves value at 0 on failure, so a null or non-numeric parameter
                // selects tab 0; for example "2" gives 2 and "abc" gives 0.
                int.TryParse(selected?.ToString(), out var value);
                this.TabSelected = value;
            });
        }
    }
}
