#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The Chande Momentum Oscillator (CMO) differs from other momentum oscillators such as Relative Strength Index (RSI) and Stochastics in that it uses both up and down days data in the numerator of the calculation to measure momentum directly. Primarily used to look for extreme overbought and oversold conditions, CMO can also be used to look for trends.
	/// </summary>
	[Description("The CMO differs from other momentum oscillators such as Relative Strength Index (RSI) and Stochastics. It uses both up and down days data in the numerator of the calculation to measure momentum directly. Primarily used to look for extreme overbought and oversold conditions, CMO can also be used to look for trends.")]
	public class CMO : Indicator
	{
		#region Variables
		private int	period = 14;
		private DataSeries upSeries;
		private DataSeries downSeries;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, "CMO"));

			upSeries = new DataSeries(this);
			downSeries = new DataSeries(this);

			Overlay	= false;
			PriceTypeSupported = false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no previous close, so both series start at zero and no CMO value
			// is set for it.
			if (CurrentBar == 0)
			{
				upSeries.Set(0);
				downSeries.Set(0);
				return;
			}

			// Each bar adds to at most one series and the other gets zero. Example: closes of 10
			// then 12 give up 2 and down 0.
			upSeries.Set(Math.Max(Close[0] - Close[1], 0));
			downSeries.Set(Math.Max(Close[1] - Close[0], 0));


			// Sums the last Period bars, or fewer near the start of the chart.
			double up = SUM(upSeries, Period)[0];
			double down = SUM(downSeries, Period)[0];


			// If sum is zero assume therefore both up and down are zero
			// Equating that to zero therefore sets it to neutral
			if (Math.Abs(down + up) < double.Epsilon)
			{
				Value.Set(0);
				return;
			}

			// Calc the value
			else
			{
				// The result ranges from -100 to +100. Example: up 6 and down 2 give 100 * 4 / 8 =
				// 50.
				Value.Set(100 * ((up - down) / (up + down)));
				return;
			}
		}

		#region Properties
		/// <summary>
		/// Numbers of bars used for calculations
		/// </summary>
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// Clamped to at least 1 so SUM always covers at least one bar.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
