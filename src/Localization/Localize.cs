/*
 * Builds the app's current culture from the culture name in Settings.Lang, registered as the
 * Xamarin.Forms ILocalize dependency.
 */
using System.Globalization;
using Xamarin.Forms;

[assembly: Dependency(typeof(BrivaFen.Localization.Localize))]


namespace BrivaFen.Localization
{
    internal class Localize: ILocalize
    {

        public CultureInfo GetCurrentCultureInfo()
        {

            // A new CultureInfo is created on every call, so a change to Settings.Lang takes
            // effect on the next call.
            return new CultureInfo(Settings.Lang);

        }
    }
}
