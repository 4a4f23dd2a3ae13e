namespace Zentevo.Taxometer.Pricing.Configuration
{
	/// <summary>
	/// How the taxi was ordered; the values are the ids the order mode combo box stores, in its
	/// order.
	/// </summary>
	public enum OrderMode
	{
		None,
		Radio,
		StandPhone
	}
}
