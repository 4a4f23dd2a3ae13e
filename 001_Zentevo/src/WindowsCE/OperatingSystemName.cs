namespace Zentevo.WindowsCE
{
	/// <summary>
	/// Lists the different operating system names currently known.
	/// </summary>
	public enum OperatingSystemName
	{
		/// <summary>
		/// The operating system could not be determined.
		/// </summary>
		Unknown,
		/// <summary>
		/// The operating system is Microsoft Windows CE 1.0
		/// </summary>
		MicrosoftWindowsCE10,
		/// <summary>
		/// The operating system is Microsoft Windows CE 2.0
		/// </summary>
		MicrosoftWindowsCE20,
		/// <summary>
		/// The operating system is Microsoft Windows CE 2.1
		/// </summary>
		MicrosoftWindowsCE21,
		/// <summary>
		/// The operating system is Microsoft Windows CE 2.11
		/// </summary>
		MicrosoftWindowsCE211,
		/// <summary>
		/// The operating system is Microsoft Windows CE 2.12
		/// </summary>
		MicrosoftWindowsCE212,
		/// <summary>
		/// The platform of the device is Microsoft Pocket PC, but the
		/// operating system version could not be determined more precisely.
		/// </summary>
		MicrosoftPocketPC,
		/// <summary>
		/// Values from here continue implicitly after MicrosoftPocketPC, so inserting a member
		/// anywhere shifts every later number; add new systems after WindowsPhone75 where values
		/// are stored or compared.
		/// </summary>
		WindowsCE40OrWindowsCEDotNet,
		WindowsCE41,
		WindowsMobile2003OrWindowsCE42,
		WindowsMobile2003SE,
		WindowsCE50,
		MicrosoftWindowsMobile5,
		MicrosoftWindowsMobile6,
		WindowsPhone7,
		WindowsPhone75
	}
}
