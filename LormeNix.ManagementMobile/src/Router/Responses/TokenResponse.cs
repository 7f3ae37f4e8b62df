/*
 * Maps the JSON body of a successful token reply onto properties and turns it into a UserDto. The
 * User and Account fields hold nested JSON strings that RouterClient deserializes a second time.
 */
using System;
using LormeNix.ManagementMobile.Shared.Dtos;
using Newtonsoft.Json;

namespace LormeNix.ManagementMobile.Router.Responses
{
    public class TokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public Int32 ExpiresIn { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty(".issued")]
        public DateTime Issued { get; set; }

        [JsonProperty(".expires")]
        public DateTime Expires { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("sapphireUserId")]
        public string SapphireUserId { get; set; }

        [JsonProperty("routingAPIId")]
        public string RoutingAPIId { get; set; }

        [JsonProperty("account")]
        public string Account { get; set; }

        /// <summary>
        /// Builds a new user that carries the name, email, token, expiry and SapphireUserId from
        /// this reply.
        /// </summary>
        public UserDto ToUserDto()
        {
            return new UserDto
            {
                UniqueName = this.UserName,
                Email = this.Email,
                AccessToken = this.AccessToken,
                Expires = this.Expires,
                SapphireUserId = this.SapphireUserId
            };
        }

        /// <summary>
        /// Overwrites only the token, expiry and email on the given user and returns that same
        /// instance, so its other fields are kept.
        /// </summary>
        public UserDto MergeToUserDto(UserDto user)
        {
            user.AccessToken = this.AccessToken;
            user.Expires = this.Expires;
            user.Email = this.Email;
            return user;
        }
    }

}
