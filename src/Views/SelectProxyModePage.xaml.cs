/*
 * Builds the page from its compiled XAML, then binds it to a new SelectProxyModePageViewModel
 * created for each page instance.
 */
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectProxyModePage : ContentPage
    {
        public SelectProxyModePage()
        {
            InitializeComponent();

            BindingContext = new SelectProxyModePageViewModel();
        }
    }
}
