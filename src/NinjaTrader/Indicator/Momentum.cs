#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The Momentum Indicator measures the amount that a security's price has changed over a given time span.
	/// </summary>
	[Description("The Momentum indicator measures the amount that a security's price has changed over a given time span.")]
	public class Momentum : Indicator
	{
		#region Variables
		
		// Wizard generated variables
			private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, "Momentum"));
			Add(new Line(Color.DarkViolet, 0, "Zero line"));
			
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The difference from the value Period bars back, which falls back to the first bar
			// near the start. Example: with Period 14 and CurrentBar 5 this is Input[0] -
			// Input[5]. The first bar plots 0 because there is nothing to compare.
			Value.Set(CurrentBar == 0 ? 0 : Input[0] - Input[Math.Min(CurrentBar, Period)]);
		}

		#region Properties
		/// <summary>
		/// Numbers of bars used for calculations
		/// </summary>
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// Clamped to at least 1 so the lookback never compares a bar with itself.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
