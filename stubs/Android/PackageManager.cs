// Stand-in for Android's PackageManager: the device's installed apps are the lines of
// installed_apps.txt beside the program (label, package name, version name, version code).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Android.Content.PM
{
    public enum PackageInfoFlags
    {
        MatchAll = 0x20000
    }

    public class ApplicationInfo
    {
        internal string Label;

        public string LoadLabel(PackageManager pm) => Label;
    }

    public class PackageInfo
    {
        public ApplicationInfo ApplicationInfo { get; set; }
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public class PackageManager
    {
        static readonly string AppsFile = Path.Combine(System.AppContext.BaseDirectory, "installed_apps.txt");

        /// <summary>
        /// Ignores flags, which Android uses to choose which packages and details are returned.
        /// </summary>
        public IList<PackageInfo> GetInstalledPackages(PackageInfoFlags flags) =>
            File.ReadAllLines(AppsFile).Where(line => line.Trim() != "").Select(line => line.Split(','))
                .Select(f => new PackageInfo
                {
                    ApplicationInfo = new ApplicationInfo { Label = f[0].Trim() },
                    PackageName = f[1].Trim(),
                    VersionName = f[2].Trim(),
                    VersionCode = int.Parse(f[3])
                }).ToList();

        /// <summary>
        /// An unknown name throws InvalidOperationException here, not Android's
        /// NameNotFoundException.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) =>
            GetInstalledPackages(flags).First(p => p.PackageName == packageName);
    }
}
