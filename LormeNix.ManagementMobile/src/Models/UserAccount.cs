/*
 * Holds one saved sign-in account as an SQLite row and builds it from server data. FromAccountDto
 * combines an AccountDto with a UserDto into a new record, and Update lets a caller merge such a
 * record into a row already stored.
 */
using System;
using LormeNix.ManagementMobile.Shared.Dtos;
using SQLite;

namespace LormeNix.ManagementMobile.Models
{
    public class UserAccount
    {
        /// <summary>
        /// The key is a nullable int, so a record can exist in memory before it has a key.
        /// </summary>
        [PrimaryKey]
        public int? Id { get; set; }

        public string Name { get; set; }
        public string SapphireClientId { get; set; }
        public string RoutingAPIId { get; set; }
        /// <summary>
        /// RouterClient.Authenticate checks this key; when it is non-blank, this account's client
        /// id and routing id are sent at login instead of the defaults.
        /// </summary>
        public string AccountEncryptionKey { get; set; }
        
        public string SapphireUserId { get; set; }
        public string Username { get; set; }
        public string Url { get; set; }
        public string AccessToken { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime? LastLoggedIn { get; set; }
        public bool IsFavoritesOn { get; set; }
        public bool IsLoginOn { get; set; }

        /// <summary>
        /// Returns null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }

    public static class UserAccountExtensions
    {
        /// <summary>
        /// Url and LastLoggedIn are left unset and Id stays null; RoutingAPIId is stored as text.
        /// </summary>
        public static UserAccount FromAccountDto(this AccountDto account, UserDto user)
        {
            // IsFavoritesOn is set to false explicitly, and IsLoginOn is left at its default of
            // false.
            return new UserAccount
            {
                Name = account.Name,
                RoutingAPIId = account.RoutingAPIId.ToString(),
                AccountEncryptionKey = account.AccountEncryptionKey,
                SapphireUserId = user.SapphireUserId,
                SapphireClientId = user.SapphireClientId,
                Username = user.Name,
                AccessToken = user.AccessToken,
                Expires = user.Expires,
                IsFavoritesOn = false,
            };
        }

        /// <summary>
        /// Copies every field except Id, so the existing row keeps its key; null values on
        /// newAccount overwrite stored ones.
        /// </summary>
        public static void Update(this UserAccount existing, UserAccount newAccount)
        {
            existing.Name = newAccount.Name;
            existing.RoutingAPIId = newAccount.RoutingAPIId;
            existing.AccountEncryptionKey = newAccount.AccountEncryptionKey;
            existing.SapphireUserId = newAccount.SapphireUserId;
            existing.SapphireClientId = newAccount.SapphireClientId;
            existing.Username = newAccount.Username;
            existing.Url = newAccount.Url;
            existing.AccessToken = newAccount.AccessToken;
            existing.Expires = newAccount.Expires;
            existing.LastLoggedIn = newAccount.LastLoggedIn;
            // IsLoginOn is not among the copied fields, so the existing row keeps its own value.
            existing.IsFavoritesOn = newAccount.IsFavoritesOn;
        }
    }
}
