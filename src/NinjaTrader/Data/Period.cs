using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Design;
using NinjaTrader.Indicator;

namespace NinjaTrader.Data
{
	/// <summary>
	/// Base data period object.
	/// </summary>
	public class Period  : ICloneable
	{
		// Type of period to use.
		private PeriodType periodTypeId;
		// Value associated with the period type.
		private double periodValue;
		// Added for Support for MarketDataType Backtesting
		public MarketDataType MarketDataType = NinjaTrader.Data.MarketDataType.Last;

		/// <summary>
		/// The default is a one-minute series on Last data.
		/// </summary>
		public Period()
		{
			this.periodTypeId = PeriodType.Minute;
			this.periodValue  = 1;
		}

		// Required for Serialization/Deserialization of Periods
		public Period(PeriodType periodTypeId, double periodValue, MarketDataType MarketDataType)
		{
			this.periodTypeId = periodTypeId;
			this.periodValue  = periodValue;
			this.MarketDataType = MarketDataType;
		}

		/// <summary>
		/// Used to create a copy of this period.
		/// </summary>
		public object Clone()
		{
			// Returns a new Period with the same type, value and market data type.
			return new Period(this.Id, this.Value, this.MarketDataType);
		}

		/// <summary>
		/// Override ToString() to Period Count and Period Type
		/// </summary>
		public override string ToString()
		{
			// Range keeps default double formatting, so 2.5 shows as "2.5 Range"; the other types
			// use F0 with no decimals.
			if (this.Id == PeriodType.Volume)
				return this.periodValue.ToString("F0") + " Volume";
			else if (this.Id == PeriodType.Range)
				return this.periodValue + " Range";
			else if (this.Id == PeriodType.Tick)
				return this.periodValue.ToString("F0") + " Tick";
			else if (this.Id == PeriodType.Minute)
				return this.periodValue.ToString("F0") + " Min";
			else if (this.Id == PeriodType.Day)
			{	if (this.periodValue == 1)
					return "Daily";
				else
					return this.periodValue.ToString("F0") + " Day";
			}
			else if (this.Id == PeriodType.Week)
			{
				// A value of exactly 1 gets the single-word label, so 1 Week shows "Weekly" and 3
				// shows "3 Weekly".
				if (this.periodValue == 1)
					return "Weekly";
				else
					return this.periodValue.ToString("F0") + " Weekly";
			}
			else if (this.Id == PeriodType.Month)
			{
				if (this.periodValue == 1)
					return "Monthly";
				else
					return this.periodValue.ToString("F0") + " Monthly";
			}
			else
				return "Daily";
		}

		[NinjaTrader.Gui.Design.DisplayName("Type")]
		[Description("Data series type")]
		[Category("Data series")]
		public PeriodType Id
		{
			get { return this.periodTypeId; }
			set { this.periodTypeId = value; }
		}	

		[NinjaTrader.Gui.Design.DisplayName("Value")]
		[Category("Data series")]		
		[Description("Data series value")]
		public double Value
		{
			get { return periodValue; }
			set { periodValue = value; }
		}
	}
}
