/*
 * Groups timed OHLCV bars into profile sessions and keeps the price, tick and calendar maths they
 * use. ProcessBar is called once per bar in time order. It finds or creates the ProfileSession
 * whose window holds the bar's time and passes the bar to ApplyTick. lastSession holds the profile
 * used last and is checked first on the next call. A new session window comes either from fixed
 * start and end times or from the source bars' exchange session. Each window is stored once as a
 * TradingSession whose bracket offsets come from BuildSessionOffsets. Sessions also cut into
 * fixed-minute slices, weeks or months through GetSessionAnchor or GetSessionKey.
 */
namespace TpoProfile
{
    using MarketProfile;
    using NinjaTrader.Data;
    using NinjaTrader.Indicator;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;

    internal class ProfileCalculator
    {
        // Fields
        internal int instanceId;
        internal NinjaTrader.Indicator.Indicator indicator;
        internal string sessionSpec;
        /// <summary>
        /// Bracket end offsets for a 24-hour day, built in the constructor from the bracket string;
        /// each key maps to its bracket index.
        /// </summary>
        internal SortedList<TimeSpan, int> sessionOffsets;
        internal ValueAreaCalculation calculationMode;
        internal SessionType sessionKind;
        /// <summary>
        /// Length in minutes of each profile when sessionKind is Session; the constructor keeps it
        /// at least 1 so the bucket divisions below never divide by zero.
        /// </summary>
        internal int minuteInterval;
        internal double tickSize;
        internal int startOffset;
        /// <summary>
        /// ProfileSession objects in the order they were created; callers read earlier sessions by
        /// position.
        /// </summary>
        internal ArrayList sessions;
        internal double priceStep;
        internal bool useCalendarDay;
        internal TimeSpan sessionStart;
        internal TimeSpan sessionEnd;
        private string bracketPeriods;
        internal DateTime lastDate = DateTime.MinValue;
        /// <summary>
        /// TradingSession windows created on demand by ProcessBar and searched in insertion order
        /// by FindSession.
        /// </summary>
        internal List<TradingSession> sessionSlots = new List<TradingSession>();
        internal NinjaTrader.Data.Bars sourceBars;
        /// <summary>
        /// Profile that took the previous bar; ProcessBar tests its window first before scanning
        /// every session.
        /// </summary>
        internal ProfileSession lastSession;

        public void LogMessage(string message, params object[] args)
        {
            this.indicator.log(message, args);
        }


        internal ProfileCalculator(NinjaTrader.Indicator.Indicator indicator, double tickSize, bool useCalendarDay, TimeSpan sessionBeginTime, TimeSpan sessionEndTime,
                    string tpoLetters, string bracketPeriods, ValueAreaCalculation valueAreaCalc, SessionType sessionType, int sessionValue, double vaPcnt, int drawFromToday, int ApiVol)
        {
            this.sessions = new ArrayList();
            this.instanceId = drawFromToday;
            this.startOffset = ApiVol;
            this.indicator = indicator;
            this.sourceBars = indicator.Bars;
            this.priceStep = tickSize;
            this.useCalendarDay = useCalendarDay;
            this.sessionStart = sessionBeginTime;
            this.sessionEnd = sessionEndTime;
            this.bracketPeriods = bracketPeriods;
            this.sessionSpec = tpoLetters;
            TimeSpan DateSESSION_END_TIME = new TimeSpan(24, 0, 0);
            SortedList<TimeSpan, int> _bracketSpans;
            // Offsets span a full day here, so the cumulative bracket ends run up to at least 24
            // hours.
            sessionBeginTime = BuildSessionOffsets(indicator, sessionBeginTime, DateSESSION_END_TIME, bracketPeriods, out _bracketSpans);
            this.sessionOffsets = _bracketSpans;
            this.calculationMode = valueAreaCalc;
            this.sessionKind = sessionType;
            // Values below 1 become 1; for example 0 or -5 gives one-minute slices.
            this.minuteInterval = Math.Max(1, sessionValue);
            this.tickSize = vaPcnt;
        }

        /// <summary>
        /// Linear scan that returns the first window holding the time, with both ends inclusive, or
        /// null if none does.
        /// </summary>
        private TradingSession FindSession(DateTime Time)
        {
            foreach (TradingSession session in this.sessionSlots)
            {
                if (session.Contains(Time))
                {
                    return session;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the start of the bracket holding the time, with the bracket length in oTimespan
        /// and its position in oIndex. With offsets 30, 60 and 90 minutes, a 09:30 start and time
        /// 10:10: key 30 gives 10:00, which is before 10:10, so previous becomes 30 and the index
        /// 1. Key 60 gives 10:30, which is at or after 10:10, so the result is 10:00, 30 minutes,
        /// index 1. A time with no window, or past the last offset, throws.
        /// </summary>
        internal DateTime GetSessionStart(DateTime time, out TimeSpan oTimespan, out int oIndex)
        {
            TradingSession session = FindSession(time);
            if (session == null)
            {
                throw new Exception(String.Format("Session not found {0}", time));
            }
            DateTime sessionStart = session.GetStart(time);
            TimeSpan previous = TimeSpan.Zero;
            oIndex = 0;

            foreach (TimeSpan tss in session.offsets.Keys)
            {
                // A time exactly on a bracket end belongs to the bracket that ends there, because
                // the comparison is at-or-after.
                if (sessionStart.Add(tss) >= time)
                {
                    oTimespan = tss.Subtract(previous);
                    return sessionStart.Add(previous);
                }
                previous = tss;
                oIndex++;
            }
            throw new Exception(String.Format("GetTPOStart Failed to find {0} {1} Session:{2} startTime {3}", new object[]
            {
                    time,
                    time.DayOfWeek,
                    session,
                    sessionStart
            }));
        }

        /// <summary>
        /// Turns a comma-separated list of bracket lengths in minutes into cumulative end offsets
        /// keyed by time and mapped to bracket index. Once the list is used up, the last length is
        /// repeated until the total reaches SESSION_END_TIME. For example, "30" over 24 hours gives
        /// 30, 60 and so on up to 1440 minutes, indexes 0 to 47. Text that is not a number makes
        /// Convert.ToInt32 throw.
        /// </summary>
        internal static TimeSpan BuildSessionOffsets(NinjaTrader.Indicator.Indicator self, TimeSpan sessionBeginTime, TimeSpan SESSION_END_TIME, string market, out SortedList<TimeSpan, int> oBracketSpans)
        {
            TimeSpan tspan = TimeSpan.Zero;
            oBracketSpans = new SortedList<TimeSpan, int>();
            string[] lengths = market.Split(new char[]
            {
                    ','
            });
            int bracketIndex = 0;
            TimeSpan increment = TimeSpan.Zero;
            for (int i = 0; i < lengths.Length; i++)
            {
                string s = lengths[i];
                increment = new TimeSpan(0, Convert.ToInt32(s), 0);
                tspan = tspan.Add(increment);
                oBracketSpans.Add(tspan, bracketIndex);
                bracketIndex++;
                // Stops reading the list early once the total covers the session, so later entries
                // are ignored.
                if (tspan >= SESSION_END_TIME)
                {
                    break;
                }
            }
            while (tspan < SESSION_END_TIME)
            {
                tspan = tspan.Add(increment);
                oBracketSpans.Add(tspan, bracketIndex);
                bracketIndex++;
            }
            // Returns sessionBeginTime as it was passed in.
            return sessionBeginTime;
        }

        internal void ClearSessions()
        {
            // Empties only the profile list; sessionSlots and lastSession keep their contents.
            this.sessions.Clear();
        }

        /// <summary>
        /// Per-bar entry point. It picks or creates the target profile, applies the bar to it, and
        /// saves that profile as lastSession. updateGUI also has the profile log its state after
        /// the bar is applied.
        /// </summary>
        internal void ProcessBar(int RefBar, int barIndex, DateTime Time, double Open, double Low, double High, double Close, long Volume, bool isClosed, bool updateGUI)
        {
            ProfileSession _currentProfile = this.lastSession;
            bool isTraceTime = Time == new DateTime(2010, 5, 8, 0, 12, 0);
            if (isTraceTime)
            {
                this.LogMessage("Time = {0}", new object[]
                {
                        Time
                });
            }
            // With no source bars, the fixed sessionStart and sessionEnd filter the bars. Start
            // before end is a same-day window. Start after end wraps past midnight: 17:00 to 16:00
            // accepts 18:00 and 15:00 but not 16:30. Equal times accept every bar. The start is
            // exclusive and the end inclusive.
            if (this.sourceBars == null)
            {
                bool inSession = true;
                if (this.sessionStart < this.sessionEnd)
                {
                    inSession = (Time.TimeOfDay > this.sessionStart && Time.TimeOfDay <= this.sessionEnd);
                }
                else
                {
                    if (this.sessionStart > this.sessionEnd)
                    {
                        inSession = (Time.TimeOfDay > this.sessionStart || Time.TimeOfDay <= this.sessionEnd);
                    }
                }
                if (!inSession)
                {
                    return;
                }
                DateTime profileTime = this.GetSessionAnchor(Time);
                // A new profile begins when there is none yet or the bar is past the current
                // profile's end. Its end is the anchor's date plus sessionEnd, moved a day later
                // if that is not after the start.
                if (_currentProfile == null || _currentProfile.WindowEnd < Time)
                {
                    if (_currentProfile != null)
                    {
                        _currentProfile.VpLog();
                    }
                    DateTime begin = profileTime;
                    DateTime date = profileTime.Date;
                    DateTime end = date.Add(this.sessionEnd);
                    if (end <= begin)
                    {
                        end = end.AddDays(1.0);
                    }
                    _currentProfile = new ProfileSession(this, RefBar, profileTime, begin, end, Time);
                    this.sessions.Add(_currentProfile);
                }
            }
            else
            {
                bool inKnownSession = false;
                // The window test excludes the start time and includes the end time. A bar that
                // does not fit the current profile may still fit an older one, so a late or
                // back-filled bar goes back into that profile.
                if (_currentProfile != null && Time > _currentProfile.WindowStart && Time <= _currentProfile.WindowEnd)
                {
                    inKnownSession = true;
                }
                else
                {
                    foreach (ProfileSession current in this.sessions)
                    {
                        if (Time > current.WindowStart && Time <= current.WindowEnd)
                        {
                            this.LogMessage("Start fill session: {0} {1} {2} {3}", new object[]
                            {
                                current.DataIndex,
                                current.WindowStart,
                                current.WindowEnd,
                                current
                            });
                            _currentProfile = current;
                            inKnownSession = true;
                            break;
                        }
                    }
                }
                if (!inKnownSession)
                {
                    DateTime today;
                    DateTime beginTime;
                    DateTime endTime;
                    // Calendar-day mode with start 17:00 and end 16:00, for a bar at 10:00 on day
                    // D: begin is D 17:00. End D 16:00 is before begin, so it moves to D+1 16:00.
                    // The bar is before begin, so both move back a day, giving D-1 17:00 to D
                    // 16:00.
                    if (this.useCalendarDay)
                    {
                        today = Time.Date;
                        beginTime = today.Add(this.sessionStart);
                        endTime = today.Add(this.sessionEnd);
                        if (endTime < beginTime)
                        {
                            endTime = endTime.AddDays(1.0);
                        }
                        if (Time < beginTime)
                        {
                            beginTime = beginTime.AddDays(-1.0);
                            endTime = endTime.AddDays(-1.0);
                        }
                    }
                    else
                    {
                        this.sourceBars.Session.GetNextBeginEnd(Time, out beginTime, out endTime);
                    }
                    // A bar in no known window still joins the current profile when its session
                    // key matches that profile's SessionDate.
                    DateTime profileTime2 = this.GetSessionKey(Time, beginTime, endTime);
                    DateTime barCloseTime;
                    if (_currentProfile == null || _currentProfile.SessionDate != profileTime2)
                    {
                        if (_currentProfile != null)
                        {
                            _currentProfile.VpLog();
                        }
                        // The probe is 1 ms after beginTime so that a window which only ends at
                        // beginTime, both ends being inclusive, is not returned.
                        TradingSession Session = FindSession(beginTime.AddMilliseconds(1.0));
                        if (Session == null)
                        {
                            barCloseTime = beginTime;
                            DateTime barStartTime = beginTime;
                            DateTime sessionEndTime = endTime;
                            ProfileSession.ComputeSessionIndex(this, Time, ref barCloseTime, ref barStartTime, ref sessionEndTime);
                            Session = new TradingSession(barCloseTime, sessionEndTime, this.indicator, this.bracketPeriods);
                            this.sessionSlots.Add(Session);
                            this.LogMessage("Add session: {0}", new object[]
                            {
                                Session,
                                beginTime
                            });
                        }
                        // The new profile's window is the TradingSession's start and end, not
                        // beginTime and endTime from above.
                        _currentProfile = new ProfileSession(this, RefBar, profileTime2, Session.start, Session.end, Time);
                        this.sessions.Add(_currentProfile);
                    }
                }
            }
            _currentProfile.ApplyTick(RefBar, barIndex, Time, Open, Low, High, Close, Volume, isClosed);
            if (updateGUI)
            {
                _currentProfile.VpLog();
            }
            this.lastSession = _currentProfile;
        }

        /// <summary>
        /// Convert.ToInt32 rounds to nearest with ties to even; for example 100.25 at a 0.25 step
        /// gives 401.
        /// </summary>
        internal int PriceToTicks(double price)
        {
            return Convert.ToInt32(price / this.priceStep);
        }

        /// <summary>
        /// Rounds to the nearest multiple of the step, working on the absolute value so that
        /// negative prices round the same way as positive ones. The final 7-place round removes
        /// floating-point noise. For 100.13 at 0.25: 400.52 rounds to 401, giving 100.25.
        /// Math.Round sends exact halves to the even multiple. A zero step returns the price
        /// unchanged.
        /// </summary>
        internal double RoundToTick(double price)
        {
            double tickSize = this.priceStep;
            double result;
            if (tickSize == 0.0)
            {
                result = price;
            }
            else
            {
                int sign = (price < 0.0) ? -1 : 1;
                result = (double)sign * Math.Round(Math.Round(Math.Abs(price) / tickSize) * tickSize, 7);
            }
            return result;
        }

        /// <summary>
        /// A time exactly at sessionStart counts toward the previous day's session. For Session
        /// kind, time since the start is cut into minuteInterval slices, and a time exactly on a
        /// slice boundary closes the earlier slice. With start 00:00 and interval 120, 04:00 is 240
        /// minutes, bucket 2, on the boundary, so it becomes 1 and the anchor is 02:00; 04:01
        /// anchors at 04:00. Week goes back to Sunday; Month goes to day 1 and keeps the time of
        /// day.
        /// </summary>
        internal DateTime GetSessionAnchor(DateTime time)
        {
            DateTime anchor;
            if (time.TimeOfDay > this.sessionStart)
            {
                anchor = time.Date;
            }
            else
            {
                DateTime date = time.Date;
                anchor = date.AddDays(-1.0);
            }
            int bucket = 0;
            if (this.sessionKind == SessionType.Session)
            {
                TimeSpan timeSpan = time.Subtract(anchor.Add(this.sessionStart));
                bucket = (int)Math.Floor(timeSpan.TotalMinutes / this.minuteInterval);
                if (bucket > 0 && bucket * this.minuteInterval == timeSpan.TotalMinutes)
                {
                    bucket--;
                }
            }
            anchor = anchor.AddMinutes((double)(bucket * this.minuteInterval)).Add(this.sessionStart);
            if (this.sessionKind == SessionType.Week)
            {
                while (anchor.DayOfWeek != DayOfWeek.Sunday)
                {
                    anchor = anchor.AddDays(-1.0);
                }
            }
            if (this.sessionKind == SessionType.Month)
            {
                anchor = new DateTime(anchor.Year, anchor.Month, 1, anchor.Hour, anchor.Minute, anchor.Second);
            }
            return anchor;
        }

        /// <summary>
        /// Same slice rule as GetSessionAnchor, but measured from the given session begin. Week
        /// returns the Sunday's date at midnight, and Month returns the first of the month at
        /// midnight, so every bar of one week or month gets the same key.
        /// </summary>
        internal DateTime GetSessionKey(DateTime time, DateTime sessionbegin, DateTime sessionEnd)
        {
            DateTime res = sessionbegin;
            int bucket = 0;
            if (this.sessionKind == SessionType.Session)
            {
                TimeSpan timeSpan = time.Subtract(res);
                bucket = (int)Math.Floor(timeSpan.TotalMinutes / this.minuteInterval);
                if (bucket > 0 && bucket * this.minuteInterval == timeSpan.TotalMinutes)
                {
                    bucket--;
                }
            }
            res = res.AddMinutes((double)(bucket * this.minuteInterval));
            if (this.sessionKind == SessionType.Week)
            {
                res = GetWeekStart(res, DayOfWeek.Sunday);
                this.GetWeekNumber(res);
            }
            if (this.sessionKind == SessionType.Month)
            {
                res = new DateTime(res.Year, res.Month, 1, 0, 0, 0);
            }
            return res;
        }

        /// <summary>
        /// Number of days back to the first day, taken modulo 7. Wednesday with a Sunday first day
        /// goes back 3 days; Sunday with a Monday first day gives -1, which becomes 6. The time of
        /// day is dropped.
        /// </summary>
        public static DateTime GetWeekStart(DateTime time, DayOfWeek firstDay)
        {
            int daysBack = time.DayOfWeek - firstDay;
            if (daysBack < 0)
            {
                daysBack += 7;
            }
            return time.AddDays((double)(-1 * daysBack)).Date;
        }

        /// <summary>
        /// Counts weeks from Monday, with Sunday treated as day 7. The days of the first week that
        /// fall in the year are 8 - firstDOW. A first week with four or more such days is week 1. A
        /// year that starts or ends on a Thursday may have a week 53; otherwise anything past 52
        /// becomes week 1. Week 0 takes the number of the previous 31 December.
        /// </summary>
        private int GetWeekNumber(DateTime dt)
        {
            bool useLastWeek = false;
            int day = dt.DayOfYear;
            DateTime firstDay = new DateTime(dt.Year, 1, 1);
            int firstDOW = (int)firstDay.DayOfWeek;
            DateTime lastDay = new DateTime(dt.Year, 12, 31);
            int lastDOW = (int)lastDay.DayOfWeek;
            if (firstDOW == 0)
            {
                firstDOW = 7;
            }
            if (lastDOW == 0)
            {
                lastDOW = 7;
            }
            int weekOfJanuaryFirst = 8 - firstDOW;
            if (firstDOW == 4 || lastDOW == 4)
            {
                useLastWeek = true;
            }
            // For 1 January on a Thursday, weekOfJanuaryFirst is 4. Day 1 gives Math.Ceiling(-3 /
            // 7.0) = 0, and the check below raises it to week 1.
            int noOfFullWeeks = (int)Math.Ceiling((day - weekOfJanuaryFirst) / 7.0);
            int weekOfYear = noOfFullWeeks;
            if (weekOfJanuaryFirst >= 4)
            {
                weekOfYear++;
            }
            if (weekOfYear > 52 && !useLastWeek)
            {
                weekOfYear = 1;
            }
            if (weekOfYear == 0)
            {
                weekOfYear = this.GetWeekNumber(new DateTime(dt.Year - 1, 12, 31));
            }
            return weekOfYear;
        }

        /// <summary>
        /// Reverse of PriceToTicks: 401 ticks at a 0.25 step gives 100.25.
        /// </summary>
        internal double TicksToPrice(int tickOffset)
        {
            return (double)tickOffset * this.priceStep;
        }

        // Nested Types
        internal class TradingSession
        {
            // Fields
            internal SortedList<TimeSpan, int> offsets;
            internal DateTime start;
            internal DateTime end;

            // Methods
            internal TradingSession(DateTime Start, DateTime Close, NinjaTrader.Indicator.Indicator Indicator, string exchangeHours)
            {
                TimeSpan size = Close.Subtract(Start);
                SortedList<TimeSpan, int> sl;
                ProfileCalculator.BuildSessionOffsets(Indicator, Start.TimeOfDay, size, exchangeHours, out sl);
                this.offsets = sl;
                this.start = Start;
                this.end = Close;
            }
            /// <summary>
            /// Returns the window start for any time passed in.
            /// </summary>
            internal DateTime GetStart(DateTime time)
            {
                DateTime sdate = this.start;
                return sdate;
            }
            internal bool Contains(DateTime time)
            {
                // Both ends are inclusive, so a time equal to one window's end and the next one's
                // start fits both, and FindSession returns whichever was added first.
                return this.start <= time && this.end >= time;
            }
            public override string ToString()
            {
                return String.Format("[Session: {0} {1}]", this.start, this.end);
            }
        }

        /// <summary>
        /// Returns new brushes that nothing here disposes, so the caller owns them. MarketProfile
        /// gives 13 distinct colours, AllLettersSameColor a single brush in base_color, and any
        /// other schema 16 brushes in runs of blue, red, purple, green and orange.
        /// </summary>
        internal static List<SolidBrush> CreateLetterBrushes( LettersColorSchema lettersColorSchema, Color base_color)
        {
            List <SolidBrush> result = new List <SolidBrush>();
            if (lettersColorSchema == LettersColorSchema.MarketProfile)
            {
                result.Add(new SolidBrush(Color.Black));
                result.Add(new SolidBrush(Color.FromArgb(0, 138, 138)));
                result.Add(new SolidBrush(Color.DarkRed));
                result.Add(new SolidBrush(Color.DarkBlue));
                result.Add(new SolidBrush(Color.FromArgb(240, 120, 0)));
                result.Add(new SolidBrush(Color.FromArgb(128, 0, 128)));
                result.Add(new SolidBrush(Color.FromArgb(184, 134, 11)));
                result.Add(new SolidBrush(Color.FromArgb(105, 105, 105)));
                result.Add(new SolidBrush(Color.Red));
                result.Add(new SolidBrush(Color.FromArgb(128, 128, 0)));
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Brown));
                result.Add(new SolidBrush(Color.FromArgb(0, 149, 0)));
            }
            else if (lettersColorSchema == LettersColorSchema.AllLettersSameColor)
            {
                result.Add(new SolidBrush(base_color));
            }
            else
            {
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Blue));
                result.Add(new SolidBrush(Color.Red));
                result.Add(new SolidBrush(Color.Red));
                result.Add(new SolidBrush(Color.Red));
                result.Add(new SolidBrush(Color.Purple));
                result.Add(new SolidBrush(Color.Green));
                result.Add(new SolidBrush(Color.Green));
                result.Add(new SolidBrush(Color.Green));
                result.Add(new SolidBrush(Color.Green));
                result.Add(new SolidBrush(Color.Green));
                result.Add(new SolidBrush(Color.Orange));
                result.Add(new SolidBrush(Color.Orange));
            }
            return result;
        }
    }

}
