/*
 * Backs the settings page. It exposes the app version for binding and registers named commands
 * that open external web pages or sign the user out. Browser failures are logged under this
 * class's tag and are not shown to the user. Signing out clears stored settings and shared global
 * state, asks listeners to stop the VPN, and returns to the login page.
 */
using Android.Util;
using BrivaFen.Models;
using BrivaFen.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrivaFen.ViewModels
{
    public class SettingPageModel:ViewModelBase
    {
        public string version = null;
        string tag = "SettingPageModel";
        public SettingPageModel()
        {
            Commands.Add("SignOut", new Command(SignOut));
            Commands.Add("WebsiteClick", new Command(WebsiteClick));
            Commands.Add("FeedbackClick", new Command(FeedbackClick));
            Commands.Add("FacebookClick", new Command(FacebookClick));
            // Read once at construction from the installed app's version string.
            Version = AppInfo.VersionString;
        }
        public string Version
        {
            get { return version; }
            set 
            {
                version = value;
                // Raised by name so the page refreshes its bound version text.
                OnPropertyChanged("Version");
            }
        }
        void FacebookClick(object obj)
        {
            try
            {
                Browser.OpenAsync("https://www.facebook.com/profile.php?id=000000000000000", BrowserLaunchMode.SystemPreferred);

            }
            catch (Exception e)
            {
                Log.Error(tag, e.Message);
            } 
        }
        void FeedbackClick(object obj)
        {
            try
            {
                Browser.OpenAsync("https://tawk.to/chat/YOUR_TAWK_PROPERTY_ID/default", BrowserLaunchMode.SystemPreferred);

            }
            catch (Exception e)
            {
                Log.Error(tag, e.Message);
            }
        }
        void WebsiteClick(object obj)
        {
            try
            {
                Browser.OpenAsync("https://www.vpn-provider.example/", BrowserLaunchMode.SystemPreferred);

            }
            catch (Exception e)
            {
                Log.Error(tag, e.Message);
            }
        }
        void SignOut(object obj)
        {
            Settings.Clear();
            Global.EasyClient.Close();
            Global.Users = new Models.Users();
            // Sent as a message, so any subscriber listening for StopVpn from SettingPageModel can
            // stop the tunnel.
            MessagingCenter.Send<SettingPageModel>(this, "StopVpn");
            // Replacing MainPage drops the current navigation stack, so the signed-in pages cannot
            // be reached again with Back.
            Application.Current.MainPage = new NavigationPage(new LoginPage());
        }
    }
}
