/*
 * An up-arrow chart marker. Each constructor lets ChartMarker store the panel, colour, position
 * and value, and then sets the marker shape to ArrowUp. The Plot and IsOutlineVisible overrides
 * only call the base, so drawing and hit testing rely on that shape field. Clone and Name supply
 * the copy and the display label for this kind.
 */
namespace NinjaTrader.Gui.Chart
{
    using NinjaTrader.Cbi;
    using NinjaTrader.Gui;
    using NinjaTrader.Gui.Design;
    using System;
    using System.Drawing;
    using System.Xml.Serialization;

    public class ChartArrowUp : ChartMarker, ICloneable
    {
        public ChartArrowUp()
        {
            base.markerShape = ChartMarker.MarkerShape.ArrowUp;
        }

        /// <summary>
        /// The shape is assigned after the base constructor has run, which replaces any shape the
        /// base set.
        /// </summary>
        public ChartArrowUp(int panel, Color color, DateTime time, double value) : base(panel, color, time, value)
        {
            base.markerShape = ChartMarker.MarkerShape.ArrowUp;
        }

        public ChartArrowUp(int panel, Color color, int bar, double value) : base(panel, color, bar, value)
        {
            base.markerShape = ChartMarker.MarkerShape.ArrowUp;
        }

        public override object Clone()
        {
            // The copy is made with the bar-index constructor from the same panel, colour, bar and
            // value, so it stays an ArrowUp and not a plain marker.
            return new ChartArrowUp(base.Panel, this.Color, base.Bar, this.Value);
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
                // A fixed display label for this marker kind.
                return "Arrow Up";
            }
        }
    }
}
