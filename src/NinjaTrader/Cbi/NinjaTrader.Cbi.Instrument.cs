/*
 * Pairs a fixed full name with a new MasterInstrument holding tick and pricing settings.
 */
namespace NinjaTrader.Cbi
{
    public class Instrument
    {
        public string FullName = "ES 12-07";
        public MasterInstrument MasterInstrument = new MasterInstrument();
    }
}
