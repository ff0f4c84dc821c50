/*
 * Checks the page that moves installed apps between an app list and a whitelist, which is saved as
 * JSON in Settings.VPN_DisallowedApplication. Open reaches the page from the second tab and waits
 * until its apps load. TapApp taps a row by its first label's text, in ListView 0 (the whitelist)
 * or ListView 1 (the apps).
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BrivaFen.Models;
using BrivaFen.ViewModels;
using BrivaFen.Views;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class WhitelistTests
    {
        static DisallowedApplicationPage Open()
        {
            Tap(Tab(1), "应用白名单");
            WaitFor(() => Shown is DisallowedApplicationPage page && ((DisallowedApplicationPageModel)page.BindingContext).Items.Count > 0);
            // The model sets the whitelist just after the app list.
            Thread.Sleep(300);
            return (DisallowedApplicationPage)Shown;
        }

        /// <summary>Taps the row of this app in the page's first (whitelist) or second (app) list.</summary>
        static void TapApp(Page page, int list, string app) => OnMain(() =>
        {
            // TemplatedItems creates each row's cell from the template, so rows can be found and
            // tapped without a renderer.
            var view = (ITemplatedItemsView<Cell>)All<ListView>(page).ElementAt(list);
            var row = Enumerable.Range(0, view.TemplatedItems.Count).Select(i => ((ViewCell)view.TemplatedItems[i]).View).First(v => All<Label>(v).First().Text == app);
            ((TapGestureRecognizer)row.GestureRecognizers[0]).SendTapped(row);
        });

        static IEnumerable<string> Names(IEnumerable<PackageAppInfo> apps) => apps.Select(a => a.AppName);

        [Fact]
        public void WhitelistTakesAndGivesBackApps()
        {
            SignedIn();
            var page = Open();
            var model = (DisallowedApplicationPageModel)page.BindingContext;
            // The expected app list is in name order.
            Assert.Equal(new[] { "Chrome", "Gmail", "Google Play Store", "Maps", "Telegram", "WeChat", "YouTube" }, Names(model.Items));

            // Whitelisted apps keep the order they were tapped in and leave the app list, and the
            // setting records their package names.
            TapApp(page, 1, "WeChat");
            TapApp(page, 1, "Telegram");
            Assert.Equal(new[] { "WeChat", "Telegram" }, Names(model.SelectItems));
            Assert.DoesNotContain("WeChat", Names(model.Items));
            Assert.Contains("\"PackageName\":\"com.tencent.mm\"", Settings.VPN_DisallowedApplication);

            // Tapping an app in the whitelist gives it back to the app list and removes its
            // package name from the stored JSON.
            TapApp(page, 0, "WeChat");
            Assert.Equal(new[] { "Telegram" }, Names(model.SelectItems));
            Assert.Contains("WeChat", Names(model.Items));
            Assert.DoesNotContain("com.tencent.mm", Settings.VPN_DisallowedApplication);

            OnMain(() =>
            {
                // Completing the search entry filters the app list without regard to case: GO
                // matches only Google Play Store.
                All<Entry>(page).Single().Text = "GO";
                ((IEntryController)All<Entry>(page).Single()).SendCompleted();
            });
            Assert.Equal(new[] { "Google Play Store" }, Names(model.Items));
        }

        [Fact]
        public void WhitelistComesBackAndRefusesASecondSelect()
        {
            SignedIn();
            // Going back and reopening the page rebuilds the model from the saved setting, so Maps
            // is again in the whitelist and out of the app list.
            TapApp(Open(), 1, "Maps");
            OnMain(() => Shell.Current.SendBackButtonPressed());
            WaitFor(() => Shown is ConfigsPage);

            var model = (DisallowedApplicationPageModel)Open().BindingContext;
            WaitFor(() => model.SelectItems.Count == 1 && !Names(model.Items).Contains("Maps"));
            // Searching for the whitelisted app shows it in the app list again. Tapping it there
            // leaves it in the app list, and the whitelist keeps a single Maps entry.
            OnMain(() =>
            {
                All<Entry>(Shown).Single().Text = "Maps";
                ((IEntryController)All<Entry>(Shown).Single()).SendCompleted();
            });
            TapApp(Shown, 1, "Maps");
            Assert.Equal(new[] { "Maps" }, Names(model.SelectItems));
            Assert.Contains("Maps", Names(model.Items));
        }
    }
}
