// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes
// (not served here): Start only records its arguments; nothing is sent anywhere.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        private static Type[] services = new Type[0];

        public static bool Started { get; private set; }

        public static string AppSecret { get; private set; }

        public static IReadOnlyList<Type> Services
        {
            get { return services; }
        }

        public static void Start(string appSecret, params Type[] services)
        {
            AppSecret = appSecret;
            AppCenter.services = services ?? new Type[0];
            Started = true;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
    }
}
