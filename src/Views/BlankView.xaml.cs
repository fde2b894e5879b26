/*
 * A compiled-XAML page that loads its markup and hides the navigation bar when constructed.
 */
using TouchEffect.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlankView : ContentPage
    {
        public BlankView()
        {
            InitializeComponent();
            // This setting only takes effect when the page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        private void TouchEff_Completed(VisualElement sender, TouchCompletedEventArgs args)
        {
        }
    }
}
