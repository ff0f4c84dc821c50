/*
 * Handles the login screen. LoginBtnClick checks connectivity and non-empty fields, saves the
 * credentials to Settings, and sends a LOGIN line over Global.EasyClient while an 8-second timer
 * waits for the answer. The server's verdict comes back as a LoginSuccess or LoginFail message
 * from ReceiveFilter. Success marks the user as logged in, loads the user data and replaces the
 * main page with the app shell; failure shows the first string of the reply. Connectivity changes
 * update the status label and reconnect the client when Internet access returns.
 */
using System;

using Xamarin.Forms;
using BrivaFen.Services;
using System.Net.Sockets;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using Android.Util;
using Xamarin.Essentials;
using System.Timers;
using Android.Content;
using Android.Net;
using SuperSocket.ClientEngine;

namespace BrivaFen.ViewModels
{
    public class LoginViewModel : ViewModelBase
    {

        public string Tag { get; private set; } = "LoginViewModel";
        public string messageLabel;
        public string email;
        public string password;


        public LoginViewModel()
        {
           
            Commands.Add("LoginBtnClick", new Command(() => LoginBtnClick()));

            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            // Only full Internet access counts as online. The label is set once here and
            // afterwards updated by Connectivity_ConnectivityChanged.
            if (Connectivity.NetworkAccess!=NetworkAccess.Internet)
            {
                this.MessageLabel = "无Internet连接";
            }

            MessagingCenter.Subscribe<ReceiveFilter,string[]>(this, "LoginSuccess", (ReceiveFilter sender, string[] arg) => {
                this.LoginSuccess( arg);
            });

            MessagingCenter.Subscribe<ReceiveFilter, string[]>(this, "LoginFail", (ReceiveFilter sender, string[] arg) => {
                this.LoginFail(arg);
            });

            Email = "";
            Password = "";
        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // ConstrainedInternet has no case, so that change leaves the label as it was.
            switch (e.NetworkAccess)
            {
                case NetworkAccess.Internet:
                    if (Global.EasyClient.IsConnected)
                    {
                        this.MessageLabel = "";
                    }
                    else
                    {
                        
                        // A disconnected client is only reconnected here. No login is sent, and
                        // the label keeps its current text.
                        Global.EasyClient.ConnectAsync(new IPEndPoint(IPAddress.Parse(Common.getIP(Settings.ServerAddr)), Settings.ServerPort));
                    }
                    break;
                case NetworkAccess.Local:
                    this.MessageLabel = "无Internet连接";
                    break;
                case NetworkAccess.None:
                    this.MessageLabel = "无Internet连接";
                    break;
                case NetworkAccess.Unknown:
                    this.MessageLabel = "无Internet连接";
                    break;

            }
        }

        private void LoginSuccess(string[] arg)
        {
            // Stops the retry timer so it cannot resend the login after the answer has arrived.
            Timer?.Stop();
            Settings.IsLogin = true;
            // Clearing IsFristLogin makes HomeViewModel start in the refreshing state instead of
            // showing the cached packages.
            Settings.IsFristLogin = false;
            this.MessageLabel = "登陆成功！";
            Common.GetUser(arg);
            // MainPage is replaced on the main thread, and the new AppShell then navigates to its
            // main route.
            Device.BeginInvokeOnMainThread(delegate () {

                Application.Current.MainPage = new AppShell();
                Shell.Current.GoToAsync("main");
            });
           
        }


        private void LoginFail(string[] arg)
        {
            
            Device.BeginInvokeOnMainThread(delegate () {
                // Shows arg[0] as it is, so the fail message must carry at least one element.
                this.MessageLabel = arg[0];
                Timer?.Stop();
            });
        }

        public string MessageLabel
        {
            get { return messageLabel; }
            set
            {
                messageLabel = value;
                OnPropertyChanged();
            }
        }

        public string Email
        {
            get { return email; }
            set
            {
                email = value;
                OnPropertyChanged();
            }
        }
        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                OnPropertyChanged();
            }
        }
        public Timer Timer { get; set; }
        public void LoginBtnClick()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                MessageLabel = "登陆中。。。";
                if (Email.Equals("") || Password.Equals(""))
                {
                    MessageLabel = "用户名或密码不能为空";
                    return;
                }

                Settings.Email = Email;
                Settings.Password = Password;

                // Stops any earlier timer so that only the timer created below can fire a retry.
                Timer?.Stop();

                // With the client disconnected, no login is sent now. After 8 seconds
                // Timer_Elapsed shows the timeout text, only starts connecting, and stops the
                // timer.
                if (Global.EasyClient.IsConnected)
                {
                    Timer = new Timer();
                    Timer.Interval = 8000;
                    Timer.Elapsed += Timer_Elapsed;
                    Timer.Start();
                    Global.EasyClient.Send(Encoding.UTF8.GetBytes("LOGIN:" + Email + "," + Password + "\r\n"));
                }
                else
                {
                    Timer = new Timer();
                    Timer.Interval = 8000;
                    Timer.Elapsed += Timer_Elapsed;
                    Timer.Start();
                }

            }
            else
            {
                MessageLabel = "无Internet连接";
            }
           
            
        }

        /// <summary>
        /// Fires once per attempt, because it stops the timer at the end. It always shows the
        /// timeout text; if connected it resends the login, otherwise it only starts ConnectAsync.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {

            MessageLabel = "登陆超时,请重试！";
            if (Global.EasyClient.IsConnected)
            {
                Global.EasyClient.Send(Encoding.UTF8.GetBytes("LOGIN:" + Email + "," + Password + "\r\n"));
            }
            else
            {
                Global.EasyClient.ConnectAsync(new IPEndPoint(IPAddress.Parse(Common.getIP(Settings.ServerAddr)), Settings.ServerPort));
            }
            try
            {
                Timer.Stop();
            }
            catch
            {

            }


        }




    }
}
