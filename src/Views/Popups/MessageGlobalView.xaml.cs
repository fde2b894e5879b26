/*
 * Page derived from CustomPopupPage, with its content declared in XAML.
 */
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Views.Popups
{
    public partial class MessageGlobalView : Controls.CustomPopupPage
    {
        public MessageGlobalView()
        {
            // Builds the controls declared in the paired XAML markup.
            this.InitializeComponent();
        }
    }
}
