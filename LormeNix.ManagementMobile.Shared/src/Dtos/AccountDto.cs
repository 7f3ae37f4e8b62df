/*
 * Carries an account's name, routing API id and encryption key.
 */
using System;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class AccountDto
	{
		public string Name { get; set; }
		public Guid RoutingAPIId { get; set; }
		public string AccountEncryptionKey { get; set; }
	}
}
