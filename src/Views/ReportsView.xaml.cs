using VALSANEX.CheckIn.ViewModels;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Views
{
    public partial class ReportsView : ContentPage
    {
        public ReportsView()
        {
            // Loads the page's controls from its XAML before any of them are used.
            InitializeComponent();

        }
    }
}
