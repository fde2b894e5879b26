// Stand-in for the phone and its Xamarin.Forms platform: the platform services Xamarin.Forms asks
// the device for (main thread, timers, ticker, screen size, system resources) and the app's
// dependency services.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using VALSANEX.CheckIn.DependencyServices;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Host
{
    internal sealed class PlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly Func<UiLoop> loop;
        private readonly Action<string> print;

        public PlatformServices(Func<UiLoop> loop, Action<string> print)
        {
            this.loop = loop;
            this.print = print;
        }

        public bool IsInvokeRequired => !(loop()?.IsOnLoop ?? false);

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => "Console";

        public void BeginInvokeOnMainThread(Action action)
        {
            loop()?.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new PhoneTicker(loop);
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            return size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small or NamedSize.Caption => 12,
                NamedSize.Medium or NamedSize.Body => 16,
                NamedSize.Subtitle => 18,
                NamedSize.Large => 20,
                NamedSize.Header => 22,
                NamedSize.Title => 24,
                _ => 14,
            };
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            if (uri.IsFile)
            {
                return File.OpenRead(uri.LocalPath);
            }

            return await Http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws, whereas a real platform returns the app's isolated store.
            throw new NotSupportedException("The phone stand-in has no isolated storage.");
        }

        public void OpenUriAction(Uri uri)
        {
            print("OPEN: " + uri);
        }

        public void QuitApplication()
        {
            // Only prints; the app keeps running, whereas a real platform would close it.
            print("QUIT requested by the app");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures 100 by 20 regardless of its content or constraints, so layouts
            // that rely on native sizes come out differently than on a device.
            return new SizeRequest(new Size(100, 20));
        }

        /// <summary>Calls back on the UI loop after each interval while the callback returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var target = loop();

            Task.Delay(interval).ContinueWith(_ => target?.Post(() =>
            {
                if (callback())
                {
                    StartTimer(interval, callback);
                }
            }));
        }
    }

    /// <summary>Animation ticks: about 60 a second, sent on the UI loop while animations run.</summary>
    internal sealed class PhoneTicker : Ticker
    {
        private readonly Func<UiLoop> loop;
        private Timer timer;

        public PhoneTicker(Func<UiLoop> loop)
        {
            this.loop = loop;
        }

        protected override void EnableTimer()
        {
            timer = new Timer(_ => loop()?.Post(() => SendSignals(-1)), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    internal sealed class PhoneDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    internal sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty, so no system styles are supplied, whereas a real platform fills this
            // dictionary with its own.
            return new ResourceDictionary();
        }
    }

    internal sealed class GeolocationAccuracyService : IGeolocationAccuracy
    {
        public GeolocationAccuracy Accuracy => GeolocationAccuracy.Medium;
    }
}
