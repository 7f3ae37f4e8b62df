/*
 * Holds a user name, account name and routing id for a login.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class PeakLoginDto
	{
		public string PeakUserName { get; set; }
		public string AccountName { get; set; }
		public string RoutingAPIId { get; set; }
	}
}
