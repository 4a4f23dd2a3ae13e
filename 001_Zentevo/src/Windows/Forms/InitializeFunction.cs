namespace Zentevo.Windows.Forms
{
	/// <summary>
	/// Summary description for InitializeFunction.
	/// </summary>
	public delegate void InitializeFunction();
}
