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
	/// The ATR (Average True Range, Welles Wilder): the average of the true range, the bar range
	/// widened by any gap from the prior close.
	/// </summary>
	[Description("The Average True Range (ATR) is a measure of volatility. It was introduced by Welles Wilder in his book 'New Concepts in Technical Trading Systems' and has since been used as a component of many indicators and trading systems.")]
	public class ATR : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "ATR"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no prior close, so its true range is high minus low.
			if (CurrentBar == 0)
			{
				Value.Set(High[0] - Low[0]);
				return;
			}

			double trueRange = Math.Max(High[0], Close[1]) - Math.Min(Low[0], Close[1]);

			// Plain mean of the true ranges while fewer than Period bars exist, then Wilder's
			// smoothing, prev + (tr - prev) / Period. Ranges 2 and 4 give 3.
			Value.Set(Value[1] + (trueRange - Value[1]) / Math.Min(CurrentBar + 1, Period));
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
