namespace Zentevo.WindowsCE.Win32
{
	/// <summary>
	/// Summary description for IconType.
	/// </summary>
	public enum IconType {
		/// <summary>
		/// Implicit values start at zero, so CryptoIndicator, not Unknown, is default.
		/// </summary>
		CryptoIndicator,
		StorageCardIndicator,
		ShortcutIndicator,
		Empty,
		Folder,
		Ram,
		Unknown
	}
}
