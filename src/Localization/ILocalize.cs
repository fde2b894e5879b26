/*
 * Declares one method through which an implementing type reports its current CultureInfo.
 */
using System.Globalization;

namespace VALSANEX.CheckIn.Localization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
