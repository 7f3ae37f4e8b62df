/*
 * Describes one column of tabular data for data-contract serialization: its position, name, type
 * string, display type, foreign metadata links, and flags for editing, summaries, grouping, quick
 * filtering, hiding, lookups and security.
 */
using System;
using System.Runtime.Serialization;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	[DataContract]
	public class DataColumnDto 
	{
		public DataColumnDto()
		{

		}

		/// <summary>
		/// Sets only position, name and type string; every other member keeps its default, so the
		/// Guid members are Guid.Empty, the flags false and DisplayType Text.
		/// </summary>
		public DataColumnDto(int index, string name, string dataType)
		{
			Index = index;
			Name = name;
			DataType = dataType;
		}

		/// <summary>
		/// Neither constructor assigns Id, so it stays Guid.Empty until set.
		/// </summary>
		[DataMember]
		public Guid Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string DataType { get; set; }
		[DataMember]
		public int Index { get; set; }
		[DataMember]
		public Guid BusinessObjectMetadataId { get; set; }
		[DataMember]
		public string FieldName { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public bool IsEditable { get; set; }
		[DataMember]
		public bool IsSummaryField { get; set; }
		[DataMember]
		public bool IsGroupBy { get; set; }
		[DataMember]
		public bool IsQuickFilter { get; set; }
		[DataMember]
		public bool IsHidden { get; set; }
		[DataMember]
		public string Type { get; set; }
		[DataMember]
		public FieldDisplayType DisplayType { get; set; }
		[DataMember]
		public string DynamicId { get; set; }
		[DataMember]
		public string DynamicName { get; set; }
		[DataMember]
		public string GroupName { get; set; }
		[DataMember]
		public string SubGroupName { get; set; }
		[DataMember]
		public Guid ForeignObjectMetadataId { get; set; }
		[DataMember]
		public Guid ForeignPropertyMetadataId { get; set; }
		[DataMember]
		public bool HasLookupValues { get; set; }
		/// <summary>
		/// Unlike the other members, IsSecured has no counterpart in IColumnInfo.
		/// </summary>
		[DataMember]
		public bool IsSecured { get; set; }
	}
}
