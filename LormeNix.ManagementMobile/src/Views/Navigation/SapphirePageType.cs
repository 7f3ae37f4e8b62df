/*
 * Page-type names as string constants; each equals its member name except CloudLogin, which holds
 * a space, and AccountSettings, whose value is "Accounts".
 */
namespace LormeNix.ManagementMobile.Views.Navigation
{
    internal static class SapphirePageType
    {
        public const string Home = "Home";
        public const string Gadgets = "Gadgets";
        public const string Login = "Login";
        public const string CloudLogin = "Cloud Login";
        public const string Logout = "Logout";
        public const string AccountSettings = "Accounts";
        public const string Help = "Help";
        public const string About = "About";
    }
}
