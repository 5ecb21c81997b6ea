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
	/// Returns a value of 1 when the last BarCount closes were each higher than the one before,
	/// optionally also with a up body (BarUp), a higher high (HigherHigh) and a higher low (HigherLow), else 0.
	/// </summary>
	[Description("Returns a value of 1 when n consecutive up bars are found.")]
	public class NBarsUp : Indicator
	{
		#region Variables
		private int barCount = 3;		// Default setting for BarCount
		private bool barUp = true;		// Default setting for BarUp
		private bool higherHigh = true;	// Default setting for HigherHigh
		private bool higherLow = true;	// Default setting for HigherLow
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Lime, 2), PlotStyle.Bar, "Trigger"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Each of the BarCount bars is compared with the bar before it, so BarCount earlier
			// bars must exist; earlier bars get no value.
			if (CurrentBar < BarCount)
				return;

			bool found = true;
			for (int idx = 0; idx < BarCount && found; idx++)
			{
				found = Close[idx] > Close[idx + 1]
					&& (!BarUp || Close[idx] > Open[idx])
					&& (!HigherHigh || High[idx] > High[idx + 1])
					&& (!HigherLow || Low[idx] > Low[idx + 1]);
			}
			Value.Set(found ? 1 : 0);
		}

		#region Properties
		[Description("Number of consecutive bars")]
		[Category("Parameters")]
		public int BarCount
		{
			get { return barCount; }
			set { barCount = Math.Max(1, value); }
		}

		[Description("The close is above the open")]
		[Category("Parameters")]
		public bool BarUp
		{
			get { return barUp; }
			set { barUp = value; }
		}

		[Description("The high is higher than the prior high")]
		[Category("Parameters")]
		public bool HigherHigh
		{
			get { return higherHigh; }
			set { higherHigh = value; }
		}

		[Description("The low is higher than the prior low")]
		[Category("Parameters")]
		public bool HigherLow
		{
			get { return higherLow; }
			set { higherLow = value; }
		}
		#endregion
	}
}
