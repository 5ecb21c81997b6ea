/*
 * Adds helper methods to the NinjaTrader Indicator base class: cached factories for child
 * indicators, logging, debug data files, and time-of-day checks for trading windows. Each factory
 * first passes its arguments through a shared calc object and reads them back. It then looks for
 * an existing instance in a per-type array, matching on those values and the input series, and
 * only builds, sets up, appends and registers a new child on a miss. The logging methods create
 * one logger per instance on first use and share the static licenseCheckPassed flag and lockToken
 * with the static writers. write_tsdbg writes per-id debug files that CheckTsDebug later reads
 * back through readDebugSeries and ParseLogDate. The time helpers compare bar times, and CanTrade
 * and PauseTime build windows on top of them.
 */
namespace NinjaTrader.Indicator {
    using System;
    using System.IO;
    using System.Reflection;
    using System.Diagnostics;
    using System.Drawing.Drawing2D;
    using System.Xml.Serialization;
    using System.Windows.Forms;
	using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using NinjaTrader.Gui.Chart;
    public abstract partial class Indicator : IndicatorBase {
        /// <summary>
        /// Returns a KAMA child for this input and these three settings, reusing a cached instance
        /// when every setting and the input match.
        /// </summary>
        public KAMA KAMA(NinjaTrader.Data.IDataSeries input, int fast, int period, int slow) {
            // Each value is written into kamaCalc and read back, so any change the property setter
            // makes is both the cache key and the value given to a new instance.
            kamaCalc.Fast = fast;
            fast = kamaCalc.Fast;
            kamaCalc.Period = period;
            period = kamaCalc.Period;
            kamaCalc.Slow = slow;
            slow = kamaCalc.Slow;
            // kamaCache is null until the first KAMA is built. Otherwise the array is searched in
            // order and the first entry whose Fast, Period, Slow and input all match is returned
            // without creating anything.
            if (kamaCache != null)
                for (int idx = 0; idx < kamaCache.Length; idx++)
                    if (kamaCache[idx].Fast == fast && kamaCache[idx].Period == period && kamaCache[idx].Slow == slow && kamaCache[idx].EqualsInput(input))
                        return kamaCache[idx];
            // On a miss the new child takes BarsRequired and CalculateOnBarClose from the host
            // indicator, so the two run with the same bar settings.
            KAMA indicator = new KAMA();
            indicator.BarsRequired = BarsRequired;
            indicator.CalculateOnBarClose = CalculateOnBarClose;
            indicator.Input = input;
            indicator.Fast = fast;
            indicator.Period = period;
            indicator.Slow = slow;
            // SetUp runs only after Input and all settings are assigned.
            indicator.SetUp();
            // The cache grows by exactly one slot per new instance: a cache of 2 is copied into a
            // new array of 3, and the new KAMA takes index 2.
            KAMA[] tmp = new KAMA[kamaCache == null ? 1 : kamaCache.Length + 1];
            if (kamaCache != null)
                kamaCache.CopyTo(tmp, 0);
            tmp[tmp.Length - 1] = indicator;
            kamaCache = tmp;
            // The child is added to Indicators only on a miss, so a repeated call with the same
            // arguments never registers a second copy.
            Indicators.Add(indicator);
            return indicator;
        }
        /// <summary>
        /// Uses this indicator's own Input as the series for the ROC.
        /// </summary>
        public ROC GetRoc(int period) {
            return GetRoc(Input, period);
        }

        /// <summary>
        /// Follows the same normalise, search, create and append steps as KAMA, with Period and the
        /// input series as the only keys.
        /// </summary>
        public ROC GetRoc(NinjaTrader.Data.IDataSeries input, int period) {
            rocCalc.Period = period;
            period = rocCalc.Period;
            if (rocCache != null)
                for (int idx = 0; idx < rocCache.Length; idx++)
                    if (rocCache[idx].Period == period && rocCache[idx].EqualsInput(input))
                        return rocCache[idx];
            ROC indicator = new ROC();
            indicator.BarsRequired = BarsRequired;
            indicator.CalculateOnBarClose = CalculateOnBarClose;
            indicator.Input = input;
            indicator.Period = period;
            indicator.SetUp();
            ROC[] tmp = new ROC[rocCache == null ? 1 : rocCache.Length + 1];
            if (rocCache != null)
                rocCache.CopyTo(tmp, 0);
            tmp[tmp.Length - 1] = indicator;
            rocCache = tmp;
            // Registration comes after the cache update, so the instance is already cached once it
            // is in Indicators.
            Indicators.Add(indicator);
            return indicator;
        }
        /// <summary>
        /// Uses this indicator's own Input as the series for the MAMA.
        /// </summary>
        public MAMA MAMA(double fastLimit, double slowLimit) {
            return MAMA(Input, fastLimit, slowLimit);
        }

        public MAMA MAMA(NinjaTrader.Data.IDataSeries input, double fastLimit, double slowLimit) {
            // Both limits are written into mamaCalc and read back, so any change the property
            // setter makes is used for matching and for the new instance.
            mamaCalc.FastLimit = fastLimit;
            fastLimit = mamaCalc.FastLimit;
            mamaCalc.SlowLimit = slowLimit;
            slowLimit = mamaCalc.SlowLimit;
            // The limits are doubles, so they are compared with a tolerance of double.Epsilon.
            // Only values that are equal or a single smallest step apart reuse an instance; 0.5
            // and 0.5000001 produce two MAMA children.
            if (mamaCache != null)
                for (int idx = 0; idx < mamaCache.Length; idx++)
                    if (Math.Abs(mamaCache[idx].FastLimit - fastLimit) <= double.Epsilon && Math.Abs(mamaCache[idx].SlowLimit - slowLimit) <= double.Epsilon && mamaCache[idx].EqualsInput(input))
                        return mamaCache[idx];
            MAMA indicator = new MAMA();
            indicator.BarsRequired = BarsRequired;
            indicator.CalculateOnBarClose = CalculateOnBarClose;
            indicator.Input = input;
            indicator.FastLimit = fastLimit;
            indicator.SlowLimit = slowLimit;
            indicator.SetUp();
            MAMA[] tmp = new MAMA[mamaCache == null ? 1 : mamaCache.Length + 1];
            if (mamaCache != null)
                mamaCache.CopyTo(tmp, 0);
            tmp[tmp.Length - 1] = indicator;
            mamaCache = tmp;
            Indicators.Add(indicator);
            return indicator;
        }
        /// <summary>
        /// Uses this indicator's own Input as the series for the ADXR.
        /// </summary>
        public ADXR GetAdxr(int interval, int period) {
            return GetAdxr(Input, interval, period);
        }

        /// <summary>
        /// Cached on Interval, Period and the input series. Swapping the two ints, as in (14, 10)
        /// against (10, 14), gives a separate instance because each is compared to its own
        /// property.
        /// </summary>
        public ADXR GetAdxr(NinjaTrader.Data.IDataSeries input, int interval, int period) {
            adxrCalc.Interval = interval;
            interval = adxrCalc.Interval;
            adxrCalc.Period = period;
            period = adxrCalc.Period;
            if (adxrCache != null)
                for (int idx = 0; idx < adxrCache.Length; idx++)
                    if (adxrCache[idx].Interval == interval && adxrCache[idx].Period == period && adxrCache[idx].EqualsInput(input))
                        return adxrCache[idx];
            ADXR indicator = new ADXR();
            indicator.BarsRequired = BarsRequired;
            indicator.CalculateOnBarClose = CalculateOnBarClose;
            indicator.Input = input;
            indicator.Interval = interval;
            indicator.Period = period;
            indicator.SetUp();
            ADXR[] tmp = new ADXR[adxrCache == null ? 1 : adxrCache.Length + 1];
            if (adxrCache != null)
                adxrCache.CopyTo(tmp, 0);
            tmp[tmp.Length - 1] = indicator;
            adxrCache = tmp;
            Indicators.Add(indicator);
            return indicator;
        }
	    // Writes candles
        public Candlechart Candlechart(bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop) {
            // Forwards all thirty flags unchanged, using this indicator's own Input as the series.
            return Candlechart(Input, filter_BearCounterAttack, filter_BearHarami, filter_BearishEngulfing, filter_BearSash, filter_BearSeperatingLine, filter_BullCounterAttack, filter_BullHarami, filter_BullishEngulfing, filter_BullSash, filter_BullSeperatingLine, filter_DarkCloudCover, filter_Doji, filter_EveningStar, filter_FallingThree, filter_FallingWindow, filter_Hammer, filter_HangingMan, filter_HighWave, filter_InvertedHammer, filter_MorningStar, filter_NorthernDoji, filter_Piercing, filter_RisingThree, filter_RisingWindow, filter_ShootingStar, filter_SouthernDoji, filter_ThreeBlackCrows, filter_ThreeWhiteSoldiers, filter_TweezersBottom, filter_TweezersTop);
        }

	    // Writes candles
        public Candlechart Candlechart(NinjaTrader.Data.IDataSeries input, bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop) {
            // Each of the thirty flags is written into candleChartCalc and read back, the same way
            // the numeric factories normalise their settings.
            candleChartCalc.filter_BearCounterAttack = filter_BearCounterAttack;
            filter_BearCounterAttack = candleChartCalc.filter_BearCounterAttack;
            candleChartCalc.filter_BearHarami = filter_BearHarami;
            filter_BearHarami = candleChartCalc.filter_BearHarami;
            candleChartCalc.filter_BearishEngulfing = filter_BearishEngulfing;
            filter_BearishEngulfing = candleChartCalc.filter_BearishEngulfing;
            candleChartCalc.filter_BearSash = filter_BearSash;
            filter_BearSash = candleChartCalc.filter_BearSash;
            candleChartCalc.filter_BearSeperatingLine = filter_BearSeperatingLine;
            filter_BearSeperatingLine = candleChartCalc.filter_BearSeperatingLine;
            candleChartCalc.filter_BullCounterAttack = filter_BullCounterAttack;
            filter_BullCounterAttack = candleChartCalc.filter_BullCounterAttack;
            candleChartCalc.filter_BullHarami = filter_BullHarami;
            filter_BullHarami = candleChartCalc.filter_BullHarami;
            candleChartCalc.filter_BullishEngulfing = filter_BullishEngulfing;
            filter_BullishEngulfing = candleChartCalc.filter_BullishEngulfing;
            candleChartCalc.filter_BullSash = filter_BullSash;
            filter_BullSash = candleChartCalc.filter_BullSash;
            candleChartCalc.filter_BullSeperatingLine = filter_BullSeperatingLine;
            filter_BullSeperatingLine = candleChartCalc.filter_BullSeperatingLine;
            candleChartCalc.filter_DarkCloudCover = filter_DarkCloudCover;
            filter_DarkCloudCover = candleChartCalc.filter_DarkCloudCover;
            candleChartCalc.filter_Doji = filter_Doji;
            filter_Doji = candleChartCalc.filter_Doji;
            candleChartCalc.filter_EveningStar = filter_EveningStar;
            filter_EveningStar = candleChartCalc.filter_EveningStar;
            candleChartCalc.filter_FallingThree = filter_FallingThree;
            filter_FallingThree = candleChartCalc.filter_FallingThree;
            candleChartCalc.filter_FallingWindow = filter_FallingWindow;
            filter_FallingWindow = candleChartCalc.filter_FallingWindow;
            candleChartCalc.filter_Hammer = filter_Hammer;
            filter_Hammer = candleChartCalc.filter_Hammer;
            candleChartCalc.filter_HangingMan = filter_HangingMan;
            filter_HangingMan = candleChartCalc.filter_HangingMan;
            candleChartCalc.filter_HighWave = filter_HighWave;
            filter_HighWave = candleChartCalc.filter_HighWave;
            candleChartCalc.filter_InvertedHammer = filter_InvertedHammer;
            filter_InvertedHammer = candleChartCalc.filter_InvertedHammer;
            candleChartCalc.filter_MorningStar = filter_MorningStar;
            filter_MorningStar = candleChartCalc.filter_MorningStar;
            candleChartCalc.filter_NorthernDoji = filter_NorthernDoji;
            filter_NorthernDoji = candleChartCalc.filter_NorthernDoji;
            candleChartCalc.filter_Piercing = filter_Piercing;
            filter_Piercing = candleChartCalc.filter_Piercing;
            candleChartCalc.filter_RisingThree = filter_RisingThree;
            filter_RisingThree = candleChartCalc.filter_RisingThree;
            candleChartCalc.filter_RisingWindow = filter_RisingWindow;
            filter_RisingWindow = candleChartCalc.filter_RisingWindow;
            candleChartCalc.filter_ShootingStar = filter_ShootingStar;
            filter_ShootingStar = candleChartCalc.filter_ShootingStar;
            candleChartCalc.filter_SouthernDoji = filter_SouthernDoji;
            filter_SouthernDoji = candleChartCalc.filter_SouthernDoji;
            candleChartCalc.filter_ThreeBlackCrows = filter_ThreeBlackCrows;
            filter_ThreeBlackCrows = candleChartCalc.filter_ThreeBlackCrows;
            candleChartCalc.filter_ThreeWhiteSoldiers = filter_ThreeWhiteSoldiers;
            filter_ThreeWhiteSoldiers = candleChartCalc.filter_ThreeWhiteSoldiers;
            candleChartCalc.filter_TweezersBottom = filter_TweezersBottom;
            filter_TweezersBottom = candleChartCalc.filter_TweezersBottom;
            candleChartCalc.filter_TweezersTop = filter_TweezersTop;
            filter_TweezersTop = candleChartCalc.filter_TweezersTop;
            // A cached Candlechart is reused only when all thirty flags and the input match.
            // Changing any single flag, such as filter_Doji from false to true, leads to a new
            // instance and a new array slot.
            if (candlechartCache != null)
                for (int idx = 0; idx < candlechartCache.Length; idx++)
                    if (candlechartCache[idx].filter_BearCounterAttack == filter_BearCounterAttack && candlechartCache[idx].filter_BearHarami == filter_BearHarami && candlechartCache[idx].filter_BearishEngulfing == filter_BearishEngulfing && candlechartCache[idx].filter_BearSash == filter_BearSash && candlechartCache[idx].filter_BearSeperatingLine == filter_BearSeperatingLine && candlechartCache[idx].filter_BullCounterAttack == filter_BullCounterAttack && candlechartCache[idx].filter_BullHarami == filter_BullHarami && candlechartCache[idx].filter_BullishEngulfing == filter_BullishEngulfing && candlechartCache[idx].filter_BullSash == filter_BullSash && candlechartCache[idx].filter_BullSeperatingLine == filter_BullSeperatingLine && candlechartCache[idx].filter_DarkCloudCover == filter_DarkCloudCover && candlechartCache[idx].filter_Doji == filter_Doji && candlechartCache[idx].filter_EveningStar == filter_EveningStar && candlechartCache[idx].filter_FallingThree == filter_FallingThree && candlechartCache[idx].filter_FallingWindow == filter_FallingWindow && candlechartCache[idx].filter_Hammer == filter_Hammer && candlechartCache[idx].filter_HangingMan == filter_HangingMan && candlechartCache[idx].filter_HighWave == filter_HighWave && candlechartCache[idx].filter_InvertedHammer == filter_InvertedHammer && candlechartCache[idx].filter_MorningStar == filter_MorningStar && candlechartCache[idx].filter_NorthernDoji == filter_NorthernDoji && candlechartCache[idx].filter_Piercing == filter_Piercing && candlechartCache[idx].filter_RisingThree == filter_RisingThree && candlechartCache[idx].filter_RisingWindow == filter_RisingWindow && candlechartCache[idx].filter_ShootingStar == filter_ShootingStar && candlechartCache[idx].filter_SouthernDoji == filter_SouthernDoji && candlechartCache[idx].filter_ThreeBlackCrows == filter_ThreeBlackCrows && candlechartCache[idx].filter_ThreeWhiteSoldiers == filter_ThreeWhiteSoldiers && candlechartCache[idx].filter_TweezersBottom == filter_TweezersBottom && candlechartCache[idx].filter_TweezersTop == filter_TweezersTop && candlechartCache[idx].EqualsInput(input))
                        return candlechartCache[idx];
            // The new instance takes the host's BarsRequired and CalculateOnBarClose, then each
            // flag, and SetUp runs last.
            Candlechart indicator = new Candlechart();
            indicator.BarsRequired = BarsRequired;
            indicator.CalculateOnBarClose = CalculateOnBarClose;
            indicator.Input = input;
            indicator.filter_BearCounterAttack = filter_BearCounterAttack;
            indicator.filter_BearHarami = filter_BearHarami;
            indicator.filter_BearishEngulfing = filter_BearishEngulfing;
            indicator.filter_BearSash = filter_BearSash;
            indicator.filter_BearSeperatingLine = filter_BearSeperatingLine;
            indicator.filter_BullCounterAttack = filter_BullCounterAttack;
            indicator.filter_BullHarami = filter_BullHarami;
            indicator.filter_BullishEngulfing = filter_BullishEngulfing;
            indicator.filter_BullSash = filter_BullSash;
            indicator.filter_BullSeperatingLine = filter_BullSeperatingLine;
            indicator.filter_DarkCloudCover = filter_DarkCloudCover;
            indicator.filter_Doji = filter_Doji;
            indicator.filter_EveningStar = filter_EveningStar;
            indicator.filter_FallingThree = filter_FallingThree;
            indicator.filter_FallingWindow = filter_FallingWindow;
            indicator.filter_Hammer = filter_Hammer;
            indicator.filter_HangingMan = filter_HangingMan;
            indicator.filter_HighWave = filter_HighWave;
            indicator.filter_InvertedHammer = filter_InvertedHammer;
            indicator.filter_MorningStar = filter_MorningStar;
            indicator.filter_NorthernDoji = filter_NorthernDoji;
            indicator.filter_Piercing = filter_Piercing;
            indicator.filter_RisingThree = filter_RisingThree;
            indicator.filter_RisingWindow = filter_RisingWindow;
            indicator.filter_ShootingStar = filter_ShootingStar;
            indicator.filter_SouthernDoji = filter_SouthernDoji;
            indicator.filter_ThreeBlackCrows = filter_ThreeBlackCrows;
            indicator.filter_ThreeWhiteSoldiers = filter_ThreeWhiteSoldiers;
            indicator.filter_TweezersBottom = filter_TweezersBottom;
            indicator.filter_TweezersTop = filter_TweezersTop;
            indicator.SetUp();
            // The array grows by one, as in the other factories, before the instance is registered
            // in Indicators.
            Candlechart[] tmp = new Candlechart[candlechartCache == null ? 1 : candlechartCache.Length + 1];
            if (candlechartCache != null)
                candlechartCache.CopyTo(tmp, 0);
            tmp[tmp.Length - 1] = indicator;
            candlechartCache = tmp;
            Indicators.Add(indicator);
            return indicator;
        }

        //
        // LOGGING 
        //

        [XmlIgnore()]
		[Browsable(false)]
        public bool EnableTrace
        {
            // Reads the static licenseCheckPassed flag, which msglog also reads, so the value is
            // shared by every indicator instance.
            get {
                 return licenseCheckPassed;
            }
            set {
                // Setting the value on one instance changes the flag for all instances. Only this
                // instance's existing logger is updated here, while loggers created later copy the
                // flag when log or error builds them.
                licenseCheckPassed = value;
                // When no logger exists yet, the new value takes effect when log or error creates
                // one.
                if (logger != null)
                    logger.logToTrace = value;
            }
        }


        // WriteDataLogEntry writes log to log/ntDataLog.txt, which
        // is then used to debug TS,  Mimics the TS log
        internal void WriteDataLogEntry()
        {
            // lockToken is also used by the static WriteLogLine, so both writers take turns on the
            // same ntDataLog.txt file across all instances.
            lock (lockToken) {
                // On bar 0 the file is opened without append, so each run starts a fresh file, and
                // later bars add lines to it.
                using (StreamWriter sw = new StreamWriter(NinjaTrader.Cbi.Core.UserDataDir + @"\log\ntDataLog.txt", (CurrentBar > 0) ? true : false)) {
                    // Each line has the bar time and the bar's open, high, low, close and volume,
                    // separated by semicolons, for example 2010.09.27
                    // 03:50:00;1.5;1.6;1.4;1.55;300.
                    sw.WriteLine(String.Format("{0};{1};{2};{3};{4};{5}",
                            Time[0].ToString("yyyy.MM.dd HH:mm:ss"), Open[0], High[0], Low[0], Close[0], Volume[0]));
                }
            }
        }

        //
        // This is overload of log
		public void log(String msg, params object[] args) {
		    // The logger is created on first use, named after the concrete indicator type, and
		    // takes the current trace flag.
		    if (logger == null) {
				logger = new Final.Logger(GetType().Name, "IND", "IND");
				logger.logToTrace = licenseCheckPassed;
			}
		    // Skipping one frame drops log itself, so frame 0 is the method that called log.
		    StackTrace stackTrace = new StackTrace(1);     // get call stack
		    StackFrame stackFrame = stackTrace.GetFrame(0);  // get method calls (frames)
		    // The context becomes the caller's full type name plus its method name, for example
		    // NinjaTrader.Indicator.X.OnBarUpdate, and is stored on the shared logger before each
		    // message.
		    string named = stackFrame.GetMethod().DeclaringType.FullName + "." + stackFrame.GetMethod().Name;
			logger.Context = named;
		    // msg is a composite format string, so its placeholders must match args; String.Format
		    // throws a FormatException to the caller if a placeholder such as {1} has no matching
		    // argument.
		    string finalmsg = String.Format(msg,args);
		    logger.LogMessage("INFO",finalmsg);
		}

		/// <summary>
		/// Same steps as log, with the same lazy logger and caller context, but the message is
		/// written at ERR level.
		/// </summary>
		public void error(String msg, params object[] args) {
		    if (logger == null) {
				logger = new Final.Logger(GetType().Name, "IND", "IND");
				logger.logToTrace = licenseCheckPassed;
			}
		    StackTrace stackTrace = new StackTrace(1);     // get call stack
		    StackFrame stackFrame = stackTrace.GetFrame(0);  // get method calls (frames)
		    string named = stackFrame.GetMethod().DeclaringType.FullName + "." + stackFrame.GetMethod().Name;
			logger.Context = named;
		    string finalmsg = String.Format(msg, args);
		    logger.LogMessage("ERR", finalmsg);
		}


        /// <summary>
        /// Writes the message, exception text and stack trace both to this indicator's logger and
        /// to the NinjaTrader log at Error level.
        /// </summary>
        protected void LogException(string msg, Exception ex)
        {
            // Any exception raised while reporting is swallowed, so LogException never throws into
            // the caller and later lines are skipped once one fails.
            try {

              // These calls come through log, so the logged context is LogException, not the
              // method that caught the exception.
              log("ERROR: {0} dbg={1} CurrentBar={2}", msg, debugTag, CurrentBar);
              log("ERROR: {0}", ex.ToString());
              log("ERROR: {0}", ex.StackTrace.ToString());

              // strategy logs
              Log(string.Format("ERROR: {0} dbg={1}", msg, debugTag), NinjaTrader.Cbi.LogLevel.Error);
               Log(string.Format("ERROR: {0}" ,ex.ToString()), NinjaTrader.Cbi.LogLevel.Error);
               Log(string.Format("ERROR: {0}" ,ex.StackTrace.ToString()), NinjaTrader.Cbi.LogLevel.Error);

	        } catch (Exception ) {}
        }


         /// <summary>
         /// Static version of log that takes an explicit module name and the shared trace flag, for
         /// use where no instance logger is at hand.
         /// </summary>
         public static void msglog(string module, String msg, params object[] args) {
            Final.Logger.log(module, licenseCheckPassed, msg, args);
          }

        // WriteLogLine writes log to log/ntDataLog.txt, which
        // is then used to debug TS,  Mimics the TS log
        internal static void WriteLogLine(string message, string filename) {
            // Shares the static lockToken with WriteDataLogEntry so that the two writers never
            // interleave lines in the file.
            lock (lockToken) {
                // Always appends to the fixed ntDataLog.txt path. The filename argument does not
                // choose the file; it is written as the third field of the line, after the
                // wall-clock time and the message.
                using (StreamWriter sw = new StreamWriter(NinjaTrader.Cbi.Core.UserDataDir + @"\log\ntDataLog.txt", true)) {
                    sw.WriteLine(String.Format("{0};{1};{2}", DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"), message, filename));
                }
            }
        }

        //
        // write value of indicator by bar building up a reference set of data in a file:
		public void write_tsdbg(double id, double value)
		{
			// The id is formatted with two decimals, so id 3 gives the file ind_data.DEBUG3.00.txt
			// in DataDirectory, and ids 3 and 3.001 share one file.
			String path = String.Format(this.DataDirectory + "ind_data.DEBUG{0:F2}.txt", id);
             // ValueByPrice works as a set of ids already written by this instance: the first
             // write for an id truncates its file and later writes append to it.
             bool append = this.ValueByPrice.ContainsKey(id);
             if (!append) {
                this.ValueByPrice.Add(id, id);
             }
            using (StreamWriter sw = new StreamWriter(path, append)) {
                // Lines are written as time,value with the time in yyyy.MM.dd HH:mm:ss, which
                // ParseLogDate reads back through its dotted, 19-character branch.
                sw.WriteLine("{0},{1}", Time[0].ToString("yyyy.MM.dd HH:mm:ss"), value);
            }
		}

        //
        // check equalness of indicator values by comparing with TS data built earlier via write_tsdbg...
        public bool CheckTsDebug(double id, double value) {
            // Each id's file is read at most once per instance. The parsed series is kept in
            // LORVEVEX_NASDAQ_Backtest_Data under that id.
            if (!LORVEVEX_NASDAQ_Backtest_Data.ContainsKey(id)) {
                string path = String.Format(this.DataDirectory + "ind_data.DEBUG{0:F2}.txt", id);
                FileInfo info = new FileInfo(path);
                Dictionary<DateTime, double> debugseries;
                if (info.Exists) {
                    debugseries = readDebugSeries((info).FullName);
                } else {
                    // A missing file is logged once and cached as an empty series, so later calls
                    // for that id report no mismatches and do not look for the file again.
                    log("TradeStation Debug file not found DEBUG{0:F2}", id);
                    debugseries = new Dictionary<DateTime, double>();
                }
                LORVEVEX_NASDAQ_Backtest_Data.Add(id, debugseries);
            }
            Dictionary<DateTime, double> tsdbgseries = LORVEVEX_NASDAQ_Backtest_Data[id];
            // Only bars whose time appears in the file are compared; other bars are passed over
            // without a message.
            if (tsdbgseries.ContainsKey(Time[0])) {
                // Values differing by more than 0.000001 are reported, for example 1.2345 in the
                // file against 1.2346 computed.
                if (Math.Abs(tsdbgseries[Time[0]] - value) > 0.000001) {
                    string tag = String.Format("DEBUG{0:F2}", id);
                    // The mismatch goes to msglog under the tag DEBUG3.00 for id 3, with the bar
                    // time, CurrentBar and both values to six decimals.
                    msglog(tag, "{0} cb {1}    {2:F6} != {3:F6}", Time[0], CurrentBar, tsdbgseries[Time[0]], value);
                }
            }
            // The result is true whether or not the values matched; mismatches show up only in the
            // log.
            return true;
        }

        //
        // function to parse string as a datetime.  The TradeStation isn't standard and requires
        // alternative methods
        public DateTime ParseLogDate(string val) {
            // Every branch below either assigns t or throws, so MinValue is never returned.
            DateTime t = DateTime.MinValue;
            // A slash at any position after the first marks the month/day/year form with a
            // four-digit time after a space, such as 09/27/2010 1453.
            if (val.IndexOf('/') > 0) {
                // 09/27/2010 1453
                string[] valparts = val.Split(' ');
                t = DateTime.ParseExact(valparts[0], "MM/dd/yyyy", CultureInfo.InvariantCulture);
                // The time of day is read as an integer hhmm: 1453 gives hour 1453 / 100 = 14 and
                // minute 1453 % 100 = 53. Seconds are set to 0.
                int tod = Convert.ToInt32(valparts[1]);
                t = new DateTime(t.Year, t.Month, t.Day, tod / 100, tod % 100, 0);
                return t;
            } else if (val.IndexOf('.') > 0) {
                // 2010.09.27 03:50:00
                if (val.Length == 16) {
                    // A 16-character dotted value has no seconds, as in 2010.09.27 03:50. Longer
                    // values must match the form with seconds.
                    t = DateTime.ParseExact(val, "yyyy.MM.dd HH:mm", CultureInfo.InvariantCulture);
                } else {
                    t = DateTime.ParseExact(val, "yyyy.MM.dd HH:mm:ss", CultureInfo.InvariantCulture);
                }
            } else if (val.Length <= 11) {
                // Values of 11 characters or fewer are read as a date plus minutes only, so
                // 20100927 50 gives 00:50 on that day.
                t = DateTime.ParseExact(val, "yyyyMMdd mm", CultureInfo.InvariantCulture);
            } else {
                // Otherwise the date is followed by hhmm, so 20100927 1453 gives 14:53. Any value
                // that fits none of these patterns throws a FormatException.
                t = DateTime.ParseExact(val, "yyyyMMdd HHmm", CultureInfo.InvariantCulture);
            }
            return t;
        }

        //
        // read a TradeStation generated debug log
        public Dictionary<DateTime, double> readDebugSeries(string fileName) {
            // Maps each bar time to its logged value, one entry per distinct time.
            Dictionary<DateTime, double> tsdbg = new Dictionary<DateTime, double>();

            using (StreamReader csv = new StreamReader(fileName)) {
                // Peek returns -1 at the end of the stream, which ends the loop after the last
                // line.
                while (csv.Peek() >= 0) {
                    string line = csv.ReadLine();
                    // Only the first two comma-separated fields are used. A line without a comma
                    // makes vals[1] throw, and a blank line reaches ParseLogDate as an empty
                    // string and throws there.
                    string[] vals = line.Split(',');
                    // Lines whose time field is exactly invalid time are skipped.
                    if (vals[0] == "invalid time")
                        continue;
                    DateTime dt = ParseLogDate(vals[0]);
                    double val = Convert.ToDouble(vals[1]);
                    // A repeated time with the same value is ignored. The same time with a
                    // different value throws and stops the whole read.
                    if (!tsdbg.ContainsKey(dt)) {
                        tsdbg.Add(dt, val);
                    } else {
                        if (val != tsdbg[dt]) {
                            throw new Exception("Duplicate values with different value");
                        }
                    }
                }
            }
            return tsdbg;
        }

        /// <summary>
        /// rounds price to tick size by calling master instrument method
        /// </summary>
        public double RoundPrice(double price) {
            // Delegates to the instrument's master definition, so the result depends on Bars being
            // loaded.
            return Bars.Instrument.MasterInstrument.Round2TickSize(price);
        }


        // drag style event handling, does not always work
        protected void DragSeries(DataSeries series) {
            // calculated series are dragged to next ticks
            if (CurrentBar > 0)
                series.Set(series[1]);
        }

        /// <summary>
        /// Both DragSeries overloads copy the previous bar's value into the current bar. On bar 0
        /// there is no previous value, so the series is left unset.
        /// </summary>
        protected void DragSeries(BoolSeries series) {
            // boolean series are dragged to next ticks
            if (CurrentBar > 0)
                series.Set(series[1]);
        }


        /// <summary>
        /// Turns a chart x pixel into a bar index by calling a non-public chart method. It returns
        /// 0 when that method is absent, fails or reports -1.
        /// </summary>
        protected int GetBarIdxByX(int x) {
            int index = 0;

            try {
                // The method is private or internal to the chart control, so it is looked up by
                // name through reflection on the runtime type.
                BindingFlags getIndicatorInstanceFieldBindingFlags = BindingFlags.Instance | BindingFlags.NonPublic;
                Type chartControlType = ChartControl.GetType();
                MethodInfo getBarIdxByXNonEquidistantMethodInfo = chartControlType.GetMethod("GetBarIdxByXNonEquidistant", getIndicatorInstanceFieldBindingFlags);

                if (getBarIdxByXNonEquidistantMethodInfo == null) {
                    log("Failed to get MethodInfo");
                } else {
                    // Invoke wraps any error raised inside the target in a
                    // TargetInvocationException, so the message logged below is the wrapper's
                    // message.
                    object TmpVar0 = getBarIdxByXNonEquidistantMethodInfo.Invoke(ChartControl, new object[] { Bars, x });
                    index = (int)TmpVar0;
                    // -1 from the chart is mapped to 0, so callers always receive an index of 0 or
                    // more.
                    if (index == -1) {
                        index = 0;
                    }
                }
            } catch (Exception ex) {
                // A null ChartControl or a failed call ends up here, and the index stays 0.
                log("GetBarIdxByX: Eat exception, {0}", ex.Message);
            }
            return index;
        }

        //
        /// <summary>
        /// formats price to instrument specific format
        /// </summary>
        public string FormatPrice(double price) {
            // Delegates to the master instrument, so the text follows that instrument's price
            // format.
            return Bars.Instrument.MasterInstrument.FormatPrice(price);
        }

        //
        /// <summary>
        /// returns true if current bar times less than specified bar time, during historical or as per bar close,  otherwise just current bar...
        /// </summary>
        protected bool TimeLE(System.TimeSpan time) {
            // In bar-close or historical mode the current bar's time is tested. In real-time tick
            // mode the previous bar's time is used, which needs at least two bars. The test is
            // strict: with 15:00, a bar at 14:59 passes and one at 15:00 does not.
            if (CalculateOnBarClose || Historical)
                return Time[0].TimeOfDay < time;
            else
                return Time[1].TimeOfDay < time;
        }

        // Looks at the bar that was barsAgo and returns true if it was before the time
      protected bool TimeLE(int barsAgo, TimeSpan time)
      {
           // Same as the single-argument TimeLE, but offset by barsAgo; in real-time tick mode it
           // reads one bar further back, at barsAgo + 1.
           if (CalculateOnBarClose || Historical)
                 return Time[barsAgo].TimeOfDay < time;
           else
                 return Time[barsAgo + 1].TimeOfDay < time;
      }

        //
        /// <summary>
        /// returns true if current bar times greater than specified bar time
        /// </summary>
        protected bool TimeGT(System.TimeSpan time) {
            // Unlike TimeLE and TimeGE, this always uses the current bar's time whatever the
            // calculation mode, and equal times return false.
            return Time[0].TimeOfDay > time;
        }

        //
        /// <summary>
        /// returns true if current bar times greater than or equals specified bar time
        /// </summary>
        protected bool TimeGE(System.TimeSpan time) {
            // In real-time tick mode the previous bar's time is used: an exact match counts only
            // on the first tick of a bar, and otherwise the time must be strictly later.
            if (CalculateOnBarClose || Historical)
                return Time[0].TimeOfDay >= time;
            else
                if (Time[1].TimeOfDay == time && FirstTickOfBar)
                    return true;
                else
                    return Time[1].TimeOfDay > time;
        }

        //
        //
        /// <summary>
        ///  Can trade function
        ///   In run/game mode:  Bar time is one min earlier than actual price data time
        ///   In CalculateOnBarClose = false,   time[0] is end time of bar, otherwise beginning (not intuitive)
        /// </summary>
        public bool CanTrade(System.TimeSpan startTime, System.TimeSpan endTime) {
            // Equal start and end times mean there is no window, so trading is allowed at any
            // time.
            if (startTime == endTime) {   // equal,  always can
                return true;
            } else if (endTime > startTime) {    // both same day
                // Same-day window: in bar-close mode, with 09:30 to 16:00, a bar at 09:30 passes
                // and a bar at 16:00 does not, because TimeLE is strict.
                if (TimeGE(startTime) && TimeLE(endTime))
                    return true;
            } else if (endTime < startTime) {    // end day is day after start day
                // Window crossing midnight: with 22:00 to 06:00, a bar at 23:00 passes on the
                // start test and one at 05:00 on the end test, while one at 12:00 fails both.
                if (TimeGE(startTime) || TimeLE(endTime))
                    return true;
            }
            // Reached only when the current bar falls outside the window.
            return false;
        }


        //
        //
        /// <summary>
        ///  Pause time function
        ///   returns true if the current bar time lies after begin and at or before end
        /// </summary>
        protected bool PauseTime(System.TimeSpan begin, System.TimeSpan end) {

            // Unlike CanTrade, equal times mean no pause at all. The window is tested on the
            // current bar's time only, with begin excluded and end included.
            if (begin == end)
                return false;   // no check

            // both on same day
            if (end > begin && Time[0].TimeOfDay > begin && Time[0].TimeOfDay <= end)
                return true;

            // next day,  end time is in next day
            if (end < begin && (Time[0].TimeOfDay > begin || Time[0].TimeOfDay <= end)) {
                return true;
            }
            // Reached when the bar is outside the pause. With 12:00 to 13:00, 12:00 returns false
            // while 12:30 and 13:00 return true; with 23:00 to 01:00, 23:30 and 00:30 return true.
            return false;
        }
    }
}
