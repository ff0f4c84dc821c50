/*
 * View model for the no-product screen. Its only command, BuyBtnClick, opens the shop cart page in
 * the system-preferred browser. Any exception raised while starting the browser has its message
 * written to the Android log.
 */
using Xamarin.Forms;
using System;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;
using BrivaFen.Views;

namespace BrivaFen.ViewModels
{
    public class BlankProductPageModel : ViewModelBase
    {
        private string tag = "BlankProductPageModel";

        public BlankProductPageModel():base()
        {
            Commands.Add("BuyBtnClick", new Command(BuyBtnClick));
        }

        private void BuyBtnClick(object obj)
        {
            Android.Util.Log.Error(tag, "ssssssssssssss");
            try
            {
                Browser.OpenAsync("https://www.shop.example/cart.php", BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception e)
            {
                Android.Util.Log.Error(tag, e.Message);
            }

        }
    }
}
