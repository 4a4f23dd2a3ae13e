/*
 * Maps a tariff type to its display text from Strings; any value outside the three named members,
 * such as a cast integer, gets Strings.Unknown.
 */
using Zentevo.Taxometer.Pricing.Configuration;
using Zentevo.Taxometer.Resources.Text;

namespace Zentevo.Taxometer.Shared.Text
{
	public class TariffTypeText
	{
		#region Public Methods

		public static string Get(TariffType tariffType)
		{
			switch (tariffType)
			{
				case TariffType.WorkingDay: return Strings.TariffTypeWorkingDay;
				case TariffType.Night: return Strings.TariffTypeNight;
				case TariffType.RedLetterDay: return Strings.TariffTypeRedLetterDay;
				default: return Strings.Unknown;
			}
		}

		#endregion
	}
}
