/*
 * Exposes a settable UserDto, letting callers read or replace the user.
 */
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Shared.Interfaces
{
	public interface IAppInfo
	{
		UserDto User { get; set; }
	}
}
