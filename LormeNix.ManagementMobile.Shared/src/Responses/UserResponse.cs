/*
 * Sign-in result with the user and account; the two-argument constructor sets a code and one
 * error, and AddCodedError writes errors as "code: message".
 */
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Shared.Responses
{
	public class UserResponse : BaseResponse
	{
		public UserResponse()
		{
		}

		public UserResponse(ResponseResultCode resultCode, string error)
		{
			ResultCode = resultCode;
			AddError(error);
		}

		public UserDto User { get; set; }

		public AccountDto Account { get; set; }

		public void AddCodedError(string code, string error)
		{
			AddError($"{code}: {error}");
		}
	}
}
