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
	/// A straight line drawn between two anchors on one panel; lineKind decides whether either end
	/// is carried on to the panel edge. The start anchor lives in the base class, the end anchor
	/// here.
	/// </summary>
	public class ChartLine : ChartObject, ICloneable
	{
		/// <summary>
		/// Initializes a new instance of the ChartLine class.
		/// </summary>
		public ChartLine()
		{
            // The end anchor is held either as a bar index or as a time; -1 and Globals.MinDate
            // mark the unset side, and UpdateBarTime fills it from the other.
            endBar   = -1;
			endTime  = Globals.MinDate;
            endValue = 0;

            // hitSide, hitIndex and hitValue start cleared so no endpoint counts as grabbed before
            // the first mouse test.
            hitSide = EndpointHit.None;
            hitIndex = -1;
            hitValue = 0;
            
            pen = new Pen(Color.FromKnownColor(KnownColor.Blue), 1);
            lineKind = LineKind.Segment;
        }

		/// <summary>
		/// Initializes a new instance of the ChartLine class using the provided parameters.
		/// </summary>

		public ChartLine(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue)
		: base(panel, startTime, startValue)
		{
            // The end is known by time only; endBar stays -1 until UpdateBarTime resolves it
            // against the bars.
            endBar = -1;
			this.endTime = endTime;
            this.endValue = endValue;

            hitSide = EndpointHit.None;
            hitIndex = -1;
            hitValue = 0;

            this.pen = pen;
            lineKind = LineKind.Segment;
        }

		/// <summary>
		/// Initializes a new instance of the ChartLine class using the provided parameters.
		/// </summary>
		public ChartLine(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue)
		: base(panel, startBar, startValue)
		{
			// The end is known by bar only; endTime stays MinDate until UpdateBarTime reads it
			// from the bars.
			this.endBar = endBar;
			endTime = Globals.MinDate;
            this.endValue = endValue;

            hitSide = EndpointHit.None;
            hitIndex = -1;
            hitValue = 0;

            this.pen = pen;
            lineKind = LineKind.Segment;
        }


        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public virtual object Clone()
        {
            // The copy is built from bar indexes, so the times and the hit state are not carried
            // over.
            return new ChartLine(Panel, Pen, Bar, Value, EndBar, EndValue);
        }

		/// <summary>
		/// Returns where the line ends on screen: the end anchor for a segment, otherwise a point
		/// past the panel edge reached by stepping from the end anchor in whole start-to-end
		/// lengths.
		/// </summary>
		internal Point GetExtendedEndPoint(ChartControl chartControl)
		{
			ChartPanel panel = chartControl.Panels[Panel];

			if (lineKind == LineKind.Segment)
			{
				int endCoordX = chartControl.GetXByBarIdx(bars, EndBar);
				int endCoordY = panel.ValueToY(EndValue);

				Point endPoint = new Point(endCoordX, endCoordY);

				return endPoint;
			}
			
			// The end anchor is the base of the forward extension.
			int startCoordX = chartControl.GetXByBarIdx(bars, EndBar);
			int startCoordY = panel.ValueToY(EndValue);

			// We step along the direction and slope of the original line until the point has left the panel
			Point centerPoint = new Point((panel.panelX + panel.panelWidth) / 2, (panel.panelY + panel.panelHeight) / 2);

			int origStartCoordX = chartControl.GetXByBarIdx(bars, Bar);
			int origStartCoordY = panel.ValueToY(Value);

			// One step is the full start-to-end offset in pixels; an anchor 10 px right and 4 px
			// up gives a step of (10, -4).
			int incrementX = startCoordX - origStartCoordX;
			int incrementY = startCoordY - origStartCoordY;

			int currentCoordX = startCoordX;
			int currentCoordY = startCoordY;

			// a line of zero length has no direction to extend in
			if ((startCoordX - origStartCoordX == 0) && (startCoordY - origStartCoordY == 0))
				return new Point(startCoordX, startCoordY);

			// Squared distances keep the loop in integers; the loop goes on while the point is
			// inside the panel or is still getting no farther from the centre.
			int previousDistanceFromCenter = (startCoordX-centerPoint.X)*(startCoordX-centerPoint.X) + (startCoordY-centerPoint.Y)*(startCoordY-centerPoint.Y);
			int currentDistanceFromCenter = previousDistanceFromCenter;

			while (
			      ((panel.panelX <= currentCoordX) && (currentCoordX <= panel.panelX+panel.panelWidth))
			   && ((panel.panelY <= currentCoordY) && (currentCoordY <= panel.panelY+panel.panelHeight))
			   || currentDistanceFromCenter <= previousDistanceFromCenter)
			{
				// The result can lie up to one step beyond the panel edge; the graphics clip set
				// by the panel hides the overhang.
				currentCoordX += incrementX;
				currentCoordY += incrementY;
				currentDistanceFromCenter = (currentCoordX-centerPoint.X)*(currentCoordX-centerPoint.X) + (currentCoordY-centerPoint.Y)*(currentCoordY-centerPoint.Y);
			}


			return new Point(currentCoordX, currentCoordY);
		}

		/// <summary>
		/// Pixel midpoint of the two anchors, used for the middle selection handle; integer
		/// division rounds toward zero.
		/// </summary>
		internal Point GetMidpoint(ChartControl chartControl)
		{
			ChartPanel panel = chartControl.Panels[Panel];

			int endCoordX    = chartControl.GetXByBarIdx(bars, EndBar);
			int endCoordY    = panel.ValueToY(EndValue);

			int startCoordX  = chartControl.GetXByBarIdx(bars, Bar);
			int startCoordY  = panel.ValueToY(Value);

			return new Point ((endCoordX + startCoordX) / 2, (endCoordY + startCoordY) / 2);
		}

		/// <summary>
		/// Mirror of GetExtendedEndPoint: segments and end rays start at the start anchor, other
		/// kinds are carried backward past the panel edge.
		/// </summary>
		internal Point GetExtendedStartPoint(ChartControl chartControl)
		{
			ChartPanel panel = chartControl.Panels[Panel];

			if (lineKind == LineKind.Segment || lineKind == LineKind.EndRay)
			{
				int segStartCoordX = chartControl.GetXByBarIdx(bars, Bar);
				int segStartCoordY = panel.ValueToY(Value);

				Point startPoint = new Point(segStartCoordX, segStartCoordY);

				return startPoint;
			}
			
			int origEndCoordX = chartControl.GetXByBarIdx(bars, EndBar);
			int origEndCoordY = panel.ValueToY(EndValue);

			// We step along the direction and slope of the original line until the point has left the panel
			Point centerPoint     = new Point((panel.panelX + panel.panelWidth) / 2, (panel.panelY + panel.panelHeight) / 2);

			int startCoordX       = chartControl.GetXByBarIdx(bars, Bar);
			int startCoordY       = panel.ValueToY(Value);

			int currentCoordX     = startCoordX;
			int currentCoordY     = startCoordY;

			// a line of zero length has no direction to extend in
			if ((origEndCoordX - startCoordX == 0) && (origEndCoordY - startCoordY == 0))
				return new Point(startCoordX, startCoordY);

			int previousDistanceFromCenter = (startCoordX-centerPoint.X)*(startCoordX-centerPoint.X) + (startCoordY-centerPoint.Y)*(startCoordY-centerPoint.Y);
			int currentDistanceFromCenter  = previousDistanceFromCenter;

			while  (
			      ((panel.panelX <= currentCoordX) && (currentCoordX <= panel.panelX+panel.panelWidth))
			   && ((panel.panelY <= currentCoordY) && (currentCoordY <= panel.panelY+panel.panelHeight))
			   || currentDistanceFromCenter <= previousDistanceFromCenter )
			{
				// The step runs from end to start, the reverse of the forward extension.
				currentCoordX += startCoordX - origEndCoordX;
				currentCoordY += startCoordY - origEndCoordY;
				currentDistanceFromCenter = (currentCoordX-centerPoint.X)*(currentCoordX-centerPoint.X) + (currentCoordY-centerPoint.Y)*(currentCoordY-centerPoint.Y);
			}


			return new Point(currentCoordX, currentCoordY);
		}

        /// <summary>
        /// Determines whether the outline of the chart object is visible.
        /// </summary>
		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
            // The hit test follows the drawn, extended line, so a click anywhere on the visible
            // ray selects it.
            Point pointS = GetExtendedEndPoint(chartControl);

            GraphicsPath path = new GraphicsPath();

            ChartPanel panel = chartControl.Panels[Panel];

            Point pointE = GetExtendedStartPoint(chartControl);

            path.AddLine(pointE.X, pointE.Y, pointS.X, pointS.Y);

            // The test pen is at least 6 px wide so thin lines stay easy to hit.
            return path.IsOutlineVisible(x, y, new Pen(Color.Black, Math.Max(Pen.Width, 6)));
		}

        /// <summary>
        /// Plots the chart object.
        /// </summary>
        protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
        {
			SmoothingMode oldSmoothing = graphics.SmoothingMode;

			ChartPanel panel = chartControl.Panels[Panel];

			// A start ray is rebuilt each paint as a flat line across the painted bars at the
			// start value, which overwrites the stored end anchor.
			if (lineKind == LineKind.StartRay)
			{
				Bar = chartControl.FirstBarPainted + 1;
				EndBar = chartControl.LastBarPainted - 1;
				EndValue = Value;
			}
			else if (lineKind == LineKind.Vertical)
			{
				// A vertical line is rebuilt each paint to span the panel less 5% of the value
				// range at top and bottom; e.g. min 100, max 200 gives values 105 and 195.
				EndBar = Bar;
				EndValue = panel.min + (panel.max - panel.min) / 20;
				Value = panel.max - (panel.max - panel.min) / 20;
			}

            Point pointS = GetExtendedEndPoint(chartControl);
			int endCoordX = chartControl.GetXByBarIdx(bars, EndBar);
			int endCoordY = panel.ValueToY(EndValue);

            Point pointE = GetExtendedStartPoint(chartControl);

			int startCoordX = chartControl.GetXByBarIdx(bars, Bar);
			int startCoordY = panel.ValueToY(Value);

			// Smoothing is switched on only for the line and restored after, so later drawing
			// keeps the caller's mode.
			graphics.SmoothingMode = SmoothingMode.AntiAlias;

            graphics.DrawLine(Pen, pointE.X, pointE.Y, pointS.X, pointS.Y);

			graphics.SmoothingMode = oldSmoothing;

            // Selection handles are 6 by 6 squares centred on both anchors and the midpoint, not
            // on the extended ends.
            if (outline)
            {
                graphics.FillRectangle(chartControl.axisBrush, startCoordX - 3, startCoordY - 3, 6, 6);
                graphics.FillRectangle(chartControl.axisBrush, endCoordX   - 3, endCoordY   - 3, 6, 6);

				Point middlePoint = GetMidpoint(chartControl);
				middlePoint = GetMidpoint(chartControl);
                graphics.FillRectangle(chartControl.axisBrush, middlePoint.X  - 3, middlePoint.Y  - 3, 6, 6);
            }
		}

		/// <summary>
		/// This method is called to reset bar index information
		/// </summary>
		internal override void ResetBar()
        {
            // The bar index is dropped only when a time exists to rebuild it from; a bar-only end
            // would otherwise be lost.
            base.ResetBar();
            if (endTime != Globals.MinDate)
                endBar = -1;
		}

		/// <summary>
		/// This method is called to update bar index information
		/// </summary>
		internal override void UpdateBarTime(Bars bars)
        {
            base.UpdateBarTime(bars);
            // Whichever of bar and time is missing is derived from the other; when both are
            // missing nothing changes.
            if (EndBar < 0 || EndTime == Globals.MinDate)
            {
                if (EndBar < 0 && EndTime != Globals.MinDate)
                    endBar = bars.GetBar(EndTime);
                else if (EndBar >= 0)
                    endTime = bars.GetTime(EndBar);
            }
        }

        /// <summary>
        /// Updates which end point of the line is hit when the mouse is at the provided point.
        /// </summary>
        internal void UpdateHitSide(ChartControl chartControl, int mouseMoveChartX, int mouseMoveChartY)
        {
			ChartPanel panel = chartControl.Panels[Panel];

			int endCoordX   = chartControl.GetXByBarIdx(bars, EndBar);
			int endCoordY   = panel.ValueToY(EndValue);

			int startCoordX = chartControl.GetXByBarIdx(bars, Bar);
			int startCoordY = panel.ValueToY(Value);


			// specific case of an extended horizontal line: we just keep it moveable as a whole for the moment
			if (lineKind == LineKind.StartRay || lineKind == LineKind.Vertical)
			{
			    hitSide = EndpointHit.None;
				return;
			}


				// single points
				if (Math.Sqrt((endCoordX-mouseMoveChartX)*(endCoordX-mouseMoveChartX)+(endCoordY-mouseMoveChartY)*(endCoordY-mouseMoveChartY)) /
					 Math.Sqrt((endCoordX-startCoordX)*(endCoordX-startCoordX)+(endCoordY-startCoordY)*(endCoordY-startCoordY)) < 1.0 / 3)
				{
				    // The point near the end anchor is reported as StartPoint, and the one near
				    // the start anchor as EndPoint.
				    hitSide = EndpointHit.StartPoint;
					return;
				}
				else if(Math.Sqrt((startCoordX-mouseMoveChartX)*(startCoordX-mouseMoveChartX)+(startCoordY-mouseMoveChartY)*(startCoordY-mouseMoveChartY)) /
					     Math.Sqrt((endCoordX-startCoordX)*(endCoordX-startCoordX)+(endCoordY-startCoordY)*(endCoordY-startCoordY)) < 1.0 / 3)
				{
					hitSide = EndpointHit.EndPoint;
					return;
				}
				else
				{
				    hitSide = EndpointHit.None;
					return;
				}

		}

		[XmlIgnore()]
        public int EndBar
		{
			get { return endBar; }
			set
			{
                // Setting a new bar clears the time so the two cannot disagree; setting the same
                // bar keeps the time.
                if (endBar != value)
                {
					endBar  = value;
                    endTime = Globals.MinDate;
                }
			}
		}

		public DateTime EndTime
		{
			get { return endTime; }
            // Setting a time always clears the bar, which UpdateBarTime later rebuilds.
            set
            {
                endTime = value;
                endBar = -1;
            }
		}

		public double EndValue
		{
			get { return endValue; }
			set { endValue = value; }
		}

		internal override string Name
		{
			get { return "Line"; }
		}

		[XmlIgnore()]
		public Pen Pen
		{
			get { return pen; }
			set { pen = value; }
		}

		/// <summary>
		/// The pen is saved through this property since Pen is excluded from XML.
		/// </summary>
		public SerializablePen PenSerializable
		{
			get { return SerializablePen.FromPen(Pen); }
			set { Pen = SerializablePen.ToPen(value); }
		}

		/// <summary>
		/// This enum identifies the kind of extension the line suffers on the chart.
		/// </summary>
		internal enum LineKind
		{
			Extended,
			StartRay,
			Segment,
			EndRay,
			Vertical,
		}

		/// <summary>
		/// This enum identifies which end point of the line the mouse is over.
		/// </summary>
		internal enum EndpointHit
		{
			None,
			StartPoint,
			EndPoint,
		}

        private int endBar;
        private DateTime endTime;
		private double endValue;
		internal EndpointHit hitSide;
		internal int hitIndex;
		internal double hitValue;
		private Pen pen;
		internal LineKind lineKind;
    }
}
