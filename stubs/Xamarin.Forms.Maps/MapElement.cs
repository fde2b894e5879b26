// Stand-in for the Xamarin.Forms.Maps library (no registry here serves it): only the members the app uses.
namespace Xamarin.Forms.Maps
{
    public abstract class MapElement : BindableObject
    {
    }
}
