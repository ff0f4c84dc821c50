/*
 * Builds a compiled XAML page and binds it to a fresh DisallowedApplicationPageModel created with
 * each page instance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using BrivaFen.ViewModels;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisallowedApplicationPage : ContentPage
    {
        public DisallowedApplicationPage()
        {
            InitializeComponent();
            // Child elements built by InitializeComponent inherit this context.
            this.BindingContext = new DisallowedApplicationPageModel();
        }
    }
}
