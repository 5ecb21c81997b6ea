/*
 * A chart shape drawn as a rectangle or an ellipse across two points. The start point (bar or
 * time, plus value) is kept by ChartObject, and the end bar, time and value are kept here. Each
 * paint converts both points to pixels through ChartControl.GetXByBarIdx and the panel's ValueToY.
 * Plot draws the box from those pixels, IsOutlineVisible builds the same box as a path for click
 * testing, and HitTestHandle records which edge handle the cursor is on. Setting the end bar
 * clears the end time and the reverse, and UpdateBarTime fills in whichever is missing from a Bars
 * series. Alpha and BackColor together give the fill brush.
 */
namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using NinjaTrader.Gui;
    using NinjaTrader.Gui.Design;
    using System;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Drawing2D;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using Globals = NinjaTrader.Cbi.Globals;

    public class ChartShape : ChartObject, ICloneable
    {
        /// <summary>
        /// Fill opacity from 0 to 255, where 0xff is opaque. Color.FromArgb throws for values
        /// outside that range when the brush is rebuilt.
        /// </summary>
        private int alpha;
        private Color backColor;
        /// <summary>
        /// The brush actually used for fills; its colour is rebuilt from Alpha and BackColor
        /// whenever either one changes. The default constructor leaves it at Color.Empty, whose
        /// alpha is 0, so Plot skips the fill.
        /// </summary>
        private SolidBrush drawingBackBrush;
        /// <summary>
        /// -1 means the end bar is not resolved yet, and the end is then known only by endTime.
        /// </summary>
        private int endBar;
        /// <summary>
        /// Globals.MinDate marks the end time as unset.
        /// </summary>
        private DateTime endTime;
        private double endValue;
        /// <summary>
        /// The handle found by the last HitTestHandle call, or None when the cursor was on no edge
        /// handle.
        /// </summary>
        internal ResizeHandle activeHandle;
        internal int pendingBar;
        internal double pendingValue;
        private Pen pen;
        /// <summary>
        /// Selects the rectangle branch in Plot and IsOutlineVisible; every other value, including
        /// this Ellipse default, takes the ellipse branch.
        /// </summary>
        internal MarkType shapeKind;

        /// <summary>
        /// Defaults: a blue 1-pixel pen, opaque alpha, a fill brush with zero alpha, and an end
        /// with neither bar nor time resolved.
        /// </summary>
        public ChartShape()
        {
            this.alpha = 0xff;
            this.backColor = Color.Empty;
            this.drawingBackBrush = new SolidBrush(Color.Empty);
            this.endBar = -1;
            this.endTime = Globals.MinDate;
            this.activeHandle = ResizeHandle.None;
            this.pendingBar = -1;
            this.pendingValue = 0.0;
            this.pen = new Pen(Color.FromKnownColor(KnownColor.Blue), 1f);
            this.shapeKind = MarkType.Ellipse;
        }

        /// <summary>
        /// First runs the same defaults, then overwrites them with the arguments. Alpha is assigned
        /// before BackColor so that the BackColor setter builds the fill brush with the new alpha.
        /// The end is given as a time, so endBar stays -1 until UpdateBarTime looks it up.
        /// </summary>
        public ChartShape(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue, Color backColor, int alpha) : base(panel, startTime, startValue)
        {
            this.alpha = 0xff;
            this.backColor = Color.Empty;
            this.drawingBackBrush = new SolidBrush(Color.Empty);
            this.endBar = -1;
            this.endTime = Globals.MinDate;
            this.activeHandle = ResizeHandle.None;
            this.pendingBar = -1;
            this.pendingValue = 0.0;
            this.pen = new Pen(Color.FromKnownColor(KnownColor.Blue), 1f);
            this.shapeKind = MarkType.Ellipse;
            this.alpha = alpha;
            this.BackColor = backColor;
            this.endTime = endTime;
            this.endValue = endValue;
            this.pen = pen;
        }

        /// <summary>
        /// In the bar-index form the end is stored as endBar and endTime stays MinDate, which
        /// UpdateBarTime later fills from the series.
        /// </summary>
        public ChartShape(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue, Color backColor, int alpha) : base(panel, startBar, startValue)
        {
            this.alpha = 0xff;
            this.backColor = Color.Empty;
            this.drawingBackBrush = new SolidBrush(Color.Empty);
            this.endBar = -1;
            this.endTime = Globals.MinDate;
            this.activeHandle = ResizeHandle.None;
            this.pendingBar = -1;
            this.pendingValue = 0.0;
            this.pen = new Pen(Color.FromKnownColor(KnownColor.Blue), 1f);
            this.shapeKind = MarkType.Ellipse;
            this.alpha = alpha;
            this.BackColor = backColor;
            this.endBar = endBar;
            this.endValue = endValue;
            this.pen = pen;
        }

        public virtual object Clone()
        {
            // Always returns a ChartRectangle whatever shapeKind is, which is why ChartEllipse and
            // ChartRectangle override it. The Pen object is shared with the copy.
            return new ChartRectangle(base.Panel, this.Pen, base.Bar, base.Value, this.EndBar, this.EndValue, this.BackColor, this.Alpha);
        }

        /// <summary>
        /// Returns the pixel midpoint of the start and end corners, averaging each axis with
        /// integer division; x values 100 and 151 give 125.
        /// </summary>
        internal Point GetCenterPoint(ChartControl chartControl)
        {
            ChartPanel panel = chartControl.Panels[base.Panel];
            int startX = chartControl.GetXByBarIdx(base.bars, base.Bar);
            int endX = chartControl.GetXByBarIdx(base.bars, this.EndBar);
            int startY = panel.ValueToY(base.Value);
            int endY = panel.ValueToY(this.EndValue);
            return new Point((startX + endX) / 2, (startY + endY) / 2);
        }

        /// <summary>
        /// Builds the outline of the shape's box as a rectangle or an inscribed ellipse, adds a 6x6
        /// square at its centre, and tests whether (x, y) lies on that outline when it is stroked
        /// with a wide pen. A point near the border or on the centre square counts, but one deep
        /// inside the box does not.
        /// </summary>
        protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
        {
            GraphicsPath path = new GraphicsPath();
            ChartPanel panel = chartControl.Panels[base.Panel];
            int startX = chartControl.GetXByBarIdx(base.bars, base.Bar);
            int endX = chartControl.GetXByBarIdx(base.bars, this.EndBar);
            int startY = panel.ValueToY(base.Value);
            int endY = panel.ValueToY(this.EndValue);
            if (this.shapeKind == MarkType.Rectangle)
            {
                // Min and Abs normalise the box so a shape whose end lies left of or above its
                // start still has a positive size; startX 200 and endX 150 give left 150 and width
                // 50.
                path.AddRectangle(new RectangleF((float) Math.Min(startX, endX), (float) Math.Min(startY, endY), (float) Math.Abs(startX - endX), (float) Math.Abs(startY - endY)));
            }
            else
            {
                path.AddEllipse(Math.Min(startX, endX), Math.Min(startY, endY), Math.Abs(startX - endX), Math.Abs(startY - endY));
            }
            // The centre is the minimum plus half the size, and subtracting 3 centres the 6-pixel
            // square on it.
            path.AddRectangle(new RectangleF((float) ((Math.Min(startX, endX) + (Math.Abs(startX - endX) / 2)) - 3), (float) ((Math.Min(startY, endY) + (Math.Abs(startY - endY) / 2)) - 3), 6f, 6f));
            // The test pen is at least 6 pixels wide, so even a 1-pixel line accepts clicks about
            // 3 pixels either side of it.
            return path.IsOutlineVisible(x, y, new Pen(Color.Black, Math.Max(this.Pen.Width, 6f)));
        }

        /// <summary>
        /// Draws the same normalised box that the hit test uses. The fill is painted first, and
        /// only when the fill brush has nonzero alpha, so the pen outline lands on top. With
        /// outline set, it then paints five 6x6 handles: the four edge midpoints and the centre.
        /// </summary>
        protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
        {
            ChartPanel panel = chartControl.Panels[base.Panel];
            int startX = chartControl.GetXByBarIdx(base.bars, base.Bar);
            int endX = chartControl.GetXByBarIdx(base.bars, this.EndBar);
            int left = Math.Min(startX, endX);
            int startY = panel.ValueToY(base.Value);
            int endY = panel.ValueToY(this.EndValue);
            int top = Math.Min(startY, endY);
            int height = Math.Abs(startY - endY);
            int width = Math.Abs(startX - endX);
            if (this.shapeKind == MarkType.Rectangle)
            {
                if (this.drawingBackBrush.Color.A > 0)
                {
                    graphics.FillRectangle(this.drawingBackBrush, left, top, width, height);
                }
                graphics.DrawRectangle(this.Pen, left, top, width, height);
            }
            else
            {
                // Ellipses are drawn anti-aliased. The caller's smoothing mode is saved and
                // restored afterwards so later drawing on the same Graphics is not affected.
                SmoothingMode smoothingMode = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                if (this.drawingBackBrush.Color.A > 0)
                {
                    graphics.FillEllipse(this.drawingBackBrush, left, top, width, height);
                }
                graphics.DrawEllipse(this.Pen, left, top, width, height);
                graphics.SmoothingMode = smoothingMode;
            }
            if (outline)
            {
                // Each handle is offset by 3 so that its centre falls on the edge midpoint or on
                // the box centre.
                graphics.FillRectangle(chartControl.axisBrush, left - 3, (top + (height / 2)) - 3, 6, 6);
                graphics.FillRectangle(chartControl.axisBrush, (left + (width / 2)) - 3, top - 3, 6, 6);
                graphics.FillRectangle(chartControl.axisBrush, (left + (width / 2)) - 3, (top + height) - 3, 6, 6);
                graphics.FillRectangle(chartControl.axisBrush, (left + width) - 3, (top + (height / 2)) - 3, 6, 6);
                graphics.FillRectangle(chartControl.axisBrush, (left + (width / 2)) - 3, (top + (height / 2)) - 3, 6, 6);
            }
        }

        /// <summary>
        /// After the base resets the start, the end bar is dropped only when an end time exists to
        /// rebuild it from. A shape with no end time keeps its endBar.
        /// </summary>
        internal override void ResetBar()
        {
            base.ResetBar();
            if (this.endTime != Globals.MinDate)
            {
                this.endBar = -1;
            }
        }

        /// <summary>
        /// Fills whichever end coordinate is missing. An unresolved bar with a known time is looked
        /// up with bars.GetBar, and a known bar with no time gets its time from bars.GetTime.
        /// Nothing changes when both are set or when both are missing.
        /// </summary>
        internal override void UpdateBarTime(Bars bars)
        {
            base.UpdateBarTime(bars);
            if ((this.EndBar < 0) || (this.EndTime == Globals.MinDate))
            {
                if ((this.EndBar < 0) && (this.EndTime != Globals.MinDate))
                {
                    // The field is assigned directly, because the EndBar setter would reset
                    // endTime to MinDate and lose the time just used.
                    this.endBar = bars.GetBar(this.EndTime);
                }
                else if (this.EndBar >= 0)
                {
                    // The field is assigned directly, because the EndTime setter would set endBar
                    // back to -1.
                    this.endTime = bars.GetTime(this.EndBar);
                }
            }
        }

        /// <summary>
        /// Uses the raw start and end pixels without normalising, so Left is tested at the start
        /// point's x and Right at the end point's x. With startX 200 and endX 150 the width is -50
        /// and Right is tested near x 150. Each test accepts a 7-pixel window, 3 pixels either side
        /// inclusive. The checks run in order, so on a shape too narrow to separate them Left wins
        /// over Right. Corners and the centre square drawn by Plot give None.
        /// </summary>
        internal void HitTestHandle(ChartControl chartControl, int cursorX, int cursorY)
        {
            ChartPanel panel = chartControl.Panels[base.Panel];
            int left = chartControl.GetXByBarIdx(base.bars, base.Bar);
            int top = panel.ValueToY(base.Value);
            int height = panel.ValueToY(this.EndValue) - top;
            int width = chartControl.GetXByBarIdx(base.bars, this.EndBar) - left;
            int middleX = left + (width / 2);
            int middleY = top + (height / 2);
            bool atLeftX = ((left - 3) <= cursorX) && (cursorX <= (left + 3));
            bool atRightX = (((left + width) - 3) <= cursorX) && (cursorX <= ((left + width) + 3));
            bool atMiddleX = ((middleX - 3) <= cursorX) && (cursorX <= (middleX + 3));
            bool atTopY = ((top - 3) <= cursorY) && (cursorY <= (top + 3));
            bool atBottomY = (((top + height) - 3) <= cursorY) && (cursorY <= ((top + height) + 3));
            bool atMiddleY = ((middleY - 3) <= cursorY) && (cursorY <= (middleY + 3));
            if (atLeftX && atMiddleY)
            {
                this.activeHandle = ResizeHandle.Left;
            }
            else if (atRightX && atMiddleY)
            {
                this.activeHandle = ResizeHandle.Right;
            }
            else if (atMiddleX && atTopY)
            {
                this.activeHandle = ResizeHandle.Top;
            }
            else if (atMiddleX && atBottomY)
            {
                this.activeHandle = ResizeHandle.Bottom;
            }
            else
            {
                this.activeHandle = ResizeHandle.None;
            }
        }

        public int Alpha
        {
            get
            {
                return this.alpha;
            }
            set
            {
                this.alpha = value;
                // Assigning BackColor to itself rebuilds the fill brush with the new alpha;
                // without this line the brush would keep its old opacity.
                this.BackColor = this.BackColor;
            }
        }

        /// <summary>
        /// Kept out of XML, and BackColorSerialize carries the colour as a string instead.
        /// </summary>
        [XmlIgnore]
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }
            set
            {
                // Keeps the raw colour in backColor and gives the brush that colour with Alpha in
                // place of its own alpha. Red with Alpha 64 fills at roughly quarter opacity while
                // BackColor still returns opaque Red.
                this.drawingBackBrush.Color = Color.FromArgb(this.Alpha, this.backColor = value);
            }
        }

        public string BackColorSerialize
        {
            get
            {
                return SerializableColor.ToString(this.BackColor);
            }
            set
            {
                // Goes through the BackColor setter, so whether Alpha or this value is loaded
                // first, the last setter to run rebuilds the brush from both values.
                this.BackColor = SerializableColor.FromString(value);
            }
        }

        [XmlIgnore]
        public int EndBar
        {
            get
            {
                return this.endBar;
            }
            // Only a real change clears endTime, so setting the same bar again keeps a resolved
            // time, while a new bar leaves the time unset until UpdateBarTime recomputes it.
            set
            {
                if (this.endBar != value)
                {
                    this.endBar = value;
                    this.endTime = Globals.MinDate;
                }
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }
            // Any assignment, even of the same time, sets endBar to -1. Because EndBar is not
            // serialised, a loaded shape resolves its end bar from this time.
            set
            {
                this.endTime = value;
                this.endBar = -1;
            }
        }

        public double EndValue
        {
            get
            {
                return this.endValue;
            }
            set
            {
                this.endValue = value;
            }
        }

        /// <summary>
        /// Kept out of XML, and PenSerializable carries the pen instead.
        /// </summary>
        [XmlIgnore]
        public Pen Pen
        {
            get
            {
                return this.pen;
            }
            set
            {
                this.pen = value;
            }
        }

        public SerializablePen PenSerializable
        {
            get
            {
                return SerializablePen.FromPen(this.Pen);
            }
            set
            {
                this.Pen = SerializablePen.ToPen(value);
            }
        }

        /// <summary>
        /// Values for shapeKind, where anything other than Rectangle is drawn and hit-tested as an
        /// ellipse.
        /// </summary>
        internal enum MarkType
        {
            Ellipse = 0,
            Rectangle = 1
        }

        /// <summary>
        /// Edge handles chosen by HitTestHandle, with None for a miss.
        /// </summary>
        internal enum ResizeHandle
        {
            None = 0,
            Right = 1,
            Bottom = 2,
            Left = 3,
            Top = 4
        }
    }
}
