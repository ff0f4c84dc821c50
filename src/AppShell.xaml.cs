/*
 * Builds the shell's XAML content, applies the saved language to the UI thread and the localized
 * resources, binds the shell to itself, and registers three page routes for navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BrivaFen.Views;
using BrivaFen.Localization;
using System.Globalization;
using System.Resources;

namespace BrivaFen
{
	public partial class AppShell : Xamarin.Forms.Shell
    {
		public AppShell()
		{
			InitializeComponent();
			// Both cultures come from Settings.Lang, so lookups through AppResources match the
			// thread's UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(Settings.Lang);
			AppResources.Culture = new System.Globalization.CultureInfo(Settings.Lang);
			BindingContext = this;

			// Registered routes let Shell navigation open these pages by route string.
			Routing.RegisterRoute("main/home/SelectProxyModePage", typeof(SelectProxyModePage));
            Routing.RegisterRoute("main/configs/DisallowedApplicationPage", typeof(DisallowedApplicationPage));
			Routing.RegisterRoute("BlankProductPage", typeof(BlankProductPage));
		}
	}
}
