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
	/// Volume by price: the price range of the loaded bars is cut into BarCount zones, each bar's
	/// volume goes to the zone of its close, split into up bars (close at or above open) and down
	/// bars, and the zones are painted as horizontal bars from the left of the chart panel.
	/// </summary>
	[Description("Plots a horizontal histogram of volume by price.")]
	public class VolumeZones : Indicator
	{
		#region Variables
		private int barCount = 10;		// Default setting for BarCount
		private int barSpacing = 1;		// Default setting for BarSpacing
		private int transparency = 80;	// Default setting for Transparency
		private double[] upVolume = new double[0];
		private double[] downVolume = new double[0];
		private double zoneLow = 0;
		private double zoneHeight = 0;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Overlay = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The zones depend on the range of all loaded bars, so they are built when painted.
		}

		/// <summary>
		/// Cuts the range of the loaded bars into BarCount zones and adds each bar's volume to the
		/// zone of its close. Range 100 to 110 with BarCount 10 gives zones one point high; a
		/// close of 104.5 falls in zone 4.
		/// </summary>
		private void CalculateZones()
		{
			double high = double.MinValue;
			double low = double.MaxValue;
			for (int idx = CurrentBar; idx >= 0; idx--)
			{
				high = Math.Max(high, High[idx]);
				low = Math.Min(low, Low[idx]);
			}
			zoneLow = low;
			zoneHeight = (high - low) / BarCount;
			upVolume = new double[BarCount];
			downVolume = new double[BarCount];

			for (int idx = CurrentBar; idx >= 0; idx--)
			{
				int zone = zoneHeight == 0 ? 0 : (int)((Close[idx] - zoneLow) / zoneHeight);
				zone = Math.Max(0, Math.Min(BarCount - 1, zone));
				if (Close[idx] >= Open[idx])
					upVolume[zone] += Volume[idx];
				else
					downVolume[zone] += Volume[idx];
			}
		}

		/// <summary>
		/// Paints the zones; the largest zone takes half the panel width.
		/// </summary>
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			base.Plot(graphics, bounds, min, max);
			if (CurrentBar < 0 || max <= min)
				return;
			CalculateZones();

			double largest = 0;
			for (int idx = 0; idx < upVolume.Length; idx++)
				largest = Math.Max(largest, upVolume[idx] + downVolume[idx]);
			if (largest == 0)
				return;

			int alpha = 255 * (100 - Math.Min(100, Transparency)) / 100;
			using (SolidBrush upBrush = new SolidBrush(Color.FromArgb(alpha, Color.Green)))
			using (SolidBrush downBrush = new SolidBrush(Color.FromArgb(alpha, Color.Red)))
			{
				for (int idx = 0; idx < upVolume.Length; idx++)
				{
					int top = bounds.Y + (int)((max - (zoneLow + (idx + 1) * zoneHeight)) / (max - min) * bounds.Height);
					int bottom = bounds.Y + (int)((max - (zoneLow + idx * zoneHeight)) / (max - min) * bounds.Height);
					int height = Math.Max(1, bottom - top - BarSpacing);
					int upWidth = (int)(upVolume[idx] / largest * bounds.Width / 2);
					int downWidth = (int)(downVolume[idx] / largest * bounds.Width / 2);
					graphics.FillRectangle(upBrush, bounds.X, top, upWidth, height);
					graphics.FillRectangle(downBrush, bounds.X + upWidth, top, downWidth, height);
				}
			}
		}

		#region Properties
		[Description("Number of price zones")]
		[Category("Parameters")]
		public int BarCount
		{
			get { return barCount; }
			set { barCount = Math.Max(1, value); }
		}

		[Description("Space in pixels between the zone bars")]
		[Category("Parameters")]
		public int BarSpacing
		{
			get { return barSpacing; }
			set { barSpacing = Math.Max(0, value); }
		}

		[Description("Transparency of the zone bars in percent")]
		[Category("Parameters")]
		public int Transparency
		{
			get { return transparency; }
			set { transparency = Math.Max(0, Math.Min(100, value)); }
		}
		#endregion
	}
}
