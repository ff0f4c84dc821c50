/*
 * Starts Xamarin.Forms and the app, then does device work that view models request through
 * MessagingCenter. OnCreate subscribes before LoadApplication, so any message the App's pages send
 * while they start is already handled. StartVpn and StopVpn share the one VpnService field, and
 * each sets Global.V2rayStatus only after its call to that service returns. The delay test runs
 * one background task per node and posts each result back to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Android.Net;
using Android.OS;
using BrivaFen.Models;
using BrivaFen.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace BrivaFen
{
    /// <summary>
    /// The app's Android activity: starts Forms and the App, and does what the view models ask of
    /// the device: the tunnel (StartVpn, StopVpn) and the nodes' delay (TestAllNodeDelay).
    /// </summary>
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        readonly VpnService vpnService = new VpnService();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Forms.Init(this, savedInstanceState);

            // MessagingCenter matches on the sender's type, so StopVpn needs one subscription for
            // HomeViewModel and another for SettingPageModel.
            MessagingCenter.Subscribe<HomeViewModel>(this, "StartVpn", sender => StartVpn());
            MessagingCenter.Subscribe<HomeViewModel>(this, "StopVpn", sender => StopVpn());
            MessagingCenter.Subscribe<SettingPageModel>(this, "StopVpn", sender => StopVpn());
            MessagingCenter.Subscribe<HomeViewModel>(this, "TestAllNodeDelay", sender => TestAllNodeDelay(sender));

            LoadApplication(new App());
        }

        /// <summary>
        /// Brings the tunnel up on the selected node, with the interface values and the routing
        /// mode in Settings.
        /// </summary>
        void StartVpn()
        {
            // The saved group and node selections index into the signed-in user's packages. A
            // selection with no entry throws here, before anything is started.
            var node = Global.Users.Packages[Settings.SelectGroupID].Nodes[Settings.SelectNodeID];
            // A route prefix length of 0 matches every address of the route's family, so all of
            // that traffic goes into the tunnel.
            var builder = new VpnService.Builder(vpnService)
                .SetSession(node.Name)
                .SetMtu(Settings.VPN_MTU)
                .AddAddress(Settings.PRIVATE_VLAN, Settings.Prefix_Length)
                .AddDnsServer(Settings.DNS_ADDRESS)
                .AddRoute(Settings.VPN_Route, 0);
            // Each package listed in this JSON setting bypasses the tunnel. A setting that
            // deserializes to null excludes no app.
            foreach (var app in JsonConvert.DeserializeObject<List<PackageAppInfo>>(Settings.VPN_DisallowedApplication) ?? new List<PackageAppInfo>())
            {
                builder.AddDisallowedApplication(app.PackageName);
            }
            // The anonymous object serializes with its member names as keys, as in
            // {"Type":…,"Server":…,"RuteMode":…}.
            vpnService.Start(builder, JsonConvert.SerializeObject(new { node.Type, node.Server, node.Port, node.Uuid, node.AlterId, node.Net, node.Path, node.Host, Settings.RuteMode }));
            Global.V2rayStatus = true;
        }

        void StopVpn()
        {
            vpnService.Stop();
            Global.V2rayStatus = false;
        }

        /// <summary>
        /// Times a TCP connect to each node's server and port and hands the delay to the home tab.
        /// </summary>
        void TestAllNodeDelay(HomeViewModel home)
        {
            foreach (var package in home.Items)
            {
                foreach (var node in package.Nodes)
                {
                    int nodeId = package.Nodes.IndexOf(node);
                    // Each node gets its own task, so the connects run at the same time and their
                    // results can arrive in any order.
                    Task.Run(async () =>
                    {
                        string delay;
                        try
                        {
                            using (var client = new TcpClient())
                            using (var timeout = new CancellationTokenSource(3000))
                            {
                                var watch = Stopwatch.StartNew();
                                // The 3000 ms token cancels a connect that hangs, and a port that
                                // isn't a number makes int.Parse throw. Both cases end in the
                                // catch below.
                                await client.ConnectAsync(node.Server, int.Parse(node.Port), timeout.Token);
                                delay = watch.ElapsedMilliseconds + "ms";
                            }
                        }
                        catch (Exception)
                        {
                            delay = "超时";
                        }
                        // The view model is updated on the main thread. The result is keyed by the
                        // node's group and by the node's position within its package.
                        Device.BeginInvokeOnMainThread(() => HomeViewModel.TestResult(node.GroupId, nodeId, delay));
                    });
                }
            }
        }
    }
}
