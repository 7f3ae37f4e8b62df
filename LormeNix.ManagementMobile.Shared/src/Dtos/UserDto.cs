/*
 * Holds a user's identity, access token with expiry, licensing flag and permissions, and derives a
 * display name from UniqueName.
 */
using System;
using System.Collections.Generic;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class UserDto
	{
		public string UniqueName { get; set; }
		public string Email { get; set; }
		public string AccessToken { get; set; }
		public DateTime Expires { get; set; }
		public string SapphireUserId { get; set; }
		public string SapphireClientId { get; set; }
		public bool IsLicensedForMultiInstance { get; set; }

		public string Name
		{
			get
			{
				// A null, empty or whitespace-only UniqueName yields an empty name rather than
				// null.
				if (!string.IsNullOrWhiteSpace(UniqueName))
				{
					var tempName = UniqueName;
					// Removes every occurrence of the client id, then of the user id; e.g.
					// UniqueName "abc123" with client id "123" gives "abc".
					if (!string.IsNullOrEmpty(SapphireClientId))
					{
						tempName = tempName.Replace(SapphireClientId, string.Empty);
					}
					if (!string.IsNullOrEmpty(SapphireUserId))
					{
						tempName = tempName.Replace(SapphireUserId, string.Empty);
					}

					return tempName;
				}
				return string.Empty;
			}
		}

		public List<PermissionDto> Permissions { get; set; }
	}
}
