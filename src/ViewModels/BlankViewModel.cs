namespace VALSANEX.CheckIn.ViewModels
{
    /// <summary>
    /// Names the blank page shown while navigation is rebuilt; the page has no bindings of its own.
    /// </summary>
    public class BlankViewModel : BaseViewModel
    {
    }
}
