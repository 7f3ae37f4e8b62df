using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Shared.Responses;
using Newtonsoft.Json;

namespace LormeNix.ManagementMobile.Shared
{
	public static class ResponseExtensions
	{
		/// <summary>
		/// OK reads the body as T; 401 gives SessionExpired; any other status gives Failure with the
		/// body's errors, or the reason phrase when the body is not a response.
		/// </summary>
		public static async Task<T> ConvertToResponse<T>(this HttpResponseMessage httpResponse) where T : BaseResponse
		{
			var content = httpResponse.Content == null ? null : await httpResponse.Content.ReadAsStringAsync();
			if (httpResponse.StatusCode == HttpStatusCode.OK)
			{
				return JsonConvert.DeserializeObject<T>(content) ?? Activator.CreateInstance<T>();
			}

			T response = null;
			try
			{
				response = JsonConvert.DeserializeObject<T>(content);
			}
			catch (JsonException)
			{
			}
			if (response == null || !response.HasErrors)
			{
				response = Activator.CreateInstance<T>();
				response.AddError(httpResponse.ReasonPhrase);
			}
			response.ResultCode = httpResponse.StatusCode == HttpStatusCode.Unauthorized
				? ResponseResultCode.SessionExpired
				: ResponseResultCode.Failure;
			return response;
		}

		public static string FormatException(this Exception ex, string context = null)
		{
			var message = ex.GetBaseException().Message;
			return string.IsNullOrEmpty(context) ? message : $"Error during {context}: {message}";
		}
	}
}
