using System;

namespace Zentevo.WindowsCE.Forms
{
	/// <summary>
	/// Summary description for FileIconIndicators.
	/// </summary>
	[Flags]
	public enum FileIconIndicators 
	{
		/// <summary>
		/// Each indicator is one bit, e.g. Shortcut | Cryptography = 5.
		/// </summary>
		None = 0,
		Shortcut = 1,
		StorageCard = 2,
		Cryptography = 4
	}
}
