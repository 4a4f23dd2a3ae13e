using System;

namespace Zentevo.Taxometer.Pricing.Configuration
{
	/// <summary>
	/// The Vienna taxi tariff in force from 2012-12-01.
	/// </summary>
	public class TariffFactory
	{
		#region Public Methods

		/// <summary>
		/// Sundays and red-letter days use the red-letter-day type, 23:00 to 05:59 the night type,
		/// every other time the working-day type. Night and red-letter day share the night rates.
		/// </summary>
		public static Tariff GetViennaTariff(DateTime tourStart, bool redLetterDay)
		{
			TariffType tariffType = TariffType.WorkingDay;
			if (redLetterDay || tourStart.DayOfWeek == DayOfWeek.Sunday)
				tariffType = TariffType.RedLetterDay;
			else if (tourStart.Hour >= 23 || tourStart.Hour < 6)
				tariffType = TariffType.Night;

			double[] stageLimits = new double[] { 4000, 9000 };
			if (tariffType == TariffType.WorkingDay)
				return new Tariff(tariffType, 3.80, 859.2, stageLimits, new double[] { 140.7, 184.6, 190.6 });

			return new Tariff(tariffType, 4.30, 1000, stageLimits, new double[] { 123.5, 156.3, 169.5 });
		}

		#endregion
	}
}
