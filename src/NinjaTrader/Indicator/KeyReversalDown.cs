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
	/// Returns a value of 1 when the current close is less than the prior close after penetrating the highest high of the last n bars.
	/// </summary>
	[Description("Returns a value of 1 when the current close is less than the prior close after penetrating the highest high of the last n bars.")]
	public class KeyReversalDown : Indicator
	{
		#region Variables
		// Wizard generated variables
		private int period = 1; // Default setting for Period
		#endregion

		protected override void Initialize()
		{
			Add(new Plot(Color.Blue, PlotStyle.Bar, "Plot0"));
		}
		protected override void OnBarUpdate()
		{
			// Waits for Period+1 earlier bars so MAX(High, Period)[1] and Close[1] have full
			// history. Earlier bars get no value set.
			if (CurrentBar < Period + 1)
				return;
			
			// 1 when this high exceeds the highest high of the Period bars before it and the close
			// is below the prior close, else 0. Period 1 compares only with the prior high.
			Value.Set((High[0] > MAX(High, Period)[1] && Close[0] < Close[1]) ? 1 : 0);
		}
		#region Properties
		[Description("Look back period.")]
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
