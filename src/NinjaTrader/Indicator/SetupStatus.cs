namespace NinjaTrader.Indicator
{
	/// <summary>
	/// State of a setup or signal: Potential while it still waits for confirmation.
	/// </summary>
	public enum SetupStatus
	{
		Invalid,
		Potential,
		Valid
	}
}
