namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Gui;
    using System.Drawing;
    using System.Xml.Serialization;

    /// <summary>
    /// A horizontal line is stored as an extended line with both ends at the same value; its kind is
    /// StartRay, which each paint rebuilds as a flat line across the painted bars.
    /// </summary>
    public class ChartHorizontalLine : ChartExtendedLine
    {
        public ChartHorizontalLine()
        {
            base.lineKind = ChartLine.LineKind.StartRay;
        }

        /// <summary>
        /// Both bars are 0 and both values are equal; only the value sets where the line lies.
        /// </summary>
        public ChartHorizontalLine(int panel, Pen pen, double value) : base(panel, pen, 0, value, 0, value)
        {
            base.lineKind = ChartLine.LineKind.StartRay;
        }

        public override object Clone()
        {
            return new ChartHorizontalLine(base.Panel, this.Pen, base.Value);
        }

        internal override string Name
        {
            get
            {
                return "Horizontal Line";
            }
        }
    }
}
