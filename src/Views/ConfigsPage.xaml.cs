/*
 * Code-behind that builds the page's XAML and binds each page to its own new ConfigsPageModel.
 */
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigsPage : ContentPage
    {
        public ConfigsPage()
        {
            InitializeComponent();

            BindingContext = new ConfigsPageModel();
        }
    }
}
