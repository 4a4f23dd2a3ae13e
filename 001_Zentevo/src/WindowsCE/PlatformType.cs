namespace Zentevo.WindowsCE
{
	/// <summary>
	/// Summary description for PlatformType.
	/// </summary>
	public enum PlatformType
	{
		/// <summary>
		/// Unknown is zero, so an unset PlatformType reads as Unknown.
		/// </summary>
		Unknown,
		WindowsCENet,
		PocketPC,
		SmartPhone,
		WindowsPhone
	}
}
