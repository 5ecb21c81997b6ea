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
	/// Parabolic SAR (Welles Wilder): a stop that trails the extreme point of the trend, closing in
	/// by an acceleration factor that grows by AccelerationStep, up to AccelerationMax, with each
	/// new extreme, and that flips to the other side when price crosses it.
	/// </summary>
	[Description("The Parabolic SAR (stop and reverse) places a trailing stop that accelerates toward price as the trend makes new extremes, and reverses when price crosses it.")]
	public class ParabolicSAR : Indicator
	{
		#region Variables
		private double acceleration = 0.02;		// Default setting for Acceleration
		private double accelerationMax = 0.2;	// Default setting for AccelerationMax
		private double accelerationStep = 0.02;	// Default setting for AccelerationStep
		private DataSeries af;				// acceleration factor after each bar
		private DataSeries xp;				// extreme point after each bar
		private DataSeries longPosition;	// 1 while the stop is below price, 0 while above
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Dot, "Parabolic SAR"));
			af = new DataSeries(this);
			xp = new DataSeries(this);
			longPosition = new DataSeries(this);
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar starts a long trend: the stop at its low, the extreme at its high.
			if (CurrentBar == 0)
			{
				af.Set(Acceleration);
				xp.Set(High[0]);
				longPosition.Set(1);
				Value.Set(Low[0]);
				return;
			}

			// Everything of the bar before is read from the series, so a bar updated again by a
			// later tick starts from the same state.
			bool isLong = longPosition[1] == 1;
			double factor = af[1];
			double extreme = xp[1];
			double sar = Value[1] + factor * (extreme - Value[1]);

			if (isLong)
			{
				// The stop may not enter the range of the last two bars.
				sar = Math.Min(sar, Math.Min(Low[1], Low[Math.Min(CurrentBar, 2)]));
				if (Low[0] < sar)
				{
					// Reversal: the new stop is the old extreme point.
					isLong = false;
					sar = extreme;
					extreme = Low[0];
					factor = Acceleration;
				}
				else if (High[0] > extreme)
				{
					extreme = High[0];
					factor = Math.Min(factor + AccelerationStep, AccelerationMax);
				}
			}
			else
			{
				sar = Math.Max(sar, Math.Max(High[1], High[Math.Min(CurrentBar, 2)]));
				if (High[0] > sar)
				{
					isLong = true;
					sar = extreme;
					extreme = High[0];
					factor = Acceleration;
				}
				else if (Low[0] < extreme)
				{
					extreme = Low[0];
					factor = Math.Min(factor + AccelerationStep, AccelerationMax);
				}
			}

			af.Set(factor);
			xp.Set(extreme);
			longPosition.Set(isLong ? 1 : 0);
			Value.Set(sar);
		}

		#region Properties
		[Description("The initial acceleration factor")]
		[Category("Parameters")]
		public double Acceleration
		{
			get { return acceleration; }
			set { acceleration = value; }
		}

		[Description("The maximum acceleration factor")]
		[Category("Parameters")]
		public double AccelerationMax
		{
			get { return accelerationMax; }
			set { accelerationMax = value; }
		}

		[Description("The acceleration factor step added on each new extreme")]
		[Category("Parameters")]
		public double AccelerationStep
		{
			get { return accelerationStep; }
			set { accelerationStep = value; }
		}
		#endregion
	}
}
