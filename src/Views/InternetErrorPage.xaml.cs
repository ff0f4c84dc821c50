/*
 * A page whose content comes entirely from its compiled XAML; the constructor only loads that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InternetErrorPage : ContentPage
    {
        public InternetErrorPage()
        {
            InitializeComponent();

        }
    }
}
