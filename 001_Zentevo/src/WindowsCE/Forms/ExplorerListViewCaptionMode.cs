namespace Zentevo.WindowsCE.Forms
{
	/// <summary>
	/// Summary description for ExplorerListViewCaptionMode.
	/// </summary>
	public enum ExplorerListViewCaptionMode {
		/// <summary>
		/// NotControlled is zero, so default values read as NotControlled.
		/// </summary>
		NotControlled,
		TextPlusDir,
		Directory,
		Ignore,
		Text
	}
}
