/*
 * Declares the contract for getting the culture used to look up translated strings.
 */
using System.Globalization;

namespace BrivaFen.Localization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
    }
}
