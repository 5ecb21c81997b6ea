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
	/// Returns a value of 1 when the last BarCount closes were each lower than the one before,
	/// optionally also with a down body (BarDown), a lower high (LowerHigh) and a lower low (LowerLow), else 0.
	/// </summary>
	[Description("Returns a value of 1 when n consecutive down bars are found.")]
	public class NBarsDown : Indicator
	{
		#region Variables
		private int barCount = 3;		// Default setting for BarCount
		private bool barDown = true;		// Default setting for BarDown
		private bool lowerHigh = true;	// Default setting for LowerHigh
		private bool lowerLow = true;	// Default setting for LowerLow
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Red, 2), PlotStyle.Bar, "Trigger"));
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
				found = Close[idx] < Close[idx + 1]
					&& (!BarDown || Close[idx] < Open[idx])
					&& (!LowerHigh || High[idx] < High[idx + 1])
					&& (!LowerLow || Low[idx] < Low[idx + 1]);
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

		[Description("The close is below the open")]
		[Category("Parameters")]
		public bool BarDown
		{
			get { return barDown; }
			set { barDown = value; }
		}

		[Description("The high is lower than the prior high")]
		[Category("Parameters")]
		public bool LowerHigh
		{
			get { return lowerHigh; }
			set { lowerHigh = value; }
		}

		[Description("The low is lower than the prior low")]
		[Category("Parameters")]
		public bool LowerLow
		{
			get { return lowerLow; }
			set { lowerLow = value; }
		}
		#endregion
	}
}
