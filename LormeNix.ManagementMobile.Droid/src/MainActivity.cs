/*
 * Launcher activity that initialises Xamarin.Forms and its plugins, then loads the shared App and
 * forwards permission results.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Plugin.CurrentActivity;
using Plugin.Permissions;

namespace LormeNix.ManagementMobile.Droid
{
    /// <summary>
    /// SingleTask keeps a single instance, and declaring orientation and screen-size changes stops
    /// rotation from recreating the activity and reloading the app.
    /// </summary>
    [Activity(Theme = "@style/MyTheme", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate so the AppCompat activity inflates this toolbar layout.
            ToolbarResource = Resource.Layout.toolbar;
            base.OnCreate(bundle);
            // Forms and plugin initialisation must run before LoadApplication, since renderers and
            // Essentials calls depend on it.
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);
            ImageCircle.Forms.Plugin.Droid.ImageCircleRenderer.Init();
            FormsToolkit.Droid.Toolkit.Init();
            Renderers.PullToRefreshLayoutRenderer.Init();

            // Registers this activity so plugins that need the current activity can find it.
            CrossCurrentActivity.Current.Init(this, bundle);
            LoadApplication(new App());
        }

        /// <summary>
        /// These lifecycle overrides only call the base implementation.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards results so permission requests made through Xamarin.Essentials and
            // Plugin.Permissions can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
