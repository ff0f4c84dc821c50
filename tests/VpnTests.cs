/*
 * Checks the home tab's node list, its VPN switch and the proxy-mode page. VpnService.Running
 * holds the tunnel, with its interface settings and JSON config, and is null when the tunnel is
 * down. Each test reads it after toggling the home page's Switch and turns the tunnel off at the
 * end.
 */
using System.Linq;
using Android.Net;
using BrivaFen.Views;
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class VpnTests
    {
        /// <summary>
        /// The home page has exactly one Switch, and Single throws if that changes.
        /// </summary>
        static void Toggle(HomePage home, bool on) => OnMain(() => All<Switch>(home).Single().IsToggled = on);

        [Fact]
        public void PickedNodeIsMarkedSavedAndTakesOverTheTunnel()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            Tap(home, "Tokyo 2");
            // Isconnect marks the picked node across all packages' nodes, flattened in order.
            // Tokyo 2 is the second node of the first package, so SelectNodeID is 1 and
            // SelectGroupID is 0.
            Assert.Equal(new[] { "", "√", "", "", "" }, model.Items.SelectMany(p => p.Nodes).Select(n => n.Isconnect));
            Assert.Equal(("Tokyo 2", 1, 0), (Settings.SelectNode, Settings.SelectNodeID, Settings.SelectGroupID));

            Toggle(home, true);
            Assert.Equal("Tokyo 2", VpnService.Running.Interface.Session);
            // Picking a node while the tunnel is up moves the running tunnel's session and config
            // to it. Singapore is the first node of the second package, which gives (0, 1).
            Tap(home, "Singapore");
            Assert.Equal(new[] { "", "", "", "√", "" }, model.Items.SelectMany(p => p.Nodes).Select(n => n.Isconnect));
            Assert.Equal(("Singapore", 0, 1), (Settings.SelectNode, Settings.SelectNodeID, Settings.SelectGroupID));
            Assert.Equal("Singapore", VpnService.Running.Interface.Session);
            Assert.Contains("\"Port\":\"21084\"", VpnService.Running.Config);
            Toggle(home, false);
        }

        [Fact]
        public void SwitchBringsTheTunnelUpAndDown()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            Toggle(home, true);
            // With no node picked, turning the switch on brings no tunnel up, and the status keeps
            // the not-connected text.
            Assert.False(model.Is_connect);
            Assert.Null(VpnService.Running);
            Assert.Equal("未连接", model.Select_node);

            // The whitelist is stored as a JSON array of package names, and each name becomes a
            // disallowed application on the tunnel interface.
            Settings.VPN_DisallowedApplication = "[{\"PackageName\":\"com.tencent.mm\"}]";
            Tap(home, "Seoul");
            Toggle(home, true);
            var tunnel = VpnService.Running;
            Assert.True(Global.V2rayStatus);
            Assert.Equal("Seoul", model.Select_node);
            Assert.Equal((1500, "26.26.26.2/24", "223.5.5.5", "0.0.0.0/0", "com.tencent.mm"),
                (tunnel.Interface.Mtu, tunnel.Interface.Addresses.Single(), tunnel.Interface.DnsServers.Single(), tunnel.Interface.Routes.Single(), tunnel.Interface.DisallowedApplications.Single()));
            // The config is the picked node's fields serialized as JSON, with RuteMode, which
            // starts at 3.
            Assert.Equal("{\"Type\":\"vmess\",\"Server\":\"::1\",\"Port\":\"21083\",\"Uuid\":\"b831381d-6324-4d53-ad4f-8cda48b30811\",\"AlterId\":\"0\",\"Net\":\"tcp\",\"Path\":\"\",\"Host\":\"::1\",\"RuteMode\":3}", tunnel.Config);

            Toggle(home, false);
            Assert.Null(VpnService.Running);
            Assert.False(Global.V2rayStatus);
            Assert.Equal("未连接", model.Select_node);
        }

        [Fact]
        public void ProxyModeIsSavedShownAndRestartsTheTunnel()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            Assert.Equal("规则", model.Proxy_mode);
            Tap(home, "Tokyo 1");
            Toggle(home, true);
            Tap(home, "代理模式");
            // The proxy-mode page sets up its Select command asynchronously, so the test waits for
            // it before building rows.
            WaitFor(() => Shown is SelectProxyModePage);
            var page = Shown;
            WaitFor(() => ((ViewModelBase)page.BindingContext).Commands.ContainsKey("Select"));
            // The CollectionView has no renderer here. Each row is made from ItemTemplate, bound
            // to its item and added as a logical child so that All finds its labels.
            var modes = OnMain(() =>
            {
                var list = All<CollectionView>(page).Single();
                return list.ItemsSource.Cast<object>().Select(item =>
                {
                    var view = (View)list.ItemTemplate.CreateContent();
                    view.BindingContext = item;
                    list.AddLogicalChild(view);
                    return view;
                }).ToList();
            });
            // A row's second label holds the check mark. Mode 3 starts checked, matching the
            // stored RuteMode.
            string Status(View mode) => OnMain(() => All<Label>(mode).ElementAt(1).Text);
            WaitFor(() => Status(modes[3]) == "√");

            // Tapping mode 0 saves it, moves the mark, returns to the home page and restarts the
            // tunnel with RuteMode 0.
            Tap(modes[0]);
            Assert.Equal(0, Settings.RuteMode);
            Assert.Equal(new[] { "√", "", "", "", "", "", "" }, modes.Select(Status));
            WaitFor(() => Shown is HomePage);
            Assert.Equal("全局代理", model.Proxy_mode);
            Assert.Contains("\"RuteMode\":0", VpnService.Running.Config);
            Toggle(home, false);
        }
    }
}
