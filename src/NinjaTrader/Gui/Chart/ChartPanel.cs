#region Using declarations
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Design;
using NinjaTrader.Indicator;
#endregion

// This namespace holds all chart objects in this class library
namespace NinjaTrader.Gui.Chart
{
	/// <summary>
	/// One price panel: it scales itself to its indicators, paints them, then paints the chart
	/// objects placed on it.
	/// </summary>
	public class ChartPanel
	{
		public List<IndicatorBase> indicators = new List<IndicatorBase>();

		public ChartControl chartControl;

		public int panel;

		private Rectangle rect;

		public double min;

		public double max;

		internal int panelHeight;
		internal int panelWidth;

		internal int panelX;
		internal int panelY;

		public void DoPaint(Graphics graphics, Rectangle rect)
		{
			this.panelHeight = rect.Height;
		    this.panelWidth  = rect.Width;
			this.panelX      = rect.X;
			this.panelY      = rect.Y;
			this.rect = rect;

			// Starting min and max at the opposite extremes lets each indicator only widen the
			// range. With no indicators they stay inverted.
			max = double.MinValue;
			min = double.MaxValue;
			foreach (IndicatorBase indicator in indicators)
				indicator.GetMinMaxValues(indicator.ChartControl, ref min, ref max);

			// 5% headroom on each side; a range of 100 to 200 becomes 95 to 205.
			double adjust = max - min;
			max += adjust * .05;
			min -= adjust * .05;

			// The clip keeps extended lines and markers from painting outside the panel.
			graphics.SetClip(rect);

            foreach (IndicatorBase indicator in indicators)
            {
                indicator.Plot(graphics, rect, min, max);
			}

			graphics.SmoothingMode = SmoothingMode.AntiAlias;

			foreach (ChartObject o in chartControl.ChartObjects)
			{
				if (o.Panel != panel)
					continue;

				// Fills whichever of bar and time the object was not built with.
				o.UpdateBarTime(chartControl.Bars[0]);

				// Lines always paint since their extension can cross the view; shapes paint if
				// their bar range overlaps the view; other objects need their bar in view and their value
				// inside the scale.
				if ((o is ChartLine)
				    || (o is ChartShape
				       && ((o.Bar <= chartControl.LastBarPainted || ((ChartShape) o).EndBar <= chartControl.LastBarPainted)
				           && (chartControl.FirstBarPainted <= o.Bar
				               || chartControl.FirstBarPainted <= ((ChartShape) o).EndBar)))

				    || (chartControl.FirstBarPainted <= o.Bar && o.Bar <= chartControl.LastBarPainted
				        && min <= o.Value && o.Value <= max))
					o.Plot(chartControl, graphics, false);
			}
		}

		internal int ValueToY(double val)
		{
			int tmpY = 0;

            // Higher values map to smaller y, with min at the bottom edge of the rectangle;
            // MaxMinusMin is used as the divisor instead of a bare max - min.
            tmpY = rect.Y + rect.Height - (int)((val - min) / ChartControl.MaxMinusMin(max, min) * rect.Height);

			return tmpY;
		}
	}
}
