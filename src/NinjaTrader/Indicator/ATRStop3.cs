#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The ATR Stop line: a trailing stop NumberOfAtrs times the ATR of Period bars away from the
	/// close. While the trend is long the stop sits below price in StopSeriesLong and only rises;
	/// while it is short it sits above price in StopSeriesShort and only falls. PAtrBase decides
	/// when the stop is hit and the trend turns: OnCloseBelow on a close beyond it, IfTouched as
	/// soon as the bar's low (long) or high (short) reaches it. Only the active side has a value on
	/// a bar.
	/// </summary>
	[Description("The ATR Stop line.")]
	public class ATRStop3 : Indicator
	{
		#region Variables
		private double numberOfAtrs = 1.4;							// Default setting for NumberOfAtrs
		private ATRBaseOnType3 atrBase = ATRBaseOnType3.OnCloseBelow;	// Default setting for PAtrBase
		private int period = 14;									// Default setting for Period
		private DataSeries trend;	// 1 while long, -1 while short
		private DataSeries stop;	// the active stop of either side
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, PlotStyle.Dot, "StopLong"));
			Add(new Plot(Color.Red, PlotStyle.Dot, "StopShort"));
			trend = new DataSeries(this);
			stop = new DataSeries(this);
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double offset = NumberOfAtrs * GetAtr(Input, Period)[0];

			// The first bar starts long, one offset below its close.
			if (CurrentBar == 0)
			{
				trend.Set(1);
				stop.Set(Close[0] - offset);
				StopSeriesLong.Set(stop[0]);
				return;
			}

			// The state of the bar before is read from the series, so a bar updated again by a
			// later tick starts from the same state.
			bool isLong = trend[1] == 1;
			double previous = stop[1];
			double value;
			if (isLong)
			{
				bool hit = PAtrBase == ATRBaseOnType3.IfTouched ? Low[0] <= previous : Close[0] < previous;
				if (hit)
				{
					// The trend turns short with a new stop one offset above the close.
					isLong = false;
					value = Close[0] + offset;
				}
				else
					value = Math.Max(previous, Close[0] - offset);
			}
			else
			{
				bool hit = PAtrBase == ATRBaseOnType3.IfTouched ? High[0] >= previous : Close[0] > previous;
				if (hit)
				{
					isLong = true;
					value = Close[0] - offset;
				}
				else
					value = Math.Min(previous, Close[0] + offset);
			}

			trend.Set(isLong ? 1 : -1);
			stop.Set(value);
			if (isLong)
				StopSeriesLong.Set(value);
			else
				StopSeriesShort.Set(value);
		}

		#region Properties
		/// <summary>
		/// The stop while the trend is long; no value on bars where it is short.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries StopSeriesLong
		{
			get { return Values[0]; }
		}

		/// <summary>
		/// The stop while the trend is short; no value on bars where it is long.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries StopSeriesShort
		{
			get { return Values[1]; }
		}

		[Description("Number of ATRs between the close and the stop")]
		[Category("Parameters")]
		public double NumberOfAtrs
		{
			get { return numberOfAtrs; }
			set { numberOfAtrs = value; }
		}

		[Description("ATR stop hit on a close beyond it or when touched")]
		[Category("Parameters")]
		public ATRBaseOnType3 PAtrBase
		{
			get { return atrBase; }
			set { atrBase = value; }
		}

		[Description("Numbers of bars used for the ATR")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
