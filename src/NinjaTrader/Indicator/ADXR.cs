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
	/// The ADXR (Average Directional Movement Rating): the mean of the current ADX and the ADX
	/// Interval bars ago.
	/// </summary>
	[Description("The Average Directional Movement Rating quantifies momentum change in the ADX. It is calculated by adding two values of ADX (the current value and a value n periods back), then dividing by two.")]
	public class ADXR : Indicator
	{
		#region Variables
		private int interval = 10;	// Default setting for Interval
		private int period = 14;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "ADXR"));
			Add(new Line(Color.DarkViolet, 30, "Lower"));
			Add(new Line(Color.YellowGreen, 70, "Upper"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Early bars pair the current ADX with the first one.
			ADX adx = ADX(Input, Period);
			Value.Set((adx[0] + adx[Math.Min(CurrentBar, Interval)]) / 2);
		}

		#region Properties
		[Description("Number of bars back for the earlier ADX")]
		[Category("Parameters")]
		public int Interval
		{
			get { return interval; }
			set { interval = Math.Max(1, value); }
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
