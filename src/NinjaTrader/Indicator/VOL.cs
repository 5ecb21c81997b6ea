#region Using declarations
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion
// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Volume is simply the number of shares (or contracts) traded during a specified time frame (e.g. hour, day, week, month, etc).
    /// </summary>
    [Description("Volume is simply the number of shares (or contracts) traded during a specified time frame (e.g. hour, day, week, month, etc).")]
    public class VOL : Indicator
    {
        /// <summary>
        /// This method is used to configure the indicator and is called once before any bar data is loaded.
        /// </summary>
        protected override void Initialize()
        {
            // Drawn as bars with a 2-pixel pen, rising from the zero line added next.
            Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Bar, "Volume"));
            Add(new Line(Color.DarkGray, 0, "Zero line"));
        }
        /// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
            // Plots the bar's volume unchanged.
            Value.Set(Volume[0]);
        }
    }
}
