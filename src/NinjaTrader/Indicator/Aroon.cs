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
	/// Aroon (Tushar Chande): how recent the highest high (Up) and the lowest low (Down) of the
	/// last Period bars are, from 100 (this bar) to 0 (Period bars ago).
	/// </summary>
	[Description("The Aroon Indicator was developed by Tushar Chande. Its comprised of two plots one called Aroon Up and the other called Aroon Down. The Aroon Indicator is often used to determine whether a stock is trending or not and how stable the trend is.")]
	public class Aroon : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, "Up"));
			Add(new Plot(Color.Green, "Down"));
			Add(new Line(Color.DarkGray, 30, "Lower"));
			Add(new Line(Color.DarkGray, 70, "Upper"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The window is the current bar and up to Period bars before it; on a tie the more
			// recent bar counts.
			int len = Math.Min(CurrentBar, Period);
			int highBar = 0;
			int lowBar = 0;
			for (int idx = 1; idx <= len; idx++)
			{
				if (High[idx] > High[highBar])
					highBar = idx;
				if (Low[idx] < Low[lowBar])
					lowBar = idx;
			}

			// Period 10 with the high 3 bars ago gives Up 70.
			Up.Set(100.0 * (Period - highBar) / Period);
			Down.Set(100.0 * (Period - lowBar) / Period);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Up
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Down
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
		#endregion
	}
}
