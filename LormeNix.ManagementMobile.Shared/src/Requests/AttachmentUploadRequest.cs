/*
 * Names the owning record by three ids, plus the file's full path.
 */
namespace LormeNix.ManagementMobile.Shared.Requests
{
	public class AttachmentUploadRequest
	{
		public string OwnerId { get; set; }
		public long OwnerDbId { get; set; }
		public string OwnerBusinessObjectMetadataId { get; set; }
		public string FullPath { get; set; }
	}
}
