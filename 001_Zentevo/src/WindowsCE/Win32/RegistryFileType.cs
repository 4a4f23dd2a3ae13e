namespace Zentevo.WindowsCE.Win32
{
	/// <summary>
	/// Summary description for RegistryFileType.
	/// </summary>
	public enum RegistryFileType {
		/// <summary>
		/// EmbeddedVisualTools is zero and therefore the default file type.
		/// </summary>
		EmbeddedVisualTools,
		RegEdit4,
		RegEdit5,
		WindowsCE
	}
}
