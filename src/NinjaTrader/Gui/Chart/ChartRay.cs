namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Data;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;

    /// <summary>
    /// A ray is a chart line whose kind is set to EndRay, and each constructor sets that kind after
    /// the base line is built.
    /// </summary>
    public class ChartRay : ChartLine
    {
        public ChartRay()
        {
            base.lineKind = ChartLine.LineKind.EndRay;
        }

        public ChartRay(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue) : base(panel, pen, startTime, startValue, endTime, endValue)
        {
            base.lineKind = ChartLine.LineKind.EndRay;
        }

        public ChartRay(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue) : base(panel, pen, startBar, startValue, endBar, endValue)
        {
            base.lineKind = ChartLine.LineKind.EndRay;
        }

        /// <summary>
        /// The copy is made from bar indexes, so the start and end times are not passed on to the
        /// clone.
        /// </summary>
        public override object Clone()
        {
            return new ChartRay(base.Panel, this.Pen, base.Bar, base.Value, this.EndBar, this.EndValue);
        }

        internal override string Name
        {
            get
            {
                return "Ray";
            }
        }
    }
}
