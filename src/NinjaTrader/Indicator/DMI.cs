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
	/// The Dynamic Momentum Index is quite similiar to Welles Wilder's Relative Strength Index. The difference is the DMI uses variable time periods (from 3 to 30) vs. the RSI's fixed periods.
	/// </summary>
	[Description("The Dynamic Momentum Index is quite similiar to Welles Wilder's Relative Strength Index. The difference is the DMI uses variable time periods (from 3 to 30) vs. the RSI's fixed periods.")]
	public class DMI : Indicator
	{
		#region Variables
		// Wizard generated variables
		private int period = 14;
		// User defined variables (add any user defined variables below)
		
		DataSeries up;
		DataSeries dn;
		DataSeries trueRange;
		#endregion

		#region Initialize

		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "DMI"));
            up = new DataSeries(this);
            dn = new DataSeries(this);
            trueRange = new DataSeries(this);
		}
		#endregion

		#region OnBarUpdate

		protected override void OnBarUpdate()
		{
			 // The first bar has no prior bar, so moves are 0 and true range is just high minus
			 // low.
			 if (CurrentBar==0)
            {
                up.Set(0);
                dn.Set(0);
                trueRange.Set(High[0]-Low[0]);
                Value.Set(0);
				return;
            }

            // up holds the downward move and dn the upward move, each only when it is the larger
            // one and positive. upEma therefore divides dn, and the result is positive when upward
            // moves dominate.
            up.Set(Low[1] - Low[0] > High[0] - High[1] ? Math.Max(Low[1] - Low[0], 0) : 0);
            dn.Set(High[0] - High[1] > Low[1] - Low[0] ? Math.Max(High[0] - High[1], 0) : 0);
			// True range also widens by any gap from the prior close.
			trueRange.Set(Math.Max(High[0] - Low[0], Math.Max(Math.Abs(High[0] - Close[1]), Math.Abs(Low[0] - Close[1]))));

            // A zero average true range gives 0 instead of dividing by zero.
            double upEma = SMA(trueRange, Period)[0] == 0 ? 0 : SMA(dn, Period)[0] / SMA(trueRange, Period)[0];
            double downEma = SMA(trueRange, Period)[0] == 0 ? 0 : SMA(up, Period)[0] / SMA(trueRange, Period)[0];

            // The result lies in -1..1, with 0 when both ratios are zero. upEma 0.3 and downEma
            // 0.1 give 0.2/0.4 = 0.5.
            Value.Set((upEma + downEma) == 0 ? 0 : (upEma - downEma) / (upEma + downEma));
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
		#endregion
	}
}
