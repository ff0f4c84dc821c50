/*
 * Holds user account data: PackageItemResult and UserResult are plain data shapes with lowercase
 * property names, and Users exposes name, email, result and packages as bindable properties. Users
 * keeps its values in static fields, so all Users instances share one set of data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BrivaFen.ViewModels;

namespace BrivaFen.Models
{  
    public class  PackageItemResult
    {

        public string package { get; set; }
        public string servertype { get; set; }
        public string enddate { get; set; }
        public string uuid { get; set; }
        public string usage { get; set; }
        public string traffic { get; set; }
        public List<string> nodes { get; set; }


    }


    public class UserResult
    {

        public string result { get; set; }
        public string name { get; set; }
        public string email { get; set; }
        public List<PackageItemResult> package { get; set; }

    }

    public class Users : ViewModelBase
    {
        /// <summary>
        /// Static, so the properties below on any Users instance read and write these same fields.
        /// </summary>
        public static string name;
        public static string email;
        public static string result;
        /// <summary>
        /// Holds PackageItem, not PackageItemResult, so parsed packages must be converted before
        /// adding.
        /// </summary>
        public static ObservableCollection<PackageItem> packages = new ObservableCollection<PackageItem>();

        public string Name 
        { 
            get => name;
            set => SetProperty(ref name, value);
        }

        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public string Result
        {
            get => result;
            set => SetProperty(ref result, value);
        }

        public ObservableCollection<PackageItem> Packages
        {
            get => packages;
            // Assigning replaces the shared static collection for every Users instance, not just
            // this one.
            set => SetProperty(ref packages, value);
        }
   

    }


}
