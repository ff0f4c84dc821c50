/*
 * Persists the app's preferences and connection options as static properties that go to the
 * platform settings store on every get and set, with no cached copy, so a write is seen at once by
 * all readers. Each getter passes a default that is returned until a value is saved or after
 * Clear. Only the password uses SecureStorage, and its async calls are blocked on synchronously.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using BrivaFen.ViewModels;
using Xamarin.Essentials;

namespace BrivaFen
{
    /// <summary>
    /// Each property reads and writes CrossSettings (Password: SecureStorage) under its own
    /// property name, so renaming a property orphans the value already stored on the device.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Looked up through CrossSettings.Current on every use instead of being kept in a field,
        /// so each property goes straight to the platform store.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }
        public static string Lang
        {
            get
            {
                // Before any language is saved, or after Clear, this returns the zh-CN culture
                // name; the setter stores whatever string it receives without checking it.
                return AppSettings.GetValueOrDefault(nameof(Lang), "zh-CN");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Lang), value);
            }
        }
        public static string Email
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Email), "");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Email), value);
            }
        }

        public static string Password
        {
            get
            {
                // Result blocks the calling thread until the secure store replies; an absent key
                // comes back null and is turned into an empty string, so callers never see null.
                return SecureStorage.GetAsync(nameof(Password)).Result ?? "";
            }
            set
            {
                // Wait blocks until the write finishes, so the value is stored before the setter
                // returns; a failure surfaces from this setter as an AggregateException.
                SecureStorage.SetAsync(nameof(Password), value).Wait();
            }
        }

        public static bool IsFristLogin
        {
            get
            {
                // Defaults to true, so a new install, or a store wiped by Clear, reads as a first
                // login until something writes false.
                return AppSettings.GetValueOrDefault(nameof(IsFristLogin), true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(IsFristLogin), value);
            }
        }

        public static int RuteMode
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(RuteMode), 3);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(RuteMode), value);
            }
        }

        public static bool IsLogin
        {
            get
            {
                // Persisted rather than computed from live state, so this flag keeps its last
                // written value across app restarts until it is set again or cleared.
                return AppSettings.GetValueOrDefault(nameof(IsLogin), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(IsLogin), value);
            }
        }

        public static bool IsConnect
        {
            get
            {
                // Like IsLogin, this is a stored flag rather than a check of any live connection,
                // and it reads false until written.
                return AppSettings.GetValueOrDefault(nameof(IsConnect), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(IsConnect), value);
            }
        }

        public static string SelectNode
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(SelectNode), "");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(SelectNode), value);
            }
        }
        /// <summary>
        /// Stored under its own key, apart from SelectNode and SelectGroupID, so nothing here keeps
        /// the three in step; 0 is returned while it is unset.
        /// </summary>
        public static int SelectNodeID
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(SelectNodeID), 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(SelectNodeID), value);
            }
        }
        public static int SelectGroupID
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(SelectGroupID), 0);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(SelectGroupID), value);
            }
        }

        public static int VPN_MTU
        {
            get
            {
                // 1500 matches the usual Ethernet MTU; the setter accepts any int without a range
                // check.
                return AppSettings.GetValueOrDefault(nameof(VPN_MTU), 1500);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(VPN_MTU), value);
            }
        }

        public static string VPN_DisallowedApplication
        {
            get
            {
                // Held as one string; nothing in this class converts it to or from the
                // Global.DisallowedApplication collection, so the two can change independently.
                return AppSettings.GetValueOrDefault(nameof(VPN_DisallowedApplication), "");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(VPN_DisallowedApplication), value);
            }
        }
        public static string PRIVATE_VLAN
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(PRIVATE_VLAN), "26.26.26.2");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(PRIVATE_VLAN), value);
            }
        }

        public static int Prefix_Length
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Prefix_Length), 24);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Prefix_Length), value);
            }
        }
        public static string DNS_ADDRESS
        {
            get
            {
                // Address and port are both kept as text, so nothing here validates them as an IP
                // address or as a number from 0 to 65535.
                return AppSettings.GetValueOrDefault(nameof(DNS_ADDRESS), "223.5.5.5");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(DNS_ADDRESS), value);
            }
        }
        public static string DNS_PORT
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(DNS_PORT), "53");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(DNS_PORT), value);
            }
        }
        public static string VPN_Route
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(VPN_Route), "0.0.0.0");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(VPN_Route), value);
            }
        }
        public static bool Use_IPv6
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Use_IPv6), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Use_IPv6), value);
            }
        }
        public static string Log_level
        {
            get
            {
                // Defaults to debug; any string can be saved here.
                return AppSettings.GetValueOrDefault(nameof(Log_level), "debug");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Log_level), value);
            }
        }
        public static bool Enable_Sniffing
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Enable_Sniffing), true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Enable_Sniffing), value);
            }
        }
        public static bool Allow_Insecure
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Allow_Insecure), false);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Allow_Insecure), value);
            }
        }

        public static bool Nonblock
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(Nonblock), true);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(Nonblock), value);
            }
        }


        /// <summary>
        /// Wipes every key in the store, including credentials (the password in SecureStorage),
        /// language and server, so each getter falls back to its default afterwards.
        /// </summary>
        public static void Clear()
        {
            AppSettings.Clear();
            // AppSettings.Clear leaves SecureStorage untouched, so the password entry has to be
            // removed separately for Clear to wipe credentials.
            SecureStorage.Remove(nameof(Password));
        }


        #region 设置值

        public static string ServerAddr
        {
            get
            {
                // ServerAddr and ServerPort use separate keys, so writing one leaves the other at
                // its stored or default value.
                return AppSettings.GetValueOrDefault(nameof(ServerAddr), "node1.example");
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(ServerAddr), value);
            }
        }

        public static int ServerPort
        {
            get
            {
                return AppSettings.GetValueOrDefault(nameof(ServerPort), 1080);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nameof(ServerPort), value);
            }
        }

        #endregion

    }

}
