using System;
using System.Collections.Generic;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	/// <summary>
	/// A file or a folder; a folder holds its Children. Folders sort before files, then by name.
	/// </summary>
	public class AttachmentDto : IComparable<AttachmentDto>
	{
		public string FileName { get; set; }
		public string FullPath { get; set; }
		public bool IsDirectory { get; set; }
		public long Size { get; set; }
		public List<AttachmentDto> Children { get; set; } = new List<AttachmentDto>();

		public string DisplaySize
		{
			get
			{
				if (Size < 1024)
					return $"{Size} B";
				if (Size < 1024 * 1024)
					return $"{Size / 1024.0:0.#} KB";
				return $"{Size / (1024.0 * 1024):0.#} MB";
			}
		}

		public int CompareTo(AttachmentDto other)
		{
			if (IsDirectory != other.IsDirectory)
				return IsDirectory ? -1 : 1;
			return string.Compare(FileName, other.FileName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
