namespace LormeNix.ManagementMobile.Shared.Responses
{
	/// <summary>
	/// What the sign-in hub pushes once the web sign-in has succeeded.
	/// </summary>
	public class CloudLoginResponse
	{
		public string CloudUserName { get; set; }
		public string AuthToken { get; set; }
	}
}
