/*
 * Declares column description members as an interface; they match DataColumnDto's properties apart
 * from IsSecured, though DataColumnDto doesn't list this interface as a base.
 */
using System;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public interface IColumnInfo
	{
		/// <summary>
		/// Id, Name, DataType and Index are read and written like the other members; implementers
		/// must provide setters.
		/// </summary>
		Guid Id {get;set;}
		string Name {get;set;}
		string DataType {get;set;}
		int Index {get;set;}

		Guid BusinessObjectMetadataId { get; set; }

		string FieldName { get; set; }
		string Description { get; set; }
		bool IsEditable { get; set; }
		bool IsSummaryField { get; set; }
		bool IsGroupBy { get; set; }
		bool IsQuickFilter { get; set; }
		bool IsHidden { get; set; }
		string Type { get; set; }
		FieldDisplayType DisplayType {get;set;}
		string DynamicId { get; set; }
		string DynamicName { get; set; }

		string GroupName { get; set; }
		string SubGroupName { get; set; }
		Guid ForeignObjectMetadataId { get; set; }
		Guid ForeignPropertyMetadataId { get; set; }
		bool HasLookupValues { get; set; }
	}
}
