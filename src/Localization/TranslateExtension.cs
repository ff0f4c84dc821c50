/*
 * XAML markup extension that turns the resource key in Text into its localized string from the
 * embedded AppResources, using the culture from the registered ILocalize service.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Localization
{
    [ContentProperty ("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        readonly CultureInfo ci;

        const string ResourceId = "BrivaFen.Localization.AppResources";

        public TranslateExtension ()
        {
            // The culture is captured once, when XAML creates the extension, so an ILocalize
            // implementation must already be registered with DependencyService.
            this.ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo ();
        }

        public string Text { get; set; }

        public object ProvideValue (IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return "";
            }

            var assembly = typeof(TranslateExtension).GetTypeInfo().Assembly;
            var manager = new ResourceManager (TranslateExtension.ResourceId, assembly);
            var text = manager.GetString (Text, ci);
            // A missing key falls back to the key itself, so untranslated text shows its key
            // rather than nothing.
            return text == null ? Text : text;
        }
    }
}
