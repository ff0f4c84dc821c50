/*
 * Drives the home tab of a signed-in session through the Phone helpers. Page actions run on the
 * main thread, and WaitFor polls for results that background work delivers later. The tests check
 * what the page and its HomeViewModel show.
 */
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using BrivaFen.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class HomeTests
    {
        [Fact]
        public void TappingAPackageFoldsAndUnfoldsItsNodes()
        {
            var home = SignedIn();
            // The view two levels above the Tokyo 1 label is taken as the Premium package's node
            // list. Tapping Premium toggles that view's visibility.
            var nodes = OnMain(() => Label(home, "Tokyo 1").Parent.Parent as View);
            Assert.True(nodes.IsVisible);
            Tap(home, "Premium");
            Assert.False(nodes.IsVisible);
            Tap(home, "Premium");
            Assert.True(nodes.IsVisible);
        }

        [Fact]
        public void AccountWithoutPackageShowsTheShop()
        {
            var home = SignedIn("empty@example.com");
            var panel = OnMain(() => Label(home, "没有可用服务").Parent as View);
            Assert.True(panel.IsVisible);
            Click(home, "立即购买");
            Assert.Equal("https://www.shop.example/cart.php", Browser.LastOpened);
        }

        [Fact]
        public void PullToRefreshReplacesThePackages()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            var before = model.Items;
            OnMain(() => All<RefreshView>(home).Single().IsRefreshing = true);
            // The refresh installs a new Items collection, so reference inequality shows that it
            // landed, and IsRefreshing turning false shows that it finished.
            WaitFor(() => model.Items != before && !model.IsRefreshing);
            Assert.Equal(2, model.Items.Count);

            // Without a connection it connects first, and doesn't hold the main thread meanwhile.
            Global.EasyClient.Close();
            before = model.Items;
            var watch = Stopwatch.StartNew();
            OnMain(() => All<RefreshView>(home).Single().IsRefreshing = true);
            Assert.True(watch.ElapsedMilliseconds < 1000);
            WaitFor(() => model.Items != before && !model.IsRefreshing);
        }

        [Fact]
        public void TestAllNodesShowsEachDelay()
        {
            var home = SignedIn();
            var model = (HomeViewModel)home.BindingContext;
            Click(home, "测试全部节点");
            var nodes = model.Items.SelectMany(p => p.Nodes).ToList();
            // Results come from separate tasks in any order, so the test waits until every node
            // has one.
            WaitFor(() => nodes.All(n => n.Delay != null));
            // The first four nodes are expected to accept a connection, giving values such as
            // 42ms. The fifth gives 超时, the text MainActivity writes when a connect fails or
            // passes 3 s.
            Assert.All(nodes.Take(4), n => Assert.Matches(new Regex(@"^\d+ms$"), n.Delay));
            Assert.Equal("超时", nodes[4].Delay);
            OnMain(() => Assert.NotNull(Label(home, "超时")));
        }
    }
}
