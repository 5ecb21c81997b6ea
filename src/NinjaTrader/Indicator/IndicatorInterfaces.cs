using System;
using NinjaTrader.Data;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The child indicators an indicator builds through its factories.
	/// </summary>
	public class IndicatorCollection : System.Collections.CollectionBase
	{
		public void Add(IndicatorBase indicator)
		{
			List.Add(indicator);
		}
	}

	/// <summary>
	/// An indicator that reads a second bar stream, which IndicatorsEntry.Bar fills (historical >= 2).
	/// </summary>
	public interface IMarketDataHost
	{
		Bars Bars2 { get; set; }
	}

	/// <summary>
	/// An indicator that places orders for the platform (IndicatorsEntry.Entry ... GetProfit).
	/// </summary>
	public interface ITradeExecutor
	{
		int Entry(string name, int direction, int qnt);
		int Exit();
		int EntryLimit(string name, int direction, double price, int qnt);
		int SetStopLoss(double price);
		int SetProfitTarget(int index, int qnt, double price);
		int ExecuteOrder();
		int CancelOrder();
		int GetPosition();
		double GetProfit();
	}
}
