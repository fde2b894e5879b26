/*
 * A popup that lists every AbsenceType value, closes itself when one is tapped and then hands that
 * item to the callback given to InitializeAsync. Cancel closes it without calling back.
 */
using VALSANEX.CheckIn.Models.Collections;
using VALSANEX.CheckIn.Models.Entities;
using VALSANEX.CheckIn.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.ViewModels.Popups
{
    public class AbsenceTypesViewModel : BaseViewModel
    {
        public ICommand CancelCommand { get; set; }
        public ICommand SelectedCommand { get; set; }

        public ObservableList<Object> Items { get; set; } = new ObservableList<object>();

        public AbsenceTypesViewModel(INavigationService navigationService, AppSettings appSettings) : base(navigationService, appSettings)
        {

        }

        public override void Initialize()
        {
            CancelCommand = new Command(async () =>
            {
                await NavigationService.PopPopupAsync();
            });

            SelectedCommand = new Command<Object>(async (Object item) =>
            {
                try
                {
                    // The popup is closed before the delegate runs, so the callback starts after
                    // the popup is gone. Exceptions from either step are shown.
                    await NavigationService.PopPopupAsync();

                    if (Delegate != null)
                        Delegate.Invoke(item);
                }
                catch (Exception ex) { await AlertAsync(ex); }
            });
        }

        public override Task InitializeAsync(Action<object> action = null)
        {
            // The callback is kept in Delegate for SelectedCommand, and base.InitializeAsync is
            // then called without it.
            Delegate = action;

            // Each item pairs display text with the raw enum name: a name A_B shows as "A B" while
            // Value stays "A_B". Items are anonymous objects, so the callback receives one of
            // those rather than an AbsenceType.
            var absences = Enum.GetNames(typeof(AbsenceType)).Select(value => new { Text = value.Replace("_", " "), Value = value });
            Items.ResetWith(absences);

            return base.InitializeAsync();
        }
    }
}
