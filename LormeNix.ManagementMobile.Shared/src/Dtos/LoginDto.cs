/*
 * Sign-in fields; unlike AccountDto, the routing API id is a string here.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class LoginDto
	{
		public string AccountName { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string RoutingAPIId { get; set; }
	}
}
