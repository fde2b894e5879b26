/*
 * Xamarin.Forms page code-behind; its constructor only builds the controls declared in XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VALSANEX.CheckIn.Behaviors;

namespace VALSANEX.CheckIn.Views
{
    public partial class ProfileView : ContentPage
    {
        public ProfileView()
        {
            InitializeComponent();
        }
    }
}
