/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from XAML; the constructor only
 * loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BrivaFen.Models
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDetail : ContentPage
    {
        public UserDetail()
        {
            InitializeComponent();
        }
    }
}
