/*
 * Static helpers for an Android client: mapping the server's user JSON into the shared
 * Global.Users model, geolocating an IP through a public web API, resolving a host name, listing
 * installed packages and stripping a UTF-8 byte order mark. GetUser replaces Global.Users with a
 * newly built object on each call. The IP lookup and DNS helpers catch their errors and return an
 * empty result rather than throwing.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Util;
using Newtonsoft.Json;
using Nancy.Json;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using BrivaFen.Localization;
using BrivaFen.Models;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using File = System.IO.File;

namespace BrivaFen.Services
{
    public class Common
    {
        public static string tag { get; private set; } = "Common";

        /// <summary>
        /// StreamReader consumes a leading BOM while decoding, and GetBytes adds none back, so EF
        /// BB BF 41 comes back as just 41; bytes that are not valid UTF-8 are replaced during
        /// decoding.
        /// </summary>
        public static byte[] RemoveBOM(byte[] content)
        {
            using (var sr = new StreamReader(new MemoryStream(content), Encoding.UTF8))
            {
                return new UTF8Encoding(false).GetBytes(sr.ReadToEnd());
            }
        }

        /// <summary>
        /// Any network or deserialization failure is swallowed and the empty IPInfo created up
        /// front is returned.
        /// </summary>
        public static async Task<IPInfo> GetIPLocationAsync(string ipaddr)
        {
            IPInfo result = new IPInfo();

            try
            {
                using HttpClient client = new HttpClient();
                string get = await client.GetStringAsync("https://api.iplocation.net/?ip=" + ipaddr);

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                result = serializer.Deserialize<IPInfo>(get);
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Only arg[0] is read; it is deserialized as a UserResult and copied into new Users,
        /// PackageItem and NodeItem objects.
        /// </summary>
        public static void GetUser(string[] arg)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            UserResult result = serializer.Deserialize<UserResult>(arg[0]);

            Users Users = new Users();
            Users.Name = result.name;
            Users.Email = result.email;
            Users.Result = result.result;

            Users.Packages = new System.Collections.ObjectModel.ObservableCollection<PackageItem>();

            // num is the package's position in the list and becomes the GroupId of each of its
            // nodes, tying nodes back to their package.
            int num = 0;
            foreach (PackageItemResult pik in result.package)
            {
                PackageItem Package = new PackageItem();
                Package.Package = pik.package;
                Package.Servertype = pik.servertype;
                Package.Enddate = pik.enddate;
                Package.Uuid = pik.uuid;
                Package.Usage = pik.usage;

                // These defaults only feed the traffic calculation below; Usage was already copied
                // from the raw value.
                if (pik.usage == null)
                {
                    pik.usage = "0";
                }
                if (pik.traffic == null)
                {
                    pik.traffic = "0";
                }

                // Remaining bytes are truncated to whole GiB: traffic 5368709120 with usage
                // 1073741824 leaves 4294967296, shown as "4 GB"; non-numeric values throw.
                Package.Traffic = ((long.Parse(pik.traffic) - long.Parse(pik.usage)) / 1024 / 1024 / 1024).ToString() + " GB";
                Package.Is_visible = true;

                Package.Nodes = new System.Collections.ObjectModel.ObservableCollection<NodeItem>();

                // Each node is a '|'-separated string: field 0 is the name, 1 the server (also
                // used as Host), 2 the port, 6 the path, 7 the network and 9 the alter id, so
                // fewer than ten fields throws.
                foreach (string str in pik.nodes)
                {
                    NodeItem Node = new NodeItem();
                    Node.GroupId = num;
                    Node.Name = str.Split('|')[0];
                    Node.Server = str.Split('|')[1];
                    Node.Port = str.Split('|')[2];
                    Node.Uuid = pik.uuid;
                    Node.AlterId = str.Split('|')[9];
                    Node.Host = str.Split('|')[1];
                    Node.Path = str.Split('|')[6];
                    Node.Net = str.Split('|')[7];
                    Node.Type = pik.servertype;
                    Node.Country = "🚩";

                    Package.Nodes.Add(Node);
                }

                Users.Packages.Add(Package);
                num++;
            }

            Global.Users = Users;
        }

        /// <summary>
        /// Builds one PackageAppInfo per package the PackageManager returns, copying its label,
        /// package name and version.
        /// </summary>
        public static System.Collections.ObjectModel.ObservableCollection<PackageAppInfo> GetInstalledApps()
        {
            var infos = new System.Collections.ObjectModel.ObservableCollection<PackageAppInfo>();
            var pm = Android.App.Application.Context.PackageManager;
            var pkgAppsList = pm.GetInstalledPackages(PackageInfoFlags.MatchAll);

            foreach (var pkg in pkgAppsList)
            {
                PackageAppInfo info = new PackageAppInfo();
                info.AppName = pkg.ApplicationInfo.LoadLabel(pm);
                info.PackageName = pkg.PackageName;
                info.VersionName = pkg.VersionName;
                info.VersionCode = pkg.VersionCode;

                infos.Add(info);
            }
            return infos;
        }

        /// <summary>
        /// Returns the first DNS address as text, or an empty string after logging when lookup
        /// fails or yields none; the port-0 endpoint only carries the address.
        /// </summary>
        public static string getIP(string strDomain)
        {
            string strAddress = "";
            try
            {
                IPEndPoint ipEndPoint = new IPEndPoint(Dns.GetHostEntry(strDomain).AddressList[0], 0);
                strAddress = ipEndPoint.Address.ToString();
            }
            catch (Exception ex)
            {
                strAddress = "";
                Log.Error(tag, ex.Message);
            }
            return strAddress;
        }
    }
}
