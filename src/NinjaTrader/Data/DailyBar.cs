namespace NinjaTrader.Data
{
	/// <summary>
	/// DailyBar
	/// </summary>
    public class DailyBar
    {
    }
}
