/*
 * Combinable input dialog options; each member is a distinct bit, so styles can be joined with
 * bitwise OR.
 */
using System;

namespace Zentevo.WindowsCE.Forms
{
	/// <summary>
	/// Summary description for InputDialogStyles.
	/// </summary>
	[Flags]
	public enum InputDialogStyles 
	{
		None                = 0x0000,
		MandatoryValue      = 0x0001,
		CenterDialog        = 0x0002,
		FileNameCharsOnly   = 0x0004,
		NumbersOnly         = 0x0008,
		PathNameCharsOnly   = 0x0010
	}
}
