/*
 * Switches the login page's language through its toolbar items. It then checks that Settings.Lang
 * and the shown page's texts follow, and that signing in still reaches AppShell.
 */
using System.Linq;
using BrivaFen.Views;
using Xamarin.Forms;
using Xunit;
using static BrivaFen.Tests.Phone;

namespace BrivaFen.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void LoginPageSwitchesBetweenChineseAndEnglish()
        {
            Start();
            var page = (LoginPage)Shown;
            Assert.Equal("登录", All<Button>(page).Single().Text);

            OnMain(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "English")).Activate());
            Assert.Equal("en-US", Settings.Lang);
            // Shown is read again after the switch rather than reusing the earlier page object.
            page = (LoginPage)Shown;
            Assert.Equal("Log in", All<Button>(page).Single().Text);
            Assert.Equal("E-mail", All<Entry>(page).First().Placeholder);

            OnMain(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "中文")).Activate());
            Assert.Equal("zh-CN", Settings.Lang);
            Assert.Equal("邮箱", All<Entry>(Shown).First().Placeholder);

            SignIn("user@example.com");
            // Ends by signing in, which shows that the language switches leave login working.
            WaitFor(() => MainPage is AppShell);
        }
    }
}
