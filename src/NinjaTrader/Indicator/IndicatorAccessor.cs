#region Using declarations
using System;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
#endregion

namespace IndicatorSupport
{
	/// <summary>
	/// Base of the small calculators nested in the indicators. Each one works on the bars of the
	/// indicator that owns it (host): its current bar and its High, Low and Close series.
	/// </summary>
	internal class IndicatorAccessor
	{
		protected Indicator host;

		internal IndicatorAccessor(Indicator indicator)
		{
			host = indicator;
		}

		/// <summary>
		/// The host's current bar number, 0 on the first bar.
		/// </summary>
		protected int BarIndex
		{
			get { return host.CurrentBar; }
		}

		protected IDataSeries HighSeries
		{
			get { return host.High; }
		}

		protected IDataSeries LowSeries
		{
			get { return host.Low; }
		}

		protected IDataSeries CloseSeries
		{
			get { return host.Close; }
		}
	}
}
