/*
 * Gives every popup that derives from it the same entrance and exit. A popup grows in from scale
 * 1.2 over 400 ms and shrinks out to 0.8 over 300 ms, centered both ways, with the background
 * animated as well.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Controls
{
    /// <summary>
    /// The app's popups, all shown with the same scale animation.
    /// </summary>
    public class CustomPopupPage : PopupPage
    {
        public CustomPopupPage()
        {
            Animation = new ScaleAnimation
            {
                PositionIn = MoveAnimationOptions.Center,
                PositionOut = MoveAnimationOptions.Center,
                ScaleIn = 1.2,
                ScaleOut = 0.8,
                DurationIn = 400,
                DurationOut = 300,
                EasingIn = Easing.SinOut,
                EasingOut = Easing.SinIn,
                HasBackgroundAnimation = true
            };
        }
    }
}
