// Stand-in for the device services the Android head's platform services call: Android.Widget.Toast,
// Android.Webkit (CookieManager, MimeTypeMap), Android.Provider.Settings, Android.Telephony and
// AndroidX.Core.Content (ContextCompat, FileProvider). Each answers from the stand-in device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// Context and duration are ignored, and Show only records the text with StandInDevice,
        /// whereas Android draws the toast on screen for the chosen length.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => StandInDevice.ShowToast(text);
    }
}

namespace Android.Webkit
{
    /// <summary>The web views' cookies, by host. Nothing renders a web view here, so only the driver sets them.</summary>
    public class CookieManager : Java.Lang.Object
    {
        readonly Dictionary<string, Dictionary<string, string>> hosts = new Dictionary<string, Dictionary<string, string>>();

        CookieManager() { }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetCookie(string url, string value)
        {
            // Only the name=value part before the first ';' is kept, and cookies are keyed by host
            // alone, so Path, Domain and Expires attributes have no effect here, although
            // Android's CookieManager honors them.
            var cookie = value.Split(';')[0].Trim();
            lock (hosts)
            {
                var host = new System.Uri(url).Host;
                if (!hosts.TryGetValue(host, out var cookies))
                    hosts[host] = cookies = new Dictionary<string, string>();
                cookies[cookie.Split('=')[0]] = cookie;
            }
        }

        public string GetCookie(string url)
        {
            lock (hosts)
                return hosts.TryGetValue(new System.Uri(url).Host, out var cookies) && cookies.Count > 0 ? string.Join("; ", cookies.Values) : null;
        }

        public bool HasCookies()
        {
            lock (hosts) return hosts.Values.Any(c => c.Count > 0);
        }

        public void RemoveAllCookie()
        {
            lock (hosts) hosts.Clear();
        }
    }

    public class MimeTypeMap : Java.Lang.Object
    {
        /// <summary>
        /// This is a fixed, short table, so any extension not listed gives null, whereas Android's
        /// map knows far more types.
        /// </summary>
        static readonly Dictionary<string, string> types = new Dictionary<string, string>
        {
            ["txt"] = "text/plain", ["htm"] = "text/html", ["html"] = "text/html", ["xml"] = "text/xml",
            ["csv"] = "text/comma-separated-values", ["rtf"] = "text/rtf", ["json"] = "application/json",
            ["pdf"] = "application/pdf", ["zip"] = "application/zip",
            ["doc"] = "application/msword", ["xls"] = "application/vnd.ms-excel", ["ppt"] = "application/vnd.ms-powerpoint",
            ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png", ["gif"] = "image/gif",
            ["bmp"] = "image/x-ms-bmp", ["webp"] = "image/webp", ["mp3"] = "audio/mpeg", ["mp4"] = "video/mp4",
        };

        MimeTypeMap() { }

        public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

        /// <summary>The text after the last dot of the URL's last segment; "" if that name has other than letters, digits and _.-()%.</summary>
        public static string GetFileExtensionFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
                return "";
            var name = url.Split('#')[0].Split('?')[0];
            name = name.Substring(name.LastIndexOf('/') + 1);
            var dot = name.LastIndexOf('.');
            return dot >= 0 && name.All(c => char.IsAsciiLetterOrDigit(c) || "_.-()%".Contains(c)) ? name.Substring(dot + 1) : "";
        }

        public string GetMimeTypeFromExtension(string extension) =>
            extension != null && types.TryGetValue(extension, out var type) ? type : null;
    }
}

namespace Android.Provider
{
    public sealed class Settings
    {
        public sealed class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";

            public static float GetFloat(ContentResolver cr, string name, float def)
            {
                lock (StandInDevice.GlobalSettings)
                    return StandInDevice.GlobalSettings.TryGetValue(name, out var text)
                        && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : def;
            }
        }
    }
}

namespace Android.Telephony
{
    public enum PhoneType { None = 0, Gsm = 1, Cdma = 2, Sip = 3 }

    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }

        public static TelephonyManager FromContext(Context context) => (TelephonyManager)context.GetSystemService("phone");

        /// <summary>The radio StandInDevice.PhoneType gives (a GSM phone by default).</summary>
        public PhoneType PhoneType => StandInDevice.PhoneType;
    }
}

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) =>
            throw new NotSupportedException("The stand-in device loads no resource values.");
    }

    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// A content:// URI for a file under one of the roots in the provider's paths resource
        /// (xml/file_paths), for an authority the manifest declares.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            var package = StandInDevice.Package;
            if (!package.Providers.TryGetValue(authority, out var resource) || resource == null)
                throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
            var path = Path.GetFullPath(file.Path);
            foreach (var root in XDocument.Load(package.ResourceFile(resource, ".xml")).Root.Elements())
            {
                // Only these three root kinds resolve, so cache-path, external-cache-path and the
                // other kinds that AndroidX FileProvider accepts are skipped here.
                var top = root.Name.LocalName switch
                {
                    "files-path" => Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify),
                    "external-path" => StandInDevice.StorageRoot,
                    "external-files-path" => context.GetExternalFilesDir(null).Path,
                    _ => null,
                };
                if (top == null)
                    continue;
                var dir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Path.Combine(top, (string)root.Attribute("path") ?? "")));
                // The first root in file order that contains the file wins, whereas AndroidX
                // FileProvider picks the matching root with the longest path.
                if (path.StartsWith(dir + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    var segments = path.Substring(dir.Length + 1).Split(Path.DirectorySeparatorChar).Select(System.Uri.EscapeDataString);
                    return Android.Net.Uri.Parse($"content://{authority}/{System.Uri.EscapeDataString((string)root.Attribute("name"))}/{string.Join("/", segments)}");
                }
            }
            throw new ArgumentException("Failed to find configured root that contains " + path);
        }
    }
}

namespace AndroidX.Core.Graphics
{
    /// <summary>Not called; present so the Android head's `using AndroidX.Core.Graphics;` resolves.</summary>
    public static class ColorUtils { }
}
