// Stand-in for the Android device itself (not a library): it installs the app from its output
// folder (AndroidManifest.xml and Resources/), launches its activity through the lifecycle, runs
// the UI thread, and keeps what the device did - shown pages, alerts, toasts, started activities -
// for whoever drives it: the launcher in stubs/Device or a test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.App
{
    public static class StandInDevice
    {
        /// <summary>An app on the device that answers intents with this action (and URI scheme, if set).</summary>
        public sealed record IntentHandler(string Name, string Action, string Scheme = null)
        {
            internal bool Handles(Intent intent) =>
                intent.Action == Action && (Scheme == null || intent.Data?.Scheme == Scheme);
        }

        public sealed record StartedIntent(string Action, string Data, string Type, ActivityFlags Flags, string Handler);

        public sealed record Alert(string Title, string Message, string Accept, string Cancel);

        static readonly object gate = new object();
        static UiThread ui;
        static readonly List<Alert> alerts = new List<Alert>();
        static readonly List<StartedIntent> intents = new List<StartedIntent>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<Exception> uncaught = new List<Exception>();
        static bool resumed;

        internal static UiThread Ui
        {
            get { lock (gate) return ui ??= new UiThread(); }
        }

        /// <summary>Where the device prints what it does (stubs/Device sets Console.Out).</summary>
        public static TextWriter Log { get; set; } = TextWriter.Null;

        /// <summary>The device's shared storage: "sdcard" under the Personal folder, read at each use.</summary>
        public static string StorageRoot =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify), "sdcard");

        /// <summary>Apps installed besides this one; a test may remove or add some.</summary>
        public static List<IntentHandler> Handlers { get; set; } = DefaultHandlers();

        /// <summary>The device's phone radio; None for a device that cannot place calls (a tablet).</summary>
        public static Android.Telephony.PhoneType PhoneType { get; set; } = Android.Telephony.PhoneType.Gsm;

        /// <summary>Settings.Global of the device, as name and value.</summary>
        public static Dictionary<string, string> GlobalSettings { get; } = new Dictionary<string, string>();

        /// <summary>Answers an alert (true = accept button); null answers with the cancel button.</summary>
        public static Func<AlertArguments, bool> AlertHandler { get; set; }

        /// <summary>Answers an action sheet with a button's text; null answers with the cancel text.</summary>
        public static Func<ActionSheetArguments, string> ActionSheetHandler { get; set; }

        public static Activity Activity { get; private set; }

        static Activity Running => Activity ?? throw new InvalidOperationException("No activity is running on the stand-in device.");

        /// <summary>The innermost page shown: MainPage, Detail, CurrentPage, top modal.</summary>
        public static Page ShownPage { get; private set; }

        public static event Action<Page> ShownPageChanged;

        public static IReadOnlyList<Alert> Alerts => Snapshot(alerts);
        public static IReadOnlyList<StartedIntent> StartedIntents => Snapshot(intents);
        public static IReadOnlyList<string> Toasts => Snapshot(toasts);
        /// <summary>Exceptions that reached the UI thread's loop (on Android they end the app).</summary>
        public static IReadOnlyList<Exception> UncaughtExceptions => Snapshot(uncaught);

        internal static InstalledPackage Package { get; private set; }
        internal static Application Application { get; private set; }

        static StandInDevice() => ResetSettings();

        public static void RunOnUiThread(Action action) => Ui.Run(action);

        public static T Invoke<T>(Func<T> func)
        {
            T result = default;
            Ui.Run(() => result = func());
            return result;
        }

        public static Task InvokeOnUiThreadAsync(Func<Task> func)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Ui.Post(async () =>
            {
                Exception error = null;
                try
                {
                    await func();
                }
                catch (Exception e)
                {
                    error = e;
                }
                // Completed as later work, so the pages are brought up to date before the caller goes on.
                Ui.Post(() =>
                {
                    if (error == null)
                        done.SetResult(true);
                    else
                        done.SetException(error);
                });
            });
            return done.Task;
        }

        /// <summary>Starts the app's launcher activity (the one with MainLauncher = true), as a tap on its icon does.</summary>
        public static Activity Launch(Assembly app)
        {
            var type = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException(app.GetName().Name + " has no activity with MainLauncher = true");
            return Launch(type);
        }

        public static T Launch<T>() where T : Activity, new() => (T)Launch(typeof(T));

        static Activity Launch(Type type)
        {
            if (Activity != null)
                throw new InvalidOperationException("An activity is running; Finish or Reset first.");
            Package = new InstalledPackage(Path.GetDirectoryName(type.Assembly.Location));
            // The app's own files folder exists on a device from installation on.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            Application = new Application();
            Print("launch: " + type.FullName);
            var activity = Invoke(() => (Activity)Activator.CreateInstance(type));
            Activity = activity;
            RunOnUiThread(() => activity.OnCreate(null));
            RunOnUiThread(activity.OnStart);
            Resume();
            return activity;
        }

        public static void Pause()
        {
            Print("pause: " + Running.GetType().FullName);
            RunOnUiThread(Running.OnPause);
            resumed = false;
        }

        public static void Resume()
        {
            Print("resume: " + Running.GetType().FullName);
            RunOnUiThread(Running.OnResume);
            resumed = true;
        }

        /// <summary>Pauses (if resumed) and destroys the activity, as the back button on the last page does.</summary>
        public static void Finish()
        {
            if (resumed)
                Pause();
            Print("destroy: " + Running.GetType().FullName);
            try
            {
                RunOnUiThread(Running.OnDestroy);
            }
            finally
            {
                Activity = null;
            }
        }

        /// <summary>Back to a fresh device: no activity, no current Forms app, empty logs, default apps, radio and settings.</summary>
        public static void Reset()
        {
            if (Activity != null)
                Finish();
            RunOnUiThread(Xamarin.Forms.Application.ClearCurrent);
            lock (gate)
            {
                alerts.Clear();
                intents.Clear();
                toasts.Clear();
                uncaught.Clear();
            }
            SetShownPage(null);
            AlertHandler = null;
            ActionSheetHandler = null;
            Handlers = DefaultHandlers();
            PhoneType = Android.Telephony.PhoneType.Gsm;
            ResetSettings();
            Android.Webkit.CookieManager.Instance.RemoveAllCookie();
        }

        static List<IntentHandler> DefaultHandlers() => new List<IntentHandler>
        {
            new IntentHandler("viewer", Intent.ActionView),
            new IntentHandler("dialer", Intent.ActionDial, "tel"),
            new IntentHandler("chooser", Intent.ActionChooser),
        };

        static void ResetSettings()
        {
            lock (GlobalSettings)
            {
                GlobalSettings.Clear();
                GlobalSettings[Android.Provider.Settings.Global.AnimatorDurationScale] = "1";
            }
        }

        static IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (gate) return list.ToArray();
        }

        static void Add<T>(List<T> list, T item)
        {
            lock (gate) list.Add(item);
        }

        internal static void Print(string line)
        {
            lock (gate) Log?.WriteLine(line);
        }

        internal static void AfterWork() => Activity?.AfterWork();

        internal static void Uncaught(Exception e)
        {
            Add(uncaught, e);
            Print("uncaught exception on the UI thread: " + e);
        }

        internal static void SetShownPage(Page page)
        {
            if (page == ShownPage)
                return;
            ShownPage = page;
            ShownPageChanged?.Invoke(page);
        }

        internal static IEnumerable<IntentHandler> Resolve(Intent intent) => Handlers.Where(h => h.Handles(intent)).ToList();

        internal static void StartActivity(Intent intent)
        {
            var handler = Resolve(intent).FirstOrDefault()
                ?? throw new ActivityNotFoundException("No Activity found to handle " + intent);
            Add(intents, new StartedIntent(intent.Action, intent.Data?.ToString(), intent.Type, intent.Flags, handler.Name));
            Print($"start activity: {intent} -> {handler.Name}");
        }

        internal static void ShowToast(string text)
        {
            Add(toasts, text);
            Print("toast: " + text);
        }

        internal static void ShowAlert(AlertArguments args)
        {
            Add(alerts, new Alert(args.Title, args.Message, args.Accept, args.Cancel));
            Print($"alert: \"{args.Title}\" \"{args.Message}\" buttons: [{args.Accept}] [{args.Cancel}]");
            // The dialog is up; the answer comes as a later tap on the UI thread.
            Ui.Post(() =>
            {
                var answer = AlertHandler?.Invoke(args) ?? false;
                Print("alert answered: " + (answer ? args.Accept : args.Cancel));
                args.SetResult(answer);
            });
        }

        internal static void ShowActionSheet(ActionSheetArguments args)
        {
            Print($"action sheet: \"{args.Title}\" buttons: [{string.Join("] [", args.Buttons)}] destruction: [{args.Destruction}] cancel: [{args.Cancel}]");
            Ui.Post(() =>
            {
                var answer = ActionSheetHandler != null ? ActionSheetHandler(args) : args.Cancel;
                Print("action sheet answered: " + answer);
                args.SetResult(answer);
            });
        }
    }
}
