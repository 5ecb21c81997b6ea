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
	/// The BOP (Balance of Power): the close's distance from the open as a share of the bar range,
	/// averaged over Smooth bars.
	/// </summary>
	[Description("The balance of power indicator measures the strength of the bulls vs. bears by assessing the ability of each to push price to an extreme level.")]
	public class BOP : Indicator
	{
		#region Variables
		private int smooth = 14;	// Default setting for Smooth
		private DataSeries bop;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Bar, "BOP"));
			bop = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// A bar without range counts as 0. Open 10, close 12, range 4 gives 0.5.
			bop.Set(High[0] == Low[0] ? 0 : (Close[0] - Open[0]) / (High[0] - Low[0]));
			Value.Set(SMA(bop, Smooth)[0]);
		}

		#region Properties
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
