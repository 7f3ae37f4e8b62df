// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init: it installs a headless Forms platform
// on the stand-in device - the UI thread, RuntimePlatform "Android", named sizes, a ticker that
// runs animations, timers, the system styles and the phone idiom. Device.OpenUri starts a VIEW
// activity on the device. Also ExportRenderer/ExportCell, which the platform assembly defines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new StandInPlatformServices(activity);
            // The idiom is fixed to Phone in this stub, while Xamarin.Forms on Android picks
            // Tablet on wide screens.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportCellAttribute : HandlerAttribute
    {
        public ExportCellAttribute(Type handler, Type target) : base(handler, target) { }
    }

    sealed class StandInPlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        static readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly Context context;

        public StandInPlatformServices(Context context) { this.context = context; }

        public bool IsInvokeRequired => !StandInDevice.Ui.IsCurrent;
        /// <summary>
        /// Always Light in this stub, while Xamarin.Forms on Android follows the device's night
        /// mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => StandInDevice.Ui.Post(action);

        public Ticker CreateTicker() => new StandInTicker();

        /// <summary>DependencyService scans these for [assembly: Dependency]; the activity's assembly is one.</summary>
        public Assembly[] GetAssemblies() =>
            AppDomain.CurrentDomain.GetAssemblies().Append(context.GetType().Assembly).Distinct().ToArray();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        /// <summary>Android's text sizes, in sp.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 14,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14,
        };

        /// <summary>The device has no named system colors.</summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        /// <summary>
        /// Throws in this stub, while Xamarin.Forms on Android returns the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() =>
            throw new NotSupportedException("The stand-in device has no isolated storage.");

        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.AbsoluteUri));
            intent.SetFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        /// <summary>Calls back on the UI thread after each interval until the callback returns false.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => StandInDevice.Ui.Post(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                    lock (timers)
                    {
                        timers.Remove(timer);
                        timer.Dispose();
                    }
            }));
            lock (timers)
                timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => throw new NotSupportedException("Quit is not part of the app's flows.");

        /// <summary>
        /// Throws in this stub, while Xamarin.Forms on Android measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            throw new NotSupportedException("The stand-in device has no native views to measure.");
    }

    /// <summary>Signals the animations about every 16 ms on the UI thread while they run.</summary>
    sealed class StandInTicker : Ticker
    {
        Timer timer;
        int pending;

        protected override void EnableTimer()
        {
            timer = new Timer(_ =>
            {
                if (Interlocked.Exchange(ref pending, 1) == 0)
                    StandInDevice.Ui.Post(() =>
                    {
                        pending = 0;
                        SendSignals();
                    });
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    /// <summary>Android's system text styles, under the Device.Styles keys.</summary>
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary
        {
            [Device.Styles.TitleStyleKey] = TextStyle(20),
            [Device.Styles.SubtitleStyleKey] = TextStyle(16),
            [Device.Styles.BodyStyleKey] = TextStyle(14),
            [Device.Styles.CaptionStyleKey] = TextStyle(12),
            [Device.Styles.ListItemTextStyleKey] = TextStyle(16),
            [Device.Styles.ListItemDetailTextStyleKey] = TextStyle(14),
        };

        static Style TextStyle(double size) => new Style(typeof(Label))
        {
            Setters = { new Setter { Property = Label.FontSizeProperty, Value = size } },
        };
    }
}
