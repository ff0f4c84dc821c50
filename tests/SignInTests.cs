/*
 * Drives the login page against the login server, a listener that never answers, and a socket the
 * test writes to by hand. It checks how the login message, the main page and the home tab react to
 * each answer. The last test calls Common.GetUser directly on a hand-written answer to pin how
 * traffic and node fields are derived. Message reads MessageLabel on the main thread, so WaitFor
 * can poll it.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BrivaFen.Models;
using BrivaFen.Services;
using BrivaFen.ViewModels;
using BrivaFen.Views;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class SignInTests
    {
        static string Message(Page page) => OnMain(() => ((LoginViewModel)page.BindingContext).MessageLabel);

        [Fact]
        public void SignInShowsPackagesAndNodes()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            // The password must not reach the persistent store after sign-in. The raw store is
            // read under the Password key with an empty default.
            Assert.Equal("", Plugin.Settings.CrossSettings.Current.GetValueOrDefault(nameof(Settings.Password), ""));
            OnMain(() =>
            {
                Assert.Equal(new[] { "Premium", "Basic" }, model.Items.Select(p => p.Package));
                Assert.NotNull(Label(home, "2027-06-30"));
                Assert.NotNull(Label(home, "90 GB"));
                Assert.NotNull(Label(home, "50 GB"));
                foreach (var node in new[] { "Tokyo 1", "Tokyo 2", "Seoul", "Singapore", "Hong Kong" })
                    Assert.NotNull(Label(home, node));
            });
        }

        [Fact]
        public void SignInShowsWhyItFailed()
        {
            Start();
            var page = Shown;
            // An empty password is refused at once, so the message is already set and no WaitFor
            // is needed.
            SignIn("user@example.com", "");
            Assert.Equal("用户名或密码不能为空", Message(page));

            // A wrong password and an unknown user are answered asynchronously. The main page
            // stays a NavigationPage, so neither answer signs in.
            SignIn("user@example.com", "wrong");
            WaitFor(() => Message(page) == "密码错误");
            SignIn("nobody@example.com");
            WaitFor(() => Message(page) == "用户不存在");
            Assert.IsType<NavigationPage>(MainPage);
        }

        [Fact]
        public void SignInWithoutAnAnswerTimesOut()
        {
            // The listener is started but never accepted from or read, so the client's connection
            // completes and the login request gets no reply.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Start(((IPEndPoint)silent.LocalEndpoint).Port);
            var page = Shown;
            SignIn("user@example.com");
            var first = OnMain(() => ((LoginViewModel)page.BindingContext).Timer);
            // A second sign-in while the first is pending replaces the first timer: the old one is
            // disabled, and the waiting text stays until the new timer fires within WaitFor's
            // 12-second limit.
            SignIn("user@example.com");
            Assert.False(first.Enabled);
            Assert.Equal("登陆中。。。", Message(page));
            WaitFor(() => Message(page) == "登陆超时,请重试！");
            silent.Stop();
        }

        [Fact]
        public void ReceiveFilterRoutesEachAnswer()
        {
            // The test accepts the client's socket itself and writes raw lines ending in CRLF.
            // Each line's first #-separated field selects how the receive filter routes it.
            var script = new TcpListener(IPAddress.Loopback, 0);
            script.Start();
            Start(((IPEndPoint)script.LocalEndpoint).Port, waitForServer: false);
            // AcceptSocket blocks until the app's client connects, which Start was told not to
            // wait for.
            var server = script.AcceptSocket();
            WaitFor(() => Global.EasyClient.IsConnected);
            var page = Shown;
            void Answer(string line) => server.Send(Encoding.UTF8.GetBytes(line + "\r\n"));

            // An error answer and a close answer each put their third field into the login
            // message, even with no sign-in pending.
            Answer("LOGIN#error#账户已过期");
            WaitFor(() => Message(page) == "账户已过期");
            Answer("CLOSE#x#服务器维护");
            WaitFor(() => Message(page) == "服务器维护");

            // The first success signs in; later ones refresh the home tab.
            SignIn("user@example.com");
            Answer("LOGIN#success#{\"result\":\"success\",\"name\":\"A\",\"email\":\"a@example.com\",\"package\":[]}");
            WaitFor(() => MainPage is AppShell);
            // The first success clears IsFristLogin, and the following answers go to the home
            // model.
            Assert.False(Settings.IsFristLogin);
            var model = (HomeViewModel)Shown.BindingContext;
            // An empty package array sets IsBlankProduct. A later answer with one package replaces
            // the list, clears that flag and sets HaveProduct.
            Answer("LOGIN#success#{\"result\":\"success\",\"name\":\"A\",\"email\":\"a@example.com\",\"package\":[]}");
            WaitFor(() => model.IsBlankProduct && !model.IsRefreshing);
            Answer("LOGIN#success#{\"result\":\"success\",\"name\":\"A\",\"email\":\"a@example.com\",\"package\":[{\"package\":\"P\",\"traffic\":\"0\",\"nodes\":[]}]}");
            WaitFor(() => model.Items.Count == 1 && model.Items[0].Package == "P");
            Assert.True(model.HaveProduct);
            Assert.False(model.IsBlankProduct);
            script.Stop();
        }

        [Fact]
        public void GetUserWorksOutTrafficAndNodeFields()
        {
            // Remaining traffic is traffic minus usage, divided by 2^30 and truncated. P0 gives
            // 5368709120 − 1073741825 = 4294967295 bytes, about 3.99 GiB, shown as 3 GB. P1 is 1
            // GiB below zero, shown as -1 GB, so overuse is not clamped.
            Common.GetUser(new[] { "{\"result\":\"success\",\"name\":\"A\",\"email\":\"a@example.com\",\"package\":[" +
                "{\"package\":\"P0\",\"servertype\":\"vmess\",\"uuid\":\"u0\",\"traffic\":\"5368709120\",\"usage\":\"1073741825\",\"nodes\":[]}," +
                "{\"package\":\"P1\",\"servertype\":\"vless\",\"uuid\":\"u1\",\"traffic\":\"1073741824\",\"usage\":\"2147483648\"," +
                "\"nodes\":[\"N0|h0|1|a|b|c|/p0|ws|d|4\",\"N1|h1|2|a|b|c|/p1|tcp|d|8\"]}]}" });
            var packages = Global.Users.Packages;
            Assert.Equal("A", Global.Users.Name);
            Assert.Equal("3 GB", packages[0].Traffic);
            Assert.Equal("-1 GB", packages[1].Traffic);
            // Node strings are split on |. For N1, name, server, port, path, net and alter id come
            // from fields 0, 1, 2, 6, 7 and 9, and Host repeats the server. Uuid and type come
            // from the package, and GroupId is the package's index, 1.
            var node = packages[1].Nodes[1];
            Assert.Equal(new object[] { 1, "N1", "h1", "2", "h1", "/p1", "tcp", "8", "u1", "vless" },
                new object[] { node.GroupId, node.Name, node.Server, node.Port, node.Host, node.Path, node.Net, node.AlterId, node.Uuid, node.Type });
        }
    }
}
