/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML.
 */
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Views
{
    public partial class CalendarView : ContentPage
    {
        public CalendarView()
        {
            // Builds the controls declared in the paired XAML markup.
            InitializeComponent();
        }
    }
}
