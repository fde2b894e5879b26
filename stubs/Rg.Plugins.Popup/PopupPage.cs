// Stand-in for the Rg.Plugins.Popup library (no registry here serves it): only the members the app calls.
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        // Kept only so XAML can set it; the stand-in does not animate.
        public IPopupAnimation Animation { get; set; }
    }
}
