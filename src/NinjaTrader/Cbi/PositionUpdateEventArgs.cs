/*
 * Holds the details of a position change as settable properties that start at their defaults. The
 * parameterless constructor leaves every field for the caller to fill in: account, instrument,
 * direction, average price, quantity, operation and the affected position.
 */
using System.Runtime.InteropServices;

namespace NinjaTrader.Cbi
{
	[ComVisible(false)]
	public class PositionUpdateEventArgs
	{
		private Account account;
		private double avgPrice;
		private Instrument instrument;
		private MarketPosition marketPosition;
		private Operation operation;
		/// <summary>
		/// Internal so same-assembly code can set it directly; the public Position property reads
		/// and writes this same field.
		/// </summary>
		internal Position positionRef;
		private int quantity;

		public PositionUpdateEventArgs()
		{
		}

		public Account Account
		{
			get { return account; }
			set { account = value; }
		}

		public double AvgPrice
		{
			get { return avgPrice; }
			set { avgPrice = value; }
		}

		public Instrument Instrument
		{
			get { return instrument; }
			set { instrument = value; }
		}

		public MarketPosition MarketPosition
		{
			get { return marketPosition; }
			set { marketPosition = value; }
		}

		public Operation Operation
		{
			get { return operation; }
			set { operation = value; }
		}

		public Position Position
		{
			get { return positionRef; }
			set { positionRef = value; }
		}

		public int Quantity
		{
			get { return quantity; }
			set { quantity = value; }
		}
	}
}
