using System;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Interfaces;
using Newtonsoft.Json;

namespace LormeNix.ManagementMobile
{
    /// <summary>
    /// The session: who is signed in, to which account and server. Saved as JSON in the local file.
    /// </summary>
    public class AppInfo : IAppInfo
    {
        public UserDto User { get; set; }
        public string AccountName { get; set; }
        public string ApiUrl { get; set; }
        public string UserName { get; set; }
        public bool CloudUser { get; set; }

        /// <summary>
        /// A user with a token that has not expired yet.
        /// </summary>
        [JsonIgnore]
        public bool IsUserAuthenticated => User != null
            && !string.IsNullOrEmpty(User.AccessToken)
            && User.Expires.ToUniversalTime() > DateTime.UtcNow;

        /// <summary>
        /// Drops the user; account, server and user name stay for the next sign-in.
        /// </summary>
        public void LogUserOut()
        {
            User = null;
        }
    }
}
