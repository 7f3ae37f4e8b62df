/*
 * Outcome codes for responses; Success is 0, the enum's default value.
 */
namespace LormeNix.ManagementMobile.Shared.Responses
{
	public enum ResponseResultCode
	{
		Success = 0,
		Failure = 1,
		NotFound = 2,
		AccessDenied = 3,
		Error = 4,
		Unauthorized = 5,
		SystemError = 6,
		Exception = 7,
		SessionExpired = 8
	}
}
