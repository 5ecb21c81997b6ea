using System;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.Cbi;

namespace VIXLib
{
    /// <summary>
    /// Holds bars in a list whose front is trimmed. Public indexes are absolute: list position plus
    /// barOffset, so Count keeps growing after old bars are dropped.
    /// </summary>
    public class BarDataImp : IBarsData
    {
        #region BarRecord
        /// <summary>
        /// Used for storing bars in a in memory list
        /// </summary>
        internal class BarRecord {
            internal int BarNumber;
            internal DateTime Time;
            internal double[] Values;

            internal BarRecord(DateTime time) {
                // Seconds and finer are dropped, so every tick within one minute maps to the same
                // bar time.
                this.Time = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0);
                // Slots used here: 0 close, 1 open, 2 high, 3 low, 7 volume. The rest stay zero.
                this.Values = new double[9];
            }

            internal BarRecord(int barNo, DateTime time) {
                this.BarNumber = barNo;
                // Time is kept exactly as given, unlike the minute-truncating constructor.
                this.Time = time;
                this.Values = new double[9];
            }
        }
        #endregion

        #region IBarsData Members

        public BarDataImp()
            : this(1, false)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="timeFrame">Timeframe of the bar in minutes.</param>
        /// <param name="updateOnClose">Will return new bar data only if the bar is closed.</param>
        public BarDataImp(int timeFrame, bool updateOnClose)
        {
            this.timeFrame = timeFrame;
            this.updateOnClose = updateOnClose;
            this.bars = new List<BarRecord>();
            this.currentBar = null;
        }

        /// <summary>
        /// Always builds one-minute bars, whatever timeFrame is. A tick compares minute, hour and
        /// date with the last bar, so a tick older than the last bar in a different minute opens a
        /// new bar rather than updating an older one.
        /// </summary>
        public void AddTick(DateTime time, double price, long volume)
        {
            #region Ticker data is streamed in here

            BarRecord bar = null;
            if(this.bars.Count > 0) {
                bar = this.GetBar(this.bars.Count - 1);
            }

            // if empty list or new time
            if(bar == null ||
                bar.Time.Minute != time.Minute ||
                bar.Time.Date != time.Date ||
                bar.Time.Hour != time.Hour) {
                // store current data
                bar = new BarDataImp.BarRecord(time);
                bar.Values[0] = price; //Close
                bar.Values[1] = price; //Open
                bar.Values[3] = price; //Low
                bar.Values[2] = price; //High
                bar.Values[7] = volume; //volume
                this.bars.Add(bar);

            // we already have a data set for this time
            }
            else {
                bar.Values[0] = price; //Close
                bar.Values[3] = Math.Min(price, bar.Values[3]); // Low
                bar.Values[2] = Math.Max(price, bar.Values[2]); // High
                bar.Values[7] += volume; //volume
            }

            // Inform subscribers

            if(this.Update != null)
            {
				                        // Both indexes are the absolute index of the last stored
				                        // bar, for example barOffset 25000 and 25001 stored bars
				                        // give 50000.
				                        this.Update
					(this,
					 new BarUpdateEventArgs(ErrorCode.NoError,
							       "",
							       Operation.Update,
							       null,
							       barOffset + bars.Count - 1,
							       barOffset + bars.Count - 1));
            }

            #endregion
        }

        private BarDataImp.BarRecord OpenExternalBar(int barNo, DateTime time,
            double open, double high, double low, double close, long volume)
        {
            this.currentBar = new BarRecord(barNo, time);
            this.currentBar.Values[1] = open; // open
            this.currentBar.Values[3] = low; // low
            this.currentBar.Values[2] = high; // high
            this.currentBar.Values[7] = volume; // volume
            this.currentBar.Values[0] = close; // close
            this.bars.Add(this.currentBar);

            // Trims only once the list exceeds twice maxBars, then cuts back to maxBars. With
            // maxBars 25000, the 50001st bar removes 25001 entries in one RemoveRange instead of
            // shifting the list on every add.
            while (this.bars.Count > this.maxBars * 2)
            {
                int removeCount = this.bars.Count - this.maxBars;
                this.bars.RemoveRange(0, removeCount);
                // barOffset absorbs the removed count so absolute indexes held by subscribers stay
                // valid.
                this.barOffset += removeCount;
            }
            return this.currentBar;
        }

        /// <summary>
        /// Open and time are ignored. The bar keeps the open and time it was first opened with, and
        /// the other values are replaced, not merged.
        /// </summary>
        private BarDataImp.BarRecord UpdateExternalBar(BarDataImp.BarRecord bar, DateTime time,
            double open, double high, double low, double close, long volume)
        {
            bar.Values[3] = low; // low
            bar.Values[2] = high; // high
            bar.Values[7] = volume; // volume
            bar.Values[0] = close; // close

            return bar;
        }

        /// <summary>
        /// Adds one bar to the end using passed in barNo... do not used with "Add", "AddBar" or
        /// "AddTick" .. Can be used with AddBarExternal
        /// </summary>
        /// <param name="barNo">Typically offset provided by provider plus 1 for each AddBarExternalCall.
        /// Needs to be continuously increasing with ever added bar.</param>
        /// <param name="time">New bar time</param>
        /// <param name="open">New bar open</param>
        /// <param name="high">New bar high</param>
        /// <param name="low">New bar low</param>
        /// <param name="close">New bar close</param>
        /// <param name="volume">New bar volume</param>
        public void AddBarExternal(int barNo, DateTime time, double open,
            double high, double low, double close, long volume)
        {
            #region stream bar data and fire event

            BarDataImp.BarRecord bar = null;
            if (this.bars.Count > 0)
            {
                bar = this.GetBar(this.bars.Count - 1);
            }

            // if empty list or new time, open a new bar
            if (bar == null || bar.BarNumber != barNo)
            {
                this.OpenExternalBar(barNo, time, open,
                    high, low, close, volume);
            }
            else // update existing bar
            {
                this.UpdateExternalBar(bar, time, open,
                    high, low, close, volume);
            }

            // Inform subscribers
            if (this.Update != null)
            {
			        this.Update	(this,
					       new BarUpdateEventArgs(ErrorCode.NoError,
							       "",
							       Operation.Update,
							       null,
							       barOffset + bars.Count - 1,
							       barOffset + bars.Count - 1));
            }
            #endregion

        }


        /// <summary>
        /// Add bar with low, high, close and volume data. Open for bars with a timeframe greater then 1 minute will
        /// be set to the first value of the period.
        /// </summary>
        public void AddBar(DateTime time, double open, double high,
            double low, double close, long volume)
        {
            #region Minute bars
            // The bar being built lives in currentBar and is added to the list only once a later
            // time closes it. Until then it is invisible to Count and the indexers.
            if (this.currentBar == null)
            {
                DateTime barTime;
                // Timeframes above one day, 1440 minutes, anchor the bar at midnight of the first
                // bar's date.
                if (this.timeFrame > 1440)
                {
                    barTime = time.Date;
                }
                else
                {
                    TimeSpan timeOfDay = time.Subtract(time.Date);
                    // Aligns the bar start to a multiple of timeFrame since midnight. With
                    // timeFrame 15 and 10:37:42, 637 minutes floors to 42 periods, giving 630
                    // minutes, that is 10:30.
                    int minutes = (int)(Math.Floor(Math.Floor(timeOfDay.TotalMinutes) / this.timeFrame)) * this.timeFrame;
                    barTime = time.Date.AddMinutes(minutes);
                }

                this.currentBar = new BarRecord(barTime);
                this.currentBar.Values[1] = open; // open
                this.currentBar.Values[3] = low; // low
                this.currentBar.Values[2] = high; // high
                this.currentBar.Values[7] = 0; // volume
            }
            else if (this.currentBar.Time.AddMinutes(this.timeFrame) <= time)
            {
                this.bars.Add(this.currentBar);

                // Inform subscribers that bar is closed
                if (this.Update != null)
                {
                    this.Update
                        (this,
                         new BarUpdateEventArgs(ErrorCode.NoError,
                                               "",
                                               Operation.Update,
                                               null,
                                               barOffset + bars.Count - 1,
                                               barOffset + bars.Count - 1));
                }

                DateTime nextTime = this.currentBar.Time;
                // Steps over empty periods so the new bar starts on the period grid. For example,
                // from 10:30 with timeFrame 15, a time of 11:20 gives 11:15.
                while (nextTime.AddMinutes(this.timeFrame) <= time)
                {
                    nextTime = nextTime.AddMinutes(this.timeFrame);
                }

                this.currentBar = new BarRecord(nextTime);
                this.currentBar.Values[1] = open; // open
                this.currentBar.Values[3] = low; // low
                this.currentBar.Values[2] = high; // high
                this.currentBar.Values[7] = 0; // volume
            }

            // Runs for every call, including the first. Values[7] starts at zero when the bar
            // opens, so each call's volume is counted once.
            this.currentBar.Values[0] = close; // close
            this.currentBar.Values[3] = Math.Min(low, this.currentBar.Values[3]); // low
            this.currentBar.Values[2] = Math.Max(high, this.currentBar.Values[2]); // high
            this.currentBar.Values[7] += volume; // volume
            #endregion
        }

        /// <summary>
        /// Add bar with open, low, high, close and volume data.
        /// </summary>
        public void Add(DateTime time, double open, double high,
            double low, double close, long volume)
        {
            BarDataImp.BarRecord bar = null;
            // With merging, a bar with the same minute as the last stored bar is overwritten, not
            // combined. The comparison ignores seconds.
            if (this.MergeBars)
            {
                if (this.bars.Count > 0)
                {
                    bar = this.GetBar(this.bars.Count - 1);
                }

                // if empty list or new time
                if (bar == null ||
                    bar.Time.Minute != time.Minute ||
                    bar.Time.Date != time.Date ||
                    bar.Time.Hour != time.Hour)
                {
                    bar = new BarDataImp.BarRecord(time);
                    this.bars.Add(bar);
                }
            }
            else
            {
                bar = new BarDataImp.BarRecord(time);
                // Overrides the minute truncation done by the constructor, so unmerged bars keep
                // full time precision.
                bar.Time = time;
                this.bars.Add(bar);
            }
            // Fresh array, so a merged bar loses all earlier values and takes only this call's
            // data.
            bar.Values = new double[9];
            bar.Values[0] = close; // close
            bar.Values[1] = open; // open
            bar.Values[3] = low; // low
            bar.Values[2] = high; // high
            bar.Values[7] = volume; // volume

            // Inform subscribers
            if (this.Update != null)
            {
                this.Update
                    (this,
                     new BarUpdateEventArgs(ErrorCode.NoError,
                                           "",
                                           Operation.Update,
                                           null,
                                           barOffset + bars.Count - 1,
                                           barOffset + bars.Count - 1));
            }
        }

        public event BarUpdateEventHandler Update;

        public int Count
        {
            // Counts trimmed bars too. Valid absolute indexes run from barOffset to Count - 1.
            get { return this.barOffset + this.bars.Count; }
        }

        public double this[int index, int barData]
        {
            get
            {
                try
                {
                    return this.GetBar(index - this.barOffset).Values[barData];
                }
                catch (Exception ex)
                {
                    // An index below the trimmed range returns the oldest kept bar instead of
                    // failing. Any other error is rethrown.
                    if (index - this.barOffset < 0)
                    {
                        return this.GetBar(0).Values[barData];
                    }

                    // throw ex resets the stack trace to this line.
                    throw ex;
                }
            }
        }

        public double this[int barsBack]
        {
            get
            {
                try
                {
                    // barsAgo 0 is the newest stored bar. This returns only the close, slot 0.
                    return this.GetBar(this.Count - this.barOffset - 1 - barsBack).Values[0];
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        public DateTime GetDateTime(int index)
        {
            // No fallback here: an index before barOffset throws.
            return this.GetBar(index - this.barOffset).Time;
        }
        #endregion
        #region Private

        private int timeFrame = 0;
        private bool updateOnClose = false;
        /// <summary>
        /// The list holds at most twice this many bars before trimming.
        /// </summary>
        private int maxBars = 25000;
        private int barOffset = 0;

        private List<BarRecord> bars = new List<BarRecord>();
        private BarDataImp.BarRecord currentBar = null;

        /// <summary>
        /// If true, bars with the same timestamp will be automatically merged. by default this property is set to true.
        /// It can be set to false to improve performance if you know that each timestamp is unique.
        /// </summary>
        public bool MergeBars = true;
        private BarDataImp.BarRecord GetBar(int index)
        {
            return this.bars[index];
        }
        #endregion

    }
}
