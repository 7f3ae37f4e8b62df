/*
 * Lists the display kinds a column can take, each marked for data-contract serialization.
 */
using System.Runtime.Serialization;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	[DataContract]
	public enum FieldDisplayType
	{
		/// <summary>
		/// With no explicit values, members number from 0 in declared order, so Text is 0 and
		/// DateTimeShort is 19; inserting a member renumbers every later one.
		/// </summary>
		[EnumMember]
		Text,
		[EnumMember]
		UniqueIdentifier,
		[EnumMember]
		ForiegnKey,
		[EnumMember]
		Currency,
		[EnumMember]
		Distance,
		[EnumMember]
		Length,
		[EnumMember]
		Volume,
		[EnumMember]
		SpecialVolume,
		[EnumMember]
		Area,
		[EnumMember]
		Timestamp,
		[EnumMember]
		DateTime,
		[EnumMember]
		Date,
		[EnumMember]
		Time,
		[EnumMember]
		Bool,
		[EnumMember]
		Force,
		[EnumMember]
		Percentage,
		[EnumMember]
		Numeric,
		[EnumMember]
		Formula,
		[EnumMember]
		Address,
		[EnumMember]
		DateTimeShort,
	}

}
