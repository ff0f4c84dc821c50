/*
 * Keeps two lists of installed apps for choosing which apps the VPN leaves out: Items holds the
 * apps that can still be chosen and SelectItems holds the chosen ones. The constructor fills both
 * on a worker task, from the installed-app list and from the JSON stored in
 * Settings.VPN_DisallowedApplication, and leaves out this app itself and every app already chosen.
 * Select and NoSelect move one entry between the lists and then rewrite the setting from
 * SelectItems. Search replaces Items with every installed app whose name contains the text, again
 * leaving out this app.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using BrivaFen.Services;
using Xamarin.Essentials;
using BrivaFen.Models;

namespace BrivaFen.ViewModels
{
    public class DisallowedApplicationPageModel : ViewModelBase
    {
        public string Tag { get; private set; } = "DisallowedApplicationPageModel";
        public ObservableCollection<PackageAppInfo> items = new ObservableCollection<PackageAppInfo>();
        public ObservableCollection<PackageAppInfo> selectItems = new ObservableCollection<PackageAppInfo>();
        public DisallowedApplicationPageModel()
        {
            Commands.Add("Select", new Command(Select));
            Commands.Add("NoSelect", new Command(NoSelect));
            Commands.Add("Search", new Command(Search));

            // Loading the installed apps runs off the UI thread. The results are swapped in
            // through the property setters, so bound views refresh when the task finishes.
            Task.Run(() =>
            {
                System.Collections.Generic.IEnumerable<PackageAppInfo> ins = Common.GetInstalledApps().Where(x => x.PackageName != Xamarin.Essentials.AppInfo.PackageName);
                Items = new ObservableCollection<PackageAppInfo>(ins);
                // An empty setting means nothing has been chosen yet, so every installed app
                // except this one stays in Items.
                if (Settings.VPN_DisallowedApplication.Equals(""))
                {
                    this.SelectItems = new ObservableCollection<PackageAppInfo>();
                    return;
                }
                else
                {
                    try
                    {
                        // If the stored JSON fails to parse, the exception is only logged. Items
                        // then keeps the full list assigned above, and SelectItems stays the empty
                        // collection the field started with.
                        ObservableCollection<PackageAppInfo> selectItems = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<PackageAppInfo>>(Settings.VPN_DisallowedApplication);
                        this.SelectItems = selectItems;
                        // Apps are matched by PackageName rather than by object identity, because
                        // the deserialized entries are new objects.
                        Items = new ObservableCollection<PackageAppInfo>(ins.Where(x => !selectItems.Any(s => s.PackageName == x.PackageName)));
                    }
                    catch (Exception e)
                    {
                        Android.Util.Log.Error(Tag, e.Message);
                    }
                }

            });

        }

        private void Search(object obj)
        {
            Console.WriteLine(obj);
            // The name match ignores case. For example, the text "map" matches an app named "City
            // Map".
            System.Collections.Generic.IEnumerable<PackageAppInfo> ins = Common.GetInstalledApps().Where(x => x.AppName.ToLower().Contains(obj.ToString().ToLower())).Where(x => x.PackageName != Xamarin.Essentials.AppInfo.PackageName);
            Items = new ObservableCollection<PackageAppInfo>(ins);
        }

        private void NoSelect(object obj)
        {
            Items.Add(obj as PackageAppInfo);
            SelectItems.Remove(obj as PackageAppInfo);
            Settings.VPN_DisallowedApplication = Newtonsoft.Json.JsonConvert.SerializeObject(SelectItems);
        }

        private void Select(object obj)
        {
            var app = obj as PackageAppInfo;
            // This guard checks PackageName. Choosing an app that is already chosen only logs a
            // message and changes neither list nor the setting.
            if (SelectItems.Where(x=>x.PackageName==app.PackageName).Count()>0)
            {
                Console.WriteLine("已经有了");
                return;
            }
            Console.WriteLine(Settings.VPN_DisallowedApplication);
            // Global gets the SelectItems collection instance itself, so the Add below is also
            // visible through Global.DisallowedApplication.
            Global.DisallowedApplication = SelectItems;
            Items.Remove(app);
            SelectItems.Add(app);
            Settings.VPN_DisallowedApplication = Newtonsoft.Json.JsonConvert.SerializeObject(SelectItems);
        }

        public ObservableCollection<PackageAppInfo> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        public ObservableCollection<PackageAppInfo> SelectItems
        {
            get { return selectItems; }
            set { SetProperty(ref selectItems, value); }
        }
    }
}
