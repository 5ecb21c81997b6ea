/*
 * Wraps an IBarsData source as an indexable bar collection with derived price, time and volume
 * series. The constructor subscribes to the source's Update event and re-raises each update
 * through the static Bar event with this Bars in the arguments, so one Bar handler hears every
 * instance. Values are read by absolute index from the source through GetValue and GetBarTime.
 * CurrentBar is set from outside and is the position that barsAgo-based members such as DayBreak
 * and BarsSinceSession count back from. GetBar keeps its last search position so that calls with
 * rising times resume where the previous scan stopped.
 */
using NinjaTrader.Cbi;
using System;
namespace NinjaTrader.Data
{
    public class Bars : IDataSeries
    {
        /// <summary>
        /// Static, so a single handler receives updates from every instance; OnInputUpdate passes
        /// the rebroadcasting Bars as sender.
        /// </summary>
        public static  event BarUpdateEventHandler Bar;
        /// <summary>
        /// lastRequestedTime and lastFoundBar hold the previous GetBar request, letting a later,
        /// equal or later time resume the scan instead of restarting at 0.
        /// </summary>
        private DateTime lastRequestedTime = DateTime.MinValue;
        private int lastFoundBar;
        /// <summary>
        /// Stays -1 until something outside sets it; DayBreak and BarsSinceSession treat values
        /// this small as the start of data.
        /// </summary>
        private int currentBar = -1;
        private Instrument instrument = new Instrument();
        private IBarsData input;
        public MarketData MarketData = null;
        public bool SessionBreak = true;
        private PriceSeries close;
        private DateTime from = DateTime.MinValue;
        private PriceSeries high;
        private PriceSeries low;
        private PriceSeries median;
        private PriceSeries open;
        public NinjaTrader.Gui.Chart.BarsData BarsData = new NinjaTrader.Gui.Chart.BarsData();
        private Period period = new Period();
        public BarsType BarsType = new BarsType();
        internal int tickPosition;
        public Session Session = new Session(new DateTime(0x7d0, 1, 1), new DateTime(0x7d0, 1, 1), true);
        private TimeSeries timeSeries;
        private DateTime to = DateTime.MinValue;
        private PriceSeries typical;
        private VolumeSeries volume;
        public int TickCount;
        public bool FirstBarOfSession;
        /// <summary>
        /// input must be non-null because its Update event is subscribed at once; the handler keeps
        /// this object reachable from the source while subscribed.
        /// </summary>
        public Bars(IBarsData input)
        {
            this.Input = input;
            this.Input.Update += new BarUpdateEventHandler(this.OnInputUpdate);
            this.currentBar = -1;
            this.MarketData = null;
            this.close = new PriceSeries(this, PriceType.Close);
            this.from = DateTime.MinValue;
            this.high = new PriceSeries(this, PriceType.High);
            this.low = new PriceSeries(this, PriceType.Low);
            this.median = new PriceSeries(this, PriceType.Median);
            this.open = new PriceSeries(this, PriceType.Open);
            this.period = new Period();
            this.timeSeries = new TimeSeries(this);
            this.to = DateTime.MinValue;
            this.typical = new PriceSeries(this, PriceType.Typical);
            this.volume = new VolumeSeries(this);
        }

        private void OnInputUpdate(object sender, BarUpdateEventArgs e)
        {
            // Passes this Bars along with the source's error, native error, operation and
            // First/Last values, then raises the static event.
            BarUpdateEventArgs e2 = new BarUpdateEventArgs(e.Error, e.NativeError, e.Operation, this, e.First, e.Last);
            OnBar(this, e2);
        }

        /// <summary>
        /// Returns a BarAccessor for the index after two checks: an empty collection and an
        /// out-of-range index throw different exceptions.
        /// </summary>
        public IBar Get(int index)
        {
            if (this.Count == 0)
            {
                throw new Exception("Data.Bars.Item: Bar collection is empty");
            }
            if ((index < 0) || (index >= this.Count))
            {
                throw new ArgumentOutOfRangeException("index", index, "Cbi.Item: Index out of range from 0 to " + this.Count);
            }
            return new BarViews.BarAccessor(this, index);
        }

        /// <summary>
        /// Finds the first bar whose time is at or after time, scanning from the cached position; a
        /// time earlier than the previous request restarts the scan at 0.
        /// </summary>
        public int GetBar(DateTime time)
        {
            if (this.lastRequestedTime > time)
            {
                this.lastFoundBar = 0;
            }
            this.lastRequestedTime = time;
            for (int i = this.lastFoundBar; i < this.Count; i++)
            {
                if (this.GetBarTime(i) >= time)
                {
                    // For minute and tick periods, a match on a later calendar day means no bar of
                    // time's day is at or after it, so the bar before is returned (index 0 stays
                    // 0). For example, time 17:00 on one day with the next bar at 09:30 on the
                    // following day returns the earlier day's last bar. This path leaves the
                    // cached position unchanged.
                    if ((this.Period.Id == PeriodType.Minute) || (this.Period.Id == PeriodType.Tick))
                    {
                        if (this.Get(i).Time.Date > time.Date)
                        {
                            return (i - ((i == 0) ? 0 : 1));
                        }
                    }
                    this.lastFoundBar = i;
                    return this.lastFoundBar;
                }
            }
            // Time is past the last bar: the cache is clamped to the last index (0 when empty) and
            // Count - 1 is returned, which is -1 for an empty collection.
            this.lastFoundBar = Math.Max(this.Count - 1, 0);
            return this.Count - 1;
        }

        /// <summary>
        /// Reads one field of bar index straight from the source, using the BarData value's integer
        /// as the column.
        /// </summary>
        internal double GetValue(int index, BarData field)
        {
            return this.input[index, (int)field];
        }

        internal DateTime GetBarTime(int index)
        {
            return this.input.GetDateTime(index);
        }

        /// <summary>
        /// Negative indexes throw; indexes past the end clamp to the last bar's time, so an empty
        /// collection throws from Get.
        /// </summary>
        public DateTime GetTime(int bar)
        {
            if (bar < 0)
            {
                throw new ArgumentException("Bar index needs to be greater/equal 0");
            }
            if (bar >= this.Count)
            {
                return this.Get(this.Count - 1).Time;
            }
            return this.Get(bar).Time;
        }

        public PriceSeries Close
        {
            get
            {
                return this.close;
            }
        }

        /// <summary>
        /// Taken live from the source, so it grows as the source adds bars.
        /// </summary>
        public int Count
        {
            get
            {
                return this.input.Count;
            }
        }

        public int CurrentBar
        {
            get
            {
                return this.currentBar;
            }
            set
            {
                this.currentBar = value;
            }
        }

        public PriceSeries High
        {
            get
            {
                return this.high;
            }
        }

        public IBarsData Input
        {
            get
            {
                return this.input;
            }
            set
            {
                this.input = value;
            }
        }

        /// <summary>
        /// Indexing a Bars reads the close barsAgo bars back.
        /// </summary>
        public double this[int barsBack]
        {
            get
            {
                return this.Close[barsBack];
            }
        }

        public PriceSeries Low
        {
            get
            {
                return this.low;
            }
        }

        public PriceSeries Median
        {
            get
            {
                return this.median;
            }
        }

        public PriceSeries Open
        {
            get
            {
                return this.open;
            }
        }

        public Period Period
        {
            get
            {
                return this.period;
            }
            set
            {
                this.period = value;
            }
        }

        public TimeSeries Time
        {
            get
            {
                return this.timeSeries;
            }
        }

        public PriceSeries Typical
        {
            get
            {
                return this.typical;
            }
        }

        public VolumeSeries Volume
        {
            get
            {
                return this.volume;
            }
        }

        public double PercentComplete
        {
            get
            {
                return 1.0;
            }
        }

        /// <summary>
        /// Bid and ask both read the latest close, so they are always equal.
        /// </summary>
        public double CurrentBid
        {
            get
            {
                return this.Close[0];
            }
        }

        public double CurrentAsk
        {
            get
            {
                return this.Close[0];
            }
        }

        /// <summary>
        /// Raises the static Bar event only when a handler is attached; OnInputUpdate calls it for
        /// each source update.
        /// </summary>
        public static void OnBar(object sender, BarUpdateEventArgs e)
        {
            if (Bar != null)
            {
                Bar(sender, e);
            }
        }

        public Instrument Instrument
        {
            get
            {
                return this.instrument;
            }
        }

        /// <summary>
        /// True when the newest bar is on a different calendar date from the one before it, and
        /// also while CurrentBar is 0 or less, when there is no earlier bar to compare.
        /// </summary>
        public bool DayBreak
        {
            get
            {
                if (this.CurrentBar > 0)
                {
                    DateTime time = this.Time[0];
                    return (time.Date != this.Time[1].Date);
                }
                return true;
            }
        }

        public static Bars GetBars(Instrument instrument, Period period, DateTime from, DateTime to, Session pSession, bool splitAdjusted, bool dividendAdjusted)
        {
            return null;
        }

        public int LowestBar(int period)
        {
            return 0;
        }

        public int HighestBar(int period)
        {
            return 0;
        }

        public DateTime From
        {
            get
            {
                return this.from;
            }
            set
            {
                this.from = value;
            }
        }

        public DateTime To
        {
            get
            {
                return this.to;
            }
            set
            {
                this.to = value;
            }
        }

        public IBar GetSessionBar(int ago)
        {
            return null;
        }

        /// <summary>
        /// Scans back from one bar ago for the first bar on an earlier date and returns how far
        /// back it is; e.g. CurrentBar 10 with the latest three bars on the same date gives 3.
        /// Returns 0 when CurrentBar is 1 or less or when no date change is found within CurrentBar
        /// - 1 bars.
        /// </summary>
        public int BarsSinceSession
        {
            get
            {
                if (this.CurrentBar > 1)
                {
                    for (int i = 1; i < this.CurrentBar; i++)
                    {
                        DateTime time = this.Time[0];
                        if (time.Date != this.Time[i].Date)
                        {
                            return i;
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Uses the local calendar date as the trading day, with no session offset.
        /// </summary>
        public DateTime GetTradingDayFromLocal(DateTime time)
        {
            return time.Date;
        }

        /// <summary>
        /// These Get helpers go through Get, so they share its empty and range checks.
        /// </summary>
        public double GetClose(int idx)
        {
            return this.Get(idx).Close;
        }

        public double GetOpen(int idx)
        {
            return this.Get(idx).Open;
        }

        public double GetHigh(int idx)
        {
            return this.Get(idx).High;
        }

        public double GetLow(int idx)
        {
            return this.Get(idx).Low;
        }

        public double GetVolume(int idx)
        {
            return this.Get(idx).Volume;
        }

        /// <summary>
        /// Always reads false and ignores assignment; DividendAdjust below behaves the same.
        /// </summary>
        public static bool SplitAdjust
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public static bool DividendAdjust
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
    }
}
