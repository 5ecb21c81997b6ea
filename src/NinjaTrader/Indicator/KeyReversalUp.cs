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
	/// Returns a value of 1 when the current close is above the prior close after penetrating the lowest low of the last n bars.
	/// </summary>
	[Description("Returns a value of 1 when the current close is above the prior close after penetrating the lowest low of the last n bars.")]
	public class KeyReversalUp : Indicator
	{
		#region Variables
		private int period = 1;	// Default setting for Period
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, PlotStyle.Bar, "Plot0"));
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Waits for Period+1 earlier bars, as KeyReversalDown does; earlier bars get no value.
			if (CurrentBar < Period + 1)
				return;

			// 1 when this low is below the lowest low of the Period bars before it and the close
			// is above the prior close, else 0.
			Value.Set((Low[0] < MIN(Low, Period)[1] && Close[0] > Close[1]) ? 1 : 0);
		}

		#region Properties
		[Description("Look back period.")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
