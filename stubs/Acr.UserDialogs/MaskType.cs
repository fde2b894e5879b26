// Stand-in for the Acr.UserDialogs library (no registry here serves it): only the members the app calls.
namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Clear,
        Gradient,
        None
    }
}
