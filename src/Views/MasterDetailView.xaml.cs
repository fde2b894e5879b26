/*
 * Loads this view's compiled XAML markup and turns off the navigation bar for it.
 */
using VALSANEX.CheckIn.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterDetailView
    {   
        public MasterDetailView()
        {
            InitializeComponent();
            // A NavigationPage reads this attached property when the view is shown inside it.
            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
