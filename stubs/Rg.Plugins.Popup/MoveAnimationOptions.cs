// Stand-in for the Rg.Plugins.Popup library (no registry here serves it): only the members the app calls.
namespace Rg.Plugins.Popup.Enums
{
    public enum MoveAnimationOptions
    {
        Center,
        Left,
        Right,
        Top,
        Bottom
    }
}
