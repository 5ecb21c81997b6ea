/*
 * Builds one market-profile session from price data: ApplyTick spreads each bar's volume over
 * price levels from its low to its high, stores them in PriceLevels, and appends time periods to
 * Periods. Calculate then derives the point of control, the value area (by VWAP, by volume or by
 * entry count, according to Settings.calculationMode), the counts above and below the point of
 * control, a period trend and the initial balance. It caches the result through IsCalculated,
 * which ApplyTick and UseLastPeriodCount clear. ComputeSessionIndex fixes session boundaries for
 * minute, day, days-back, week and month sessions. All price stepping goes through the shared
 * ProfileCalculator in Settings, whose sessions list SplitSession and MergeWithNext edit in place.
 */
using System;
using System.Collections;
using NinjaTrader.Indicator;
using TpoProfile;
using Trading.Volume;

namespace MarketProfile
{
    internal class ProfileSession
    {
        /// <summary>
        /// IsCalculated is the cache flag for Calculate. Any change to the data must clear it, or
        /// Calculate keeps returning the old results.
        /// </summary>
        internal bool IsCalculated;
        /// <summary>
        /// PriceLevels maps a double price to its VolumeAccumulator. Entries are created on first
        /// lookup through the indexer, so reading a price also adds it.
        /// </summary>
        internal SortedList PriceLevels;
        internal int MinTickIndex;
        internal double InitialBalanceHigh;
        internal double InitialBalanceLow;
        internal double PeriodLow;
        internal double PeriodHigh;
        internal double LastTradePrice;
        internal int SessionIndex;
        internal ProfileCalculator Settings;
        internal double MaxPrice;
        internal double MinPrice;
        /// <summary>
        /// PriceRangeChanged starts true and is set again by ApplyTick whenever MinPrice or
        /// MaxPrice moves.
        /// </summary>
        internal bool PriceRangeChanged;
        internal double OpenPrice;
        internal double WindowHighPrice;
        internal double WindowLowPrice;
        internal double PointOfControl;
        internal ProfileSession PreviousSession;
        internal DateTime SessionDate;
        internal int DataIndex;
        internal int LastTickIndex;
        internal DateTime PeriodStart;
        internal DateTime WindowStart;
        internal DateTime WindowEnd;
        internal int MaxTickCount;
        /// <summary>
        /// Periods holds PriceBar objects in the order ApplyTick created them. Calculate reads the
        /// first ones for the initial balance, and GetLastPeriodCount reads the last one.
        /// </summary>
        internal ArrayList Periods;
        internal double ValueAreaLow;
        internal double ValueAreaHigh;
        internal int PeriodCount;
        internal int RecalcCount;
        private bool useLastPeriodCount;
        private bool isVisible;
        private string label;
        internal long TotalVolume;
        internal int TotalCount;
        internal int CountBelowPoc;
        internal int CountAbovePoc;
        internal int PeriodTrend;
        internal double PriceRange;

        internal ProfileSession(ProfileCalculator settings, int dataIndex, DateTime sessionDate, DateTime periodStart, DateTime sessionEnd, DateTime splitTime)
        {
            PriceLevels = new SortedList();
            IsCalculated = false;
            // These are sentinels: MinTickIndex starts at int.MaxValue and SessionIndex at -1.
            // MaxPrice and MinPrice start inverted at double.MinValue and double.MaxValue, so the
            // first accepted tick sets both to its own high and low.
            MinTickIndex = int.MaxValue;
            SessionIndex = -1;
            MaxPrice = double.MinValue;
            MinPrice = double.MaxValue;
            PriceRangeChanged = true;
            // NaN means no open price yet, so ApplyTick stores the open of the first accepted tick
            // only.
            OpenPrice = double.NaN;
            Periods = new ArrayList();
            Settings = settings;
            SessionDate = sessionDate;
            DataIndex = dataIndex;
            if (settings.sourceBars == null)
            {
                PeriodStart = sessionDate.Date.Add(settings.sessionStart);
                if (PeriodStart > sessionDate)
                {
                    PeriodStart = PeriodStart.AddDays(-1d);
                }
                WindowStart = PeriodStart;
                WindowEnd = sessionDate.Date.Add(settings.sessionEnd);
                if (WindowEnd <= PeriodStart)
                {
                    WindowEnd = WindowEnd.AddDays(1d);
                }
            }
            else
            {
                PeriodStart = sessionDate;
                WindowStart = sessionDate;
                WindowEnd = sessionEnd;
            }
            // These copies let ComputeSessionIndex rewrite the bounds through ref without touching
            // the constructor's arguments.
            DateTime indexStart = periodStart;
            DateTime indexOpen = periodStart;
            DateTime indexEnd = sessionEnd;
            int index = ComputeSessionIndex(settings, sessionDate, ref indexStart, ref indexOpen, ref indexEnd);
            // The window finally runs from sessionDate to the end that ComputeSessionIndex
            // returned in indexEnd.
            PeriodStart = sessionDate;
            WindowStart = sessionDate;
            WindowEnd = indexEnd;
            // The window prices start inverted so the first tick inside the opening stretch sets
            // both of them.
            WindowLowPrice = double.MaxValue;
            WindowHighPrice = double.MinValue;
            // A positive index comes only from minute sessions after their first interval. Such
            // sessions are labelled with their start time, for example "10:30".
            if (index > 0)
            {
                label = indexStart.ToString("HH:mm");
                return;
            }
            // A session whose computed start falls after 20:00 is labelled with the month and day
            // of the following day.
            if (indexStart.TimeOfDay > new TimeSpan(20, 0, 0))
            {
                label = sessionDate.AddDays(1d).ToString("MM/dd");
                return;
            }
            label = sessionDate.ToString("MM/dd");
        }

        /// <summary>
        /// Turns a time into session bounds: start, open and end are written through ref, and the
        /// return value is the interval number, which is nonzero only for minute sessions. The
        /// incoming end acts as an upper limit for minute sessions, while the other kinds overwrite
        /// it.
        /// </summary>
        internal static int ComputeSessionIndex(ProfileCalculator settings, DateTime time, ref DateTime start, ref DateTime open, ref DateTime end)
        {
            // The incoming start and its time of day must be read before start is overwritten.
            TimeSpan startOfDay = start.TimeOfDay;
            DateTime sessionStart = start;
            start = time;
            open = time;
            int index = 0;
            if (settings.sessionKind == SessionType.Minutes)
            {
                // Example: with sessionStart 09:30, time 10:47 and minuteInterval 30, 77 / 30 =
                // 2.57 floors to 2. Start and open become 10:30, and end becomes 11:00 unless the
                // incoming end is earlier. A time before sessionStart gives a negative index.
                index = (int)Math.Floor(time.Subtract(sessionStart).TotalMinutes / settings.minuteInterval);
                int minutes = index * settings.minuteInterval;
                start = sessionStart.AddMinutes((double)minutes);
                open = start;
                // The end only ever shrinks here, so a session end earlier than the close of the
                // interval is kept.
                if (open.AddMinutes((double)settings.minuteInterval) < end)
                {
                    end = open.AddMinutes((double)settings.minuteInterval);
                }
            }
            else
            {
                DateTime anchor;
                // For day and days-back sessions, minuteInterval is the number of days in each
                // block.
                if (settings.sessionKind == SessionType.Day || settings.sessionKind == SessionType.DaysBack)
                {
                    anchor = DateTime.Now.Date;
                    if (settings.sessionKind == SessionType.DaysBack)
                    {
                        // A DaysBack session sets settings.lastDate to today on first use. This
                        // writes to the shared calculator, so later calls and other sessions see
                        // the same date.
                        if (settings.lastDate == DateTime.MinValue)
                        {
                            settings.lastDate = DateTime.Now.Date;
                        }
                        // Anchoring minuteInterval - 1 days before lastDate makes the last block
                        // end one day after lastDate. For example, with 5 and lastDate on day D,
                        // the anchor is D - 4 and the block runs to D + 1.
                        anchor = settings.lastDate.AddDays((double)(-settings.minuteInterval + 1));
                    }
                    else if (settings.sessionKind == SessionType.Day)
                    {
                        // Day blocks are counted from the first of January of the time's year, so
                        // block boundaries restart each year.
                        anchor = new DateTime(time.Year, 1, 1);
                    }
                    anchor = anchor.Add(startOfDay);
                    // Steps the anchor by whole blocks until anchor <= time < anchor + block
                    // length. For DaysBack, the loop also stops as soon as time lies after
                    // lastDate, leaving the anchor where it stands.
                    while (!(anchor <= time && anchor.AddDays((double)settings.minuteInterval) > time
                        || settings.sessionKind == SessionType.DaysBack && time > settings.lastDate))
                    {
                        if (anchor < time)
                        {
                            anchor = anchor.AddDays((double)settings.minuteInterval);
                        }
                        else if (anchor > time)
                        {
                            anchor = anchor.AddDays((double)(-settings.minuteInterval));
                        }
                    }
                    start = anchor;
                    open = anchor;
                    end = anchor.AddDays((double)settings.minuteInterval);
                    // With useCalendarDay on a one-day Day session, the end is the anchor's date
                    // plus Settings.sessionEnd. It moves a day later if it would not come after
                    // the open, so an overnight session ends on the next day.
                    if (settings.useCalendarDay && settings.sessionKind == SessionType.Day && settings.minuteInterval == 1)
                    {
                        end = anchor.Date.Add(settings.sessionEnd);
                        if (end <= open)
                        {
                            end = end.AddDays(1d);
                        }
                    }
                    // Pulls a day block back so it ends no later than the first day of a new year.
                    // A three-day block anchored on the second-to-last day of a year would
                    // otherwise reach the second day of the next year.
                    if (settings.sessionKind == SessionType.Day)
                    {
                        while (end.AddDays(-1d).Year > start.Year)
                        {
                            end = end.AddDays(-1d);
                        }
                    }
                }
                else if (settings.sessionKind == SessionType.Week)
                {
                    // Week sessions span minuteInterval weeks from the date GetWeekStart returns
                    // for Sunday. The expression 7 * (n - 1) + 7 is simply 7n days, so 2 gives 14
                    // days.
                    time = ProfileCalculator.GetWeekStart(time, DayOfWeek.Sunday);
                    start = time;
                    end = start.AddDays((double)(7 * (settings.minuteInterval - 1) + 7));
                }
                else if (settings.sessionKind == SessionType.Month)
                {
                    // Month blocks start at January and step by minuteInterval months until one
                    // contains time, just as the day blocks do.
                    anchor = new DateTime(time.Year, 1, 1);
                    while (!(anchor <= time && anchor.AddMonths(settings.minuteInterval) > time))
                    {
                        if (anchor < time)
                        {
                            anchor = anchor.AddMonths(settings.minuteInterval);
                        }
                        else if (anchor > time)
                        {
                            anchor = anchor.AddMonths(-settings.minuteInterval);
                        }
                    }
                    time = anchor;
                    start = time;
                    end = anchor;
                    // The end is walked forward one day at a time until its month matches the
                    // target month wrapped into 1..12. For example, an April anchor with 3 gives
                    // month 7, so the end stops on the first of July.
                    int month = anchor.Month + settings.minuteInterval;
                    month = (month - 1) % 12 + 1;
                    while (month != end.Month)
                    {
                        end = end.AddDays(1d);
                    }
                }
            }
            return index;
        }

        public void LogMessage(string format, params object[] args)
        {
            Settings.LogMessage(format, args);
        }

        /// <summary>
        /// Returns the data to the empty state of a new session and drops the link to
        /// PreviousSession. Window times, label, DataIndex and Settings are kept, so the session
        /// can be refilled for the same window.
        /// </summary>
        internal void Reset()
        {
            PriceLevels.Clear();
            IsCalculated = false;
            MinTickIndex = int.MaxValue;
            SessionIndex = -1;
            MaxPrice = double.MinValue;
            MinPrice = double.MaxValue;
            OpenPrice = double.NaN;
            Periods.Clear();
            WindowLowPrice = double.MaxValue;
            WindowHighPrice = double.MinValue;
            PreviousSession = null;
        }

        /// <summary>
        /// Does nothing while IsCalculated is true. Every loop below walks the same grid, from
        /// MinPrice to MaxPrice by NextPrice, and the indexer creates any level not yet present.
        /// </summary>
        internal void Calculate()
        {
            if (IsCalculated)
            {
                return;
            }
            TotalVolume = 0L;
            double step = Settings.priceStep;
            int totalCount = 0;
            int maxCount = 0;
            double pocPrice = 0d;
            // midPrice, the rounded middle of the range, breaks ties: among levels with equal
            // entry counts, the one nearest the middle becomes the count-based point of control.
            // For example, counts of 5 at 101 and at 104 with middle 102 pick 101.
            double midPrice = Settings.RoundToTick((MaxPrice + MinPrice) / 2d);
            double price = MinPrice;
            for (; price <= MaxPrice; price = NextPrice(price))
            {
                VolumeAccumulator level = this[price];
                TotalVolume += level.TotalVolume;
                int count = level.Entries.Count;
                // Offset is set to the entry count here, and every later step reads it as the
                // level's count, including GetCountAt.
                level.Offset = level.Entries.Count;
                totalCount += count;
                if (count > maxCount || count == maxCount && Math.Abs(pocPrice - midPrice) > Math.Abs(price - midPrice))
                {
                    maxCount = count;
                    pocPrice = price;
                }
            }
            // UseLastPeriodCount replaces the largest count with the number of periods, taken as
            // the last period's index plus one. Periods must not be empty in that case.
            if (UseLastPeriodCount)
            {
                MaxTickCount = GetLastPeriodCount();
            }
            else
            {
                MaxTickCount = maxCount;
            }
            long volume = 0L;
            price = MinPrice;
            double areaHigh, areaLow;
            // In VWAP mode, the point of control is the volume-weighted mean price, clamped to the
            // range and rounded. With no volume, the rounded middle of the range is used instead.
            if (Settings.calculationMode == ValueAreaCalculation.VWAP)
            {
                double weighted = 0d;
                for (; price <= MaxPrice; price = NextPrice(price))
                {
                    VolumeAccumulator level = this[price];
                    volume += level.TotalVolume;
                    weighted += price * level.TotalVolume;
                }
                price = weighted / volume;
                if (volume > 0L)
                {
                    price = Settings.RoundToTick(Math.Max(Math.Min(price, MaxPrice), MinPrice));
                }
                else
                {
                    price = Settings.RoundToTick((MaxPrice + MinPrice) / 2d);
                }
                PointOfControl = price;
                areaHigh = PointOfControl;
                areaLow = PointOfControl;
                long areaVolume = this[PointOfControl].TotalVolume;
                // Widens the area one step up and one step down per pass until it holds tickSize
                // percent of the total volume; for example, with tickSize 70 and a total of 1000,
                // it stops at 700. Levels outside the range add nothing, and the final bounds are
                // clamped back into it.
                while (areaVolume < volume * Settings.tickSize / 100d)
                {
                    areaHigh = NextPrice(areaHigh);
                    areaVolume += GetVolumeAt(areaHigh);
                    areaLow = PreviousPrice(areaLow);
                    areaVolume += GetVolumeAt(areaLow);
                }
                areaHigh = Settings.RoundToTick(Math.Min(areaHigh, MaxPrice));
                areaLow = Settings.RoundToTick(Math.Max(areaLow, MinPrice));
            }
            else if (Settings.calculationMode == ValueAreaCalculation.Volume)
            {
                // In Volume mode, the point of control is the Threshold of the level with the most
                // volume. On ties the lowest such level wins, since only a strictly larger volume
                // replaces it.
                long maxVolume = 0L;
                for (; price <= MaxPrice; price = NextPrice(price))
                {
                    VolumeAccumulator level = this[price];
                    if (level.TotalVolume > maxVolume)
                    {
                        pocPrice = level.Threshold;
                        maxVolume = level.TotalVolume;
                    }
                    volume += level.TotalVolume;
                }
                PointOfControl = pocPrice;
                areaHigh = PointOfControl;
                areaLow = PointOfControl;
                long areaVolume = this[PointOfControl].TotalVolume;
                while (areaVolume < volume * Settings.tickSize / 100d)
                {
                    // Each pass adds the next level on the side with more volume, going up on ties
                    // while areaHigh is below MaxPrice. Once the low end sits at MinPrice and the
                    // high side is not taken, the loop stops with a smaller area.
                    if (GetVolumeAt(areaHigh + step) >= GetVolumeAt(areaLow - step) && areaHigh < MaxPrice)
                    {
                        areaVolume += GetVolumeAt(areaHigh + step);
                        areaHigh = Math.Min(MaxPrice, Settings.RoundToTick(areaHigh + step));
                    }
                    else
                    {
                        if (!(areaLow > MinPrice))
                        {
                            break;
                        }
                        areaVolume += GetVolumeAt(areaLow - step);
                        areaLow = Settings.RoundToTick(areaLow - step);
                    }
                }
                areaHigh = Settings.RoundToTick(Math.Min(areaHigh, MaxPrice));
                areaLow = Settings.RoundToTick(Math.Max(areaLow, MinPrice));
            }
            else
            {
                // In count mode, the point of control is mirrored across the middle. If the
                // mirrored level is a different level inside the range with the same count, the
                // tie is broken by counts beyond the pair. For example, with middle 100, point of
                // control 102 and mirror 98, both holding 6 entries, 102 is chosen if more entries
                // lie above 102 than below 98, and 98 otherwise.
                double upper = Settings.RoundToTick(midPrice + Math.Abs(midPrice - pocPrice));
                double lower = Settings.RoundToTick(midPrice - Math.Abs(midPrice - pocPrice));
                if (upper >= MinPrice && upper <= MaxPrice && lower >= MinPrice && lower <= MaxPrice && lower != upper)
                {
                    VolumeAccumulator upperLevel = this[upper];
                    VolumeAccumulator lowerLevel = this[lower];
                    if (upperLevel.Offset == lowerLevel.Offset)
                    {
                        price = MinPrice;
                        int countAbove = 0;
                        int countBelow = 0;
                        for (; price <= MaxPrice; price = NextPrice(price))
                        {
                            VolumeAccumulator level = this[price];
                            if (price > upper)
                            {
                                countAbove += level.Offset;
                            }
                            else if (price < lower)
                            {
                                countBelow += level.Offset;
                            }
                        }
                        if (countAbove == countBelow)
                        {
                            pocPrice = lower;
                        }
                        else if (countAbove > countBelow)
                        {
                            pocPrice = upper;
                        }
                        else
                        {
                            pocPrice = lower;
                        }
                    }
                }
                PointOfControl = pocPrice;
                areaHigh = PointOfControl;
                areaLow = PointOfControl;
                int areaCount = this[PointOfControl].Offset;
                // Grows the area by two levels per pass toward the side whose next two levels hold
                // more entries, going up on ties while areaHigh is below MaxPrice. It stops once
                // the area holds tickSize percent of totalCount.
                while (areaCount < totalCount * Settings.tickSize / 100d)
                {
                    if (GetCountAt(areaHigh + step) + GetCountAt(areaHigh + step * 2d) >= GetCountAt(areaLow - step) + GetCountAt(areaLow - step * 2d) && areaHigh < MaxPrice)
                    {
                        areaCount += GetCountAt(areaHigh + step) + GetCountAt(areaHigh + step * 2d);
                        areaHigh = Math.Min(MaxPrice, Settings.RoundToTick(areaHigh + step * 2d));
                    }
                    else
                    {
                        areaCount += GetCountAt(areaLow - step) + GetCountAt(areaLow - step * 2d);
                        areaLow = Settings.RoundToTick(areaLow - step * 2d);
                    }
                }
            }
            ValueAreaLow = areaLow;
            ValueAreaHigh = areaHigh;
            double balanceLow = double.MaxValue;
            double balanceHigh = double.MinValue;
            double periodHigh = double.MinValue;
            double periodLow = double.MaxValue;
            // The first instanceId periods form the initial balance. With fewer periods, all
            // present ones are used; with none, the high and low stay at double.MinValue and
            // double.MaxValue.
            int balancePeriods = Settings.instanceId;
            TotalCount = 0;
            CountBelowPoc = 0;
            CountAbovePoc = 0;
            price = MinPrice;
            for (; price <= MaxPrice; price = NextPrice(price))
            {
                VolumeAccumulator level = this[price];
                TotalCount += level.Offset;
                // Prices within half a step of PointOfControl count in neither total, so the
                // point-of-control level is left out of both.
                if (price - PointOfControl < -Settings.priceStep / 2d)
                {
                    CountBelowPoc += level.Offset;
                }
                else if (price - PointOfControl > Settings.priceStep / 2d)
                {
                    CountAbovePoc += level.Offset;
                }
            }
            // The trend adds one for each period whose high or low is above the previous period's,
            // and subtracts one for each that is below. For example, highs 10 then 12 with lows 8
            // then 7 give +1 - 1 = 0.
            PeriodTrend = 0;
            PriceBar previous = null;
            foreach (PriceBar period in Periods)
            {
                if (previous != null)
                {
                    if (period.High > previous.High)
                    {
                        PeriodTrend++;
                    }
                    else if (period.High < previous.High)
                    {
                        PeriodTrend--;
                    }
                    if (period.Low > previous.Low)
                    {
                        PeriodTrend++;
                    }
                    else if (period.Low < previous.Low)
                    {
                        PeriodTrend--;
                    }
                }
                periodLow = Math.Min(periodLow, period.Low);
                periodHigh = Math.Max(periodHigh, period.High);
                previous = period;
            }
            PriceRange = Settings.RoundToTick(MaxPrice - MinPrice);
            for (int index = 0; index < balancePeriods; index++)
            {
                if (Periods.Count > index)
                {
                    PriceBar period = (PriceBar)Periods[index];
                    balanceLow = Math.Min(balanceLow, period.Low);
                    balanceHigh = Math.Max(balanceHigh, period.High);
                }
            }
            InitialBalanceHigh = balanceHigh;
            InitialBalanceLow = balanceLow;
            PeriodHigh = periodHigh;
            PeriodLow = periodLow;
            IsCalculated = true;
        }

        /// <summary>
        /// Calls Calculate, which does nothing unless IsCalculated has been cleared first.
        /// </summary>
        internal void Recalculate()
        {
            Calculate();
        }

        /// <summary>
        /// Brings the point of control and value area up to date and logs them. The calculator
        /// calls it when a session is closed and when the chart is to be updated.
        /// </summary>
        internal void VpLog()
        {
            Calculate();
            LogMessage("Profile {0}: POC {1} VA {2} - {3} Volume {4}", label, PointOfControl, ValueAreaLow, ValueAreaHigh, TotalVolume);
        }

        /// <summary>
        /// Left edge of the session on the chart, in pixels.
        /// </summary>
        internal int Left;

        /// <summary>
        /// Moves DataIndex to the chart bar on which this session's window starts.
        /// </summary>
        internal void UpdateBarsForChart()
        {
            DataIndex = Settings.indicator.Bars.GetBar(WindowStart);
        }

        internal int GetPeriodCharIndex(PriceBar period)
        {
            return period.Tag;
        }

        /// <summary>
        /// The letter wraps around Settings.sessionSpec, so with a 26-character spec, period tag 27
        /// gives the second character.
        /// </summary>
        internal string GetPeriodLetter(PriceBar period)
        {
            int index = GetPeriodCharIndex(period);
            string letter = Settings.sessionSpec.Substring(index % Settings.sessionSpec.Length, 1);
            return letter;
        }

        /// <summary>
        /// Calculate and ApplyTick both walk levels with this function, starting from values
        /// already passed through RoundToTick, so they visit the same keys.
        /// </summary>
        internal double NextPrice(double price)
        {
            return Settings.RoundToTick(price + Settings.priceStep);
        }

        internal double PreviousPrice(double price)
        {
            return Settings.RoundToTick(price - Settings.priceStep);
        }

        /// <summary>
        /// Prices outside MinPrice..MaxPrice return 0 without a lookup. This lets the value-area
        /// loops probe past the range without the indexer adding empty levels there.
        /// </summary>
        private int GetCountAt(double price)
        {
            price = Settings.RoundToTick(price);
            if (price >= MinPrice && price <= MaxPrice)
            {
                return this[price].Offset;
            }
            return 0;
        }

        private long GetVolumeAt(double price)
        {
            price = Settings.RoundToTick(price);
            if (price >= MinPrice && price <= MaxPrice)
            {
                return this[price].TotalVolume;
            }
            return 0L;
        }

        internal int GetPeriodIndex(PriceBar period)
        {
            return period.Index;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when Periods is empty, since index -1 is then read.
        /// </summary>
        internal int GetLastPeriodCount()
        {
            return GetPeriodIndex((PriceBar)Periods[Periods.Count - 1]) + 1;
        }

        /// <summary>
        /// With priceStep 0.25, 10.3 floors to 10.25 and ceils to 10.5, so a bar's range is widened
        /// outward to whole steps.
        /// </summary>
        private double FloorToStep(double price)
        {
            return Settings.RoundToTick(Math.Floor(price / Settings.priceStep) * Settings.priceStep);
        }

        private double CeilingToStep(double price)
        {
            return Settings.RoundToTick(Math.Ceiling(price / Settings.priceStep) * Settings.priceStep);
        }

        internal void ApplyTick(int barIndex, int tickIndex, DateTime time, double open, double lowPrice, double highPrice, double close, long volume, bool isHistorical)
        {
            try
            {
                // Ticks outside the window are dropped, and both window ends are inclusive.
                if (time < WindowStart || time > WindowEnd)
                {
                    return;
                }
                double low = FloorToStep(lowPrice);
                double high = CeilingToStep(highPrice);
                double price = low;
                int ticks = Settings.PriceToTicks(high - low);
                // With ticks = 2 and volume 100, each of the 3 levels gets 33. The top level (high)
                // gets 100 - 66 = 34 instead, so no volume is lost to integer division.
                long levelVolume = volume / (ticks + 1);
                // A wider range updates MinPrice or MaxPrice and sets PriceRangeChanged.
                if (MaxPrice < high)
                {
                    MaxPrice = high;
                    PriceRangeChanged = true;
                }
                if (MinPrice > low)
                {
                    MinPrice = low;
                    PriceRangeChanged = true;
                }
                if (double.IsNaN(OpenPrice))
                {
                    OpenPrice = open;
                }
                LastTradePrice = close;
                IsCalculated = false;
                PriceBar period = null;
                if (Periods.Count > 0)
                {
                    period = (PriceBar)Periods[Periods.Count - 1];
                }
                // A new period starts when there is none yet or the latest one ended before this
                // tick. Settings.GetSessionStart supplies its start, length and number, and its
                // index is its position in Periods.
                if (period == null || period.BarEnd < time)
                {
                    TimeSpan duration;
                    int periodNumber;
                    DateTime periodStart = Settings.GetSessionStart(time, out duration, out periodNumber);
                    Periods.Add(new PriceBar(Periods.Count, barIndex, periodStart, duration, periodNumber));
                    period = (PriceBar)Periods[Periods.Count - 1];
                    IsCalculated = false;
                }
                // Only ticks after PeriodStart and within startOffset minutes of it widen
                // WindowLowPrice and WindowHighPrice. A tick exactly at PeriodStart is excluded.
                if (time > PeriodStart && time <= PeriodStart.AddMinutes((double)Settings.startOffset))
                {
                    WindowLowPrice = Math.Min(WindowLowPrice, low);
                    WindowHighPrice = Math.Max(WindowHighPrice, high);
                }
                // Ticks with zero volume still move the range, open, last price and period, but
                // add no entries to any level.
                if (volume > 0L)
                {
                    for (; price <= high; price = NextPrice(price))
                    {
                        if (price == high)
                        {
                            levelVolume = volume - levelVolume * ticks;
                        }
                        this[price].Accumulate(tickIndex, levelVolume, period);
                    }
                }
                IsCalculated = !period.Update(open, low, high, close) && IsCalculated;
                LastTickIndex = barIndex;
            }
            catch (Exception ex)
            {
                // Logs the full exception and rethrows with a bare throw, so the caller sees the
                // original stack trace.
                Indicator.msglog("TPO", "Exception in MarketData.Update {0} {1}", new object[] { ex.ToString(), 0 });
                throw;
            }
        }

        /// <summary>
        /// Initial balance extensions: for a balance of 100 to 110, HighHalf is 115, HighOne 120
        /// and HighTwo 130, while LowHalf is 95, LowOne 90 and LowTwo 80.
        /// </summary>
        internal double InitialBalanceHighHalf
        {
            get { return InitialBalanceHigh + (InitialBalanceHigh - InitialBalanceLow) / 2d; }
        }

        internal double InitialBalanceHighOne
        {
            get { return InitialBalanceHigh + (InitialBalanceHigh - InitialBalanceLow); }
        }

        internal double InitialBalanceHighTwo
        {
            get { return InitialBalanceHigh + (InitialBalanceHigh - InitialBalanceLow) * 2d; }
        }

        internal double InitialBalanceLowHalf
        {
            get { return InitialBalanceLow - (InitialBalanceHigh - InitialBalanceLow) / 2d; }
        }

        internal double InitialBalanceLowOne
        {
            get { return InitialBalanceLow - (InitialBalanceHigh - InitialBalanceLow); }
        }

        internal double InitialBalanceLowTwo
        {
            get { return InitialBalanceLow - (InitialBalanceHigh - InitialBalanceLow) * 2d; }
        }

        /// <summary>
        /// Looks up by the exact double key. A price not yet present gets a new VolumeAccumulator
        /// stored under it, so every read of a new price grows PriceLevels.
        /// </summary>
        internal VolumeAccumulator this[double price]
        {
            get
            {
                if (double.IsNaN(price))
                {
                    LogMessage("@@@Error TickData start with price NaN", new object[0]);
                }
                Settings.RoundToTick(price);
                VolumeAccumulator level = (VolumeAccumulator)PriceLevels[price];
                if (level == null)
                {
                    level = new VolumeAccumulator(price);
                    PriceLevels[price] = level;
                }
                return level;
            }
            set
            {
                PriceLevels[price] = value;
            }
        }

        internal string Label
        {
            get { return label; }
            set { label = value; }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        /// <summary>
        /// Setting this clears IsCalculated, so the next Calculate applies the new MaxTickCount
        /// rule.
        /// </summary>
        internal bool UseLastPeriodCount
        {
            get { return useLastPeriodCount; }
            set
            {
                useLastPeriodCount = value;
                IsCalculated = false;
            }
        }

        /// <summary>
        /// Splits at a period that does not start at WindowStart: this session ends at the period's
        /// bar time, and a new session runs from there to the old end, placed right after this one
        /// in Settings.sessions. The new session starts with no levels or periods, and data already
        /// applied stays here.
        /// </summary>
        internal void SplitSession(PriceBar period)
        {
            if (period != null && WindowStart != period.Time)
            {
                Indicator.msglog("TPO", "SplitSession {0} :{1} {2}", new object[] { SessionDate, WindowStart, period.Time });
                ProfileSession next = new ProfileSession(Settings, period.Size, period.Time, WindowStart, WindowEnd, period.Time);
                next.WindowStart = period.BarTime;
                next.PeriodStart = period.BarTime;
                next.WindowEnd = WindowEnd;
                next.label = next.WindowStart.ToString("MM/dd HH:mm");
                WindowEnd = period.BarTime;
                int index = Settings.sessions.IndexOf(this);
                // Appending when this is the last session and inserting otherwise both put the new
                // session at index + 1.
                if (index == Settings.sessions.Count - 1)
                {
                    Settings.sessions.Add(next);
                    return;
                }
                Settings.sessions.Insert(index + 1, next);
            }
        }

        /// <summary>
        /// Does nothing for the last session. Otherwise this session takes over the next one's
        /// window end, is relabelled with its start date and time, and the next session is removed
        /// from Settings.sessions. Each remaining session is then logged.
        /// </summary>
        internal void MergeWithNext()
        {
            int index = Settings.sessions.IndexOf(this);
            if (index < Settings.sessions.Count - 1)
            {
                ProfileSession next = (ProfileSession)Settings.sessions[index + 1];
                WindowEnd = next.WindowEnd;
                label = WindowStart.ToString("MM/dd HH:mm");
                Settings.sessions.Remove(next);
                foreach (ProfileSession session in Settings.sessions)
                {
                    LogMessage("Session After Merge: Name:{0} Start:{1} End:{2} ID:{3}",
                        session.Label, session.WindowStart, session.WindowEnd, session.SessionDate);
                }
            }
        }
    }
}
