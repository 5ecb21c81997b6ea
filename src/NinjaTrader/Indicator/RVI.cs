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
	/// The RVI was developed by Donald Dorsey as a compliment to and a confirmation of momentum based indicators. When used to confirm other signals, only buy when the RVI is over 50 and only sell when the RVI is under 50.
	/// </summary>
	[Description("The RVI (Relative Volatility Index) was developed by Donald Dorsey as a compliment to and a confirmation of momentum based indicators. When used to confirm other signals, only buy when the RVI is over 50 and only sell when the RVI is under 50.")]
	public class RVI : Indicator
	{
		#region Variables
		private double xatu			= 0;
		private double xatd			= 0;
		private double upsum		= 0;
		private double dwsum		= 0;
		private int	period			= 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.DarkOrange, "RVI"));
			Add(new Line(Color.LightGray, 50, "SignalLine"));
			Overlay				= false;
			PriceTypeSupported	= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no previous high or low, so it plots the neutral value 50.
			if(CurrentBar == 0)
			{
				Value.Set(50);
				return;
			}

			// umf and dmf hold the 10-bar standard deviation only when the high rose or fell; an
			// unchanged high leaves both at zero. The 10-bar window does not change with Period.
			double umf=0,dmf=0;

			// upward deviation
			if (High[0] > High[1])
				umf = StdDev(High, 10)[0];

			// downward deviation
			if (High[0] < High[1])
				dmf = StdDev(High, 10)[0];

			// Smoothing rule: new = (old * (Period - 1) + x) / Period. Example: Period 14, old 2
			// and x 1 give (26 + 1) / 14 ≈ 1.93.
			upsum = (upsum * (Period - 1) + umf)/Period;
			xatu = (xatu * (Period - 1) + dmf)/Period;

			// The upward share of the smoothed deviation as a percentage, from 0 to 100.
			double up = 100 * (upsum / (upsum + xatu));

			umf=0;
			dmf=0;

			// upward deviation
			if (Low[0] > Low[1])
				umf = StdDev(Low, 10)[0];

			// downward deviation
			if (Low[0] < Low[1])
				dmf = StdDev(Low, 10)[0];

			dwsum = (dwsum * (Period - 1) + umf) / Period;
			xatd = (xatd * (Period - 1) + dmf) / Period;

			double dw = 100 * (dwsum / (dwsum + xatd));

			// The average of the high-based and low-based ratios. 50 is neutral and matches the
			// signal line.
			double value = (up + dw) / 2;

			Value.Set(value);
		}

		#region Properties
		/// <summary>
		/// Numbers of bars used for calculations.
		/// </summary>
		[Description("Numbers of bars used for calculations.")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
