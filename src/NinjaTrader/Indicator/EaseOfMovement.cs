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
	/// Ease of Movement (Richard Arms): the move of the bar's midpoint divided by its box ratio
	/// (volume / VolumeDivisor per unit of range), averaged over Smoothing bars.
	/// </summary>
	[Description("The Ease of Movement (EMV) indicator emphasizes days in which the stock is moving easily and minimizes the days in which the stock is finding it difficult to move. A buy signal is generated when the EMV crosses above zero, a sell signal when it crosses below zero. When the EMV hovers around zero, then there are small price movements and/or high volume, which is to say, the price is not moving easily.")]
	public class EaseOfMovement : Indicator
	{
		#region Variables
		private int smoothing = 14;			// Default setting for Smoothing
		private int volumeDivisor = 10000;	// Default setting for VolumeDivisor
		private DataSeries emv;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.Blue, 2), "EaseOfMovement"));
			Add(new Line(Color.DarkGray, 0, "Zero line"));
			emv = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first bar has no prior midpoint; a bar without range or volume moves nothing.
			if (CurrentBar == 0 || High[0] == Low[0] || Volume[0] == 0)
				emv.Set(0);
			else
			{
				double midpointMove = (High[0] + Low[0]) / 2 - (High[1] + Low[1]) / 2;
				double boxRatio = (Volume[0] / VolumeDivisor) / (High[0] - Low[0]);
				emv.Set(midpointMove / boxRatio);
			}
			Value.Set(SMA(emv, Smoothing)[0]);
		}

		#region Properties
		[Description("Number of bars for smoothing")]
		[Category("Parameters")]
		public int Smoothing
		{
			get { return smoothing; }
			set { smoothing = Math.Max(1, value); }
		}

		[Description("Volume is divided by this number")]
		[Category("Parameters")]
		public int VolumeDivisor
		{
			get { return volumeDivisor; }
			set { volumeDivisor = Math.Max(1, value); }
		}
		#endregion
	}
}
