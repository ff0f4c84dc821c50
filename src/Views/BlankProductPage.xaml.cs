/*
 * Code-behind that loads the page's compiled XAML, then binds it to a new BlankProductPageModel.
 */
using BrivaFen.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BlankProductPage : ContentPage
    {
        public BlankProductPage()
        {
            InitializeComponent();

            BindingContext = new BlankProductPageModel();
        }

    }
}
