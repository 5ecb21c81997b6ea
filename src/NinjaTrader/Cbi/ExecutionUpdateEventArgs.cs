/*
 * Carries one fill as public fields: its time, quantity, price, position side, instrument, order
 * and execution ids.
 */
using System;

namespace NinjaTrader.Cbi
{
	/// <summary>
	/// Execution update data.
	/// </summary>
	public class ExecutionUpdateEventArgs
	{
		public DateTime			Time;
		public int				Quantity;
		public double			Price;
		public MarketPosition	MarketPosition;
		public Instrument		Instrument;
		public string			OrderId;
		public string			ExecutionId;
	}
}
