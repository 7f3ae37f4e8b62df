/*
 * A call succeeds only with a Success code and no errors; FormattedErrors joins the messages one
 * per line, or gives an empty string when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LormeNix.ManagementMobile.Shared.Responses
{
	/// <summary>
	/// Result code plus the error messages of a server call.
	/// </summary>
	public class BaseResponse
	{
		public ResponseResultCode ResultCode { get; set; }

		public List<string> Errors { get; set; } = new List<string>();

		public bool HasErrors => Errors != null && Errors.Any();

		public void AddError(string error)
		{
			// The public setter can leave Errors null, so the list is recreated before adding.
			if (Errors == null)
			{
				Errors = new List<string>();
			}
			Errors.Add(error);
		}

		public string FormattedErrors()
		{
			return HasErrors ? string.Join(Environment.NewLine, Errors) : string.Empty;
		}

		public bool IsSuccess()
		{
			return ResultCode == ResponseResultCode.Success && !HasErrors;
		}
	}
}
