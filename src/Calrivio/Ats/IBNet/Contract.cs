/*
 * Holds an instrument's identity for the broker API. Every field is set once by the
 * eleven-argument constructor, to which the shorter constructors forward.
 */
using System;

namespace Calrivio.Ats.IBNet
{
	/// <summary>
	/// An instrument as the broker knows it. The shorter constructors fill the fields they do
	/// not take with empty values.
	/// </summary>
	[Serializable]
	public class Contract
	{
		private int contractId;
		private string symbol;
		private SecurityType securityType;
		private string expiry;
		private double strike;
		private RightType right;
		private string multiplier;
		private string exchange;
		private string currency;
		private string localSymbol;
		private string primaryExchange;

		public Contract(string symbol, string exchange, SecurityType securityType, string currency)
			: this(symbol, exchange, securityType, currency, "")
		{
		}

		/// <summary>
		/// Fills contract id 0, strike 0, RightType.Undefined, and an empty multiplier, local
		/// symbol and primary exchange.
		/// </summary>
		public Contract(string symbol, string exchange, SecurityType securityType, string currency, string expiry)
			: this(0, symbol, securityType, expiry, 0, RightType.Undefined, "", exchange, currency, "", "")
		{
		}

		public Contract(int contractId, string symbol, SecurityType securityType, string expiry, double strike, RightType right,
			string multiplier, string exchange, string currency, string localSymbol, string primaryExchange)
		{
			this.contractId = contractId;
			this.symbol = symbol;
			this.securityType = securityType;
			this.expiry = expiry;
			this.strike = strike;
			this.right = right;
			this.multiplier = multiplier;
			this.exchange = exchange;
			this.currency = currency;
			this.localSymbol = localSymbol;
			this.primaryExchange = primaryExchange;
		}

		public string Symbol
		{
			get { return symbol; }
		}

		/// <summary>
		/// Expiry is the only field that can change after construction; Symbol is read-only and the
		/// other fields have no accessor in this class.
		/// </summary>
		public string Expiry
		{
			get { return expiry; }
			set { expiry = value; }
		}
	}
}
