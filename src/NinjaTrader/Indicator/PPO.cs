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
	/// The PPO (Percentage Price Oscillator): the gap between the fast and the slow EMA as a
	/// percentage of the slow EMA; Smoothed is its EMA over Smooth bars.
	/// </summary>
	[Description("The PPO (Percentage Price Oscillator) is based on two moving averages expressed as a percentage. The PPO is found by subtracting the longer MA from the shorter MA and then dividing the difference by the longer MA.")]
	public class PPO : Indicator
	{
		#region Variables
		private int fast = 12;		// Default setting for Fast
		private int slow = 26;		// Default setting for Slow
		private int smooth = 9;		// Default setting for Smooth
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "Default"));
			Add(new Plot(Color.Orange, "Smoothed"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double emaFast = EMA(Input, Fast)[0];
			double emaSlow = EMA(Input, Slow)[0];

			// A zero slow average gives 0 instead of dividing by zero. Fast 101 over slow 100
			// gives 1.
			double ppo = emaSlow == 0 ? 0 : 100 * (emaFast - emaSlow) / emaSlow;

			Value.Set(ppo);
			Smoothed.Set(EMA(Value, Smooth)[0]);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Smoothed
		{
			get { return Values[1]; }
		}

		[Description("Number of bars for fast EMA")]
		[Category("Parameters")]
		public int Fast
		{
			get { return fast; }
			set { fast = Math.Max(1, value); }
		}

		[Description("Number of bars for slow EMA")]
		[Category("Parameters")]
		public int Slow
		{
			get { return slow; }
			set { slow = Math.Max(1, value); }
		}

		[Description("Number of bars for smoothing")]
		[Category("Parameters")]
		public int Smooth
		{
			get { return smooth; }
			set { smooth = Math.Max(1, value); }
		}
		#endregion
	}
}
