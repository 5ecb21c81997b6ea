/*
 * Builds cash contracts whose symbol is the currency argument and whose contract currency is
 * baseCurrency; the exchange defaults to IDEALPRO when omitted.
 */
namespace Calrivio.Ats.IBNet.Contracts
{
    [System.Serializable]
    public class Forex : Contract
    {
        public Forex(string currency, string baseCurrency, string exchange)
            : base(currency, exchange, Calrivio.Ats.IBNet.SecurityType.Cash, baseCurrency)
        {
        }

        public Forex(string currency, string baseCurrency)
            : base(currency, "IDEALPRO", Calrivio.Ats.IBNet.SecurityType.Cash, baseCurrency)
        {
        }
    }
}
