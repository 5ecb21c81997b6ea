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
	/// The Price Oscillator indicator shows the variation among two moving averages for the price of a security.
	/// </summary>
	[Description("The Price Oscillator indicator shows the variation among two moving averages for the price of a security.")]
	public class PriceOscillator : Indicator
	{
		#region Variables
			// Wizard generated variables
			private int fast = 12;
			private int slow = 26;
			private int smooth = 9;
			// User defined variables (add any user defined variables below)
			private DataSeries macdSeries;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Line(Color.DarkGray,0,"Zero line"));
			Add(new Plot(Color.Orange, Name));

			macdSeries		= new DataSeries(this);

			// Passing the stored values through the setters applies the minimum of 1 to each
			// period.
			Fast				= fast;
			PriceTypeSupported	= true;
			Slow				= slow;
			Smooth				= smooth;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The fast EMA minus the slow EMA of Input. Example: 105.0 - 103.5 = 1.5.
			macdSeries.Set(EMA(Fast)[0] - EMA(Slow)[0]);
			// The plot is the Smooth-bar EMA of that difference, so it lags the raw difference.
			Value.Set(EMA(macdSeries, Smooth)[0]);
		}

		#region Properties
		/// <summary>
		/// Number of bars for fast EMA
		/// </summary>
		[Description("Number of bars for slow EMA")]
		[Category("Parameters")]
		public int Fast
		{
			get { return fast; }
			set { fast = Math.Max(1, value); }
		}

		/// <summary>
		/// Number of bars for slow EMA
		/// </summary>
		[Description("Number of bars for slow EMA")]
		[Category("Parameters")]
		public int Slow
		{
			get { return slow; }
			set { slow = Math.Max(1, value); }
		}

		/// <summary>
		/// Number of bars for smoothing
		/// </summary>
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
