// Stand-in for Mono.Android's Android.App (Activity, Application, ActivityAttribute) and for the
// package installer of the device: the installed app is read from the AndroidManifest.xml that
// lies beside the app's assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Theme { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnDestroy() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

        /// <summary>Called by the device after each piece of UI-thread work.</summary>
        internal virtual void AfterWork() { }
    }

    public class Application : Context
    {
        internal Application() { }

        public static Context Context =>
            (Context)StandInDevice.Application ?? throw new InvalidOperationException("No app has been launched on the stand-in device.");
    }

    /// <summary>What the device read from the app's AndroidManifest.xml.</summary>
    internal sealed class InstalledPackage
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";

        public InstalledPackage(string folder)
        {
            Folder = folder;
            var file = Path.Combine(folder, "AndroidManifest.xml");
            if (!File.Exists(file))
                throw new FileNotFoundException("The app has no AndroidManifest.xml beside its assembly.", file);
            var manifest = XDocument.Load(file).Root;
            Name = (string)manifest.Attribute("package");
            VersionName = (string)manifest.Attribute(A + "versionName");
            VersionCode = (long?)manifest.Attribute(A + "versionCode") ?? 0;
            Providers = manifest.Descendants("provider").ToDictionary(
                p => (string)p.Attribute(A + "authorities"),
                p => (string)p.Elements("meta-data").FirstOrDefault()?.Attribute(A + "resource"));
        }

        public string Folder { get; }
        public string Name { get; }
        public string VersionName { get; }
        public long VersionCode { get; }
        /// <summary>Content provider authorities, each with its meta-data resource (e.g. @xml/file_paths).</summary>
        public Dictionary<string, string> Providers { get; }

        /// <summary>The file of a resource such as "@xml/file_paths".</summary>
        public string ResourceFile(string resource, string extension) =>
            Path.Combine(Folder, "Resources", resource.TrimStart('@').Replace('/', Path.DirectorySeparatorChar) + extension);
    }
}
