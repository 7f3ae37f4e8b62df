// Stand-in for the FormsToolkit package (not served here): the Android Init hook, which the
// Android head calls at start-up. It only records the call.
namespace FormsToolkit.Droid
{
    public static class Toolkit
    {
        public static bool Initialized { get; private set; }

        public static void Init()
        {
            Initialized = true;
        }
    }
}
