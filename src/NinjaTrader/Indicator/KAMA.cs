#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Kaufman's Adaptive Moving Average: an exponential average whose speed follows the efficiency
	/// ratio of the last Period bars, between the Fast and the Slow smoothing constants.
	/// </summary>
	[Description("Developed by Perry Kaufman, this indicator is an EMA using an Efficiency Ratio to modify the smoothing constant, which ranges from a minimum of Fast Length to a maximum of Slow Length.")]
	public class KAMA : Indicator
	{
		#region Variables
		private int fast = 2;		// Default setting for Fast
		private int period = 10;	// Default setting for Period
		private int slow = 30;		// Default setting for Slow
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "KAMA"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			if (CurrentBar == 0)
			{
				Value.Set(Input[0]);
				return;
			}

			// Efficiency ratio: net move over the sum of the bar-to-bar moves, over the bars
			// loaded so far when there are fewer than Period.
			int len = Math.Min(CurrentBar, Period);
			double signal = Math.Abs(Input[0] - Input[len]);
			double noise = 0;
			for (int idx = 0; idx < len; idx++)
				noise += Math.Abs(Input[idx] - Input[idx + 1]);
			double er = noise == 0 ? 0 : signal / noise;

			// The smoothing constant runs from 2/(Slow+1) (no trend) to 2/(Fast+1) (clean
			// trend), squared.
			double fastSc = 2.0 / (Fast + 1);
			double slowSc = 2.0 / (Slow + 1);
			double sc = Math.Pow(er * (fastSc - slowSc) + slowSc, 2);

			Value.Set(Value[1] + sc * (Input[0] - Value[1]));
		}

		#region Properties
		[Description("Fast length")]
		[Category("Parameters")]
		public int Fast
		{
			get { return fast; }
			set { fast = Math.Max(1, value); }
		}

		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}

		[Description("Slow length")]
		[Category("Parameters")]
		public int Slow
		{
			get { return slow; }
			set { slow = Math.Max(1, value); }
		}
		#endregion
	}
}
