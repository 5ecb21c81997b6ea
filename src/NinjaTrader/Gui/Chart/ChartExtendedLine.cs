#region Using declarations

using System;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Design;

#endregion

// This namespace holds all chart objects in this class library
namespace NinjaTrader.Gui.Chart
{
	/// <summary>
	/// A line carried on past the panel edge in both directions; it differs from ChartLine only in
	/// its kind and name.
	/// </summary>
	public class ChartExtendedLine : ChartLine
	{
		/// <summary>
		/// Initializes a new instance of the ChartExtendedLine class.
		/// </summary>
		public ChartExtendedLine()
		{
            lineKind = LineKind.Extended;
		}

		/// <summary>
		/// Initializes a new instance of the ChartExtendedLine class using the provided parameters.
		/// </summary>

		public ChartExtendedLine(int panel, Pen pen, DateTime startTime, double startValue, DateTime endTime, double endValue)
		: base(panel, pen, startTime, startValue, endTime, endValue)
		{
            lineKind = LineKind.Extended;
		}

		/// <summary>
		/// Initializes a new instance of the ChartExtendedLine class using the provided parameters.
		/// </summary>
		public ChartExtendedLine(int panel, Pen pen, int startBar, double startValue, int endBar, double endValue)
		: base(panel, pen, startBar, startValue, endBar, endValue)
		{
            lineKind = LineKind.Extended;
        }

        /// <summary>
        /// Returns a copy of this object
        /// </summary>
        public override object Clone()
        {
            // Overridden so a copy keeps its extended kind instead of becoming a plain segment.
            return new ChartExtendedLine(Panel, Pen, Bar, Value, EndBar, EndValue);
        }

		internal override string Name
		{
			get { return "Extended Line"; }
		}
	}
}
