namespace Zentevo.WindowsMobile.Forms
{
	/// <summary>
	/// Specifies the available input modes for the soft input panel.
	/// </summary>
	public enum InputMode
	{
		/// <summary>
		/// Spell is zero and therefore the default input mode.
		/// </summary>
		Spell,
		T9,
		Numeric,
		Text
	}
}
