/*
 * Describes one installed app package for display: app and package name, version code and name, a
 * permissions value and a size, each exposed through a property whose setter calls
 * ViewModelBase.SetProperty.
 */
using BrivaFen.ViewModels;

namespace BrivaFen.Models
{
    public class PackageAppInfo: ViewModelBase
    {
        /// <summary>
        /// The public fields are the backing stores, and writing them directly skips SetProperty.
        /// </summary>
        public string appName;
        public string packageName;
        public int versionCode;
        public string versionName;
        public int permissions;
        public long size;

        public string AppName { get => appName; set => SetProperty(ref appName, value); }
        public string PackageName { get => packageName; set => SetProperty(ref packageName, value); }
        public int VersionCode { get => versionCode; set => SetProperty(ref versionCode, value); }
        public string VersionName { get => versionName; set => SetProperty(ref versionName, value); }
        public int Permissions { get => permissions; set => SetProperty(ref permissions, value); }
        public long Size { get => size; set => SetProperty(ref size, value); }
    }
}
