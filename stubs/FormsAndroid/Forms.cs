// Stand-in for Xamarin.Forms' Android platform: what Forms.Init and FormsAppCompatActivity do, less
// the renderers. Device.PlatformServices runs on Android's main thread stand-in.
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            static Android.App.MainThread Main => Android.App.MainThread.Current;

            public bool IsInvokeRequired => Thread.CurrentThread != Main.Thread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, whereas Forms reports the device's theme.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Main.Post(_ => action(), null);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Main.Post(__ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null), null, interval, interval);
            }

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            /// <summary>
            /// Returns an empty size, whereas Forms on Android measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            public Ticker CreateTicker() => throw new NotSupportedException();
            public string GetHash(string input) => throw new NotSupportedException();
            public string GetMD5Hash(string input) => throw new NotSupportedException();
            public Color GetNamedColor(string name) => Color.Default;
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
            /// <summary>
            /// Throws here, whereas Forms on Android starts an activity to open the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            /// <summary>
            /// Throws here, whereas Forms on Android finishes the activity.
            /// </summary>
            public void QuitApplication() => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>Starts the app; no renderer shows its pages.</summary>
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
        }
    }
}
