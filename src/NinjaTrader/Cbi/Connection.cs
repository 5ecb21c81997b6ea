/*
 * Exposes a connection's accounts as a public list, null until assigned.
 */
using NinjaTrader.Cbi;
using System.Collections.Generic;

namespace NinjaTrader.Cbi
{
    public class Connection
    {
        public List<Account> Accounts;
    }
}
