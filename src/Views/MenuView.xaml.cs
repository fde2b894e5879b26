/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views {
    [XamlCompilation (XamlCompilationOptions.Compile)]
    public partial class MenuView : ContentPage {
        public MenuView () {
            // Builds the controls declared in XAML; they don't exist before this call.
            InitializeComponent ();
        }
    }
}
