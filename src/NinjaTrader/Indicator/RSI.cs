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
	/// The RSI (Relative Strength Index) compares the average gain with the average loss of the
	/// last Period bars (Wilder's smoothing); Avg is its exponential average over Smooth bars.
	/// </summary>
	[Description("The RSI (Relative Strength Index) is a price-following oscillator that ranges between 0 and 100.")]
	public class RSI : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		private int smooth = 3;		// Default setting for Smooth
		private DataSeries avgUp;
		private DataSeries avgDown;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "RSI"));
			Add(new Plot(Color.Orange, "Avg"));
			Add(new Line(Color.DarkViolet, 30, "Lower"));
			Add(new Line(Color.YellowGreen, 70, "Upper"));

			avgUp = new DataSeries(this);
			avgDown = new DataSeries(this);

			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no change yet and reads as neutral.
			if (CurrentBar == 0)
			{
				avgUp.Set(0);
				avgDown.Set(0);
				Value.Set(50);
				Avg.Set(50);
				return;
			}

			double up = Math.Max(Input[0] - Input[1], 0);
			double down = Math.Max(Input[1] - Input[0], 0);

			// Until Period changes exist this is their plain mean; from then on Wilder's
			// smoothing, prev + (x - prev) / Period.
			int n = Math.Min(CurrentBar, Period);
			avgUp.Set(avgUp[1] + (up - avgUp[1]) / n);
			avgDown.Set(avgDown[1] + (down - avgDown[1]) / n);

			// No losses give 100, and no movement at all gives 50. Gains 2 and losses 1 give
			// 100 - 100 / 3 = 66.67.
			double rsi = avgDown[0] == 0 ? (avgUp[0] == 0 ? 50 : 100) : 100 - 100 / (1 + avgUp[0] / avgDown[0]);
			Value.Set(rsi);
			Avg.Set(EMA(Value, Smooth)[0]);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Avg
		{
			get { return Values[1]; }
		}

		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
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
