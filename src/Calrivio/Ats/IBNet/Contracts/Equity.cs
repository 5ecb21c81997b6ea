/*
 * Builds stock contracts priced in USD; when only a symbol is given, the exchange defaults to
 * "Smart".
 */
namespace Calrivio.Ats.IBNet.Contracts
{
    [System.Serializable]
    public class Equity : Contract
    {
        public Equity(string symbol) : base(symbol, "Smart", Calrivio.Ats.IBNet.SecurityType.Stock, "USD")
        {
        }
        public Equity(string symbol, string exchange) : base(symbol, exchange, Calrivio.Ats.IBNet.SecurityType.Stock, "USD")
        {
        }
    }
}
