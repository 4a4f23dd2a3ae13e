using System;
using Zentevo.Taxometer.Pricing.Configuration;

namespace Zentevo.Taxometer.Pricing.Locations
{
	/// <summary>
	/// The price of one taxi ride in Vienna.
	/// </summary>
	public class ViennaTaxi
	{
		#region Private Fields

		private readonly Tariff _tariff;
		private readonly double _distance;
		private readonly double _idleTime;
		private readonly OrderMode _orderMode;
		private readonly bool _moreThanFourPersons;

		#endregion

		#region Public Constructors

		/// <param name="distance">The distance in km.</param>
		/// <param name="idleTime">The idle time in minutes.</param>
		public ViennaTaxi(Tariff tariff, double distance, double idleTime, OrderMode orderMode, bool moreThanFourPersons)
		{
			_tariff = tariff;
			_distance = distance;
			_idleTime = idleTime;
			_orderMode = orderMode;
			_moreThanFourPersons = moreThanFourPersons;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The price in euro, e.g. 9.60 for a working-day ride of 5 km, hailed, without idle time.
		/// </summary>
		public double GetPrice()
		{
			double price = _tariff.BaseFare;
			double metres = _distance * 1000;
			double stageStart = _tariff.IncludedDistance;
			for (int stage = 0; stage < _tariff.StageUnits.Length; stage++)
			{
				double stageEnd = (stage < _tariff.StageLimits.Length ? _tariff.StageLimits[stage] : double.MaxValue);
				double metresInStage = Math.Min(metres, stageEnd) - stageStart;
				if (metresInStage > 0)
					price += StartedUnits(metresInStage, _tariff.StageUnits[stage]) * _tariff.UnitPrice;
				stageStart = stageEnd;
			}

			if (_idleTime > 0)
				price += StartedUnits(_idleTime * 60, _tariff.IdleTimeUnit) * _tariff.UnitPrice;

			if (_orderMode == OrderMode.Radio)
				price += _tariff.RadioOrderSupplement;
			else if (_orderMode == OrderMode.StandPhone)
				price += _tariff.StandPhoneOrderSupplement;

			if (_moreThanFourPersons)
				price += _tariff.MoreThanFourPersonsSupplement;

			return Math.Round(price, 2);
		}

		#endregion

		#region Private Methods

		private static double StartedUnits(double amount, double unit)
		{
			// Rounded first, so that an amount of exactly n units is not read as n + 1.
			return Math.Ceiling(Math.Round(amount / unit, 6));
		}

		#endregion
	}
}
