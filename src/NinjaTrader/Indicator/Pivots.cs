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
	/// Floor pivots from the high, low and close of the previous day: the pivot PP = (H + L + C) / 3
	/// with three resistance and three support levels. Width is the width of the lines.
	/// </summary>
	[Description("Pivot points are calculated from the prior day's high, low and close. They are commonly used as support and resistance levels.")]
	public class Pivots : Indicator
	{
		#region Variables
		private int width = 1;	// Default setting for Width
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Black, PlotStyle.Line, "PP"));
			Add(new Plot(Color.Blue, PlotStyle.Line, "R1"));
			Add(new Plot(Color.Red, PlotStyle.Line, "S1"));
			Add(new Plot(Color.Blue, PlotStyle.Line, "R2"));
			Add(new Plot(Color.Red, PlotStyle.Line, "S2"));
			Add(new Plot(Color.Blue, PlotStyle.Line, "R3"));
			Add(new Plot(Color.Red, PlotStyle.Line, "S3"));
			AutoScale = false;
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Width is set after Initialize, so the pens take it on the first bar.
			if (CurrentBar == 0)
				for (int idx = 0; idx < Plots.Count; idx++)
					Plots[idx].Pen.Width = Width;

			// Nothing is plotted before the first full day is known.
			PriorDayOHLC prior = PriorDayOHLC(Input);
			if (!prior.PriorHigh.ContainsValue(0))
				return;

			double high = prior.PriorHigh[0];
			double low = prior.PriorLow[0];
			double pp = (high + low + prior.PriorClose[0]) / 3;

			// H 110, L 100, C 105: PP 105, R1 110, S1 100, R2 115, S2 95, R3 120, S3 90.
			PP.Set(pp);
			R1.Set(2 * pp - low);
			S1.Set(2 * pp - high);
			R2.Set(pp + (high - low));
			S2.Set(pp - (high - low));
			R3.Set(high + 2 * (pp - low));
			S3.Set(low - 2 * (high - pp));
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries PP
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries R1
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries S1
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries R2
		{
			get { return Values[3]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries S2
		{
			get { return Values[4]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries R3
		{
			get { return Values[5]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries S3
		{
			get { return Values[6]; }
		}

		[Description("Width of the pivot lines in pixels")]
		[Category("Parameters")]
		public int Width
		{
			get { return width; }
			set { width = Math.Max(1, value); }
		}
		#endregion
	}
}
