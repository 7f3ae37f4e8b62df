namespace LormeNix.ManagementMobile.Droid.Renderers
{
    /// <summary>
    /// Start-up hook that MainActivity calls. The app's lists use ListView's own pull to refresh,
    /// so there is no PullToRefreshLayout to render and nothing to set up.
    /// </summary>
    public static class PullToRefreshLayoutRenderer
    {
        public static void Init()
        {
        }
    }
}
