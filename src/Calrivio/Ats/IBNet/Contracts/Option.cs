/*
 * Builds option contracts by passing fixed base arguments: multiplier "100", "SMART" in both
 * exchange positions and "USD". The decimal strike is converted to double for the base Contract.
 */
using System;

namespace Calrivio.Ats.IBNet.Contracts
{
	/// <summary>
	/// Summary description for Option.
	/// </summary>
	[Serializable]
	public class Option : Contract
	{
		public Option(string equitySymbol, string optionSymbol, string expiry, RightType right, decimal strike)
			 : base(0, equitySymbol, SecurityType.Option, expiry, (double)strike, right, "100", "SMART", "USD", optionSymbol, "SMART")
		{
			
		}

		/// <summary>
		/// The base first gets an empty expiry. Expiry is then set to a zero-padded four-digit year
		/// followed by a two-digit month, with no day.
		/// </summary>
		public Option(string equitySymbol, string optionSymbol, int year, int month, RightType right, decimal strike)
			 : base(0, equitySymbol, SecurityType.Option, "", (double)strike, right, "100", "SMART", "USD", optionSymbol, "SMART")
		{
			System.Text.StringBuilder expiryString = new System.Text.StringBuilder();
			expiryString.AppendFormat("{0:0000}{1:00}", year, month);

			Expiry = expiryString.ToString();
		}
	}
}
