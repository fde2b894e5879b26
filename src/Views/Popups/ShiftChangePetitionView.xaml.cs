/*
 * Code-behind for a CustomPopupPage view whose XAML markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShiftChangePetitionView : Controls.CustomPopupPage
    {
        public ShiftChangePetitionView()
        {
            // Builds the controls declared in XAML, so it must run before any of them are touched.
            InitializeComponent();
        }
    }
}
