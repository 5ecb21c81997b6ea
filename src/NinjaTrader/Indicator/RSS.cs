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
	/// The RSS (Relative Spread Strength): the RSI over Length bars of the spread between two
	/// EMAs (EMA1 and EMA2 bars), smoothed by a 5-bar simple average.
	/// </summary>
	[Description("The RSS (Relative Spread Strength) is the RSI of the spread between two exponential moving averages, smoothed.")]
	public class RSS : Indicator
	{
		#region Variables
		private int eMA1 = 10;		// Default setting for EMA1
		private int eMA2 = 40;		// Default setting for EMA2
		private int length = 5;		// Default setting for Length
		private DataSeries spread;
		private DataSeries rs;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "RSS"));
			Add(new Line(Color.DarkGray, 20, "Lower"));
			Add(new Line(Color.DarkGray, 80, "Upper"));

			spread = new DataSeries(this);
			rs = new DataSeries(this);
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			spread.Set(EMA(Input, EMA1)[0] - EMA(Input, EMA2)[0]);
			rs.Set(RSI(spread, Length, 1)[0]);
			Value.Set(SMA(rs, 5)[0]);
		}

		#region Properties
		[Description("Number of bars for the first EMA")]
		[Category("Parameters")]
		public int EMA1
		{
			get { return eMA1; }
			set { eMA1 = Math.Max(1, value); }
		}

		[Description("Number of bars for the second EMA")]
		[Category("Parameters")]
		public int EMA2
		{
			get { return eMA2; }
			set { eMA2 = Math.Max(1, value); }
		}

		[Description("Number of bars for the RSI")]
		[Category("Parameters")]
		public int Length
		{
			get { return length; }
			set { length = Math.Max(1, value); }
		}
		#endregion
	}
}
