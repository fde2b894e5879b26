/*
 * Popup page for the Rg.Plugins.Popup library, with its layout declared in XAML compiled at build
 * time.
 */
using Rg.Plugins.Popup.Pages;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using VALSANEX.CheckIn.Models;
using VALSANEX.CheckIn.Localization;

namespace VALSANEX.CheckIn.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AbsenceTypesView : PopupPage
    {
        public AbsenceTypesView()
        {
            // Builds the XAML-declared elements, so they exist only after this call.
            InitializeComponent();
        }
    }
}
