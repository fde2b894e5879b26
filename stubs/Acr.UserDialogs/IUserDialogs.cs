// Stand-in for the Acr.UserDialogs library (no registry here serves it): only the members the app calls.
namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();
    }
}
