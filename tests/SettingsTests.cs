/*
 * Checks the third Shell tab and a few pages reached from it or built directly: the version label
 * and link rows, sign-out, the blank-product page, and pages created without navigation. Each test
 * begins with Phone.Start or Phone.SignedIn, so each gets a new connection and a cleared settings
 * store.
 */
using System.Linq;
using Android.Net;
using BrivaFen.Localization;
using BrivaFen.Models;
using BrivaFen.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void SettingsTabShowsVersionAndOpensLinks()
        {
            SignedIn();
            // Index 2 is the third Shell tab. Phone.Shown creates its page if the renderer has not
            // made it yet.
            var page = Tab(2);
            OnMain(() => Assert.NotNull(Label(page, "1.0.3")));
            Tap(page, "官方网站");
            // Asserting right after each tap ties each opened address to the row that was just
            // tapped.
            Assert.Equal("https://www.vpn-provider.example/", Browser.LastOpened);
            Tap(page, "反馈");
            Assert.Equal("https://tawk.to/chat/YOUR_TAWK_PROPERTY_ID/default", Browser.LastOpened);
            Tap(page, "Facebook");
            Assert.Equal("https://www.facebook.com/profile.php?id=000000000000000", Browser.LastOpened);
        }

        [Fact]
        public void SignOutClearsEverythingAndSignsInAgain()
        {
            // Picking a node and then turning the switch on brings a tunnel up, so sign-out has a
            // running VPN to tear down.
            var home = SignedIn();
            Tap(home, "Tokyo 1");
            OnMain(() => All<Switch>(home).Single().IsToggled = true);
            Assert.NotNull(VpnService.Running);

            Click(Tab(2), "退出登录");
            Assert.IsType<LoginPage>(Shown);
            // Sign-out clears the login flag and the saved password and points ServerAddr away
            // from the test port, so the client disconnects and stays down.
            Assert.False(Settings.IsLogin);
            Assert.Equal("", Settings.Password);
            Assert.Equal("node1.example", Settings.ServerAddr);
            Assert.False(Global.EasyClient.IsConnected);
            Assert.Null(VpnService.Running);

            // Pointing the settings back at the login server lets the connection timer reconnect
            // without a new Start, which shows that sign-in works again in the same process.
            PointAtServer(ServerPort);
            WaitFor(() => Global.EasyClient.IsConnected);
            SignIn("user@example.com");
            WaitFor(() => MainPage is AppShell);
        }

        [Fact]
        public void BlankProductPageOpensTheShop()
        {
            SignedIn();
            // GoToAsync by route name pushes the page onto the current Shell section's stack,
            // where Shown finds it as the last page.
            OnMain(() => Shell.Current.GoToAsync("BlankProductPage"));
            WaitFor(() => Shown is BlankProductPage);
            Tap(Shown, "没有可用服务");
            Assert.Equal("https://www.shop.example/cart.php", Browser.LastOpened);
        }

        [Fact]
        public void UnreferencedScreensOpen()
        {
            // These pages are built directly on the main thread rather than navigated to. Finding
            // their labels shows that each one constructs and loads its content.
            Start();
            OnMain(() =>
            {
                Assert.NotNull(Label(new InternetErrorPage(), "无Internet连接"));
                Assert.NotNull(Label(new Multilingualism(), "登录成功"));
                Assert.NotNull(new UserDetail().Content);
            });
        }
    }
}
