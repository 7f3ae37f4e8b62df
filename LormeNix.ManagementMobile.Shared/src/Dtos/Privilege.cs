/*
 * Bit values for access rights; composites add them, e.g. RU 272, CRUD 4369, All 4379.
 */
namespace LormeNix.ManagementMobile.Shared.Dtos
{
	public enum Privilege
	{
		None = 0,
		Create = 1,
		Execute = 2,
		Active = 8,
		Read = 16,
		Update = 256,
		RU = Read + Update,
		Delete = 4096,
		CRUD = Create + RU + Delete,
		All = Create + Execute + Read + Update + Delete + Active
	}

}
