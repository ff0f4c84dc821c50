/*
 * View model for the settings page. Its SelectDisallowedApplication command navigates the Shell to
 * the route main/configs/DisallowedApplicationPage.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace BrivaFen.ViewModels
{
    public class ConfigsPageModel:ViewModelBase
    {
        public ConfigsPageModel():base()
        {
            Commands.Add("SelectDisallowedApplication", new Command(SelectDisallowedApplicationAsync));
        }

        private async void SelectDisallowedApplicationAsync(object sender)
        {
            await Shell.Current.GoToAsync("main/configs/DisallowedApplicationPage");
        }
    }
}
