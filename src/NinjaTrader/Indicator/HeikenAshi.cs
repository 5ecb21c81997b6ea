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
	/// Heiken Ashi bars: the close is the mean of the bar's four prices, the open the midpoint of
	/// the previous Heiken Ashi bar's body, and the high and low take in both.
	/// </summary>
	[Description("Heiken Ashi bars smooth the price bars: each close is the average of the bar's prices and each open the midpoint of the previous Heiken Ashi body.")]
	public class HeikenAshi : Indicator
	{
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Gray, PlotStyle.Bar, "HAOpen"));
			Add(new Plot(Color.Gray, PlotStyle.Bar, "HAHigh"));
			Add(new Plot(Color.Gray, PlotStyle.Bar, "HALow"));
			Add(new Plot(Color.Gray, PlotStyle.Bar, "HAClose"));
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar opens at the midpoint of its own body.
			double haClose = (Open[0] + High[0] + Low[0] + Close[0]) / 4;
			double haOpen = CurrentBar == 0 ? (Open[0] + Close[0]) / 2 : (HAOpen[1] + HAClose[1]) / 2;

			HAOpen.Set(haOpen);
			HAHigh.Set(Math.Max(High[0], Math.Max(haOpen, haClose)));
			HALow.Set(Math.Min(Low[0], Math.Min(haOpen, haClose)));
			HAClose.Set(haClose);
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries HAOpen
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries HAHigh
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries HALow
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries HAClose
		{
			get { return Values[3]; }
		}

		#endregion
	}
}
