namespace Zentevo.WindowsCE
{
	/// <summary>
	/// Summary description for DisplayFormFactor.
	/// </summary>
	public enum DisplayFormFactor
	{
		/// <summary>
		/// Values are explicit; keep them unchanged wherever numbers are stored.
		/// </summary>
		Portrait	= 0,
		Landscape	= 1,
		SquareScreen= 2
	}
}
