/*
 * Checks the connection timer and the choice of first page at start-up. The client connects to a
 * server that appears after launch and reconnects after the server drops it, and a signed-in app
 * restarts straight into the Shell.
 */
using System.Net;
using System.Net.Sockets;
using BrivaFen.ViewModels;
using BrivaFen.Views;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class StartTests
    {
        [Fact]
        public void HeartbeatConnectsToAServerStartedAfterTheApp()
        {
            // FreePort gives a port that is closed again at once, so connection attempts fail
            // until LoginServer.Start binds it.
            var port = FreePort();
            Start(port, waitForServer: false);
            Assert.IsType<LoginPage>(Shown);
            Assert.False(Global.EasyClient.IsConnected);

            LoginServer.Start(port);
            WaitFor(() => Global.EasyClient.IsConnected);
            SignIn("user@example.com");
            WaitFor(() => MainPage is AppShell);
        }

        [Fact]
        public void HeartbeatReconnectsADroppedConnection()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Start(((IPEndPoint)server.LocalEndpoint).Port, waitForServer: false);
            // Closing the accepted socket drops the client. A second accept must arrive within 12
            // seconds, which shows the timer reconnects on its own.
            server.AcceptSocket().Close();
            WaitFor(() => !Global.EasyClient.IsConnected);
            Assert.True(server.AcceptSocketAsync().Wait(12000));
            WaitFor(() => Global.EasyClient.IsConnected);
            server.Stop();
        }

        [Fact]
        public void SignedInAppStartsOnTheHomeTab()
        {
            SignedIn();
            // keepSettings keeps the sign-in state left by SignedIn, so the new start shows
            // AppShell without signing in, and the home tab reloads both packages.
            Start(keepSettings: true);
            Assert.IsType<AppShell>(MainPage);
            var model = (HomeViewModel)Shown.BindingContext;
            WaitFor(() => model.Items.Count == 2);
        }
    }
}
