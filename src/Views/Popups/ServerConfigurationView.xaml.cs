/*
 * Code-behind for a popup page whose layout comes from XAML compiled at build time.
 */
using VALSANEX.CheckIn.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerConfigurationView : Controls.CustomPopupPage
    {
        public ServerConfigurationView()
        {
            // Builds the XAML-defined controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
