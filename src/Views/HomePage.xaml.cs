/*
 * Builds the home tab from its XAML and gives each instance its own new HomeViewModel as binding
 * context.
 */
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();

            BindingContext = new HomeViewModel();
        }
    }
}
