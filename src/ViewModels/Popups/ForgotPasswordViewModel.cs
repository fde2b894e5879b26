/*
 * Popup view model that keeps a settable OnFinished callback and, after base initialization,
 * stores the current local time as a tick-count string.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public partial class ForgotPasswordViewModel: BaseViewModel
    {
    public Action OnFinished { get; set; }

    public string DateTimeNow { get; set; }

    public ForgotPasswordViewModel()
    {
    }

    public override async Task InitializeAsync(object navigationData)
    {
        await base.InitializeAsync(navigationData);

        // Runs after the base call, so DateTimeNow is set only once base initialization has
        // completed.
        DateTimeNow = DateTime.Now.Ticks.ToString();
    }
    }
}
