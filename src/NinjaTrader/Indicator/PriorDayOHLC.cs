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
	/// The open, high, low and close of the previous day. The plots start on the first bar of the
	/// second day loaded; a new day starts on the first bar whose date differs from the bar before.
	/// </summary>
	[Description("Plots the open, high, low and close values from the session starting on the prior day.")]
	public class PriorDayOHLC : Indicator
	{
		#region Variables
		private DataSeries dayOpen;
		private DataSeries dayHigh;
		private DataSeries dayLow;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Hash, "PriorOpen"));
			Add(new Plot(Color.Green, PlotStyle.Hash, "PriorHigh"));
			Add(new Plot(Color.Red, PlotStyle.Hash, "PriorLow"));
			Add(new Plot(Color.Firebrick, PlotStyle.Hash, "PriorClose"));

			dayOpen = new DataSeries(this);
			dayHigh = new DataSeries(this);
			dayLow = new DataSeries(this);
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			bool newDay = CurrentBar == 0 || Time[0].Date != Time[1].Date;

			if (CurrentBar > 0 && newDay)
			{
				// The day that ended on the bar before becomes the prior day.
				PriorOpen.Set(dayOpen[1]);
				PriorHigh.Set(dayHigh[1]);
				PriorLow.Set(dayLow[1]);
				PriorClose.Set(Close[1]);
			}
			else if (CurrentBar > 0 && PriorOpen.ContainsValue(1))
			{
				PriorOpen.Set(PriorOpen[1]);
				PriorHigh.Set(PriorHigh[1]);
				PriorLow.Set(PriorLow[1]);
				PriorClose.Set(PriorClose[1]);
			}

			// The running values of the current day.
			dayOpen.Set(newDay ? Open[0] : dayOpen[1]);
			dayHigh.Set(newDay ? High[0] : Math.Max(dayHigh[1], High[0]));
			dayLow.Set(newDay ? Low[0] : Math.Min(dayLow[1], Low[0]));
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries PriorOpen
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries PriorHigh
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries PriorLow
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries PriorClose
		{
			get { return Values[3]; }
		}

		#endregion
	}
}
