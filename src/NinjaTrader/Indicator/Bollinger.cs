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
	/// Bollinger Bands: the simple moving average of Period bars with bands NumStdDev standard
	/// deviations above and below it.
	/// </summary>
	[Description("Bollinger Bands are plotted at standard deviation levels above and below a moving average. Since standard deviation is a measure of volatility, the bands are self-adjusting: widening during volatile markets and contracting during calmer periods.")]
	public class Bollinger : Indicator
	{
		#region Variables
		private double numStdDev = 2;	// Default setting for NumStdDev
		private int period = 14;		// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "Upper band"));
			Add(new Plot(Color.Orange, "Middle band"));
			Add(new Plot(Color.Orange, "Lower band"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Values 1, 2, 3 with NumStdDev 2: middle 2, deviation 0.816, bands 3.63 and 0.37.
			double middle = SMA(Input, Period)[0];
			double offset = NumStdDev * StdDev(Input, Period)[0];

			Upper.Set(middle + offset);
			Middle.Set(middle);
			Lower.Set(middle - offset);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Upper
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Middle
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Lower
		{
			get { return Values[2]; }
		}

		[Description("Number of standard deviations")]
		[Category("Parameters")]
		public double NumStdDev
		{
			get { return numStdDev; }
			set { numStdDev = Math.Max(0, value); }
		}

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
