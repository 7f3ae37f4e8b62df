/*
 * Plain data holder naming a user, an owner record by string and numeric id, an attachment path
 * and a metadata id.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos.Attachments
{
    public class DownloadAttachmentDto
    {
        public string UserId { get; set; }

        public string OwnerId { get; set; }

        public long OwnerDbId { get; set; }

        public string AttachmentPath { get; set; }

        public string BusinessObjectMetadataId { get; set; }
    }
}
