// Stand-in for the Rg.Plugins.Popup library (no registry here serves it): only the members the app calls.
namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupAnimation
    {
    }
}
