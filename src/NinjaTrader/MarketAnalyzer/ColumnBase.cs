/*
 * Gives columns an Inputs property that returns a new empty series array on every read, hidden
 * from property grids and XML serialization.
 */
using System.ComponentModel;
using System.Xml.Serialization;

using NinjaTrader.Data;
using NinjaTrader.Gui.Design;
using NinjaTrader.MarketAnalyzer;

namespace NinjaTrader.MarketAnalyzer
{	
	public class ColumnBase
	{
		[Browsable(false)]
		[XmlIgnore]
		public IDataSeries[]		Inputs
		{ get { return new IDataSeries[] {}; } }
	}
}
