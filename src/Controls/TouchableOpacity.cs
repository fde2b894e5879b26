using TouchEffect;
using Xamarin.Forms;

namespace VALSANEX.CheckIn.Controls
{
    /// <summary>
    /// A tappable area that fades while pressed; its command comes from TouchEff.Command.
    /// </summary>
    public class TouchableOpacity : ContentView
    {
        public TouchableOpacity()
        {
            TouchEff.SetPressedOpacity(this, 0.6);
        }
    }
}
