using System;

namespace Zentevo.WindowsCE
{
	/// <summary>
	/// Enum to decribe how the unique device-id was generated.
	/// </summary>
	public enum DeviceIdMode {
		/// <summary>
		/// Unknown has value zero and is therefore the default mode.
		/// </summary>
		Unknown,
		Ok,
		FromFile,
		Exchanged
	}	
}
