/*
 * Sends one GET for an account's suite information through a client rooted at apiBaseUrl plus
 * "/api/"; HTTP statuses map to result codes through ConvertToResponse, and any thrown error
 * becomes an Exception result.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Shared.Responses;

namespace LormeNix.ManagementMobile.Shared
{
	/// <summary>
	/// Asks the account's server for the suite's information; needs no signed-in user.
	/// </summary>
	public class RouterAdminClient
	{
		private const string SAPPHIRE_INFO_API = "admin/sapphireinfo?accountName={0}";
		private readonly HttpClient _client;

		public RouterAdminClient(string apiBaseUrl)
		{
			_client = new HttpClient { BaseAddress = new Uri(apiBaseUrl + "/api/") };
		}

		public async Task<SapphireInfoResponse> SapphireInfo(string accountName)
		{
			try
			{
				// A null name is sent as an empty value, and escaping keeps characters such as
				// spaces or & inside the parameter.
				var url = string.Format(SAPPHIRE_INFO_API, Uri.EscapeDataString(accountName ?? ""));
				return await (await _client.GetAsync(url)).ConvertToResponse<SapphireInfoResponse>();
			}
			catch (Exception ex)
			{
				var response = new SapphireInfoResponse { ResultCode = ResponseResultCode.Exception };
				response.AddError(ex.FormatException("suite information"));
				return response;
			}
		}
	}
}
