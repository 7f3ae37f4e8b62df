/*
 * Plain data holder naming a user, an owner record by string and numeric id, and two metadata ids.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos.Attachments
{
    public class GetAttachmentsDto
    {
        public string UserId { get; set; }

        public string OwnerId { get; set; }

        public long OwnerDbId { get; set; }

        public string BusinessObjectMetadataId { get; set; }

        public string ParentBOMDId { get; set; }
    }
}
