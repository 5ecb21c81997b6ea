/*
 * Index contract: a symbol and exchange with security type Index, priced in USD.
 */
using System;

namespace Calrivio.Ats.IBNet.Contracts
{
    [Serializable]
    public class Index : Contract
    {
        public Index(string symbol, string exchange) : base(symbol, exchange, SecurityType.Index, "USD")
        {
        }
    }
}
