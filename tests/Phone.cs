using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using BrivaFen.ViewModels;
using BrivaFen.Views;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrivaFen.Tests
{
    /// <summary>
    /// Starts the app as the launcher does, with the login server stand-in on a free port, and does
    /// on the main thread what the user's taps do.
    /// </summary>
    static class Phone
    {
        public static readonly int ServerPort = LoginServer.Start(0);
        // Kept as the launcher keeps it: MessagingCenter holds its subscriptions weakly.
        static MainActivity activity;

        /// <summary>
        /// A new start of the app's process (the last one's timer, connection and subscriptions
        /// end), with the settings store pointed at the server.
        /// </summary>
        public static void Start(int port = 0, bool waitForServer = true, bool keepSettings = false)
        {
            App.AutoConnectTimer?.Dispose();
            Global.EasyClient?.Close();
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            if (!keepSettings)
                PointAtServer(port == 0 ? ServerPort : port);
            OnMain(() => (activity = new MainActivity()).PerformCreate(null));
            if (waitForServer)
                WaitFor(() => Global.EasyClient.IsConnected);
        }

        /// <summary>Clears the settings store and points it at the login server, as README says.</summary>
        public static void PointAtServer(int port)
        {
            Settings.Clear();
            Settings.ServerAddr = "127.0.0.1";
            Settings.ServerPort = port;
        }

        public static void SignIn(string email, string password = "secret123")
        {
            var page = Shown;
            OnMain(() =>
            {
                var entries = All<Entry>(page).ToList();
                entries[0].Text = email;
                entries[1].Text = password;
            });
            Click(page, "登录");
        }

        /// <summary>Starts the app, signs in and waits for the home tab to list what the account holds.</summary>
        public static HomePage SignedIn(string email = "user@example.com")
        {
            Start();
            SignIn(email);
            WaitFor(() => MainPage is AppShell);
            var home = (HomePage)Shown;
            var model = (HomeViewModel)home.BindingContext;
            WaitFor(() => !model.IsRefreshing && (model.Items.Count > 0 || model.IsBlankProduct));
            return home;
        }

        public static void OnMain(Action action) => Android.App.Application.SynchronizationContext.Send(_ => action(), null);

        public static T OnMain<T>(Func<T> func)
        {
            T result = default;
            OnMain(() => { result = func(); });
            return result;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 12)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!OnMain(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
                Thread.Sleep(50);
            }
        }

        public static Page MainPage => OnMain(() => Xamarin.Forms.Application.Current.MainPage);

        /// <summary>The page shown: the NavigationPage's or the Shell's current one, created as the renderer would.</summary>
        public static Page Shown => OnMain<Page>(() =>
        {
            var main = Xamarin.Forms.Application.Current.MainPage;
            if (main is NavigationPage navigation)
                return navigation.CurrentPage;
            var shell = (Shell)main;
            var section = shell.CurrentItem.CurrentItem;
            return section.Stack.LastOrDefault() ?? ((IShellContentController)section.CurrentItem).GetOrCreateContent();
        });

        /// <summary>Taps the Shell's tab at this index and gives its page.</summary>
        public static Page Tab(int index)
        {
            OnMain(() => Shell.Current.CurrentItem.CurrentItem = Shell.Current.CurrentItem.Items[index]);
            return Shown;
        }

        public static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        public static IEnumerable<T> All<T>(Element element) => All(element).OfType<T>();

        public static Label Label(Element element, string text) => All<Label>(element).First(l => l.Text == text);

        /// <summary>The row, or the tappable view, that holds the label with this text.</summary>
        public static void Tap(Element element, string text) => Tap(All<View>(element).Last(v => v.GestureRecognizers.Count > 0 && All<Label>(v).Any(l => l.Text == text)));

        public static void Tap(View view) => OnMain(() => ((TapGestureRecognizer)view.GestureRecognizers[0]).SendTapped(view));

        public static void Click(Element element, string text) => OnMain(() => ((IButtonController)All<Button>(element).First(b => b.Text == text)).SendClicked());

        /// <summary>A port that nothing listens on.</summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
