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
		/// Hands back the session (begin, end] that holds time, at the times of day given to the
		/// constructor; equal times make a 24-hour session.
		/// </summary>
		public bool GetNextBeginEnd(DateTime time, out DateTime begin, out DateTime end)
		{
			begin = time.Date.Add(this.dto.TimeOfDay);
			if (begin >= time)
				begin = begin.AddDays(-1);
			end = begin.Date.Add(this.dtp.TimeOfDay);
			while (end <= begin)
				end = end.AddDays(1);

			return true;
		}

		private DateTime dto;
		private DateTime dtp;

		#endregion
	}
}
