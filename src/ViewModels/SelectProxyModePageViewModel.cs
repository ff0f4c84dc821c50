/*
 * Lists the seven route modes and records the one the user taps. Select saves the tapped id to
 * Settings.RuteMode, moves the tick to that mode and raises the static SelectProxyModeEvent, then
 * goes back one page. HomeViewModel handles that event to update its label and restart a live
 * connection.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

using Xamarin.Essentials;
using System.Collections.ObjectModel;
using BrivaFen.Models;
namespace BrivaFen.ViewModels
{
    class SelectProxyModePageViewModel : ViewModelBase
    {


        public ObservableCollection<ProxyModeItem> items = new ObservableCollection<ProxyModeItem>();
        public int height_request;
        public SelectProxyModePageViewModel():base()
        {
            // Each Id equals its list position, from 0 to 6, and Items is indexed by
            // Settings.RuteMode below. Only ids 0 and 3 are enabled; the others have zero height.
            Items = new ObservableCollection<ProxyModeItem>(new ProxyModeItem[] {
                new ProxyModeItem() { Id = 0, Name = Localization.AppResources.proxy, Describe = Localization.AppResources.proxy_describe , Status="",Enable=true},
                new ProxyModeItem() { Id = 1, Name = Localization.AppResources.direct,Describe="旁路局域网。" , Enable=false,Height="0"},
                new ProxyModeItem() { Id = 2, Name = Localization.AppResources.direct, Describe="绕过中国。" , Enable=false, Height = "0" },
                new ProxyModeItem() { Id = 3, Name = Localization.AppResources.rules, Describe = Localization.AppResources.rule_describe, Enable=true },
                new ProxyModeItem() { Id = 4, Name = Localization.AppResources.direct, Describe="GFWList。" , Enable=false, Height = "0" },
                new ProxyModeItem() { Id = 5, Name = Localization.AppResources.direct,Describe="中国名单。" , Enable=false, Height = "0" },
                new ProxyModeItem() { Id = 6, Name = Localization.AppResources.direct,Describe="绕过 LAN & 中国 & AD 块。" , Enable=false, Height = "0" }
            });
            Task.Run(() =>
            {
                Commands.Add("Select", new Command(Select));
                // Marks the saved mode by its position in the list. For example, RuteMode 3 ticks
                // the rules entry.
                Items[Settings.RuteMode].Status = "√";
            });

        }
        public ObservableCollection<ProxyModeItem> Items

        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }


        public int Height_request
        {
            get
            {
                // Each item adds 30 and the total adds 60. With seven items the result is 7*50 +
                // 60 - 7*20 = 270. The getter never reads back the stored height_request.
                return this.Items.Count * 50 + 60-this.Items.Count*20;
            }
            set { SetProperty(ref height_request, value); }
        }
        private void Select(object sender)
        {
            var mode = sender as ProxyModeItem;
            Settings.RuteMode = mode.id;
            
            // Every tick is cleared before the chosen mode is marked, so afterwards only that mode
            // shows the tick.
            foreach (var item in Items)
            {
                item.Status = "";
            }
            // The event is static, so every subscriber is notified regardless of which instance
            // raised it.
            SelectProxyModeEvent(mode.id);
            mode.Status = "√";
            Shell.Current.SendBackButtonPressed();
        }
        public delegate void SelectProxyModeDelegate(int id);
        public static event SelectProxyModeDelegate SelectProxyModeEvent;

    }
}
