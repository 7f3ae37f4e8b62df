/*
 * Identifies an owner record by string Id, numeric DbId and metadata id, serialized as a data
 * contract.
 */
using System.Runtime.Serialization;

namespace LormeNix.ManagementMobile.Shared.Dtos
{
	[DataContract]
	public class OwnerDto
	{
		[DataMember]
		public string Id { get; set; }

		[DataMember]
		public long DbId { get; set; }

		[DataMember]
		public string BusinessObjectMetadataId { get; set; }
	}
}
