namespace Zentevo.Taxometer.Pricing.Configuration
{
	/// <summary>
	/// The rates of one tariff type. Distances are metres, times seconds and prices euro. After
	/// the included distance, each distance stage is charged in started units of its own length;
	/// StageLimits holds the upper end of every stage but the last.
	/// </summary>
	public class Tariff
	{
		#region Public Constructors

		public Tariff(TariffType tariffType, double baseFare, double includedDistance, double[] stageLimits, double[] stageUnits)
		{
			TariffType = tariffType;
			BaseFare = baseFare;
			IncludedDistance = includedDistance;
			StageLimits = stageLimits;
			StageUnits = stageUnits;
		}

		#endregion

		#region Public Properties

		public TariffType TariffType { get; private set; }

		public double BaseFare { get; private set; }

		public double IncludedDistance { get; private set; }

		public double[] StageLimits { get; private set; }

		public double[] StageUnits { get; private set; }

		public double UnitPrice { get { return 0.20; } }

		public double IdleTimeUnit { get { return 25.9; } }

		public double RadioOrderSupplement { get { return 2.80; } }

		public double StandPhoneOrderSupplement { get { return 1.25; } }

		public double MoreThanFourPersonsSupplement { get { return 2.00; } }

		#endregion
	}
}
