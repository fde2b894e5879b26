// Stand-in for the FFImageLoading.Forms library (no registry here serves it): only the members the app uses.
namespace FFImageLoading.Work
{
    // A change applied to a loaded picture (the stand-in keeps it only as a setting).
    public interface ITransformation
    {
    }
}
