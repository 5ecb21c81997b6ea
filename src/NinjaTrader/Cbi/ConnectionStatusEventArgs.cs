/*
 * Event data for a connection status change whose Connection property returns null on every call.
 */
namespace NinjaTrader.Cbi
{
    public class ConnectionStatusEventArgs
    {
        public ConnectionStatusEventArgs()
        {
        }

        public Connection Connection
        {
            get
            {
                return null;
            }
        }
    }
}
