/*
 * Content page whose code-behind loads its compiled XAML layout, then hides the navigation bar.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignInview : ContentPage
    {
        public SignInview()
        {
            InitializeComponent();

            // This setting only takes effect when the page is shown inside a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
