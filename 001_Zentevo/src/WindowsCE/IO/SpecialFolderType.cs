namespace Zentevo.WindowsCE.IO
{
	/// <summary>
	/// Summary description for SpecialFolderType.
	/// </summary>
	public enum SpecialFolderType {
		/// <summary>
		/// Numbers are explicit and sparse, so members are not consecutive.
		/// </summary>
		Desktop = 0x00,
		ProgramsMenu = 0x02,
		Personal = 0x05,
		Favorites = 0x06,
		Startup = 0x07,
		StartMenu = 0x0B,
		Fonts = 0x14,
		Windows = 0x24,
		ProgramFiles = 0x26
	}
}
