/*
 * Builds and reuses child indicators for a NinjaTrader indicator, checks a product license, and
 * decides whether a comma-separated rule list allows the current chart. Each factory method has
 * two overloads: one uses the host's Input, and the other takes a series. The series overload
 * first passes the arguments through a helper object's properties, then searches a per-type cache
 * array by value. On a miss it configures a new instance, appends it to the array and registers it
 * in Indicators. ValidateLicense creates the shared LicenseClient on first use and caches a
 * successful result in licenseChecked/licenseValid, which LicenseStatus reports.
 * MatchesInstrumentFilter scans the rules in order and records flags through the two Apply*Filter
 * helpers.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using Final;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
    public abstract partial class Indicator : IndicatorBase
    {
		protected const string _devMachineId = "DEV_MACHINE_ID_PLACEHOLDER";

		/// <summary>
		/// Arrays of this shape are per-type caches for factory methods, as tickCounterCache is
		/// below. Each starts null, so every lookup must test for null before scanning it.
		/// </summary>
		private TRIX[] trixCache = null;
		private SUM[] sumCache = null;
		private Bollinger[] bollingerCache = null;
		private APZ[] apzCache = null;
		private MTPInternal[] mtpInternalCache = null;
		private VMA[] vmaCache = null;
		private UltimateOscillator[] ultimateOscillatorCache = null;
		private TSI[] tsiCache = null;
		private PriorDayOHLC[] priorDayOhlcCache = null;
		private HeikenAshi[] heikenAshiCache = null;
		private EMA[] emaCache = null;
		private BuySellVolume[] buySellVolumeCache = null;
		private ParabolicSAR[] parabolicSarCache = null;
		private NBarsDown[] nBarsDownCache = null;
		private CCI[] cciCache = null;
		private ADL[] adlCache = null;
		private TMA[] tmaCache = null;
		private RSI[] rsiCache = null;
		private CurrentDayOHL[] currentDayOhlCache = null;
		private Aroon[] aroonCache = null;
		private VolumeZones[] volumeZonesCache = null;
		private VolumeCounter[] volumeCounterCache = null;
		private TSF[] tsfCache = null;
		private SMA[] smaCache = null;
		private KAMA[] kamaCache = null;
		private ROC[] rocCache = null;
		private MAMA[] mamaCache = null;
		private ADXR[] adxrCache = null;
		private Candlechart[] candlechartCache = null;
		private Final.Logger logger;
		internal double debugTag;
		private bool hasLicenseError;
		private System.Reflection.MethodInfo chartReloadMethod;
		private object licenseTarget;
		private System.Reflection.PropertyInfo licenseUserNameProperty;
		private System.Reflection.PropertyInfo licenseStatusProperty;
		private static System.Reflection.PropertyInfo contextMenuProperty;
		private static System.Reflection.PropertyInfo reloadTextProperty;
		private VWMA[] vwmaCache = null;
		private StdError[] stdErrorCache = null;
		private RVI[] rviCache = null;
		private Momentum[] momentumCache = null;
		private Darvas[] darvasCache = null;
		private CustomPlotSample[] customPlotSampleCache = null;
		private CMO[] cmoCache = null;
		private ARTColorBar[] artColorBarCache = null;
		private VOLMA[] volmaCache = null;
		private StochasticsFast[] stochasticsFastCache = null;
		private PriceOscillator[] priceOscillatorCache = null;
		private FOSC[] foscCache = null;
		private AroonOscillator[] aroonOscillatorCache = null;
		private ADX[] adxCache = null;
		private RegressionChannel[] regressionChannelCache = null;
		private Pivots[] pivotsCache = null;
		private FisherTransform[] fisherTransformCache = null;
		private EaseOfMovement[] easeOfMovementCache = null;
		private BuySellPressure[] buySellPressureCache = null;
		private BOP[] bopCache = null;
		private ARTInternalR[] artInternalRCache = null;
		private VOL[] volCache = null;
		private MAX[] maxCache = null;
		private MACD[] macdCache = null;
		private DM[] dmCache = null;
		private ChaikinOscillator[] chaikinOscillatorCache = null;
		private ChaikinMoneyFlow[] chaikinMoneyFlowCache = null;
		private ATRStop3[] atrStop3Cache = null;
		private RSS[] rssCache = null;
		private OBV[] obvCache = null;
		private MIN[] MinIndicators = null;
		private LinReg[] LinRegIndicators = null;
		private DonchianChannel[] DonchianChannelIndicators = null;
		private ConstantLines[] ConstantLinesIndicators = null;
		private ARTInternal[] ArtInternalIndicators = null;
		private VROC[] vrocCache = null;
		private StdDev[] StdDevIndicators = null;
		private PriceAlert[] PriceAlertIndicators = null;
		private NBarsUp[] NBarsUpIndicators = null;
		private KeyReversalDown[] KeyReversalDownIndicators = null;
		private DMI[] DmiIndicators = null;
		private StochRSI[] StochRsiIndicators = null;
		private Stochastics[] StochasticsIndicators = null;
		private Range[] RangeIndicators = null;
		private MFI[] MfiIndicators = null;
		private ATR[] AtrIndicators = null;

		#region TickCounter

		private TickCounter[] tickCounterCache = null;

		/// <summary>
		/// Convenience overload that binds the child indicator to this indicator's own Input
		/// series.
		/// </summary>
		public TickCounter TickCounter()
		{
			return TickCounter(Input);
		}

		/// <summary>
		/// Returns the first cached TickCounter whose input matches, so repeated calls with the
		/// same series share one instance. It has no parameters to compare beyond the input.
		/// </summary>
		public TickCounter TickCounter(IDataSeries input)
		{
			// Linear scan, because the cache is a plain array. A null cache means nothing has been
			// created yet, and the method falls through to construction.
			if (tickCounterCache != null)
				for (int idx = 0; idx < tickCounterCache.Length; idx++)
					if (tickCounterCache[idx].EqualsInput(input))
						return tickCounterCache[idx];

			// Cache miss: the new child is configured before SetUp so that SetUp sees the final
			// input and settings.
			TickCounter indicator = new TickCounter();
			// The child inherits the host's BarsRequired and CalculateOnBarClose, so it updates on
			// the same schedule as its owner.
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.SetUp();

			// Grows the array by exactly one slot and copies the old entries, which keeps earlier
			// instances at their indices. For example, a cache of 2 becomes a new array of 3 with
			// the new indicator at index 2.
			TickCounter[] tmp = new TickCounter[tickCounterCache == null ? 1 : tickCounterCache.Length + 1];
			if (tickCounterCache != null)
				tickCounterCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			tickCounterCache = tmp;
			// Registering in Indicators attaches the child to the host's collection of indicators,
			// in addition to storing it in the local cache.
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
		
		#region PPO

		private PPO[] ppoCache = null;

		public PPO PPO(int fast, int slow, int smooth)
		{
			return PPO(Input, fast, slow, smooth);
		}
		
		/// <summary>
		/// Looks up or creates a PPO keyed on fast, slow, smooth and input. All four must be equal
		/// for a cached instance to be returned.
		/// </summary>
		public PPO PPO(IDataSeries input, int fast, int slow, int smooth)
		{
			// Each argument is written to ppoCalc and read back, so the cache comparison and the
			// new instance both use the value the property returns after the set, not necessarily
			// the raw argument.
			ppoCalc.Fast = fast; fast = ppoCalc.Fast;
			ppoCalc.Slow = slow; slow = ppoCalc.Slow;
			ppoCalc.Smooth = smooth; smooth = ppoCalc.Smooth;

			// Compares against the read-back values, so two calls whose raw arguments differ but
			// read back the same share one instance.
			if (ppoCache != null)
				for (int idx = 0; idx < ppoCache.Length; idx++)
					if (ppoCache[idx].Fast == fast && ppoCache[idx].Slow == slow && ppoCache[idx].Smooth == smooth && ppoCache[idx].EqualsInput(input))
						return ppoCache[idx];

			PPO indicator = new PPO();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Fast = fast;
			indicator.Slow = slow;
			indicator.Smooth = smooth;
			indicator.SetUp();

			PPO[] tmp = new PPO[ppoCache == null ? 1 : ppoCache.Length + 1];
			if (ppoCache != null)
				ppoCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			ppoCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region KeltnerChannel

		private KeltnerChannel[] keltnerChannelCache = null;

		/// <summary>
		/// Calculates mid, top, and bottom bands on a moving average, where the bands are a distance away from the moving average, that distance being defined by an Average True Range (ATR).
		/// </summary>
		/// <returns></returns>
		public KeltnerChannel KeltnerChannel(double offsetMultiplier, int period)
		{
			return KeltnerChannel(Input, offsetMultiplier, period);
		}

		/// <summary>
		/// Calculates mid, top, and bottom bands on a moving average, where the bands are a distance away from the moving average, that distance being defined by an Average True Range (ATR).
		/// </summary>
		/// <returns></returns>
		public KeltnerChannel KeltnerChannel(IDataSeries input, double offsetMultiplier, int period)
		{
			// The multiplier and period go through keltnerCalc in the same set-then-read pattern
			// before the lookup.
			keltnerCalc.OffsetMultiplier = offsetMultiplier; offsetMultiplier = keltnerCalc.OffsetMultiplier;
			keltnerCalc.Period = period; period = keltnerCalc.Period;

			// The double multiplier is treated as a match when it differs from the cached value by
			// at most double.Epsilon. The period and input must match exactly.
			if (keltnerChannelCache != null)
				for (int idx = 0; idx < keltnerChannelCache.Length; idx++)
					if (Math.Abs(keltnerChannelCache[idx].OffsetMultiplier - offsetMultiplier) <= double.Epsilon && keltnerChannelCache[idx].Period == period && keltnerChannelCache[idx].EqualsInput(input))
						return keltnerChannelCache[idx];

			KeltnerChannel indicator = new KeltnerChannel();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.OffsetMultiplier = offsetMultiplier;
			indicator.Period = period;
			indicator.SetUp();

			KeltnerChannel[] tmp = new KeltnerChannel[keltnerChannelCache == null ? 1 : keltnerChannelCache.Length + 1];
			if (keltnerChannelCache != null)
				keltnerChannelCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			keltnerChannelCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region PivotFinder

		private PivotFinder[] pivotFinderCache = null;

		/// <summary>
		/// Allows you to find all kind of pivots.
		/// </summary>
		/// <returns></returns>
		public PivotFinder PivotFinder(int dTBStrength, EWaveType eEWaveType, PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation)
		{
			return PivotFinder(Input, dTBStrength, eEWaveType, pPivotCalculationMode, pSARAcceleration, pSARAccelerationMax, pSARAccelerationStep, swingStrength, zigZagDaviation);
		}
		
		/// <summary>
		/// Allows you to find all kind of pivots.
		/// </summary>
		/// <returns></returns>
		public PivotFinder PivotFinder(IDataSeries input, int dTBStrength, EWaveType eEWaveType, PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation)
		{
			// Eight arguments are passed through pivotFinderCalc before the lookup. The three PSAR
			// doubles are later compared within double.Epsilon, and ZigZagDaviation is compared
			// with ==.
			pivotFinderCalc.DTBStrength = dTBStrength; dTBStrength = pivotFinderCalc.DTBStrength;
			pivotFinderCalc.EEWaveType = eEWaveType; eEWaveType = pivotFinderCalc.EEWaveType;
			pivotFinderCalc.PPivotCalculationMode = pPivotCalculationMode; pPivotCalculationMode = pivotFinderCalc.PPivotCalculationMode;
			pivotFinderCalc.PSARAcceleration = pSARAcceleration; pSARAcceleration = pivotFinderCalc.PSARAcceleration;
			pivotFinderCalc.PSARAccelerationMax = pSARAccelerationMax; pSARAccelerationMax = pivotFinderCalc.PSARAccelerationMax;
			pivotFinderCalc.PSARAccelerationStep = pSARAccelerationStep; pSARAccelerationStep = pivotFinderCalc.PSARAccelerationStep;
			pivotFinderCalc.SwingStrength = swingStrength; swingStrength = pivotFinderCalc.SwingStrength;
			pivotFinderCalc.ZigZagDaviation = zigZagDaviation; zigZagDaviation = pivotFinderCalc.ZigZagDaviation;

			// A cached PivotFinder is reused only when all eight settings and the input match.
			if (pivotFinderCache != null)
				for (int idx = 0; idx < pivotFinderCache.Length; idx++)
					if (pivotFinderCache[idx].DTBStrength == dTBStrength && pivotFinderCache[idx].EEWaveType == eEWaveType && pivotFinderCache[idx].PPivotCalculationMode == pPivotCalculationMode && Math.Abs(pivotFinderCache[idx].PSARAcceleration - pSARAcceleration) <= double.Epsilon && Math.Abs(pivotFinderCache[idx].PSARAccelerationMax - pSARAccelerationMax) <= double.Epsilon && Math.Abs(pivotFinderCache[idx].PSARAccelerationStep - pSARAccelerationStep) <= double.Epsilon && pivotFinderCache[idx].SwingStrength == swingStrength && pivotFinderCache[idx].ZigZagDaviation == zigZagDaviation && pivotFinderCache[idx].EqualsInput(input))
						return pivotFinderCache[idx];

			PivotFinder indicator = new PivotFinder();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.DTBStrength = dTBStrength;
			indicator.EEWaveType = eEWaveType;
			indicator.PPivotCalculationMode = pPivotCalculationMode;
			indicator.PSARAcceleration = pSARAcceleration;
			indicator.PSARAccelerationMax = pSARAccelerationMax;
			indicator.PSARAccelerationStep = pSARAccelerationStep;
			indicator.SwingStrength = swingStrength;
			indicator.ZigZagDaviation = zigZagDaviation;
			indicator.SetUp();

			PivotFinder[] tmp = new PivotFinder[pivotFinderCache == null ? 1 : pivotFinderCache.Length + 1];
			if (pivotFinderCache != null)
				pivotFinderCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			pivotFinderCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region WilliamsR

		private WilliamsR[] williamsRCache = null;

		/// <summary>
		/// The Williams %R oscillates from zero to -100. When its value is close to zero, there are probably more buyers; when it is close to -100, there are probably more sellers.&nbsp;
		/// </summary>
		/// <returns></returns>
		public WilliamsR WilliamsR(int period)
		{
			return WilliamsR(Input, period);
		}

		/// <summary>
		/// The Williams %R oscillates from zero to -100. When its value is close to zero, there are probably more buyers; when it is close to -100, there are probably more sellers.&nbsp;
		/// </summary>
		/// <returns></returns>
		public WilliamsR WilliamsR(IDataSeries input, int period)
		{
			// Period goes through williamsRCalc and is read back before the cache is searched.
			williamsRCalc.Period = period; period = williamsRCalc.Period;

			if (williamsRCache != null)
				for (int idx = 0; idx < williamsRCache.Length; idx++)
					if (williamsRCache[idx].Period == period && williamsRCache[idx].EqualsInput(input))
						return williamsRCache[idx];

			WilliamsR indicator = new WilliamsR();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			WilliamsR[] tmp = new WilliamsR[williamsRCache == null ? 1 : williamsRCache.Length + 1];
			if (williamsRCache != null)
				williamsRCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			williamsRCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region KeyReversalUp

		private KeyReversalUp[] keyReversalUpCache = null;

		/// <summary>
		/// Identifies changes in price patterns that indicate trend reversals lasting two or more bars.
		/// </summary>
		/// <returns></returns>
		public KeyReversalUp KeyReversalUp(int period)
		{
			return KeyReversalUp(Input, period);
		}

		/// <summary>
		/// Identifies changes in price patterns that indicate trend reversals lasting two or more bars.
		/// </summary>
		/// <returns></returns>
		public KeyReversalUp KeyReversalUp(IDataSeries input, int period)
		{
			keyReversalUpCalc.Period = period; period = keyReversalUpCalc.Period;

			if (keyReversalUpCache != null)
				for (int idx = 0; idx < keyReversalUpCache.Length; idx++)
					if (keyReversalUpCache[idx].Period == period && keyReversalUpCache[idx].EqualsInput(input))
						return keyReversalUpCache[idx];

			KeyReversalUp indicator = new KeyReversalUp();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			KeyReversalUp[] tmp = new KeyReversalUp[keyReversalUpCache == null ? 1 : keyReversalUpCache.Length + 1];
			if (keyReversalUpCache != null)
				keyReversalUpCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			keyReversalUpCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region ARTInternalP

		private ARTInternalP[] artInternalPCache = null;

		/// <summary>
		/// ARTP_Internal
		/// </summary>
		/// <returns></returns>
		public ARTInternalP ARTInternalP(Color bearPTPColor, Color bullPTPColor, bool debugLogging, Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, Color textBGColor, Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice)
		{
			return ARTInternalP(Input, bearPTPColor, bullPTPColor, debugLogging, defBarColor, fontSize, graphicOffsetLength, minScore, potentialPTPColor, pTPColorBars, showIcons, showPivots, textBGColor, textColor, usePyramidBarsColor, vSound, vVoice);
		}

		/// <summary>
		/// ARTP_Internal
		/// </summary>
		/// <returns></returns>
		public ARTInternalP ARTInternalP(IDataSeries input, Color bearPTPColor, Color bullPTPColor, bool debugLogging, Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, Color textBGColor, Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice)
		{

			// First lookup uses the raw arguments without taking the lock, so an exact hit returns
			// without touching artInternalPTemplate.
			if (artInternalPCache != null)
				for (int idx = 0; idx < artInternalPCache.Length; idx++)
					if (artInternalPCache[idx].BearPTPColor == bearPTPColor && artInternalPCache[idx].BullPTPColor == bullPTPColor && artInternalPCache[idx].DebugLogging == debugLogging && artInternalPCache[idx].DefBarColor == defBarColor && artInternalPCache[idx].FontSize == fontSize && artInternalPCache[idx].GraphicOffsetLength == graphicOffsetLength && artInternalPCache[idx].MinScore == minScore && artInternalPCache[idx].PotentialPTPColor == potentialPTPColor && artInternalPCache[idx].PTPColorBars == pTPColorBars && artInternalPCache[idx].ShowIcons == showIcons && artInternalPCache[idx].ShowPivots == showPivots && artInternalPCache[idx].TextBGColor == textBGColor && artInternalPCache[idx].TextColor == textColor && artInternalPCache[idx].UsePyramidBarsColor == usePyramidBarsColor && artInternalPCache[idx].vSound == vSound && artInternalPCache[idx].vVoice == vVoice && artInternalPCache[idx].EqualsInput(input))
						return artInternalPCache[idx];

			// On a miss, the rest of the method runs under a lock on artInternalPTemplate. That
			// covers the template round trip, the second lookup, construction and the append.
			lock (artInternalPTemplate)
			{
				// Each setting is written to the shared template and read back, so the second
				// lookup and the new instance use the template's resulting values.
				artInternalPTemplate.BearPTPColor = bearPTPColor; bearPTPColor = artInternalPTemplate.BearPTPColor;
				artInternalPTemplate.BullPTPColor = bullPTPColor; bullPTPColor = artInternalPTemplate.BullPTPColor;
				artInternalPTemplate.DebugLogging = debugLogging; debugLogging = artInternalPTemplate.DebugLogging;
				artInternalPTemplate.DefBarColor = defBarColor; defBarColor = artInternalPTemplate.DefBarColor;
				artInternalPTemplate.FontSize = fontSize; fontSize = artInternalPTemplate.FontSize;
				artInternalPTemplate.GraphicOffsetLength = graphicOffsetLength; graphicOffsetLength = artInternalPTemplate.GraphicOffsetLength;
				artInternalPTemplate.MinScore = minScore; minScore = artInternalPTemplate.MinScore;
				artInternalPTemplate.PotentialPTPColor = potentialPTPColor; potentialPTPColor = artInternalPTemplate.PotentialPTPColor;
				artInternalPTemplate.PTPColorBars = pTPColorBars; pTPColorBars = artInternalPTemplate.PTPColorBars;
				artInternalPTemplate.ShowIcons = showIcons; showIcons = artInternalPTemplate.ShowIcons;
				artInternalPTemplate.ShowPivots = showPivots; showPivots = artInternalPTemplate.ShowPivots;
				artInternalPTemplate.TextBGColor = textBGColor; textBGColor = artInternalPTemplate.TextBGColor;
				artInternalPTemplate.TextColor = textColor; textColor = artInternalPTemplate.TextColor;
				artInternalPTemplate.UsePyramidBarsColor = usePyramidBarsColor; usePyramidBarsColor = artInternalPTemplate.UsePyramidBarsColor;
				artInternalPTemplate.vSound = vSound; vSound = artInternalPTemplate.vSound;
				artInternalPTemplate.vVoice = vVoice; vVoice = artInternalPTemplate.vVoice;

				// The second lookup repeats the comparison with the read-back values, and with the
				// lock held. It catches an instance whose raw arguments differed but normalize to
				// the same settings, or one appended by another caller holding the same lock.
				if (artInternalPCache != null)
					for (int idx = 0; idx < artInternalPCache.Length; idx++)
						if (artInternalPCache[idx].BearPTPColor == bearPTPColor && artInternalPCache[idx].BullPTPColor == bullPTPColor && artInternalPCache[idx].DebugLogging == debugLogging && artInternalPCache[idx].DefBarColor == defBarColor && artInternalPCache[idx].FontSize == fontSize && artInternalPCache[idx].GraphicOffsetLength == graphicOffsetLength && artInternalPCache[idx].MinScore == minScore && artInternalPCache[idx].PotentialPTPColor == potentialPTPColor && artInternalPCache[idx].PTPColorBars == pTPColorBars && artInternalPCache[idx].ShowIcons == showIcons && artInternalPCache[idx].ShowPivots == showPivots && artInternalPCache[idx].TextBGColor == textBGColor && artInternalPCache[idx].TextColor == textColor && artInternalPCache[idx].UsePyramidBarsColor == usePyramidBarsColor && artInternalPCache[idx].vSound == vSound && artInternalPCache[idx].vVoice == vVoice && artInternalPCache[idx].EqualsInput(input))
							return artInternalPCache[idx];

				// Construction mirrors the other factories: inherit BarsRequired and
				// CalculateOnBarClose, set input and all sixteen settings, then call SetUp.
				ARTInternalP indicator = new ARTInternalP();
				indicator.BarsRequired = BarsRequired;
				indicator.CalculateOnBarClose = CalculateOnBarClose;
				indicator.Input = input;
				indicator.BearPTPColor = bearPTPColor;
				indicator.BullPTPColor = bullPTPColor;
				indicator.DebugLogging = debugLogging;
				indicator.DefBarColor = defBarColor;
				indicator.FontSize = fontSize;
				indicator.GraphicOffsetLength = graphicOffsetLength;
				indicator.MinScore = minScore;
				indicator.PotentialPTPColor = potentialPTPColor;
				indicator.PTPColorBars = pTPColorBars;
				indicator.ShowIcons = showIcons;
				indicator.ShowPivots = showPivots;
				indicator.TextBGColor = textBGColor;
				indicator.TextColor = textColor;
				indicator.UsePyramidBarsColor = usePyramidBarsColor;
				indicator.vSound = vSound;
				indicator.vVoice = vVoice;
				indicator.SetUp();

				ARTInternalP[] tmp = new ARTInternalP[artInternalPCache == null ? 1 : artInternalPCache.Length + 1];
				if (artInternalPCache != null)
					artInternalPCache.CopyTo(tmp, 0);
				tmp[tmp.Length - 1] = indicator;
				artInternalPCache = tmp;
				Indicators.Add(indicator);
				// The return happens inside the lock, so the cache array is replaced and the child
				// is registered before the lock is released.
				return indicator;
			}
		}

		#endregion
	
		#region DecisionBarPivots

		private DecisionBarPivots[] decisionBarPivotsCache = null;

		/// <summary>
		/// Decision Bar Pivots
		/// </summary>
		/// <returns></returns>
		public DecisionBarPivots DecisionBarPivots(int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody)
		{
			return DecisionBarPivots(Input, highSensitivity, lookbackPeriod, lowSensitivity, pivotLength, tradersPivots, useBody);
		}

		/// <summary>
		/// Decision Bar Pivots
		/// </summary>
		/// <returns></returns>
		public DecisionBarPivots DecisionBarPivots(IDataSeries input, int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody)
		{
			// All six pivot settings pass through decisionBarPivotsCalc before being used as the
			// cache key.
			decisionBarPivotsCalc.HighSensitivity = highSensitivity; highSensitivity = decisionBarPivotsCalc.HighSensitivity;
			decisionBarPivotsCalc.LookbackPeriod = lookbackPeriod; lookbackPeriod = decisionBarPivotsCalc.LookbackPeriod;
			decisionBarPivotsCalc.LowSensitivity = lowSensitivity; lowSensitivity = decisionBarPivotsCalc.LowSensitivity;
			decisionBarPivotsCalc.PivotLength = pivotLength; pivotLength = decisionBarPivotsCalc.PivotLength;
			decisionBarPivotsCalc.TradersPivots = tradersPivots; tradersPivots = decisionBarPivotsCalc.TradersPivots;
			decisionBarPivotsCalc.UseBody = useBody; useBody = decisionBarPivotsCalc.UseBody;

			if (decisionBarPivotsCache != null)
				for (int idx = 0; idx < decisionBarPivotsCache.Length; idx++)
					if (decisionBarPivotsCache[idx].HighSensitivity == highSensitivity && decisionBarPivotsCache[idx].LookbackPeriod == lookbackPeriod && decisionBarPivotsCache[idx].LowSensitivity == lowSensitivity && decisionBarPivotsCache[idx].PivotLength == pivotLength && decisionBarPivotsCache[idx].TradersPivots == tradersPivots && decisionBarPivotsCache[idx].UseBody == useBody && decisionBarPivotsCache[idx].EqualsInput(input))
						return decisionBarPivotsCache[idx];

			DecisionBarPivots indicator = new DecisionBarPivots();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.HighSensitivity = highSensitivity;
			indicator.LookbackPeriod = lookbackPeriod;
			indicator.LowSensitivity = lowSensitivity;
			indicator.PivotLength = pivotLength;
			indicator.TradersPivots = tradersPivots;
			indicator.UseBody = useBody;
			indicator.SetUp();

			DecisionBarPivots[] tmp = new DecisionBarPivots[decisionBarPivotsCache == null ? 1 : decisionBarPivotsCache.Length + 1];
			if (decisionBarPivotsCache != null)
				decisionBarPivotsCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			decisionBarPivotsCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region RIND

		private RIND[] rindCache = null;

		/// <summary>
		/// Relative Index
		/// </summary>
		/// <returns></returns>
		public RIND RIND(int periodQ, int smooth)
		{
			return RIND(Input, periodQ, smooth);
		}

		/// <summary>
		/// Relative Index
		/// </summary>
		/// <returns></returns>
		public RIND RIND(IDataSeries input, int periodQ, int smooth)
		{
			// PeriodQ and Smooth are normalized through rindCalc and read back, then both are
			// compared with the input during lookup.
			rindCalc.PeriodQ = periodQ; periodQ = rindCalc.PeriodQ;
			rindCalc.Smooth = smooth; smooth = rindCalc.Smooth;

			if (rindCache != null)
				for (int idx = 0; idx < rindCache.Length; idx++)
					if (rindCache[idx].PeriodQ == periodQ && rindCache[idx].Smooth == smooth && rindCache[idx].EqualsInput(input))
						return rindCache[idx];

			RIND indicator = new RIND();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.PeriodQ = periodQ;
			indicator.Smooth = smooth;
			indicator.SetUp();

			RIND[] tmp = new RIND[rindCache == null ? 1 : rindCache.Length + 1];
			if (rindCache != null)
				rindCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			rindCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion
	
		#region HMA

		private HMA[] hmaCache = null;

		/// <summary>
		/// HullMA
		/// </summary>
		/// <returns></returns>
		public HMA HMA(int period)
		{
			return HMA(Input, period);
		}

		/// <summary>
		/// HullMA
		/// </summary>
		/// <returns></returns>
		public HMA HMA(IDataSeries input, int period)
		{
			// Period passes through hmaCalc and is read back before the cache lookup.
			hmaCalc.Period = period; period = hmaCalc.Period;

			if (hmaCache != null)
				for (int idx = 0; idx < hmaCache.Length; idx++)
					if (hmaCache[idx].Period == period && hmaCache[idx].EqualsInput(input))
						return hmaCache[idx];

			HMA indicator = new HMA();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			HMA[] tmp = new HMA[hmaCache == null ? 1 : hmaCache.Length + 1];
			if (hmaCache != null)
				hmaCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			hmaCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#endregion

		/// <summary>
		/// Together these fields remember the license outcome for this instance. licenseChecked
		/// becomes true only after a successful check.
		/// </summary>
		private bool licenseChecked;
		private bool licenseValid;
	
		/// <summary>
		/// Wrapper for callers that need only the boolean result. It discards the descriptor and
		/// message that ValidateLicense produces.
		/// </summary>
		internal bool CheckLicense(string err, string licHeader, string _libName, string _libVersion, double _ver)
		{
			string leftMessage = "";
			string licenseDescriptor = "";
			return ValidateLicense(err, licHeader, _libName, _libVersion, _ver, out licenseDescriptor, out leftMessage);
		}
		/// <summary>
		/// Returns whether the product license is valid, contacting the license client until a
		/// check succeeds.
		/// </summary>
		internal bool ValidateLicense(string err, string licHeader, string _libName, string _libVersion, double _ver, out string licenseDescriptor, out string leftMessage)
		{
			// The out values start empty. When a successful result is already cached, they stay
			// empty because the client is not called again.
			licenseDescriptor = ""; leftMessage = "";
			if (!licenseChecked)
			{
				// Makes sure the shared LicenseClient exists before it is used on the next line.
				EnsureKeyStore(licenseUserName);

				// The product name is the prefix and the header joined by an underscore. For
				// example, prefix "ABC" and header "XYZ" give "ABC_XYZ", which is passed in both
				// the product and library-name positions.
				string fullLibName = licenseProductPrefix + "_" + licHeader; // add prefixes once
				// LicenseReloadChart is handed to the client as an EventHandler, so the client has
				// a callback into this chart.
				licenseValid = App.Licensing.LicenseClient.Instance.CheckLicense(err, fullLibName, "Indicator", fullLibName, _libName, _libVersion, _ver, out licenseDescriptor, out leftMessage, new EventHandler(LicenseReloadChart));
				// Only a successful result is cached. After a failure licenseChecked stays false,
				// so the next call asks the client again, whereas after a success every later call
				// returns true at once.
				licenseChecked = licenseValid;
			}
			return licenseValid;
		}
		/// <summary>
		/// Creates the process-wide LicenseClient singleton if none exists. An existing instance is
		/// kept, even if it was created for a different user name.
		/// </summary>
		internal static void EnsureKeyStore(string userLicense)
		{
			if (App.Licensing.LicenseClient.Instance == null)
			{
				string accName = "xxx";
				accName = userLicense;
				// The key store is the file keystore.xml in the machine-wide common application
				// data folder, shared by all users of the machine.
				string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string fnk = Path.Combine(folder, "keystore.xml");
				App.Licensing.LicenseClient.Instance = new App.Licensing.LicenseClient(fnk, accName);
			}
		}
		/// <summary>
		/// Event handler that reloads the chart by clicking its "Reload NinjaScript" context-menu
		/// item.
		/// </summary>
		protected void LicenseReloadChart(object sender, EventArgs e)
		{
			// Does nothing when the indicator is not attached to a chart.
			if (ChartControl != null)
			foreach (var b in ChartControl.ContextMenuStrip.Items)
				if (((ToolStripItem)b).Text == "Reload NinjaScript")
				{
					log("Going to refresh chart");
					((ToolStripItem)b).PerformClick();
					break;
				}
		}

		/// <summary>
		/// Excluded from XML serialization and hidden from the property grid, so the user name is
		/// only set in code.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public string LicenseUserName { get { return licenseUserName; } set { licenseUserName = value; } }
		/// <summary>
		/// Read-only text form of the cached license result, with the same serialization and
		/// visibility attributes.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public string LicenseStatus
		{
			get
			{
				// Every read of this property writes a log entry.
				log("Query license status {0}", licenseValid);
				return licenseValid ? "valid" : "invalid";
			}
		}

		// check timeframe evaluation features
		internal bool MatchesInstrumentFilter(string method, string psv
			, NinjaTrader.Cbi.InstrumentType insType
			, NinjaTrader.Data.PeriodType periodType, int periodValue)
		{
			// Decides whether the chart's period type, period value and instrument type pass the
			// rule list in method. Rules are scanned in order, and two cases end the scan early: a
			// rule starting with psv that matches the chart returns at once, and a minus rule
			// naming the current type stops the scan with false. Otherwise the recorded flags
			// decide at the end. The result starts as true, so a list with no recognized rules and
			// no plus rules allows the chart.
			bool doInclude = true;
			// Rules are separated by commas only. For example, "-Tick, Minute" yields "-Tick" and
			// " Minute".
			String[] rules = method.Split(','); // may separate by commas
			bool allPlusRules = true, someExcludeRules = false, someIncludeRules = false;
			bool someInstrExcludeRules = false, someInstrIncludeRules = false, somePlusRules = false;
			foreach (string fullRule in rules)
			{
				// Rules are trimmed and upper-cased, so later type names and the psv prefix are
				// compared in upper case.
				String rule = fullRule.Trim().ToUpper();
				if (rule.Length == 0) continue; // skip empty entries

				bool plusRule = true;
				// A leading "-" marks an exclude rule. A leading "+" is stripped and treated the
				// same as no sign.
				if (rule.StartsWith("-"))
				{
					rule = rule.Substring(1);
					plusRule = false;
				}
				else if (rule.StartsWith("+"))
				{
					rule = rule.Substring(1);
				}
				// Records that at least one plus rule was seen, which the final fallback uses.
				if (plusRule) somePlusRules = true;

				// Tests the rule against each of the nine listed period types in turn. A single
				// rule can name several types, and each one updates the flags.
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Day, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Minute, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Month, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Range, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Renko, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Second, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Tick, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Volume, periodType, plusRule);
				ApplyPeriodTypeFilter(ref allPlusRules, ref someExcludeRules, ref someIncludeRules
					, rule, NinjaTrader.Data.PeriodType.Week, periodType, plusRule);

				// Instrument types share allPlusRules with the period checks but keep their own
				// include/exclude flags.
				ApplyInstrumentTypeFilter(ref allPlusRules, ref someInstrExcludeRules, ref someInstrIncludeRules
					, rule, NinjaTrader.Cbi.InstrumentType.Currency, insType, plusRule);
				ApplyInstrumentTypeFilter(ref allPlusRules, ref someInstrExcludeRules, ref someInstrIncludeRules
					, rule, NinjaTrader.Cbi.InstrumentType.Future, insType, plusRule);
				ApplyInstrumentTypeFilter(ref allPlusRules, ref someInstrExcludeRules, ref someInstrIncludeRules
					, rule, NinjaTrader.Cbi.InstrumentType.Index, insType, plusRule);
				ApplyInstrumentTypeFilter(ref allPlusRules, ref someInstrExcludeRules, ref someInstrIncludeRules
					, rule, NinjaTrader.Cbi.InstrumentType.Option, insType, plusRule);
				ApplyInstrumentTypeFilter(ref allPlusRules, ref someInstrExcludeRules, ref someInstrIncludeRules
					, rule, NinjaTrader.Cbi.InstrumentType.Stock, insType, plusRule);

				// check evaluation rule
				if (rule.StartsWith(psv)) // fast check
				{
					// A psv rule with nothing after the prefix matches any chart.
					bool m = true;
					// Removes the prefix and the surrounding spaces. For example, with psv "TF",
					// the rule "TF MINUTE" leaves "MINUTE" to be parsed.
					rule = rule.Substring(psv.Length).Trim();
					// When text remains, both the period type and the value parsed from it must
					// equal the chart's for the rule to match.
					if (rule.Length > 0)
					{
						// PeriodTypeId and PeriodTypeValue turn the remaining text into the period
						// type and the number to compare.
						var ti = PeriodTypeId(rule);
						int tv = PeriodTypeValue(rule);
						m = (periodType == ti) && (periodValue == tv);
					}
					// A matching psv rule decides on its own: true for a plus rule, false for a
					// minus rule. Rules after it are not read.
					if (m)
					{
						doInclude = plusRule;
						return doInclude;
					}
				}
				// allPlusRules turns false only when a minus rule named the chart's own period or
				// instrument type. For example, "-Minute" on a minute chart stops the scan here
				// with false, and the checks below leave it false.
				if (!allPlusRules)
				{
					doInclude = false;
					break; // break on first - minus rule evaluates without respect to others
				}
			}
			// now determine final decision
			if ((someIncludeRules && !someExcludeRules) || (someInstrIncludeRules && !someInstrIncludeRules))
			{
				doInclude = true;
			}
			else if (someExcludeRules && !someIncludeRules)
			{
				// Plus rules named period types, but none named the current one. For example,
				// "Day" on a minute chart sets only someExcludeRules, so the chart is rejected.
				doInclude = false;
			}
			else if (someIncludeRules)
			{
				// A plus rule named the current period type. For example, "-Tick, Minute" on a
				// minute chart sets both flags through the "Minute" rule and lands here with true.
				doInclude = true;
			}
			else if (someInstrExcludeRules && !someInstrIncludeRules)
			{
				// With no period flags set, the instrument flags decide in the same way: plus
				// rules naming only other instrument types reject the chart.
				doInclude = false;
			}
			else if (someInstrIncludeRules)
			{
				// A plus rule named the current instrument type, so the chart is allowed.
				doInclude = true;
			}
			else if (somePlusRules)
			{
				// Plus rules were given, but none named a period or instrument type that the
				// helpers recognize, so the chart is rejected. Minus-only lists that named other
				// types skip this branch and keep the initial true.
				doInclude = false;
			}
			// If every rule was empty, no flag is set and the initial true is returned.
			return doInclude;
		}
		/// <summary>
		/// Updates the period flags for one period type named in one rule.
		/// </summary>
		private void ApplyPeriodTypeFilter(ref bool allPlusRules, ref bool someExcludeRules, ref bool someIncludeRules, String rule
			, NinjaTrader.Data.PeriodType pType, NinjaTrader.Data.PeriodType periodType, bool plusRule
			)
		{
			// Matching is by substring on the upper-cased enum name, so any rule text that
			// contains "MINUTE" counts as naming Minute.
			if (rule.Contains(pType.ToString().ToUpper()))
			{
				if (pType == periodType)
				{
					// When the named type is the chart's type, a minus rule clears allPlusRules,
					// which stops the caller's scan, and a plus rule marks an include.
					if (!plusRule) allPlusRules = false;
					else someIncludeRules = true;
				}
				// Every plus rule that names this type sets someExcludeRules, whether or not the
				// type matches the chart. The caller relies on someIncludeRules to tell the two
				// cases apart.
				if (plusRule) someExcludeRules = true;
			}
		}
		/// <summary>
		/// Same flag logic as ApplyPeriodTypeFilter, applied to one instrument type and the chart's
		/// instrument.
		/// </summary>
		private void ApplyInstrumentTypeFilter(ref bool allPlusRules, ref bool someExcludeRules, ref bool someIncludeRules, String rule
			, NinjaTrader.Cbi.InstrumentType insType, NinjaTrader.Cbi.InstrumentType insCurrent, bool plusRule
			)
		{
			if (rule.Contains(insType.ToString().ToUpper()))
			{
				if (insType == insCurrent)
				{
					if (!plusRule) allPlusRules = false;
					else someIncludeRules = true;
				}
				if (plusRule) someExcludeRules = true;
			}
		}

		/// <summary>
		/// Cache for WMA instances, keyed on period and input.
		/// </summary>
		private WMA[] wmaCache = null;

		public WMA WMA(int period)
		{
			return WMA(Input, period);
		}

		/// <summary>
		/// Looks up or creates a WMA in the same way as the other factories: normalize, scan, then
		/// build and append on a miss.
		/// </summary>
		public WMA WMA(IDataSeries input, int period)
		{
			// Period is written to wmaCalc and read back before it is used as the key.
			wmaCalc.Period = period; period = wmaCalc.Period;

			if (wmaCache != null)
				for (int idx = 0; idx < wmaCache.Length; idx++)
					if (wmaCache[idx].Period == period && wmaCache[idx].EqualsInput(input))
						return wmaCache[idx];

			WMA indicator = new WMA();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			WMA[] tmp = new WMA[wmaCache == null ? 1 : wmaCache.Length + 1];
			if (wmaCache != null)
				wmaCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			wmaCache = tmp;
			Indicators.Add(indicator);
			return indicator;
		}

		#region VolumeOscillator

		/// <summary>
		/// Cache array for VolumeOscillator instances, which starts null like the others.
		/// </summary>
		private VolumeOscillator[] volumeOscillatorCache = null;

		/// <summary>
		/// Calculates a dual Volume Moving Average plot denoting the difference between the moving average of volume and the long term trend in volume. Peaks and valleys indicate shifts in market sentiment.
		/// </summary>
		/// <returns></returns>
		public VolumeOscillator VolumeOscillator(int fast, int slow)
		{
			// Forwards to the overload that takes a series, passing this indicator's Input
			// together with the two periods.
			return VolumeOscillator(Input, fast, slow);
		}

		#endregion
    }
}
