/*
 * Owner, column and the new value, untyped as object, for an update.
 */
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Shared.Requests
{
	public class EditableItemUpdateRequest
	{
		public OwnerDto Owner { get; set; }
		public DataColumnDto Column { get; set; }
		public object NewValue { get; set; }
	}
}
