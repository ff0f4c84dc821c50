/*
 * Builds the login screen bound to a new LoginViewModel and lets the user switch the UI language
 * between Chinese and English. Each language handler stores its code in Settings.Lang, sets the
 * thread's UI culture and AppResources.Culture, then replaces the app's main page with a fresh
 * LoginPage.
 */
using BrivaFen.Localization;
using BrivaFen.ViewModels;
using System;
using System.Globalization;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage, ILocalize
    {
        public LoginPage()
        {
            InitializeComponent();
            
            BindingContext = new LoginViewModel();
        }

        public CultureInfo GetCurrentCultureInfo()
        {
            // Builds the culture from the stored language code, so it follows whichever button was
            // last pressed.
            return new CultureInfo(Settings.Lang);
        }

        private void OnChineseButtonClicked(object sender, EventArgs e)
        {

            Console.WriteLine(Settings.IsLogin);
            SecureStorage.SetAsync(nameof(Global.DrviceID), "136245052");
            SecureStorage.GetAsync(nameof(Global.DrviceID));
            Settings.Lang = "zh-CN";
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Lang);
            AppResources.Culture = new CultureInfo(Settings.Lang);
            // A new page is needed because the current page's text was built under the previous
            // culture.
            Application.Current.MainPage = new NavigationPage(new LoginPage());

            Console.WriteLine(Settings.Lang);
        }

        private void OnEnglishButtonClicked(object sender, EventArgs e)
        {
            Settings.Lang = "en-US";
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Lang);
            AppResources.Culture = new CultureInfo(Settings.Lang);

            Application.Current.MainPage = new NavigationPage(new LoginPage());

            Console.WriteLine(Settings.Lang);
        }
    }
}
