/*
 * Bare view model that only passes its navigation service and app settings to the base
 * constructor.
 */
using VALSANEX.CheckIn.Services;

namespace VALSANEX.CheckIn.ViewModels
{
    public class MasterDetailViewModel : BaseViewModel
    {
        public MasterDetailViewModel(INavigationService navigationService, AppSettings appSettings)
            : base(navigationService, appSettings)
        {
        }
    }
}
