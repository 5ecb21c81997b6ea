/*
 * An ellipse chart shape. Each constructor lets ChartShape store the panel, pen, start and end
 * points, back colour and alpha, and then sets the shape kind to Ellipse. ChartShape's Plot and
 * IsOutlineVisible test that kind to draw and hit-test an ellipse inscribed in the box between the
 * two points. The overrides here only forward to the base, and Clone keeps the copy an ellipse.
 */
namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Gui;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;

    public class ChartEllipse : ChartShape, ICloneable
    {
        public ChartEllipse()
        {
            base.shapeKind = ChartShape.MarkType.Ellipse;
        }

        public ChartEllipse(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue, Color backColor, int alpha) : base(panel, pen, startTime, startValue, endTime, endValue, backColor, alpha)
        {
            // The kind is set after the base constructor has run, because the base sets it to
            // Ellipse by default.
            base.shapeKind = ChartShape.MarkType.Ellipse;
        }

        public ChartEllipse(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue, Color backColor, int alpha) : base(panel, pen, startBar, startValue, endBar, endValue, backColor, alpha)
        {
            base.shapeKind = ChartShape.MarkType.Ellipse;
        }

        public override object Clone()
        {
            // An override is needed because ChartShape.Clone returns a ChartRectangle. The copy
            // shares this shape's Pen object rather than building a new one.
            return new ChartEllipse(base.Panel, this.Pen, base.Bar, base.Value, this.EndBar, this.EndValue, this.BackColor, this.Alpha);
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
                return "Ellipse";
            }
        }
    }
}
