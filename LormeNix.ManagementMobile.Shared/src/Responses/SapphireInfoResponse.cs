namespace LormeNix.ManagementMobile.Shared.Responses
{
	public class SapphireInfoResponse : BaseResponse
	{
		/// <summary>
		/// The suite version as "major.minor.build.revision".
		/// </summary>
		public string Version { get; set; }
	}
}
