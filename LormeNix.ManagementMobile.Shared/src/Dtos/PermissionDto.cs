/*
 * One permission entry whose Privilege is a raw int holding Privilege enum bits.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public class PermissionDto
	{
		public string PermissionId { get; set; }
		public int Privilege { get; set; }
		public string FacilityId { get; set; }
		public string Name { get; set; }
		public string DynamicEntityId { get; set; }
	}
}
