// Stand-in for the TouchEffect library (no registry here serves it): the app names the type, reads nothing from it.
namespace TouchEffect.EventArgs
{
    public class TouchCompletedEventArgs : System.EventArgs
    {
    }
}
