namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class VersionDto
	{
		public int Major { get; set; }
		public int Minor { get; set; }
		public int Build { get; set; }
		public int Revision { get; set; }

		public string FullVersionString => $"{Major}.{Minor}.{Build}.{Revision}";

		/// <summary>
		/// Major, minor and build digits run together, e.g. 8.3.2 gives "832".
		/// </summary>
		public string GeneralizedVersionString => $"{Major}{Minor}{Build}";
	}
}
