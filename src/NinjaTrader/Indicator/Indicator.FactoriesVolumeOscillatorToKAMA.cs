/*
 * Supplies factory methods on the host indicator that hand out shared child indicator instances,
 * one or two overloads per indicator type. Each overload that takes a series first writes its
 * parameters into a per-type calc or template object and reads them back. It then scans that
 * type's cache array for an instance with matching parameters whose EqualsInput accepts the
 * series, and returns the first match. On a miss it builds a new instance, copies host settings,
 * sets Input and parameters, calls SetUp, appends it to the cache and adds it to Indicators.
 * Overloads without a series pass the host's own Input.
 */
using System;
using System.Drawing.Drawing2D;
using NinjaTrader.Data;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Extensible library of indicators and/or tools for use by other indicators and NinjaTrader itself.
	/// </summary>
	public abstract partial class Indicator : NinjaTrader.Indicator.IndicatorBase
	{
      #region VolumeOscillator
      /// <summary>
      /// Returns the VolumeOscillator for this series, Fast and Slow, creating it on the first
      /// request. Later calls with equal arguments get the same object, so a property changed
      /// through one caller's reference is seen by every other holder of that instance.
      /// </summary>
      public VolumeOscillator VolumeOscillator(NinjaTrader.Data.IDataSeries input, int fast, int slow)
      {
         // Writing each argument into volumeOscillatorCalc and reading it back means the search
         // and the new instance use the value as the property stores it, not the raw argument. Two
         // different arguments that the setter stores as the same value therefore share one cached
         // instance.
         volumeOscillatorCalc.Fast = fast;
         fast = volumeOscillatorCalc.Fast;
         volumeOscillatorCalc.Slow = slow;
         slow = volumeOscillatorCalc.Slow;

         // A null cache means no VolumeOscillator has been created through this method yet, so the
         // scan is skipped. Otherwise the scan is linear in creation order, and an entry is reused
         // only if both periods are equal and EqualsInput accepts the series.
         if(volumeOscillatorCache != null)
            for (int idx = 0; idx < volumeOscillatorCache.Length; idx++)
               if (volumeOscillatorCache[idx].Fast == fast && volumeOscillatorCache[idx].Slow == slow && volumeOscillatorCache[idx].EqualsInput(input))
                  return volumeOscillatorCache[idx];

         // No entry matched, so a new instance is built. If SetUp or a setter throws, the
         // exception leaves before the cache and Indicators change, so nothing partly configured
         // is stored.
         VolumeOscillator indicator = new VolumeOscillator();
         // BarsRequired and CalculateOnBarClose are taken from the host only at creation. A cache
         // hit returns the instance as first built and does not copy these values again.
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Fast = fast;
         indicator.Slow = slow;
         // SetUp runs after Input and both periods are assigned, so it sees the final
         // configuration of this instance.
         indicator.SetUp();

         // The cache grows by exactly one slot per miss. A null cache yields a one-element array.
         // Otherwise the old entries are copied into an array one longer and the new instance
         // takes the last slot. Example: with two cached entries, a third distinct request
         // allocates length 3, copies indices 0 and 1, and stores the new one at index 2.
         VolumeOscillator[] tmp = new VolumeOscillator[volumeOscillatorCache == null ? 1 : volumeOscillatorCache.Length + 1];
         if (volumeOscillatorCache != null)
            volumeOscillatorCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         // The field moves to the new array only after its last slot holds the new instance, so
         // the array it points to has no empty slot.
         volumeOscillatorCache = tmp;
         // Registration happens right after caching, so each instance created here sits in both
         // the cache and the host's Indicators collection.
         Indicators.Add(indicator);

         // The caller gets the same reference that was cached. A repeat call with equal arguments
         // returns this object from the scan above.
         return indicator;
      }
      #endregion

      #region TRIX
      /// <summary>
      /// Uses the host's Input as the series, so TRIX(14, 3) called twice on one host returns the
      /// same instance.
      /// </summary>
      public TRIX TRIX(int period, int signalPeriod)
      {
         return TRIX(Input, period, signalPeriod);
      }

      /// <summary>
      /// Follows the lookup-or-create pattern, keyed on Period, SignalPeriod and the series.
      /// </summary>
      public TRIX TRIX(NinjaTrader.Data.IDataSeries input, int period, int signalPeriod)
      {
         // Both values go through trixCalc before comparison, so the cached Period and
         // SignalPeriod are always in the form the properties store.
         trixCalc.Period = period;
         period = trixCalc.Period;
         trixCalc.SignalPeriod = signalPeriod;
         signalPeriod = trixCalc.SignalPeriod;

         // Every key must match for reuse. TRIX(14, 3) and TRIX(14, 5) on one series become two
         // separate cached instances, each with its own SetUp.
         if(trixCache != null)
            for (int idx = 0; idx < trixCache.Length; idx++)
               if (trixCache[idx].Period == period && trixCache[idx].SignalPeriod == signalPeriod && trixCache[idx].EqualsInput(input))
                  return trixCache[idx];

         TRIX indicator = new TRIX();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SignalPeriod = signalPeriod;
         // Input, Period and SignalPeriod are all set before SetUp, matching the order used by the
         // other parameterized factories here.
         indicator.SetUp();

         // The array is reallocated on every miss, so the cost grows with the number of distinct
         // TRIX configurations requested.
         TRIX[] tmp = new TRIX[trixCache == null ? 1 : trixCache.Length + 1];
         if (trixCache != null)
            trixCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         trixCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region SUM
      /// <summary>
      /// Forwards the host's Input, making SUM(period) equivalent to SUM(Input, period).
      /// </summary>
      public SUM SUM(int period)
      {
         return SUM(Input, period);
      }

      /// <summary>
      /// Returns the cached SUM for this series and period, creating and registering it on a miss.
      /// </summary>
      public SUM SUM(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through sumCalc so the lookup and the new instance agree on
         // its stored value.
         sumCalc.Period = period;
         period = sumCalc.Period;

         // Example: if the cache holds one SUM with period 10 on series A, SUM(A, 10) returns
         // index 0. SUM(B, 10) fails EqualsInput, and SUM(A, 20) fails the period test, so each of
         // those adds a new entry.
         if(sumCache != null)
            for (int idx = 0; idx < sumCache.Length; idx++)
               if (sumCache[idx].Period == period && sumCache[idx].EqualsInput(input))
                  return sumCache[idx];

         SUM indicator = new SUM();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         // A first SUM request finds a null cache and gets a one-element array. Each further
         // distinct request adds one slot.
         SUM[] tmp = new SUM[sumCache == null ? 1 : sumCache.Length + 1];
         if (sumCache != null)
            sumCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         sumCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region Bollinger
      /// <summary>
      /// Passes the host's Input, so Bollinger(2, 20) is the same lookup as Bollinger(Input, 2,
      /// 20).
      /// </summary>
      public Bollinger Bollinger(double numStdDev, int period)
      {
         return Bollinger(Input, numStdDev, period);
      }

      /// <summary>
      /// Looks up or creates a Bollinger keyed on NumStdDev, Period and the series.
      /// </summary>
      public Bollinger Bollinger(NinjaTrader.Data.IDataSeries input, double numStdDev, int period)
      {
         // NumStdDev is stored through bollingerCalc first, so a double the setter stores
         // differently is compared in its stored form.
         bollingerCalc.NumStdDev = numStdDev;
         numStdDev = bollingerCalc.NumStdDev;
         bollingerCalc.Period = period;
         period = bollingerCalc.Period;

         // NumStdDev is a double and is compared by absolute difference against double.Epsilon,
         // the smallest positive double. In effect only equal values match, so 2.0 and 2.0000001
         // produce two instances.
         if(bollingerCache != null)
            for (int idx = 0; idx < bollingerCache.Length; idx++)
               if (Math.Abs(bollingerCache[idx].NumStdDev - numStdDev) <= double.Epsilon && bollingerCache[idx].Period == period && bollingerCache[idx].EqualsInput(input))
                  return bollingerCache[idx];

         Bollinger indicator = new Bollinger();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.NumStdDev = numStdDev;
         indicator.Period = period;
         // SetUp runs once here per distinct configuration. Cache hits skip it entirely.
         indicator.SetUp();

         Bollinger[] tmp = new Bollinger[bollingerCache == null ? 1 : bollingerCache.Length + 1];
         if (bollingerCache != null)
            bollingerCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         bollingerCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region APZ
      /// <summary>
      /// Passes the host's Input through to the series overload.
      /// </summary>
      public APZ APZ(double bandPct, int period)
      {
         return APZ(Input, bandPct, period);
      }

      /// <summary>
      /// Looks up or creates an APZ keyed on BandPct, Period and the series.
      /// </summary>
      public APZ APZ(NinjaTrader.Data.IDataSeries input, double bandPct, int period)
      {
         // Both values are normalized through apzCalc before use, in the same order as they are
         // compared below.
         apzCalc.BandPct = bandPct;
         bandPct = apzCalc.BandPct;
         apzCalc.Period = period;
         period = apzCalc.Period;

         // BandPct is a double and matches only when it differs from the cached value by at most
         // double.Epsilon, which in practice means exact equality.
         if(apzCache != null)
            for (int idx = 0; idx < apzCache.Length; idx++)
               if (Math.Abs(apzCache[idx].BandPct - bandPct) <= double.Epsilon && apzCache[idx].Period == period && apzCache[idx].EqualsInput(input))
                  return apzCache[idx];

         APZ indicator = new APZ();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.BandPct = bandPct;
         indicator.Period = period;
         indicator.SetUp();

         // Growing the array by one on each miss keeps the entries in creation order, which is
         // also the order the scan above visits them.
         APZ[] tmp = new APZ[apzCache == null ? 1 : apzCache.Length + 1];
         if (apzCache != null)
            apzCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         apzCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion


      #region MTPInternal
      /// <summary>
      /// Passes the host's Input along with all fifteen settings unchanged.
      /// </summary>
      public MTPInternal MTPInternal(bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound)
      {
         return MTPInternal(Input, barConditions, barLimit, commision, debugLogging, displayIntSetup, displayMjrDPSetup, displayMjrSetup, displayTS4, filterRR, filterSTF, filterTwoPlusTwo, minRRRatio, retraceLimit, signalAlert, signalAlertSound);
      }

      /// <summary>
      /// Returns the MTPInternal matching all fifteen settings and the series. A difference in any
      /// single flag, such as DebugLogging, produces a separate instance with its own SetUp.
      /// </summary>
      public MTPInternal MTPInternal(NinjaTrader.Data.IDataSeries input, bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound)
      {
         // mtpInternalTemplate plays the role the calc objects play in the other factories. Each
         // setting is written and read back, so the stored form is what gets compared and copied.
         mtpInternalTemplate.BarConditions = barConditions;
         barConditions = mtpInternalTemplate.BarConditions;
         mtpInternalTemplate.BarLimit = barLimit;
         barLimit = mtpInternalTemplate.BarLimit;
         mtpInternalTemplate.Commision = commision;
         commision = mtpInternalTemplate.Commision;
         mtpInternalTemplate.DebugLogging = debugLogging;
         debugLogging = mtpInternalTemplate.DebugLogging;
         mtpInternalTemplate.DisplayIntSetup = displayIntSetup;
         displayIntSetup = mtpInternalTemplate.DisplayIntSetup;
         mtpInternalTemplate.DisplayMjrDPSetup = displayMjrDPSetup;
         displayMjrDPSetup = mtpInternalTemplate.DisplayMjrDPSetup;
         mtpInternalTemplate.DisplayMjrSetup = displayMjrSetup;
         displayMjrSetup = mtpInternalTemplate.DisplayMjrSetup;
         mtpInternalTemplate.DisplayTS4 = displayTS4;
         displayTS4 = mtpInternalTemplate.DisplayTS4;
         mtpInternalTemplate.FilterRR = filterRR;
         filterRR = mtpInternalTemplate.FilterRR;
         mtpInternalTemplate.FilterSTF = filterSTF;
         filterSTF = mtpInternalTemplate.FilterSTF;
         mtpInternalTemplate.FilterTwoPlusTwo = filterTwoPlusTwo;
         filterTwoPlusTwo = mtpInternalTemplate.FilterTwoPlusTwo;
         mtpInternalTemplate.MinRRRatio = minRRRatio;
         minRRRatio = mtpInternalTemplate.MinRRRatio;
         mtpInternalTemplate.RetraceLimit = retraceLimit;
         retraceLimit = mtpInternalTemplate.RetraceLimit;
         mtpInternalTemplate.SignalAlert = signalAlert;
         signalAlert = mtpInternalTemplate.SignalAlert;
         mtpInternalTemplate.SignalAlertSound = signalAlertSound;
         signalAlertSound = mtpInternalTemplate.SignalAlertSound;

         // Commision and MinRRRatio are doubles and use the epsilon comparison. SignalAlertSound
         // uses string ==, which compares contents, so two equal sound strings match and two null
         // strings also match. EqualsInput is the last test in the chain, so it runs only after
         // every setting has matched.
         if(mtpInternalCache != null)
            for (int idx = 0; idx < mtpInternalCache.Length; idx++)
               if (mtpInternalCache[idx].BarConditions == barConditions && mtpInternalCache[idx].BarLimit == barLimit && Math.Abs(mtpInternalCache[idx].Commision - commision) <= double.Epsilon && mtpInternalCache[idx].DebugLogging == debugLogging && mtpInternalCache[idx].DisplayIntSetup == displayIntSetup && mtpInternalCache[idx].DisplayMjrDPSetup == displayMjrDPSetup && mtpInternalCache[idx].DisplayMjrSetup == displayMjrSetup && mtpInternalCache[idx].DisplayTS4 == displayTS4 && mtpInternalCache[idx].FilterRR == filterRR && mtpInternalCache[idx].FilterSTF == filterSTF && mtpInternalCache[idx].FilterTwoPlusTwo == filterTwoPlusTwo && Math.Abs(mtpInternalCache[idx].MinRRRatio - minRRRatio) <= double.Epsilon && mtpInternalCache[idx].RetraceLimit == retraceLimit && mtpInternalCache[idx].SignalAlert == signalAlert && mtpInternalCache[idx].SignalAlertSound == signalAlertSound && mtpInternalCache[idx].EqualsInput(input))
                  return mtpInternalCache[idx];

         // Each setting is copied from the normalized locals, so the new instance holds the same
         // values the scan just compared against.
         MTPInternal indicator = new MTPInternal();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.BarConditions = barConditions;
         indicator.BarLimit = barLimit;
         indicator.Commision = commision;
         indicator.DebugLogging = debugLogging;
         indicator.DisplayIntSetup = displayIntSetup;
         indicator.DisplayMjrDPSetup = displayMjrDPSetup;
         indicator.DisplayMjrSetup = displayMjrSetup;
         indicator.DisplayTS4 = displayTS4;
         indicator.FilterRR = filterRR;
         indicator.FilterSTF = filterSTF;
         indicator.FilterTwoPlusTwo = filterTwoPlusTwo;
         indicator.MinRRRatio = minRRRatio;
         indicator.RetraceLimit = retraceLimit;
         indicator.SignalAlert = signalAlert;
         indicator.SignalAlertSound = signalAlertSound;
         // SetUp runs after all fifteen settings and Input are assigned.
         indicator.SetUp();

         // The new instance is appended to the end of mtpInternalCache, as in the other factories.
         MTPInternal[] tmp = new MTPInternal[mtpInternalCache == null ? 1 : mtpInternalCache.Length + 1];
         if (mtpInternalCache != null)
            mtpInternalCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         mtpInternalCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region VMA
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public VMA VMA(int period, int volatilityPeriod)
      {
         return VMA(Input, period, volatilityPeriod);
      }

      /// <summary>
      /// Looks up or creates a VMA keyed on Period, VolatilityPeriod and the series.
      /// </summary>
      public VMA VMA(NinjaTrader.Data.IDataSeries input, int period, int volatilityPeriod)
      {
         // Both periods are normalized through vmaCalc before they are compared or copied.
         vmaCalc.Period = period;
         period = vmaCalc.Period;
         vmaCalc.VolatilityPeriod = volatilityPeriod;
         volatilityPeriod = vmaCalc.VolatilityPeriod;

         // For reuse, both Period and VolatilityPeriod must equal the cached values and
         // EqualsInput must accept the series.
         if(vmaCache != null)
            for (int idx = 0; idx < vmaCache.Length; idx++)
               if (vmaCache[idx].Period == period && vmaCache[idx].VolatilityPeriod == volatilityPeriod && vmaCache[idx].EqualsInput(input))
                  return vmaCache[idx];

         VMA indicator = new VMA();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.VolatilityPeriod = volatilityPeriod;
         indicator.SetUp();

         VMA[] tmp = new VMA[vmaCache == null ? 1 : vmaCache.Length + 1];
         if (vmaCache != null)
            vmaCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         vmaCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region UltimateOscillator
      /// <summary>
      /// Passes the host's Input along with the three periods.
      /// </summary>
      public UltimateOscillator UltimateOscillator(int fast, int intermediate, int slow)
      {
         return UltimateOscillator(Input, fast, intermediate, slow);
      }

      /// <summary>
      /// Looks up or creates an UltimateOscillator keyed on Fast, Intermediate, Slow and the
      /// series.
      /// </summary>
      public UltimateOscillator UltimateOscillator(NinjaTrader.Data.IDataSeries input, int fast, int intermediate, int slow)
      {
         // All three periods pass through ultimateOscillatorCalc first, so each is compared in the
         // form the properties store.
         ultimateOscillatorCalc.Fast = fast;
         fast = ultimateOscillatorCalc.Fast;
         ultimateOscillatorCalc.Intermediate = intermediate;
         intermediate = ultimateOscillatorCalc.Intermediate;
         ultimateOscillatorCalc.Slow = slow;
         slow = ultimateOscillatorCalc.Slow;

         // Argument order matters. UltimateOscillator(7, 14, 28) and (14, 7, 28) differ in Fast
         // and Intermediate, so they produce two instances.
         if(ultimateOscillatorCache != null)
            for (int idx = 0; idx < ultimateOscillatorCache.Length; idx++)
               if (ultimateOscillatorCache[idx].Fast == fast && ultimateOscillatorCache[idx].Intermediate == intermediate && ultimateOscillatorCache[idx].Slow == slow && ultimateOscillatorCache[idx].EqualsInput(input))
                  return ultimateOscillatorCache[idx];

         UltimateOscillator indicator = new UltimateOscillator();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Fast = fast;
         indicator.Intermediate = intermediate;
         indicator.Slow = slow;
         indicator.SetUp();

         UltimateOscillator[] tmp = new UltimateOscillator[ultimateOscillatorCache == null ? 1 : ultimateOscillatorCache.Length + 1];
         if (ultimateOscillatorCache != null)
            ultimateOscillatorCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         ultimateOscillatorCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region TSI
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public TSI TSI(int fast, int slow)
      {
         return TSI(Input, fast, slow);
      }

      /// <summary>
      /// Looks up or creates a TSI keyed on Fast, Slow and the series.
      /// </summary>
      public TSI TSI(NinjaTrader.Data.IDataSeries input, int fast, int slow)
      {
         // Both values are normalized through tsiCalc before lookup and copying.
         tsiCalc.Fast = fast;
         fast = tsiCalc.Fast;
         tsiCalc.Slow = slow;
         slow = tsiCalc.Slow;

         if(tsiCache != null)
            for (int idx = 0; idx < tsiCache.Length; idx++)
               if (tsiCache[idx].Fast == fast && tsiCache[idx].Slow == slow && tsiCache[idx].EqualsInput(input))
                  return tsiCache[idx];

         TSI indicator = new TSI();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Fast = fast;
         indicator.Slow = slow;
         indicator.SetUp();

         TSI[] tmp = new TSI[tsiCache == null ? 1 : tsiCache.Length + 1];
         if (tsiCache != null)
            tsiCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         tsiCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region PriorDayOHLC
      public PriorDayOHLC PriorDayOHLC()
      {
         return PriorDayOHLC(Input);
      }

      /// <summary>
      /// PriorDayOHLC takes no parameters, so the cache key is the series alone. At most one
      /// instance per series that EqualsInput accepts is created through this method.
      /// </summary>
      public PriorDayOHLC PriorDayOHLC(NinjaTrader.Data.IDataSeries input)
      {

         // With no parameters to test, the scan reuses the first entry whose EqualsInput accepts
         // the series.
         if(priorDayOhlcCache != null)
            for (int idx = 0; idx < priorDayOhlcCache.Length; idx++)
               if (priorDayOhlcCache[idx].EqualsInput(input))
                  return priorDayOhlcCache[idx];

         // Here SetUp is called right after construction, before CalculateOnBarClose and Input are
         // assigned. BarsRequired is not copied from the host, so it keeps whatever value the new
         // instance starts with.
         PriorDayOHLC indicator = new PriorDayOHLC();
         indicator.SetUp();

         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;

         PriorDayOHLC[] tmp = new PriorDayOHLC[priorDayOhlcCache == null ? 1 : priorDayOhlcCache.Length + 1];
         if (priorDayOhlcCache != null)
            priorDayOhlcCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         priorDayOhlcCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region HeikenAshi
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public HeikenAshi HeikenAshi()
      {
         return HeikenAshi(Input);
      }

      /// <summary>
      /// HeikenAshi has no parameters, so one cached instance serves each series.
      /// </summary>
      public HeikenAshi HeikenAshi(NinjaTrader.Data.IDataSeries input)
      {

         // The scan tests only EqualsInput, so the first entry accepting the series is returned.
         if(heikenAshiCache != null)
            for (int idx = 0; idx < heikenAshiCache.Length; idx++)
               if (heikenAshiCache[idx].EqualsInput(input))
                  return heikenAshiCache[idx];

         HeikenAshi indicator = new HeikenAshi();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.SetUp();

         HeikenAshi[] tmp = new HeikenAshi[heikenAshiCache == null ? 1 : heikenAshiCache.Length + 1];
         if (heikenAshiCache != null)
            heikenAshiCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         heikenAshiCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region EMA
      /// <summary>
      /// Passes the host's Input, so EMA(14) and EMA(Input, 14) hit the same cache entry.
      /// </summary>
      public EMA EMA(int period)
      {
         return EMA(Input, period);
      }

      /// <summary>
      /// Looks up or creates an EMA keyed on Period and the series.
      /// </summary>
      public EMA EMA(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through emaCalc before lookup and copying.
         emaCalc.Period = period;
         period = emaCalc.Period;

         // Example: after EMA(A, 14) and EMA(A, 50), the cache has two entries. A second EMA(A,
         // 50) reaches index 1 and returns it without creating anything.
         if(emaCache != null)
            for (int idx = 0; idx < emaCache.Length; idx++)
               if (emaCache[idx].Period == period && emaCache[idx].EqualsInput(input))
                  return emaCache[idx];

         EMA indicator = new EMA();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         EMA[] tmp = new EMA[emaCache == null ? 1 : emaCache.Length + 1];
         if (emaCache != null)
            emaCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         emaCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region BuySellVolume
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public BuySellVolume BuySellVolume()
      {
         return BuySellVolume(Input);
      }

      /// <summary>
      /// BuySellVolume has no parameters and is keyed on the series only.
      /// </summary>
      public BuySellVolume BuySellVolume(NinjaTrader.Data.IDataSeries input)
      {

         if(buySellVolumeCache != null)
            for (int idx = 0; idx < buySellVolumeCache.Length; idx++)
               if (buySellVolumeCache[idx].EqualsInput(input))
                  return buySellVolumeCache[idx];

         // BarsRequired is not copied here. Only CalculateOnBarClose and Input are set before
         // SetUp.
         BuySellVolume indicator = new BuySellVolume();

         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.SetUp();

         BuySellVolume[] tmp = new BuySellVolume[buySellVolumeCache == null ? 1 : buySellVolumeCache.Length + 1];
         if (buySellVolumeCache != null)
            buySellVolumeCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         buySellVolumeCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region ParabolicSAR
      /// <summary>
      /// Passes the host's Input along with the three acceleration values.
      /// </summary>
      public ParabolicSAR ParabolicSAR(double acceleration, double accelerationMax, double accelerationStep)
      {
         return ParabolicSAR(Input, acceleration, accelerationMax, accelerationStep);
      }

      /// <summary>
      /// Looks up or creates a ParabolicSAR keyed on three doubles and the series.
      /// </summary>
      public ParabolicSAR ParabolicSAR(NinjaTrader.Data.IDataSeries input, double acceleration, double accelerationMax, double accelerationStep)
      {
         // Each double is normalized through parabolicSarCalc before it is compared or copied.
         parabolicSarCalc.Acceleration = acceleration;
         acceleration = parabolicSarCalc.Acceleration;
         parabolicSarCalc.AccelerationMax = accelerationMax;
         accelerationMax = parabolicSarCalc.AccelerationMax;
         parabolicSarCalc.AccelerationStep = accelerationStep;
         accelerationStep = parabolicSarCalc.AccelerationStep;

         // All three doubles use the double.Epsilon test, so any difference in Acceleration,
         // AccelerationMax or AccelerationStep, however small in practice, creates a new instance.
         if(parabolicSarCache != null)
            for (int idx = 0; idx < parabolicSarCache.Length; idx++)
               if (Math.Abs(parabolicSarCache[idx].Acceleration - acceleration) <= double.Epsilon && Math.Abs(parabolicSarCache[idx].AccelerationMax - accelerationMax) <= double.Epsilon && Math.Abs(parabolicSarCache[idx].AccelerationStep - accelerationStep) <= double.Epsilon && parabolicSarCache[idx].EqualsInput(input))
                  return parabolicSarCache[idx];

         ParabolicSAR indicator = new ParabolicSAR();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Acceleration = acceleration;
         indicator.AccelerationMax = accelerationMax;
         indicator.AccelerationStep = accelerationStep;
         indicator.SetUp();

         ParabolicSAR[] tmp = new ParabolicSAR[parabolicSarCache == null ? 1 : parabolicSarCache.Length + 1];
         if (parabolicSarCache != null)
            parabolicSarCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         parabolicSarCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region NBarsDown
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public NBarsDown NBarsDown(int barCount, bool barDown, bool lowerHigh, bool lowerLow)
      {
         return NBarsDown(Input, barCount, barDown, lowerHigh, lowerLow);
      }

      /// <summary>
      /// Looks up or creates an NBarsDown keyed on BarCount, three boolean switches and the series.
      /// </summary>
      public NBarsDown NBarsDown(NinjaTrader.Data.IDataSeries input, int barCount, bool barDown, bool lowerHigh, bool lowerLow)
      {
         // All four values go through nBarsDownCalc, so the stored forms are what the scan and the
         // new instance use.
         nBarsDownCalc.BarCount = barCount;
         barCount = nBarsDownCalc.BarCount;
         nBarsDownCalc.BarDown = barDown;
         barDown = nBarsDownCalc.BarDown;
         nBarsDownCalc.LowerHigh = lowerHigh;
         lowerHigh = nBarsDownCalc.LowerHigh;
         nBarsDownCalc.LowerLow = lowerLow;
         lowerLow = nBarsDownCalc.LowerLow;

         // Example: NBarsDown(A, 3, true, false, false) and NBarsDown(A, 3, true, true, false)
         // differ only in LowerHigh, so they become two cached entries.
         if(nBarsDownCache != null)
            for (int idx = 0; idx < nBarsDownCache.Length; idx++)
               if (nBarsDownCache[idx].BarCount == barCount && nBarsDownCache[idx].BarDown == barDown && nBarsDownCache[idx].LowerHigh == lowerHigh && nBarsDownCache[idx].LowerLow == lowerLow && nBarsDownCache[idx].EqualsInput(input))
                  return nBarsDownCache[idx];

         NBarsDown indicator = new NBarsDown();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.BarCount = barCount;
         indicator.BarDown = barDown;
         indicator.LowerHigh = lowerHigh;
         indicator.LowerLow = lowerLow;
         indicator.SetUp();

         NBarsDown[] tmp = new NBarsDown[nBarsDownCache == null ? 1 : nBarsDownCache.Length + 1];
         if (nBarsDownCache != null)
            nBarsDownCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         nBarsDownCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region CCI
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public CCI CCI(int period)
      {
         return CCI(Input, period);
      }

      /// <summary>
      /// Looks up or creates a CCI keyed on Period and the series.
      /// </summary>
      public CCI CCI(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through cciCalc before lookup.
         cciCalc.Period = period;
         period = cciCalc.Period;

         if(cciCache != null)
            for (int idx = 0; idx < cciCache.Length; idx++)
               if (cciCache[idx].Period == period && cciCache[idx].EqualsInput(input))
                  return cciCache[idx];

         CCI indicator = new CCI();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         CCI[] tmp = new CCI[cciCache == null ? 1 : cciCache.Length + 1];
         if (cciCache != null)
            cciCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         cciCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region ADL
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public ADL ADL()
      {
         return ADL(Input);
      }

      /// <summary>
      /// ADL has no parameters, so the series alone selects the cached instance.
      /// </summary>
      public ADL ADL(NinjaTrader.Data.IDataSeries input)
      {

         if(adlCache != null)
            for (int idx = 0; idx < adlCache.Length; idx++)
               if (adlCache[idx].EqualsInput(input))
                  return adlCache[idx];

         ADL indicator = new ADL();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.SetUp();

         ADL[] tmp = new ADL[adlCache == null ? 1 : adlCache.Length + 1];
         if (adlCache != null)
            adlCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         adlCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region TMA
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public TMA TMA(int period)
      {
         return TMA(Input, period);
      }

      /// <summary>
      /// Looks up or creates a TMA keyed on Period and the series.
      /// </summary>
      public TMA TMA(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through tmaCalc before lookup and copying.
         tmaCalc.Period = period;
         period = tmaCalc.Period;

         if(tmaCache != null)
            for (int idx = 0; idx < tmaCache.Length; idx++)
               if (tmaCache[idx].Period == period && tmaCache[idx].EqualsInput(input))
                  return tmaCache[idx];

         TMA indicator = new TMA();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         TMA[] tmp = new TMA[tmaCache == null ? 1 : tmaCache.Length + 1];
         if (tmaCache != null)
            tmaCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         tmaCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region RSI
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public RSI RSI(int period, int smooth)
      {
         return RSI(Input, period, smooth);
      }

      /// <summary>
      /// Looks up or creates an RSI keyed on Period, Smooth and the series.
      /// </summary>
      public RSI RSI(NinjaTrader.Data.IDataSeries input, int period, int smooth)
      {
         // Both values are normalized through rsiCalc. Period and Smooth must both match for
         // reuse.
         rsiCalc.Period = period;
         period = rsiCalc.Period;
         rsiCalc.Smooth = smooth;
         smooth = rsiCalc.Smooth;

         // RSI(A, 14, 3) and RSI(A, 14, 1) share Period but differ in Smooth, so each gets its own
         // entry.
         if(rsiCache != null)
            for (int idx = 0; idx < rsiCache.Length; idx++)
               if (rsiCache[idx].Period == period && rsiCache[idx].Smooth == smooth && rsiCache[idx].EqualsInput(input))
                  return rsiCache[idx];

         RSI indicator = new RSI();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.Smooth = smooth;
         indicator.SetUp();

         RSI[] tmp = new RSI[rsiCache == null ? 1 : rsiCache.Length + 1];
         if (rsiCache != null)
            rsiCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         rsiCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region CurrentDayOHL
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public CurrentDayOHL CurrentDayOHL()
      {
         return CurrentDayOHL(Input);
      }

      /// <summary>
      /// CurrentDayOHL has no parameters and is keyed only on the series. Unlike PriorDayOHLC, it
      /// copies BarsRequired and calls SetUp last.
      /// </summary>
      public CurrentDayOHL CurrentDayOHL(NinjaTrader.Data.IDataSeries input)
      {

         if(currentDayOhlCache != null)
            for (int idx = 0; idx < currentDayOhlCache.Length; idx++)
               if (currentDayOhlCache[idx].EqualsInput(input))
                  return currentDayOhlCache[idx];

         CurrentDayOHL indicator = new CurrentDayOHL();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.SetUp();

         CurrentDayOHL[] tmp = new CurrentDayOHL[currentDayOhlCache == null ? 1 : currentDayOhlCache.Length + 1];
         if (currentDayOhlCache != null)
            currentDayOhlCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         currentDayOhlCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region Aroon
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public Aroon Aroon(int period)
      {
         return Aroon(Input, period);
      }

      /// <summary>
      /// Looks up or creates an Aroon keyed on Period and the series.
      /// </summary>
      public Aroon Aroon(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through aroonCalc before lookup.
         aroonCalc.Period = period;
         period = aroonCalc.Period;

         if(aroonCache != null)
            for (int idx = 0; idx < aroonCache.Length; idx++)
               if (aroonCache[idx].Period == period && aroonCache[idx].EqualsInput(input))
                  return aroonCache[idx];

         Aroon indicator = new Aroon();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         Aroon[] tmp = new Aroon[aroonCache == null ? 1 : aroonCache.Length + 1];
         if (aroonCache != null)
            aroonCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         aroonCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region VolumeZones
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public VolumeZones VolumeZones(int barCount, int barSpacing, int transparency)
      {
         return VolumeZones(Input, barCount, barSpacing, transparency);
      }

      /// <summary>
      /// Looks up or creates a VolumeZones keyed on BarCount, BarSpacing, Transparency and the
      /// series.
      /// </summary>
      public VolumeZones VolumeZones(NinjaTrader.Data.IDataSeries input, int barCount, int barSpacing, int transparency)
      {
         // All three ints pass through volumeZonesCalc, so a Transparency the setter stores
         // differently is compared in its stored form.
         volumeZonesCalc.BarCount = barCount;
         barCount = volumeZonesCalc.BarCount;
         volumeZonesCalc.BarSpacing = barSpacing;
         barSpacing = volumeZonesCalc.BarSpacing;
         volumeZonesCalc.Transparency = transparency;
         transparency = volumeZonesCalc.Transparency;

         // A change to any one of the three values, including Transparency, yields a separate
         // instance and a separate SetUp.
         if(volumeZonesCache != null)
            for (int idx = 0; idx < volumeZonesCache.Length; idx++)
               if (volumeZonesCache[idx].BarCount == barCount && volumeZonesCache[idx].BarSpacing == barSpacing && volumeZonesCache[idx].Transparency == transparency && volumeZonesCache[idx].EqualsInput(input))
                  return volumeZonesCache[idx];

         VolumeZones indicator = new VolumeZones();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.BarCount = barCount;
         indicator.BarSpacing = barSpacing;
         indicator.Transparency = transparency;
         indicator.SetUp();

         VolumeZones[] tmp = new VolumeZones[volumeZonesCache == null ? 1 : volumeZonesCache.Length + 1];
         if (volumeZonesCache != null)
            volumeZonesCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         volumeZonesCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region VolumeCounter
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public VolumeCounter VolumeCounter()
      {
         return VolumeCounter(Input);
      }

      /// <summary>
      /// VolumeCounter has no parameters, so the series alone selects the cached instance.
      /// </summary>
      public VolumeCounter VolumeCounter(NinjaTrader.Data.IDataSeries input)
      {

         if(volumeCounterCache != null)
            for (int idx = 0; idx < volumeCounterCache.Length; idx++)
               if (volumeCounterCache[idx].EqualsInput(input))
                  return volumeCounterCache[idx];

         VolumeCounter indicator = new VolumeCounter();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.SetUp();

         VolumeCounter[] tmp = new VolumeCounter[volumeCounterCache == null ? 1 : volumeCounterCache.Length + 1];
         if (volumeCounterCache != null)
            volumeCounterCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         volumeCounterCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region TSF
      /// <summary>
      /// Passes the host's Input along with forecast and period, in that order.
      /// </summary>
      public TSF TSF(int forecast, int period)
      {
         return TSF(Input, forecast, period);
      }

      /// <summary>
      /// Looks up or creates a TSF keyed on Forecast, Period and the series.
      /// </summary>
      public TSF TSF(NinjaTrader.Data.IDataSeries input, int forecast, int period)
      {
         // Forecast comes before Period in the argument list. Both are normalized through tsfCalc
         // before lookup.
         tsfCalc.Forecast = forecast;
         forecast = tsfCalc.Forecast;
         tsfCalc.Period = period;
         period = tsfCalc.Period;

         if(tsfCache != null)
            for (int idx = 0; idx < tsfCache.Length; idx++)
               if (tsfCache[idx].Forecast == forecast && tsfCache[idx].Period == period && tsfCache[idx].EqualsInput(input))
                  return tsfCache[idx];

         TSF indicator = new TSF();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Forecast = forecast;
         indicator.Period = period;
         indicator.SetUp();

         TSF[] tmp = new TSF[tsfCache == null ? 1 : tsfCache.Length + 1];
         if (tsfCache != null)
            tsfCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         tsfCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region SMA
      /// <summary>
      /// Passes the host's Input through.
      /// </summary>
      public SMA SMA(int period)
      {
         return SMA(Input, period);
      }

      /// <summary>
      /// Looks up or creates an SMA keyed on Period and the series.
      /// </summary>
      public SMA SMA(NinjaTrader.Data.IDataSeries input, int period)
      {
         // The period is normalized through smaCalc before it is compared with cached entries.
         smaCalc.Period = period;
         period = smaCalc.Period;

         // Example: the first SMA(A, 20) finds a null cache and creates entry 0. A second SMA(A,
         // 20) returns entry 0, and SMA(A, 10) appends entry 1.
         if(smaCache != null)
            for (int idx = 0; idx < smaCache.Length; idx++)
               if (smaCache[idx].Period == period && smaCache[idx].EqualsInput(input))
                  return smaCache[idx];

         SMA indicator = new SMA();
         indicator.BarsRequired = BarsRequired;
         indicator.CalculateOnBarClose = CalculateOnBarClose;
         indicator.Input = input;
         indicator.Period = period;
         indicator.SetUp();

         SMA[] tmp = new SMA[smaCache == null ? 1 : smaCache.Length + 1];
         if (smaCache != null)
            smaCache.CopyTo(tmp, 0);
         tmp[tmp.Length - 1] = indicator;
         smaCache = tmp;
         Indicators.Add(indicator);

         return indicator;
      }
      #endregion

      #region KAMA
      /// <summary>
      /// Passes the host's Input, fast, period and slow unchanged to the KAMA overload that takes a
      /// series.
      /// </summary>
      public KAMA KAMA(int fast, int period, int slow)
      {
         return KAMA(Input, fast, period, slow);
      }
      #endregion
   }
}
