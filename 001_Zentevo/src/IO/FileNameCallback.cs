namespace Zentevo.IO
{
	/// <summary>
	/// Callback receiving a file name.
	/// </summary>
	public delegate void FileNameCallback(string fileName);
}
