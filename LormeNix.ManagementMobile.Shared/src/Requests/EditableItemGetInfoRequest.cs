/*
 * Pairs an owner with one data column to query.
 */
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Shared.Requests
{
	public class EditableItemGetInfoRequest
	{
		public OwnerDto Owner { get; set; }
		public DataColumnDto Column { get; set; }
	}
}
