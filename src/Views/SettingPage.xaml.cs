/*
 * Builds the settings tab from its XAML and gives each instance its own new SettingPageModel as
 * binding context.
 */
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage
    {
        public SettingPage()
        {
            InitializeComponent();

            BindingContext = new SettingPageModel();
        }
    }
}
