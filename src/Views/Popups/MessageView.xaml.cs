/*
 * Code-behind for a popup page whose layout is declared entirely in its paired XAML.
 */
using VALSANEX.CheckIn.Behaviors;
using VALSANEX.CheckIn.Controls;
using VALSANEX.CheckIn.ViewModels.Popups;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Views.Popups
{
    public partial class MessageView : CustomPopupPage
    {
        public MessageView()
        {
            // Builds the XAML-declared controls, so no named element exists before this call.
            InitializeComponent();
        }
    }
}
