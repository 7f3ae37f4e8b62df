/*
 * Response bodies for attachment calls, each adding to BaseResponse's result code and errors: the
 * listing with its root folder, an upload's length and path, and a downloaded file's name and
 * bytes.
 */
using System.Collections.Generic;
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Shared.Responses
{
	public class AttachmentListResponse : BaseResponse
	{
		/// <summary>
		/// Empty where the record type takes no attachments.
		/// </summary>
		public string RootFolderPath { get; set; }

		public List<AttachmentDto> Attachments { get; set; } = new List<AttachmentDto>();
	}

	public class AttachmentUploadResponse : BaseResponse
	{
		public long Length { get; set; }
		public string UploadPath { get; set; }
	}

	public class AttachmentDownloadResponse : BaseResponse
	{
		public string FileName { get; set; }
		public byte[] FileContent { get; set; }
	}
}
