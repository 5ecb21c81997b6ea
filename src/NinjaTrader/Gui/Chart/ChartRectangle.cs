/*
 * A rectangle chart shape. Each constructor lets ChartShape store the panel, pen, start and end
 * points, back colour and alpha, and then sets the shape kind to Rectangle. ChartShape's Plot and
 * IsOutlineVisible test that kind to draw and hit-test the box between the two points instead of
 * an ellipse. The overrides here only forward to the base, and Clone gives a copy with the same
 * settings.
 */
namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Gui;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;

    public class ChartRectangle : ChartShape, ICloneable
    {
        public ChartRectangle()
        {
            base.shapeKind = ChartShape.MarkType.Rectangle;
        }

        public ChartRectangle(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue, Color backColor, int alpha) : base(panel, pen, startTime, startValue, endTime, endValue, backColor, alpha)
        {
            // The kind must be set after the base constructor has run, because the base sets every
            // shape to Ellipse.
            base.shapeKind = ChartShape.MarkType.Rectangle;
        }

        public ChartRectangle(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue, Color backColor, int alpha) : base(panel, pen, startBar, startValue, endBar, endValue, backColor, alpha)
        {
            base.shapeKind = ChartShape.MarkType.Rectangle;
        }

        public override object Clone()
        {
            // The copy is made with the bar-index constructor and shares this shape's Pen object.
            // The end point is copied as a bar index, not as a time.
            return new ChartRectangle(base.Panel, this.Pen, base.Bar, base.Value, this.EndBar, this.EndValue, this.BackColor, this.Alpha);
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
            get
            {
                return "Rectangle";
            }
        }
    }
}
