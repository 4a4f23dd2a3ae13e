/*
 * The tariff types that TariffFactory picks from a ride's start.
 */
namespace Zentevo.Taxometer.Pricing.Configuration
{
	public enum TariffType
	{
		WorkingDay,
		Night,
		RedLetterDay
	}
}
