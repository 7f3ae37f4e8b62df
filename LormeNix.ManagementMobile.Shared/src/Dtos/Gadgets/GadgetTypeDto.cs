/*
 * Flags enum, so Mobile | Portal yields 3, meaning both.
 */
using System;

namespace LormeNix.ManagementMobile.Shared.Dtos.Gadgets
{
	[Flags]
	public enum GadgetTypeDto
	{
		None = 0,
		Mobile = 1,
		Portal = 2
	}
}
