#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D; 
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The VROC (Volume Rate-of-Change) shows whether or not a volume trend is developing in either an up or down direction. It is similar to the ROC indicator, but is applied to volume instead.
	/// </summary>
	[Description("The VROC (Volume Rate-of-Change) shows whether or not a volume trend is developing in either an up or down direction. It is similar to the ROC indicator, but is applied to volume instead.")]
	public class VROC : Indicator
	{
		#region Variables

		// Wizard generated variables
		private int period = 14;
		private int smooth = 3;
		// User defined variables (add any user defined variables below)
		private DataSeries vroc;

		#endregion

		#region Initialize

		protected override void Initialize()
		{
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			Add(new Plot(Color.Orange, "VROC"));
			vroc		= new DataSeries(this);
			Overlay		= false;
			PriceTypeSupported 	= false;
		}
		#endregion

		#region OnBarUpdate

		protected override void OnBarUpdate()
		{			
			// Reference volume is Period-1 bars back, or the first bar while fewer bars exist.
			// Zero reference volume is treated as 1 to avoid dividing by zero. 1500 against 1000
			// gives 50.
			double v = Volume[Math.Min(CurrentBar, Period - 1)];
			vroc.Set(100 * Volume[0] / (v == 0 ? 1 : v) - 100);
			// The plot is the Smooth-bar SMA of the raw rates.
			Value.Set(SMA(vroc, Smooth)[0]);	
		}
		#endregion

		#region Properties

		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get
			{
				return period;
			}
			set
			{
				period = Math.Max(1, value);
			}
		}

		[Description("Number of bars for smoothing")]
		[Category("Parameters")]
		public int Smooth
		{
			get
			{
				return smooth;
			}
			set
			{
				smooth = Math.Max(1, value);
			}
		}
		#endregion
	}
}
