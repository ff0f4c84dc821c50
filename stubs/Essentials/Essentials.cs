// Stand-in for Xamarin.Essentials (whose calls throw off a device): Connectivity from this
// machine's network interfaces, Browser printing what it opens, AppInfo from the device's package
// list, SecureStorage in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public ConnectivityChangedEventArgs(NetworkAccess access) => NetworkAccess = access;

        public NetworkAccess NetworkAccess { get; }
    }

    public static class Connectivity
    {
        static NetworkAccess last = NetworkAccess;

        static Connectivity() => NetworkChange.NetworkAddressChanged += (sender, e) =>
        {
            var access = NetworkAccess;
            if (access != last)
            {
                last = access;
                ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs(access));
            }
        };

        /// <summary>Internet while an interface other than loopback is up, else Local.</summary>
        public static NetworkAccess NetworkAccess =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                ? NetworkAccess.Internet : NetworkAccess.Local;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        /// <summary>The address last opened.</summary>
        public static string LastOpened { get; private set; }

        /// <summary>
        /// Opens nothing and always returns true, whereas Xamarin.Essentials launches a browser.
        /// </summary>
        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            LastOpened = uri;
            Console.WriteLine("Browser opens " + uri);
            return Task.FromResult(true);
        }
    }

    public static class AppInfo
    {
        static Android.Content.Context Context => Android.App.Application.Context;

        public static string PackageName => Context.PackageName;

        public static string VersionString => Context.PackageManager.GetPackageInfo(PackageName, 0).VersionName;
    }

    /// <summary>The device's key store, kept in a file beside the program so that it lasts across restarts.</summary>
    public static class SecureStorage
    {
        /// <summary>
        /// Values are kept as plain JSON text, whereas Xamarin.Essentials on Android encrypts them
        /// with a key from the Android KeyStore.
        /// </summary>
        static readonly string FileName = Path.Combine(AppContext.BaseDirectory, "secure_storage.json");

        static Dictionary<string, string> Read(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            return File.Exists(FileName)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FileName))
                : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> values) => File.WriteAllText(FileName, JsonConvert.SerializeObject(values));

        public static Task SetAsync(string key, string value)
        {
            lock (FileName)
            {
                var values = Read(key);
                values[key] = value;
                Write(values);
            }
            return Task.CompletedTask;
        }

        public static Task<string> GetAsync(string key)
        {
            lock (FileName)
                return Task.FromResult(Read(key).TryGetValue(key, out var value) ? value : null);
        }

        public static bool Remove(string key)
        {
            lock (FileName)
            {
                var values = Read(key);
                var removed = values.Remove(key);
                Write(values);
                return removed;
            }
        }
    }
}
