/*
 * Defines a chart marker shaped as a downward triangle. Each constructor sets the shape after the
 * base constructor has stored the panel, color and position. Hit-testing and plotting pass
 * straight through to ChartMarker, which draws according to that shape.
 */
using System;
using System.Drawing;

namespace NinjaTrader.Gui.Chart
{
	public class ChartTriangleDown : ChartMarker, ICloneable
	{
		public ChartTriangleDown()
		{
			markerShape = ChartMarker.MarkerShape.TriangleDown;
		}

		public ChartTriangleDown(int panel, Color color, DateTime time, double value) : base(panel, color, time, value)
		{
			markerShape = ChartMarker.MarkerShape.TriangleDown;
		}

		public ChartTriangleDown(int panel, Color color, int bar, double value) : base(panel, color, bar, value)
		{
			markerShape = ChartMarker.MarkerShape.TriangleDown;
		}

		public override object Clone()
		{
			// The clone is built with the bar-index constructor, taking its position from Bar
			// rather than from a time.
			return new ChartTriangleDown(Panel, Color, Bar, Value);
		}

		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
			return base.IsOutlineVisible(chartControl, x, y);
		}

		protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
		{
			base.Plot(chartControl, graphics, outline);
		}

		internal override string Name
		{
			// This is the label reported for the object, distinguishing it from the upward
			// triangle.
			get { return "Triangle Down"; }
		}
	}
}
