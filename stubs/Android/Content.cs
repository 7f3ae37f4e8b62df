// Stand-in for Mono.Android's Android.Content, Android.Content.PM, Android.Net, Android.OS,
// Android.Runtime, Android.Util, Java.Lang and Java.IO: the members the Android head calls,
// answered by the stand-in device (its installed package, its storage under
// StandInDevice.StorageRoot, its apps).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public string PackageName => StandInDevice.Package.Name;
        public Context ApplicationContext => Application.Context;
        public PackageManager PackageManager { get; } = new PackageManager();
        public ContentResolver ContentResolver { get; } = new ContentResolver();

        /// <summary>The app's folder on shared storage (created if missing), as on Android.</summary>
        public Java.IO.File GetExternalFilesDir(string type)
        {
            var path = Path.Combine(StandInDevice.StorageRoot, "Android", "data", PackageName, "files", type ?? "");
            Directory.CreateDirectory(path);
            return new Java.IO.File(Path.TrimEndingDirectorySeparator(path));
        }

        /// <summary>
        /// Any name but "window" or "phone" gives null in this stub, unlike Android, which has many
        /// more services, such as "clipboard".
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            "window" => new Android.Views.WindowManager(),
            "phone" => new Android.Telephony.TelephonyManager(),
            _ => null,
        };

        /// <summary>As on Android 9 and later, an activity started from outside an activity needs NewTask.</summary>
        public void StartActivity(Intent intent)
        {
            if (!(this is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            StandInDevice.StartActivity(intent);
        }
    }

    public sealed class ContentResolver
    {
        internal ContentResolver() { }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionChooser = "android.intent.action.CHOOSER";

        Intent target;

        public Intent(string action) { Action = action; }

        public Intent(string action, Android.Net.Uri uri) : this(action) { Data = uri; }

        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// The title is dropped in this stub, while Android keeps it in the chooser's extras beside
        /// the target intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { target = target };

        public override string ToString() =>
            "Intent { act=" + Action + (Data != null ? " dat=" + Data : "") + (Type != null ? " typ=" + Type : "")
            + (Flags != 0 ? " flg=0x" + ((int)Flags).ToString("x") : "") + (target != null ? " target=" + target : "") + " }";
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NewDocument = 0x80000,
        NewTask = 0x10000000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ClipData : Java.Lang.Object
    {
        ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        internal string Label { get; }
        internal string Text { get; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, text);
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode { Multiple, SingleTop, SingleTask, SingleInstance }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { Activities = 0x1, Services = 0x4, MetaData = 0x80 }

    public class PackageInfo : Java.Lang.Object
    {
        internal PackageInfo() { }
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; }
        public long LongVersionCode { get; internal set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        readonly string app;
        internal ResolveInfo(string app) { this.app = app; }
        public override string ToString() => "ResolveInfo{" + app + "}";
    }

    public class PackageManager : Java.Lang.Object
    {
        internal PackageManager() { }

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }

        /// <summary>Only this app is installed as a package; the device's other apps are its handlers.</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Flags are ignored in this stub, so no activities, services or meta-data are filled
            // in, as Android does when asked.
            var package = StandInDevice.Package;
            if (package == null || packageName != package.Name)
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = package.Name, VersionName = package.VersionName, LongVersionCode = package.VersionCode };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            StandInDevice.Resolve(intent).Select(h => new ResolveInfo(h.Name)).ToList();

        /// <summary>No app on the device offers services.</summary>
        public IList<ResolveInfo> QueryIntentServices(Intent intent, PackageInfoFlags flags) => new List<ResolveInfo>();
    }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        /// <summary>The part before the first ':' if no '/', '?' or '#' comes before it.</summary>
        public string Scheme
        {
            get
            {
                var end = text.IndexOfAny(new[] { ':', '/', '?', '#' });
                return end > 0 && text[end] == ':' ? text.Substring(0, end) : null;
            }
        }

        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes { R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs Android 11.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    /// <summary>
    /// Holds no values in this stub, unlike Android's Bundle, a key-value store of saved state.
    /// </summary>
    public sealed class Bundle : Java.Lang.Object { }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class Extensions
    {
        /// <summary>
        /// A plain .NET cast in this stub; Xamarin.Android's JavaCast checks the Java object's type
        /// instead and can return a new managed wrapper.
        /// </summary>
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class =>
            instance == null ? null : (TResult)(object)instance;
    }

    public static class ResourceIdManager
    {
        /// <summary>Resource ids are those of the app's Resource class; there are no library ids to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Color
        {
            public const int Transparent = 17170445;
        }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Exception
    {
        public AndroidRuntimeException(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Releases nothing in this stub, as no Java object stands behind it, whereas
        /// Xamarin.Android's Java.Lang.Object frees its JNI reference.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) { }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }

        public string Path { get; }

        /// <summary>Sets read permission for the owner only, or for everybody.</summary>
        public bool SetReadable(bool readable, bool ownerOnly)
        {
            if (!System.IO.File.Exists(Path) && !Directory.Exists(Path))
                return false;
            // On Windows this stub reports success without changing any permission, while
            // Android's File.setReadable changes the file's mode.
            if (OperatingSystem.IsWindows())
                return true;
            var bits = ownerOnly ? UnixFileMode.UserRead : UnixFileMode.UserRead | UnixFileMode.GroupRead | UnixFileMode.OtherRead;
            var mode = System.IO.File.GetUnixFileMode(Path);
            System.IO.File.SetUnixFileMode(Path, readable ? mode | bits : mode & ~bits);
            return true;
        }
    }
}
