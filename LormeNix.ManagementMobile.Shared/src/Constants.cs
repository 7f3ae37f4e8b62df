namespace LormeNix.ManagementMobile.Shared
{
	/// <summary>
	/// Values shared by the app and the server: the key used before an account's own key is known,
	/// and the form field names of the posted content.
	/// </summary>
	public static class Constants
	{
		public const string DefaultAccountEncryptionKey = "default";

		public static class ContentKeys
		{
			public const string ClientId = "client_id";
			public const string AccountName = "accountName";
			public const string Login = "login";
			public const string RequestObject = "requestObject";
		}
	}
}
