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
	/// Rolling sum of the last Period values of the input series.
	/// </summary>
	[Description("The Sum shows the summation of the last n data points.")]
	public class SUM : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green,"SUM"));
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Running sum: add the newest value and drop the one that left the window. Example
			// with Period 3 and inputs 1, 2, 3, 4: 6 + 4 - 1 = 9. Before Period bars nothing is
			// dropped.
			Value.Set(Input[0] + (CurrentBar>0?Value[1]:0) - (CurrentBar>=Period?Input[Period]:0) );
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
