/*
 * Combinable sound-playing flags; most members are single bits, but AliasId and Resource each
 * combine two bits.
 */
using System;

namespace Zentevo.WindowsCE.Media
{
	/// <summary>
	/// Summary description for SoundOptions.
	/// </summary>
	[Flags]
	public enum SoundOptions 
	{		
		None		= 0x00000000,
		Asynchronous= 0x00000001,
		NoDefault	= 0x00000002,
		Memory		= 0x00000004,
		Loop		= 0x00000008,
		NoStop		= 0x00000010,
		NoWait		= 0x00002000,
		Alias		= 0x00010000,
		AliasId		= 0x00110000,
		FileName	= 0x00020000,
		/// <summary>
		/// Resource contains the Memory bit 0x4, so a Memory test also matches Resource.
		/// </summary>
		Resource	= 0x00040004,
		Undefined1	= 0x00040000,
		Undefined2	= 0x00100000
	}
}
