/*
 * Creates the shared socket client at startup, connects it to the configured server, and starts a
 * 5-second timer that reconnects whenever the device has internet and the client is disconnected.
 * The first page is the shell if Settings marks the user as logged in, otherwise a login page in a
 * navigation stack.
 */
using System;
using System.Net;
using System.Timers;
using SuperSocket.ClientEngine;
using SuperSocket.ProtoBase;
using BrivaFen.Services;
using BrivaFen.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BrivaFen
{
    public partial class App : Application
    {
        /// <summary>
        /// 自动联网的Timer
        /// </summary>
        public static Timer AutoConnectTimer { get; set; }
        public App()
        { 
            InitializeComponent();
            
            Global.EasyClient = new EasyClient();
            Global.EasyClient.Initialize(new ReceiveFilter(), (request) =>
            {

            });

            // The connect call is not awaited, so startup continues at once; if this attempt
            // fails, the timer's next tick retries it.
            Global.EasyClient.ConnectAsync(new IPEndPoint(IPAddress.Parse(Common.getIP(Settings.ServerAddr)), Settings.ServerPort));

            HeartbeatCheck();
            if (Settings.IsLogin)
            {
                MainPage = new AppShell();
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage());

            }
        }
        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        public void HeartbeatCheck()
        {
            // Each call builds a new timer, which with AutoReset fires every 5000 ms on a
            // thread-pool thread.
            AutoConnectTimer = new Timer();
            AutoConnectTimer.Interval = 5000;
            AutoConnectTimer.Elapsed += AutoConnect;
            AutoConnectTimer.AutoReset = true;
            AutoConnectTimer.Enabled = true;
        }

        /// <summary>
        /// 自动联网（心跳机制）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoConnect(object sender, ElapsedEventArgs e)
        {//联网&没有连接 则重连
            // Both conditions must hold, so no attempt is made offline or while already connected.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet && !Global.EasyClient.IsConnected)
            {
                Global.EasyClient.ConnectAsync(new IPEndPoint(IPAddress.Parse(Common.getIP(Settings.ServerAddr)), Settings.ServerPort));
                Console.WriteLine("自动重连");
            }
        }
    }
}
