namespace Zentevo.WindowsCE.Cryptography
{
	/// <summary>
	/// Summary description for CryptoMode.
	/// </summary>
	public enum CryptoMode {
		/// <summary>
		/// Normal is zero and therefore the default crypto mode.
		/// </summary>
		Normal,
		KeepFileTime
	}
}
