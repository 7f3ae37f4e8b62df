/*
 * Response bodies for gadget calls: the gadget list, one gadget's data, its columns, lookup
 * values, and the bare result of setting a value. IsEmpty treats missing gadget data, missing
 * table data and zero rows alike.
 */
using System.Collections.Generic;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Dtos.Gadgets;

namespace LormeNix.ManagementMobile.Shared.Responses
{
	public class GadgetListResponse : BaseResponse
	{
		public List<GadgetDto> Gadgets { get; set; } = new List<GadgetDto>();
	}

	public class GadgetDetailResponse : BaseResponse
	{
		public GadgetDataDto GadgetData { get; set; }

		public bool IsEmpty()
		{
			return GadgetData?.Data == null || GadgetData.Data.Rows.Count == 0;
		}
	}

	public class GadgetColumnsResponse : BaseResponse
	{
		public List<DataColumnDto> Columns { get; set; } = new List<DataColumnDto>();
	}

	public class ItemInfoResponse : BaseResponse
	{
		public List<string> LookupValues { get; set; } = new List<string>();
	}

	public class SetItemResponse : BaseResponse
	{
	}
}
