/*
 * Drives the home screen: the package list with its nodes, the connect switch, the chosen node and
 * proxy mode labels, and refreshing. A refresh sends a LOGIN line over Global.EasyClient. The
 * answer arrives as an UpdateUserDataSuccess or UpdateUserDataFail message from ReceiveFilter;
 * those handlers rebuild Items from Global.Users and end the refresh. Connecting works through
 * Is_connect: its change handler saves the value to Settings and sends StartVpn or StopVpn, so
 * switching it off and on restarts the VPN with a new node or mode. The instance stores itself in
 * Global and in the static homeViewModel, which the static TestResult uses.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Threading;
using System.Net;
using System.Text;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Android.App;
using System.Threading.Tasks;
using BrivaFen.Services;
using BrivaFen.Models;
using Xamarin.Essentials;
using System.Linq;
using BrivaFen.Localization;
using System.Timers;
using BrivaFen.Views;

namespace BrivaFen.ViewModels
{
    public class HomeViewModel : ViewModelBase
    {
        public bool noBusy = false;
        public ObservableCollection<PackageItem> items = new ObservableCollection<PackageItem>();
        public bool enableRefreshView = false;
        public bool isRefreshing = false;
        public bool isBlankProduct = false;
        public bool haveProduct = false;
        public string select_node = "";
        public bool is_connect = false;
        public string proxy_mode = "";
        public bool NoBusy
        {
            get { return noBusy; }
            set
            {
                noBusy = value;
                OnPropertyChanged();
            }
        }
        private String tag = "HomeViewModel";
        public HomeViewModel()
        {
            Global.HomeViewModel = this;
            // Init runs before the PropertyChanged handler is attached below, so its initial
            // assignments cannot send StartVpn or StopVpn.
            Init();
            homeViewModel = this;
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            Commands.Add("SelectProxyMode", new Command(SelectProxyMode));
            Commands.Add("TestAllNodeTcp", new Command(TestAllNodeTcp));

            Commands.Add("ConnectCommand", new Command(CmdConnect));
            Commands.Add("CmdPackageClick", new Command(CmdPackageClick));
            Commands.Add("RefreshCommand", new Command(RefreshCommand));
            Commands.Add("BuyBtnClick", new Command(BuyBtnClick));
            PropertyChanged += HomeViewModel_PropertyChanged;
            SelectProxyModePageViewModel.SelectProxyModeEvent += SelectProxyModePageViewModel_SelectProxyModeEvent;

            // The server's user-data reply reaches this view model only through these two
            // MessagingCenter messages from ReceiveFilter.
            MessagingCenter.Subscribe<ReceiveFilter, string[]>(this, "UpdateUserDataSuccess", (ReceiveFilter sender,string[] arg) => {
                this.UpdateUserDataSuccess(arg);
            });
            MessagingCenter.Subscribe<ReceiveFilter, string[]>(this, "UpdateUserDataFail", (ReceiveFilter sender, string[] arg) => {
                this.UpdateUserDataFail(arg);
            });
            // When IsFristLogin is set, the cached Global.Users packages are shown at once, or the
            // blank-product state if there are none. Otherwise the view starts in the refreshing
            // state, which either reply handler or the refresh timer clears.
            if (Settings.IsFristLogin)
            {
                if (Global.Users.Packages.Count>0)
                {
                    Items = Global.Users.Packages;
                }
                else
                {
                    IsBlankProduct = true;
                    HaveProduct = false;
                }
            }
            else
            {
                IsRefreshing = true;
            }
           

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
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            
            // Refresh is enabled only with full Internet access. Constrained, local-only, no
            // access and unknown access all disable it.
            switch (e.NetworkAccess)
            {
                case NetworkAccess.Internet:
                    EnableRefreshView = true;
                    break;
                case NetworkAccess.ConstrainedInternet:
                    EnableRefreshView = false;
                    break;
                case NetworkAccess.Local:
                    EnableRefreshView = false;
                    break;
                case NetworkAccess.None:
                    EnableRefreshView = false;
                    break;
                case NetworkAccess.Unknown:
                    EnableRefreshView = false;
                    break;
            }
        }

        private void UpdateUserDataSuccess(string[] arg)
        {
         
            // The work is posted to the main thread because it replaces bound collections and
            // properties.
            Device.BeginInvokeOnMainThread(delegate () {

                Common.GetUser(arg);
                if (Global.Users.Packages.Count>0)
                {
                    IsBlankProduct = false;
                    HaveProduct = true;
                    // Items now references the Global.Users.Packages collection itself, so later
                    // changes made through Items also show there. Delays written by TestResult are
                    // one example.
                    this.Items = Global.Users.Packages;
                    // Country flags are filled in on a worker task, while the list is already
                    // shown. Each node's IP-location lookup is awaited synchronously through
                    // Result, one node after another, so the loop takes as long as all the lookups
                    // together.
                    Task.Run(() =>
                    {
                        foreach (var item in this.Items)
                        {
                            foreach (var item2 in item.Nodes)
                            {
                                var countryCode = Common.GetIPLocationAsync(Common.getIP(item2.Server)).Result.country_code2;
                                if (countryCode!=null)
                                {
                                    // Only the listed country codes get a flag. Any other code
                                    // leaves Country as it was, and a null code is skipped.
                                    switch (countryCode)
                                    {
                                        case "SG":
                                            item2.Country = "🇸🇬";
                                            break;
                                        case "HK":
                                            item2.Country = "🇭🇰";
                                            break;

                                        case "US":
                                            item2.Country = "🇺🇸";
                                            break;
                                        case "JP":
                                            item2.Country = "🇯🇵";
                                            break;

                                        case "UA":
                                            item2.Country = "🇺🇦";
                                            break;

                                        case "KR":
                                            item2.Country = "🇰🇷";
                                            break;

                                        case "Unknown":
                                            item2.Country = "🚩";
                                            break;
                                    }
                                }
                                
                            }
                        }
                    });
                    Console.WriteLine(this.Items.Count);
                    if (this.Items.Count>0)
                    {
                        
                        // The connected tick is restored only when the saved indexes still fit the
                        // new list. For example, SelectGroupID 2 passes with three packages but is
                        // skipped with two, and the node index must also be below that group's
                        // node count.
                        if (Global.Users.Packages.Count > Settings.SelectGroupID && Global.Users.Packages[Settings.SelectGroupID].Nodes.Count > Settings.SelectNodeID)
                        {
                            if (Settings.IsConnect)
                            {
                                Items[Settings.SelectGroupID].Nodes[Settings.SelectNodeID].Isconnect = "√";
                            }
                            
                        }

                        // The Is_connect setter raises a change even when the value is unchanged.
                        // So on every refresh that returns packages, this line sends StartVpn or
                        // StopVpn again through HomeViewModel_PropertyChanged.
                        this.Is_connect = Settings.IsConnect;
                    }
                }
                else
                {
                    IsBlankProduct = true;
                    HaveProduct = false;
                }
                // Runs for both outcomes of the package check, ending the refresh state.
                IsRefreshing = false;
            });

        }

        /// <summary>
        /// A failed update only clears the refreshing state. Items and the product flags keep their
        /// previous values.
        /// </summary>
        private void UpdateUserDataFail(string[] arg)
        {
            Device.BeginInvokeOnMainThread(delegate () {
                IsRefreshing = false;
            });

        }

        /// <summary>
        /// Assigning the same collection instance again raises no change, because SetProperty
        /// compares ObservableCollection values by reference.
        /// </summary>
        public ObservableCollection<PackageItem> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }
        public bool EnableRefreshView
        {
            get { return enableRefreshView; }
            set
            {
                enableRefreshView = value;
                OnPropertyChanged();
            }
        }
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                isRefreshing = value;
                OnPropertyChanged();
            }
        }
        public bool IsBlankProduct
        {
            get { return isBlankProduct; }
            set
            {
                isBlankProduct = value;
                OnPropertyChanged();
            }
        }
        public bool HaveProduct
        {
            get { return haveProduct; }
            set
            {
                haveProduct = value;
                OnPropertyChanged();
            }
        }
        public string Select_node
        {
            get { return select_node; }
            set
            {
                select_node = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike SetProperty, this setter raises PropertyChanged on every assignment. The connect
        /// logic relies on that: writing false and then true restarts the VPN even though the final
        /// value is the same.
        /// </summary>
        public bool Is_connect
        {
            get { return is_connect; }
            set
            {
                is_connect = value;
                OnPropertyChanged();
            }
        }
        public string Proxy_mode
        {
            get { return proxy_mode; }
            set
            {
                proxy_mode = value;
                OnPropertyChanged();
            }
        }
        /*用户交互方法*/

        private async void SelectProxyMode(object sender)
        {
            await Shell.Current.GoToAsync("main/home/SelectProxyModePage");
        }
        private void TestAllNodeTcp(object sender)
        {
            // Only broadcasts TestAllNodeDelay; this view model does no measuring itself.
            MessagingCenter.Send(this, "TestAllNodeDelay");
        }
        public static HomeViewModel homeViewModel { set; get; }

        /// <summary>
        /// Writes through the static homeViewModel. It requires a HomeViewModel to have been
        /// constructed, and groupId and nodeId to be valid indexes into that instance's current
        /// Items.
        /// </summary>
        public static void TestResult(int groupId,int nodeId,string delay)
        {
            homeViewModel.Items[groupId].Nodes[nodeId].Delay = delay;
        }


        private void CmdConnect(object sender)
        {

            // Every node's tick is cleared before the tapped node is marked, so afterwards only
            // that node shows as connected.
            foreach (var item in this.Items)
            {
                foreach (var item2 in item.Nodes)
                {
                    item2.Isconnect = "";
                }
            }
            (sender as NodeItem).Isconnect = "√";
            var selectNodeItem = sender as NodeItem;
            // The node index is the node's position inside its own group's Nodes list. It is saved
            // with groupId, so UpdateUserDataSuccess can restore the tick after a refresh.
            var i = Items[selectNodeItem.groupId].Nodes.IndexOf(selectNodeItem);
            Settings.SelectNode = selectNodeItem.name;
            Settings.SelectNodeID = i;
            Settings.SelectGroupID = selectNodeItem.groupId;
            // While connected, switching Is_connect off sends StopVpn. Switching it on again after
            // Select_node is updated sends StartVpn, which reconnects with the newly tapped node.
            if (this.Is_connect)
            {
                this.Is_connect = false;
                Select_node = Settings.SelectNode;
                this.Is_connect = true;
            }
           
        }

        private void CmdPackageClick(object sender)
        {
     

            if ((sender as PackageItem).Is_visible)
            {
                (sender as PackageItem).Is_visible = false;
            }
            else
            {
                (sender as PackageItem).Is_visible = true;
            }
        }

        public static System.Timers.Timer timer { get; set; }

        private async void RefreshCommand(object obj)
        {
            // Each refresh starts a new 10-second timer. If the refresh is still shown as running
            // when the timer fires, the timer ends it, so the spinner clears even when no reply
            // message comes.
            timer = new System.Timers.Timer();
            timer.Interval = 10000;
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
            if (Global.EasyClient.IsConnected)
            {
                // The login line has the form LOGIN:email,password followed by CRLF. When the
                // client is disconnected, the same line is sent only after ConnectAsync completes.
                Global.EasyClient.Send(Encoding.UTF8.GetBytes("LOGIN:" + Settings.Email + "," + Settings.Password + "\r\n"));
            }
            else
            {
                // IPAddress.Parse accepts only a literal address, so ServerAddr goes through
                // Common.getIP first.
                await Global.EasyClient.ConnectAsync(new IPEndPoint(IPAddress.Parse(Common.getIP(Settings.ServerAddr)), Settings.ServerPort));
                Global.EasyClient.Send(Encoding.UTF8.GetBytes("LOGIN:" + Settings.Email + "," + Settings.Password + "\r\n"));
            }
        }

        /// <summary>
        /// The timer is disposed on its first tick, so it fires at most once per refresh.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            (sender as System.Timers.Timer).Dispose();
            if (this.IsRefreshing)
            {
                IsRefreshing = false;
                timer.Stop();
            }
        }

        /// <summary>
        /// Maps a mode id to its label: 0 shows proxy, 3 shows rules, and 1, 2, 4, 5 and 6 all show
        /// the direct label. Any other id leaves Proxy_mode unchanged.
        /// </summary>
        public void SelectProxyModeUI(int id)
        {
            switch (id)
            {
                case 0:
                    Proxy_mode = AppResources.proxy;
                    break;
                case 1:
                    Proxy_mode = AppResources.direct;
                    break;
                case 2:
                    Proxy_mode = AppResources.direct;
                    break;
                case 3:
                    Proxy_mode = AppResources.rules;
                    break;
                case 4:
                    Proxy_mode = AppResources.direct;
                    break;
                case 5:
                    Proxy_mode = AppResources.direct;
                    break;
                case 6:
                    Proxy_mode = AppResources.direct;
                    break;

            }

         
        }
        private void SelectProxyModePageViewModel_SelectProxyModeEvent(int id)
        {
            // While connected, toggling Is_connect restarts the VPN so the new mode takes effect.
            // The selecting page has already stored the id in Settings.RuteMode before it raises
            // this event.
            if (Is_connect)
            {
                Is_connect = false;
                Is_connect = true;
                SelectProxyModeUI(id);
            }
            else
            {
                SelectProxyModeUI(id);
            }
        }

        private void HomeViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // Only Is_connect changes are handled here, and each one is saved to
            // Settings.IsConnect before anything else happens.
            if (e.PropertyName == "Is_connect")
            {
                Settings.IsConnect = Is_connect;
                if (Is_connect)
                {
                    // Connecting with no chosen node (an empty name or the disconnect text) sets
                    // Is_connect back to false. That assignment re-enters this handler, which
                    // sends StopVpn and saves false.
                    if (Settings.SelectNode == AppResources.disconnect_text || Settings.SelectNode.Equals(""))
                    {
                        Is_connect = false;

                        Select_node = AppResources.disconnect_text;
                    }
                    else
                    {
                        Select_node = Settings.SelectNode;
                        MessagingCenter.Send(this, "StartVpn");
                    }

                }
                else
                {
                    Select_node = AppResources.disconnect_text;
                    MessagingCenter.Send(this, "StopVpn");
                    NoBusy = true;
                }

            }

        }

        /// <summary>
        /// Sets the initial screen state from Settings: the disconnect text when not connected,
        /// otherwise the saved node name, plus the label for the saved route mode.
        /// </summary>
        private void Init()
        {

           
            EnableRefreshView = true;
            IsBlankProduct = false;
            HaveProduct = true;
            NoBusy = true;
            if (Settings.IsConnect==false)
            {
                Select_node = AppResources.disconnect_text;
            }
            else
            {
                Select_node = Settings.SelectNode;
            }
          


            SelectProxyModeUI(Settings.RuteMode);
        }
    }
}
