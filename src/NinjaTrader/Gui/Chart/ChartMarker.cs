#region Using declarations
using System;
using System.Drawing;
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
	/// A single-point marker drawn as an arrow, diamond, circle, square or triangle at a bar and
	/// value.
	/// </summary>
	public class ChartMarker : ChartObject, ICloneable
	{
		/// <summary>
		/// Up-arrow outline relative to the anchor: the tip sits on the anchor and the shaft runs
		/// 20 px downward.
		/// </summary>
		private Point[] displayPoints = new Point[]
			{
				new Point(0, 0),
				new Point(5, 5),
				new Point(2, 5),
				new Point(2, 20),
				new Point(-2, 20),
				new Point(-2, 5),
				new Point(-5, 5),
				new Point(0, 0),
			};

		/// <summary>
		/// Down-arrow outline: the shaft starts at the anchor and the tip is 20 px below it; Plot
		/// lifts the anchor by the symbol height so the tip meets the value.
		/// </summary>
		private Point[] downPoints = new Point[]
			{
				new Point(-2, 0),
				new Point(2, 0),
				new Point(2, 15),
				new Point(5, 15),
				new Point(0, 20),
				new Point(-5, 15),
				new Point(-2, 15),
				new Point(-2, 0),
			};

		private SolidBrush solidBrush = new SolidBrush(Color.Empty);

		/// <summary>
		/// Shared point buffers are refilled on every paint, so one marker must not be painted from
		/// two threads at once.
		/// </summary>
		private Point[] plusMinusPoints = new Point[4];

		private int diameter = 4;

		/// <summary>
		/// The outline pen is static and shared by all markers, and Plot sets its colour to black
		/// each time.
		/// </summary>
		private static Pen linePen = new Pen(Color.Black);

		private Size symbolSize = new Size(11, 21);

		private Point[] triDirPoints = new Point[3];

		private int triSize = 8;

		internal MarkerShape markerShape = MarkerShape.ArrowDown;

		/// <summary>
		/// Initializes a new instance of the ChartMarker class.
		/// </summary>
		public ChartMarker()
		{
		}

		/// <summary>
		/// Initializes a new instance of the ChartMarker class using the provided parameters.
		/// </summary>
		public ChartMarker(int panel, Color color, DateTime time, double value) : base(panel, time, value)
		{
			Color = color;
		}

		/// <summary>
		/// Initializes a new instance of the ChartMarker class using the provided parameters.
		/// </summary>
		public ChartMarker(int panel, Color color, int bar, double value) : base(panel, bar, value)
		{
			Color = color;
		}

        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public virtual object Clone()
        {
            // This always yields an arrow-down copy, whatever the marker's own shape.
            return new ChartArrowDown(Panel, Color, Bar, Value);
        }

		internal Rectangle GetBounds(ChartControl chartControl)
		{
			if (markerShape == MarkerShape.ArrowDown)
			{
				int x = chartControl.GetXByBarIdx(bars, Bar);
				int y = chartControl.Panels[Panel].ValueToY(Value);

				// An arrow-down box sits fully above the value point, where its tip touches.
				return new Rectangle(x - symbolSize.Width / 2, y - symbolSize.Height, symbolSize.Width, symbolSize.Height);
			}
			
			if (markerShape == MarkerShape.ArrowUp)
			{
				int x = chartControl.GetXByBarIdx(bars, Bar);
				int y = chartControl.Panels[Panel].ValueToY(Value);

				// An arrow-up box hangs below the value point.
				return new Rectangle(x - symbolSize.Width / 2, y, symbolSize.Width, symbolSize.Height);
			}
			
			return new Rectangle(
				chartControl.GetXByBarIdx(bars, Bar) - Width(chartControl) / 2,
				chartControl.Panels[Panel].ValueToY(Value) - Width(chartControl) / 2,
				Width(chartControl),
				Width(chartControl));
		}

		internal Point GetAnchorPoint(ChartControl chartControl)
		{
			ChartPanel panel = chartControl.Panels[Panel];

			int x = chartControl.GetXByBarIdx(bars, Bar);
			int y = panel.ValueToY(Value);

			return new Point(x, y);
		}

		/// <summary>
		/// Side length in pixels for the filled shapes: twice the bar width, never below triSize
		/// (8) or diameter (4), plus the pen width on each side. With bar width 3 and a 1 px pen, a
		/// circle gets 6 + 2 = 8.
		/// </summary>
		private int Width(ChartControl chartControl)
		{
			if (markerShape == MarkerShape.Diamond || markerShape == MarkerShape.TriangleUp || markerShape == MarkerShape.TriangleDown)
				return Math.Max(triSize, 2 * chartControl.BarWidth) + 2 * (int) linePen.Width;
			else
				return Math.Max(diameter, 2 * chartControl.BarWidth) + 2 * (int) linePen.Width;
		}

        /// <summary>
        /// Determines whether the outline of the chart object is visible.
        /// </summary>
		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
		    ChartPanel panel = chartControl.Panels[Panel];

			int px = chartControl.GetXByBarIdx(bars, Bar);
			// Arrows move the test centre half a symbol height up for arrow-down and down for
			// arrow-up so it lands on the arrow's middle; other shapes test around the anchor.
			int py = chartControl.Panels[Panel].ValueToY(Value) - (markerShape == MarkerShape.Diamond || markerShape == MarkerShape.Circle || markerShape == MarkerShape.Square || markerShape == MarkerShape.TriangleUp || markerShape == MarkerShape.TriangleDown ? 0 : (markerShape == MarkerShape.ArrowDown ? 1 : -1) * symbolSize.Height / 2);

			if (markerShape == MarkerShape.ArrowDown || markerShape == MarkerShape.ArrowUp)
				return px - symbolSize.Width / 2 <= x && x <= px + symbolSize.Width / 2 && py - symbolSize.Height / 2 <= y && y <= py + symbolSize.Height / 2;
			else if (markerShape == MarkerShape.TriangleUp)
				return px - Width(chartControl) / 2 <= x && x <= px + Width(chartControl) / 2 && py - Width(chartControl) / 2 <= y && y <= py;
			else if (markerShape == MarkerShape.TriangleDown)
				return px - Width(chartControl) / 2 <= x && x <= px + Width(chartControl) / 2 && py <= y && y <= py + Width(chartControl) / 2;
			else
				return px - Width(chartControl) / 2 <= x && x <= px + Width(chartControl) / 2 && py - Width(chartControl) / 2 <= y && y <= py + Width(chartControl) / 2;
		}

        /// <summary>
        /// Plots the chart object.
        /// </summary>
        protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
        {
            ChartPanel panel = chartControl.Panels[Panel];

			int x = chartControl.GetXByBarIdx(bars, Bar);
			// Arrow-down polygons are drawn from a point one symbol height above the value so the
			// tip ends on it.
			int y = panel.ValueToY(Value) - (markerShape == MarkerShape.ArrowDown ? symbolSize.Height : 0);

			linePen.Color = Color.Black;

			if (markerShape == MarkerShape.Diamond)
			{
				plusMinusPoints[0].X = x - Width(chartControl) / 2;
				plusMinusPoints[0].Y = y;

				plusMinusPoints[1].X = x;
				plusMinusPoints[1].Y = y - Width(chartControl) / 2;

				plusMinusPoints[2].X = x + Width(chartControl) / 2;
				plusMinusPoints[2].Y = y;

				plusMinusPoints[3].X = x;
				plusMinusPoints[3].Y = y + Width(chartControl) / 2;

				graphics.FillPolygon(solidBrush, plusMinusPoints);

				SmoothingMode oldSmoothing = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.DrawPolygon(linePen, plusMinusPoints);
				graphics.SmoothingMode = oldSmoothing;
			}
			else if (markerShape == MarkerShape.Circle)
			{
				graphics.FillEllipse(solidBrush, x - Width(chartControl) / 2, y - Width(chartControl) / 2, Width(chartControl), Width(chartControl));
				graphics.DrawEllipse(linePen, x - Width(chartControl) / 2, y - Width(chartControl) / 2, Width(chartControl), Width(chartControl));
			}
			else if (markerShape == MarkerShape.Square)
			{
				graphics.FillRectangle(solidBrush, x - Width(chartControl) / 2, y - Width(chartControl) / 2, Width(chartControl), Width(chartControl));
				graphics.DrawRectangle(linePen, x - Width(chartControl) / 2, y - Width(chartControl) / 2, Width(chartControl), Width(chartControl));
			}
			else if (markerShape == MarkerShape.TriangleUp)
			{
				triDirPoints[0].X = x;
				triDirPoints[0].Y = y;

				triDirPoints[1].X = x - Width(chartControl) / 2;
				triDirPoints[1].Y = y - Width(chartControl) / 2;

				triDirPoints[2].X = x + Width(chartControl) / 2;
				triDirPoints[2].Y = y - Width(chartControl) / 2;

				graphics.FillPolygon(solidBrush, triDirPoints);

				SmoothingMode oldSmoothing = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.DrawPolygon(linePen, triDirPoints);
				graphics.SmoothingMode = oldSmoothing;
			}
			else if (markerShape == MarkerShape.TriangleDown)
			{
				triDirPoints[0].X = x;
				triDirPoints[0].Y = y;

				triDirPoints[1].X = x - Width(chartControl) / 2;
				triDirPoints[1].Y = y + Width(chartControl) / 2;

				triDirPoints[2].X = x + Width(chartControl) / 2;
				triDirPoints[2].Y = y + Width(chartControl) / 2;

				graphics.FillPolygon(solidBrush, triDirPoints);

				SmoothingMode oldSmoothing = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.DrawPolygon(linePen, triDirPoints);
				graphics.SmoothingMode = oldSmoothing;
			}
			else
			{
				// The template points are moved to the anchor and moved back afterward; skipping
				// the undo would shift the arrow again on every paint.
				Point[] pts = markerShape == MarkerShape.ArrowDown ? downPoints : displayPoints;

				for (int i = 0; i < pts.Length; i++)
					pts[i].Offset(x, y);

				graphics.FillPolygon(solidBrush, pts);

				SmoothingMode oldSmoothing = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				graphics.DrawPolygon(linePen, pts);
				graphics.SmoothingMode = oldSmoothing;

				for (int i = 0; i < pts.Length; i++)
					pts[i].Offset(-x, -y);
			}

			if (outline)
			{
				// Arrow handles mark the shaft start and a point one symbol height further down.
				if (markerShape == MarkerShape.ArrowDown || markerShape == MarkerShape.ArrowUp)
				{
					graphics.FillRectangle(chartControl.axisBrush, x - 3, y - 3, 6, 6);
					graphics.FillRectangle(chartControl.axisBrush, x - 3, y + symbolSize.Height - 3, 6, 6);
				}
				else if (markerShape == MarkerShape.Diamond)
				{
					foreach (Point p in plusMinusPoints)
						graphics.FillRectangle(chartControl.axisBrush, p.X - 3, p.Y - 3, 6, 6);
				}
				else if (markerShape == MarkerShape.TriangleUp || markerShape == MarkerShape.TriangleDown)
				{
					foreach (Point p in triDirPoints)
						graphics.FillRectangle(chartControl.axisBrush, p.X - 3, p.Y - 3, 6, 6);
				}
				else
				{
					graphics.FillRectangle(chartControl.axisBrush, x - Width(chartControl) / 2 - 3, y - Width(chartControl) / 2 - 3, 6, 6);
					graphics.FillRectangle(chartControl.axisBrush, x - Width(chartControl) / 2 - 3, y + Width(chartControl) / 2 - 3, 6, 6);
					graphics.FillRectangle(chartControl.axisBrush, x + Width(chartControl) / 2 - 3, y - Width(chartControl) / 2 - 3, 6, 6);
					graphics.FillRectangle(chartControl.axisBrush, x + Width(chartControl) / 2 - 3, y + Width(chartControl) / 2 - 3, 6, 6);
				}
			}
		}

		/// <summary>
		/// The colour lives in the fill brush and is saved through ColorSerialize, since Color is
		/// excluded from XML.
		/// </summary>
		[XmlIgnore()]
		public Color Color
		{
			get { return solidBrush.Color; }
			set { solidBrush.Color = value; }
		}

		public string ColorSerialize
		{
			get { return SerializableColor.ToString(Color); }
			set { Color = SerializableColor.FromString(value); }
		}

		/// <summary>
		/// An enum used to define the type of a chart mark.
		/// </summary>
		internal enum MarkerShape
		{
			ArrowDown,
			ArrowUp,
			Diamond,
			Circle,
			Square,
			TriangleUp,
			TriangleDown,
		}
    }


	/// <summary>
	/// A chart arrow (down) object used to mark interesting chart points on one panel.
	/// </summary>
	public class ChartArrowDown : ChartMarker, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the ChartArrowDown class.
		/// </summary>
		public ChartArrowDown()
		{
			markerShape = MarkerShape.ArrowDown;
		}

		/// <summary>
		/// Initializes a new instance of the ChartArrowDown class using the provided parameters.
		/// </summary>
		public ChartArrowDown(int panel, Color color, DateTime time, double value)
		: base(panel, color, time, value)
		{
			markerShape = MarkerShape.ArrowDown;
		}

		/// <summary>
		/// Initializes a new instance of the ChartArrowDown class using the provided parameters.
		/// </summary>
		public ChartArrowDown(int panel, Color color, int bar, double value)
		: base(panel, color, bar, value)
		{
			markerShape = MarkerShape.ArrowDown;
		}

        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public override object Clone()
        {
            return new ChartArrowDown(Panel, Color, Bar, Value);
        }

        /// <summary>
        /// Determines whether the outline of the chart object is visible.
        /// </summary>
		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
			return base.IsOutlineVisible(chartControl, x, y);
		}

        /// <summary>
        /// Plots the chart object.
        /// </summary>
        protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
        {
			base.Plot(chartControl, graphics, outline);
        }

		internal override string Name
		{
			get { return "Arrow Down"; }
		}
	}

	/// <summary>
	/// A chart dot object used to mark interesting chart points on one panel.
	/// </summary>
	public class ChartDot : ChartMarker, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the ChartDot class.
		/// </summary>
		public ChartDot()
		{
			markerShape = MarkerShape.Circle;
		}

		/// <summary>
		/// Initializes a new instance of the ChartDot class using the provided parameters.
		/// </summary>
		public ChartDot(int panel, Color color, DateTime time, double value)
		: base(panel, color, time, value)
		{
			markerShape = MarkerShape.Circle;
		}

		/// <summary>
		/// Initializes a new instance of the ChartDot class using the provided parameters.
		/// </summary>
		public ChartDot(int panel, Color color, int bar, double value)
		: base(panel, color, bar, value)
		{
			markerShape = MarkerShape.Circle;
		}

        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public override object Clone()
        {
            return new ChartDot(Panel, Color, Bar, Value);
        }

        /// <summary>
        /// Determines whether the outline of the chart object is visible.
        /// </summary>
		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
			return base.IsOutlineVisible(chartControl, x, y);
		}

        /// <summary>
        /// Plots the chart object.
        /// </summary>
        protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
        {
			base.Plot(chartControl, graphics, outline);
        }

		internal override string Name
		{
			get { return "Dot"; }
		}
	}

	/// <summary>
	/// A vertical line at one bar; Plot resets its values each paint, so the 0 values given at
	/// construction are never drawn.
	/// </summary>
	public class ChartVerticalLine : ChartExtendedLine
	{
		/// <summary>
		/// Initializes a new instance of the ChartVerticalLine class.
		/// </summary>
		public ChartVerticalLine()
		{
			lineKind = LineKind.Vertical;
		}

		/// <summary>
		/// Initializes a new instance of the ChartVerticalLine class using the provided parameters.
		/// </summary>

		public ChartVerticalLine(int panel, Pen pen, DateTime time)
		: base(panel, pen, time, 0, time, 0)
		{
			lineKind = LineKind.Vertical;
		}

		/// <summary>
		/// Initializes a new instance of the ChartVerticalLine class using the provided parameters.
		/// </summary>
		public ChartVerticalLine(int panel, Pen pen, int bar)
		: base(panel, pen, bar, 0, bar, 0)
		{
		    lineKind = LineKind.Vertical;
		}

        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public override object Clone()
        {
            // The copy keeps only the bar; the time is rebuilt from it by UpdateBarTime.
            return new ChartVerticalLine(Panel, Pen, Bar);
        }

		internal override string Name
		{
			get { return "Vertical Line"; }
		}
	}
}
