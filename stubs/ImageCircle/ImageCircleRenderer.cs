// Stand-in for Xam.Plugins.Forms.ImageCircle (not served here): the Android renderer's Init hook,
// which the Android head calls at start-up. There is no renderer; Init only records the call.
namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static bool Initialized { get; private set; }

        public static void Init()
        {
            Initialized = true;
        }
    }
}
