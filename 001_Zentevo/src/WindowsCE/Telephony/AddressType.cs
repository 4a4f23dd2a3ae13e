using System;

namespace Zentevo.WindowsCE.Telephony
{
	/// <summary>
	/// Enum of recognized dialing types.
	/// </summary>
	public enum AddressType
	{
		/// <summary>
		/// Explicit consecutive values from zero; Unknown is the default value.
		/// </summary>
		Unknown				= 0x0000,
		International		= 0x0001,
		National			= 0x0002,
		NetworkSpecific		= 0x0003,
		Subscriber			= 0x0004,
		Alphanumeric		= 0x0005,
		Abbreviated			= 0x0006
	}
}
