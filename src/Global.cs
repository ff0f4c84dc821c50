/*
 * Holds process-wide static state shared across the app: a users model, the documents folder path,
 * a socket client, a VPN status flag, the home view model and a list of applications.
 */
using BrivaFen.Models;
using BrivaFen.ViewModels;
using System;
using System.Collections.ObjectModel;

namespace BrivaFen
{
    public class Global
    {

        public static Models.Users Users { get; set; } = new Models.Users();
        public static string PERSONAL_PATH { get; set; } = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

        public static string DrviceID = "";
        /// <summary>
        /// Starts null; nothing in this class creates or assigns it.
        /// </summary>
        public static SuperSocket.ClientEngine.EasyClient EasyClient;
        public static bool V2rayStatus { get; set; } = false;
        public static HomeViewModel HomeViewModel { get; set; }
        public static ObservableCollection<PackageAppInfo> DisallowedApplication { get; set; } = new ObservableCollection<PackageAppInfo>();

    }


}
