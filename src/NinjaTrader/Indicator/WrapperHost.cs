using System;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The indicator that builds the indicators for the strategy and market-analyzer column
	/// wrappers: its factories do the work, it computes nothing itself.
	/// </summary>
	public class WrapperHost : Indicator
	{
	}
}
