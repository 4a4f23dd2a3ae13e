namespace Zentevo.WindowsCE.Win32
{
	/// <summary>
	/// Summary description for RegistryHiveKey.
	/// </summary>
	public enum RegistryHiveKey {
		/// <summary>
		/// CurrentUserSoftware is zero, so it is the default hive key.
		/// </summary>
		CurrentUserSoftware,
		LocalMachineSoftware,
		CurrentUserRoot,
		LocalMachine,
		ClassesRoot
	}
}
