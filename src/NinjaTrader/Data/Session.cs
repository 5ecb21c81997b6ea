#region Using declarations
using System;
using NinjaTrader.Cbi;
#endregion

namespace NinjaTrader.Data
{
	public class Session
	{
		#region Constructors/Destructors

		public Session(DateTime pSessionBegin, DateTime pSessionEnd, bool pExcludeWeekend)
		{
			this.dto = pSessionBegin;
			this.dtp = pSessionEnd;
		}

		public static bool IsIntraday(PeriodType value)
		{
			return true;
		}

		public object Clone()
		{
			return null;
		}

		/// <summary>
		/// Every time counts as in session.
		/// </summary>
		public bool InSession(DateTime time, Period period, bool isRealTime)
		{
			return true;
		}

		/// <summary>
		/// Always hands back the fixed start and end given to the constructor, whatever time is
		/// passed.
		/// </summary>
		public bool GetNextBeginEnd(DateTime time, out DateTime begin, out DateTime end)
		{
			begin = this.dto;
			end = this.dtp;

			return true;
		}

		private DateTime dto;
		private DateTime dtp;

		#endregion
	}
}
