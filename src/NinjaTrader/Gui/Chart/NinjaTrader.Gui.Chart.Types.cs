/*
 * Chart types for indicators: a bars' chart style that defaults to candlesticks, the plot style
 * and plot type enums, and a plot collection that stores and returns Plot items through its
 * inherited untyped List.
 */
using System;
using NinjaTrader.Cbi;

namespace NinjaTrader.Gui.Chart
{
	/// <summary>
	/// Chart settings of a Bars collection.
	/// </summary>
	public class BarsData
	{
		/// <summary>
		/// Each BarsData gets its own new CandleStyle instance.
		/// </summary>
		public ChartStyle ChartStyle = new CandleStyle();
	}

	public enum ChartStyleType
	{
	}

	public enum PlotStyle
	{
		Line,
		Bar,
		Dot,
		Square,
		Hash
	}

	public enum PlotType
	{
		Line,
		VariableWidthLine,
		ConnectedLine,
		HorizontalStairs,
		HorizontalLine,
		VerticalLine,
		VerticalLine0,
		VerticalLine1,
		Point,
		Cross,
		Diamond,
		Square,
		Triangle,
		SwingChart,
		Custom
	}

	public enum TextPosition
	{
	}

	/// <summary>
	/// Typed access to NTCollection's List for plots.
	/// </summary>
	public class PlotCollection : NTCollection
	{
		public void Add(Plot plot)
		{
			List.Add(plot);
		}

		public Plot this[int index]
		{
			// The read casts, so a non-Plot item in the list throws InvalidCastException.
			get { return (Plot)List[index]; }
			set { List[index] = value; }
		}
	}
}

namespace NinjaTrader.Gui.Design
{
	public delegate object GetTrueObjectDelegate(object component);
}
