/*
 * Pairs an upload request object with the raw bytes of the file.
 */
using LormeNix.ManagementMobile.Shared.Requests;

namespace LormeNix.ManagementMobile.Shared.Dtos.Attachments
{
	public class UploadAttachmentDto
	{
		public AttachmentUploadRequest Request { get; set; }

		public byte[] FileContents { get; set; }
	}
}
