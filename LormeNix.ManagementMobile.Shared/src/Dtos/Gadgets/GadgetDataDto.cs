/*
 * Holds one gadget result set, both as a DataTable and as column descriptions plus raw row arrays,
 * with a total result count.
 */
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;

namespace LormeNix.ManagementMobile.Shared.Dtos.Gadgets
{
	public class GadgetDataDto
	{
		[DataMember]
		public string Id { get; set; }
		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public DataTable Data { get; set; }
		[DataMember]
		public int ActualTotalResults { get; set; }
		[DataMember]
		public string BusinessObjectMetadataId { get; set; }
		[DataMember]
		public int IdColumnIndex { get; set; }

		/// <summary>
		/// Columns and Rows start as empty lists, so callers can add to them without a null check.
		/// </summary>
		[DataMember]
		public List<DataColumnDto> Columns { get; set; } = new List<DataColumnDto>();
		[DataMember]
		public List<object[]> Rows { get; set; } = new List<object[]>();
	}
}
