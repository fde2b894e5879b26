/*
 * Code-behind for a compiled XAML Frame control; it only loads its XAML content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VALSANEX.CheckIn.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActivityIndicator : Frame
	{
		public ActivityIndicator ()
		{
			InitializeComponent ();
		}
	}
}
