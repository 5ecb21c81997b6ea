/*
 * Describes a bar series type that defaults to minute-based and always reports itself as intraday.
 */
namespace NinjaTrader.Data
{
	public class BarsType
	{
		public PeriodType BuiltFrom = PeriodType.Minute;

		public BarsType()
		{
		}

		public bool IsIntraday
		{
			get { return true; }
		}
	}
}
