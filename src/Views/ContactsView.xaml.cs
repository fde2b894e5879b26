/*
 * Code-behind for a build-time-compiled XAML page that only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsView : ContentPage
    {
        public ContactsView()
        {
            // Creates the XAML-defined controls before anything uses them.
            this.InitializeComponent();
        }
    }
}
