namespace Zentevo.WindowsCE.Win32
{
	/// <summary>
	/// Summary description for RegistryMode.
	/// </summary>
	public enum RegistryMode {
		/// <summary>
		/// Read is zero, so a default RegistryMode means Read.
		/// </summary>
		Read,
		Write
	}
}
