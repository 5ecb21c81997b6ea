#region Using declarations
using System;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Base of the stop-dot indicators (BBReversal, MACDPeak, MACDValley, MACDValleySDot). Each
	/// value a subclass plots as a stop is also kept as a dot in its plot objects, so a host that
	/// reads drawings sees the same stops as the plots show.
	/// </summary>
	public abstract class TelnenixStopTargetLines : Indicator
	{
		#region Variables
		protected PlotObjects po;
		#endregion

		/// <summary>
		/// Draws the stop for plot plotIndex at price, barsAgo bars back, in the plot's colour.
		/// </summary>
		protected void STSet(int plotIndex, int barsAgo, double price)
		{
			po.AddDot(STTag(plotIndex, barsAgo), barsAgo, price, Plots[plotIndex].Pen.Color);
		}

		/// <summary>
		/// Removes the stop of plot plotIndex barsAgo bars back, as Values[plotIndex].Reset(barsAgo) does.
		/// </summary>
		protected void STReset(int plotIndex, int barsAgo)
		{
			po.RemoveByTag(STTag(plotIndex, barsAgo));
		}

		// One tag per plot and absolute bar, so a later set on the same bar replaces the dot.
		private string STTag(int plotIndex, int barsAgo)
		{
			return "ST" + plotIndex + "_" + (CurrentBar - barsAgo);
		}
	}
}
