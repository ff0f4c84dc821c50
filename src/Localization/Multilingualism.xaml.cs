/*
 * XAML content page that also implements ILocalize, reporting a fixed culture instead of reading
 * device settings.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Localization
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Multilingualism : ContentPage, ILocalize
	{
		public Multilingualism()
		{
			this.InitializeComponent();
		}
	
		public CultureInfo GetCurrentCultureInfo()
		{
		    // The language is hard-coded, so every lookup resolves against en-US.
		    var netLanguage = "en_US";
			netLanguage = netLanguage.Replace("_", "-"); // turns es_ES into es-ES
			return new CultureInfo (netLanguage);
		}
	}
}
