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
	/// The open, high and low of the current day so far; a new day starts on the first bar whose
	/// date differs from the bar before.
	/// </summary>
	[Description("Plots the open, high and low values of the current session.")]
	public class CurrentDayOHL : Indicator
	{
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Square, "CurrentOpen"));
			Add(new Plot(Color.Green, PlotStyle.Square, "CurrentHigh"));
			Add(new Plot(Color.Red, PlotStyle.Square, "CurrentLow"));
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The day's values so far are carried in the plots from the bar before.
			if (CurrentBar == 0 || Time[0].Date != Time[1].Date)
			{
				CurrentOpen.Set(Open[0]);
				CurrentHigh.Set(High[0]);
				CurrentLow.Set(Low[0]);
			}
			else
			{
				CurrentOpen.Set(CurrentOpen[1]);
				CurrentHigh.Set(Math.Max(CurrentHigh[1], High[0]));
				CurrentLow.Set(Math.Min(CurrentLow[1], Low[0]));
			}
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CurrentOpen
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CurrentHigh
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CurrentLow
		{
			get { return Values[2]; }
		}

		#endregion
	}
}
