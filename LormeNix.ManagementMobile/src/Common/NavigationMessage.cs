namespace LormeNix.ManagementMobile.Common
{
    /// <summary>
    /// Message payload; receivers must cast Parameter to the type the sender used.
    /// </summary>
    public class NavigationMessage
    {
        public object Parameter { get; set; }
    }
}
