namespace LormeNix.ManagementMobile.Shared.Dtos
{
	/// <summary>
	/// Key is the gadget's id, Value its display name.
	/// </summary>
	public class GadgetDto
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public bool IsInteractive { get; set; }
	}
}
