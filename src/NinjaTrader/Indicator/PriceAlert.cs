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
	/// Raises an alert when the close crosses Price; ShowTriggerLine draws a line at Price.
	/// </summary>
	[Description("Alerts when the price crosses a user defined level.")]
	public class PriceAlert : Indicator
	{
		#region Variables
		private double price = 0;				// Default setting for Price
		private bool showTriggerLine = true;	// Default setting for ShowTriggerLine
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Red, "TriggerLine"));
			AutoScale = false;
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			if (ShowTriggerLine)
				Value.Set(Price);

			// A close crossing the level from either side raises the alert once for that bar.
			if (CrossAbove(Close, Price, 1) || CrossBelow(Close, Price, 1))
				Alert("PriceAlert", Priority.High, "Price level " + Price + " crossed at " + Close[0], "Alert4.wav", 0, Color.Yellow, Color.Black);
		}

		#region Properties
		[Description("Price level that triggers the alert")]
		[Category("Parameters")]
		public double Price
		{
			get { return price; }
			set { price = value; }
		}

		[Description("Draws a line at the trigger price")]
		[Category("Parameters")]
		public bool ShowTriggerLine
		{
			get { return showTriggerLine; }
			set { showTriggerLine = value; }
		}
		#endregion
	}
}
