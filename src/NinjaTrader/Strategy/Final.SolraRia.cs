#region Using declarations
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Strategy
{
	/// <summary>
	/// Strategy-side wrappers for the indicators. Each indicator has two overloads: one that runs
	/// on the strategy's default input and one that takes an explicit series. Both only forward to
	/// the matching factory on the shared indicator field, so the settings a strategy passes reach
	/// that factory in the same order.
	/// </summary>
	public class Strategy : StrategyBase
	{
		#region Variables
		/// <summary>
		/// Gate for the null-input check in every explicit-series overload. While this stays false,
		/// a null input is passed straight through to the indicator factory instead of being
		/// refused.
		/// </summary>
		private bool				useRealtimeCalcs = false;
		/// <summary>
		/// Series handed to every parameterless overload in place of a caller-supplied input: the
		/// strategy's own Input, assigned wherever the platform sets that input.
		/// </summary>
		private	IDataSeries			emptyDataSeries;
		/// <summary>
		/// Single indicator host that builds every indicator returned from this class.
		/// </summary>
		private Indicator.Indicator indicator = new Indicator.WrapperHost();
		#endregion

		/// <summary>
		/// The platform sets the strategy's input here; the default-input wrappers follow it.
		/// </summary>
		public override IDataSeries Input
		{
			get { return base.Input; }
			set
			{
				base.Input = value;
				emptyDataSeries = base.Input;
			}
		}
		
		#region Indicator Wrappers

		/// <summary>
		/// Counts up and/or down ticks
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.TickCounter TickCounter()
		{
			// The default-input overloads skip the null check on purpose and always forward the
			// shared empty-series field, so the default-input path is never refused here.
			return indicator.TickCounter(emptyDataSeries);
		}
		
		/// <summary>
		/// Counts up and/or down ticks
		/// </summary>
		public Indicator.TickCounter TickCounter(IDataSeries input)
		{
			// Refuses a missing series only when the gate flag is on. With the flag off, a null
			// input goes through unchanged. Every explicit-series overload below repeats this
			// check with the same condition, so changing the rule means changing every copy.
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// The caller's series is forwarded as-is, with no copy or check beyond the null test
			// above.
			return indicator.TickCounter(input);
		}
		/// <summary>
		/// Oscillator of the difference between two EMAs expressed in percent
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.PPO PPO(int fast, int slow, int smooth)
		{
			// The three periods are passed in the same order as declared (fast, slow, smooth).
			// Swapping fast and slow here would change the result silently, because all three are
			// plain ints.
			return indicator.PPO(emptyDataSeries, fast, slow, smooth);
		}
		
		/// <summary>
		/// Oscillator of the difference between two EMAs expressed in percent
		/// </summary>
		public Indicator.PPO PPO(IDataSeries input, int fast, int slow, int smooth)
		{
			// Same gate as every explicit-series overload: a null input is refused only while the
			// gate flag is set.
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.PPO(input, fast, slow, smooth);
		}
		/// <summary>
		/// Keltner channel wrapper. The multiplier comes before the period, which differs from the
		/// argument order used by several other wrappers in this class.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.KeltnerChannel KeltnerChannel(double offsetMultiplier, int period)
		{
			// The double multiplier and the int period cannot be swapped by mistake, because the
			// compiler rejects the wrong types.
			return indicator.KeltnerChannel(emptyDataSeries, offsetMultiplier, period);
		}
		
		/// <summary>
		/// Explicit-series variant. Its argument order must match the default-input overload above.
		/// </summary>
		public Indicator.KeltnerChannel KeltnerChannel(IDataSeries input, double offsetMultiplier, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.KeltnerChannel(input, offsetMultiplier, period);
		}
		/// <summary>
		/// The argument list mirrors the factory's order exactly. Several of the doubles sit next
		/// to each other, so a reorder would compile but misassign values.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.PivotFinder PivotFinder(int dTBStrength, NinjaTrader.Indicator.EWaveType eEWaveType, NinjaTrader.Indicator.PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation)
		{
			// The three acceleration doubles are passed in the same order as declared. Because all
			// three are doubles, the compiler cannot catch a reorder.
			return indicator.PivotFinder(emptyDataSeries, dTBStrength, eEWaveType, pPivotCalculationMode, pSARAcceleration, pSARAccelerationMax, pSARAccelerationStep, swingStrength, zigZagDaviation);
		}
		
		/// <summary>
		/// Explicit-series form of the pivot wrapper. Its argument order must stay identical to the
		/// default-input form.
		/// </summary>
		public Indicator.PivotFinder PivotFinder(IDataSeries input, int dTBStrength, NinjaTrader.Indicator.EWaveType eEWaveType, NinjaTrader.Indicator.PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.PivotFinder(input, dTBStrength, eEWaveType, pPivotCalculationMode, pSARAcceleration, pSARAccelerationMax, pSARAccelerationStep, swingStrength, zigZagDaviation);
		}
		/// <summary>
		/// Oscillator of the location of the close relative to the high/low range
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.WilliamsR WilliamsR(int period)
		{
			return indicator.WilliamsR(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Oscillator of the location of the close relative to the high/low range
		/// </summary>
		public Indicator.WilliamsR WilliamsR(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.WilliamsR(input, period);
		}
		/// <summary>
		/// Wrapper with a single period; it passes only the period to the factory.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.KeyReversalUp KeyReversalUp(int period)
		{
			return indicator.KeyReversalUp(emptyDataSeries, period);
		}
		
		public Indicator.KeyReversalUp KeyReversalUp(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.KeyReversalUp(input, period);
		}
		/// <summary>
		/// Long parameter list with several Color and bool values next to each other. Any reorder
		/// compiles but swaps settings, so keep it aligned with the factory and with the explicit
		/// overload below.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ARTInternalP ARTInternalP(Color bearPTPColor, Color bullPTPColor, bool debugLogging, Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, Color textBGColor, Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice)
		{
			// Colors, flags and the two enum settings are forwarded in declaration order, after
			// the empty series.
			return indicator.ARTInternalP(emptyDataSeries, bearPTPColor, bullPTPColor, debugLogging, defBarColor, fontSize, graphicOffsetLength, minScore, potentialPTPColor, pTPColorBars, showIcons, showPivots, textBGColor, textColor, usePyramidBarsColor, vSound, vVoice);
		}
		
		/// <summary>
		/// Must keep exactly the same parameter order as the default-input form above.
		/// </summary>
		public Indicator.ARTInternalP ARTInternalP(IDataSeries input, Color bearPTPColor, Color bullPTPColor, bool debugLogging, Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, Color textBGColor, Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ARTInternalP(input, bearPTPColor, bullPTPColor, debugLogging, defBarColor, fontSize, graphicOffsetLength, minScore, potentialPTPColor, pTPColorBars, showIcons, showPivots, textBGColor, textColor, usePyramidBarsColor, vSound, vVoice);
		}
		/// <summary>
		/// The four int settings are adjacent. highSensitivity and lowSensitivity in particular can
		/// be swapped without any compile error.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.DecisionBarPivots DecisionBarPivots(int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody)
		{
			// Forwarded in declaration order: the ints first, then the two flags.
			return indicator.DecisionBarPivots(emptyDataSeries, highSensitivity, lookbackPeriod, lowSensitivity, pivotLength, tradersPivots, useBody);
		}
		
		public Indicator.DecisionBarPivots DecisionBarPivots(IDataSeries input, int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.DecisionBarPivots(input, highSensitivity, lookbackPeriod, lowSensitivity, pivotLength, tradersPivots, useBody);
		}
		/// <summary>
		/// Range Index. Measures trend direction which may or may not have strength.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.RIND RIND(int periodQ, int smooth)
		{
			// The period and the smoothing value are both ints, so their order must match the
			// factory's.
			return indicator.RIND(emptyDataSeries, periodQ, smooth);
		}
		
		/// <summary>
		/// Range Index. Measures trend direction which may or may not have strength.
		/// </summary>
		public Indicator.RIND RIND(IDataSeries input, int periodQ, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.RIND(input, periodQ, smooth);
		}
		/// <summary>
		/// Hull Moving Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.HMA HMA(int period)
		{
			return indicator.HMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Hull Moving Average
		/// </summary>
		public Indicator.HMA HMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.HMA(input, period);
		}
		/// <summary>
		/// Weighted Moving Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.WMA WMA(int period)
		{
			return indicator.WMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Weighted Moving Average
		/// </summary>
		public Indicator.WMA WMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.WMA(input, period);
		}
		/// <summary>
		/// Compares a fast EMA to a slow EMA of the volume
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VolumeOscillator VolumeOscillator(int fast, int slow)
		{
			return indicator.VolumeOscillator(emptyDataSeries, fast, slow);
		}
		
		/// <summary>
		/// Compares a fast EMA to a slow EMA of the volume
		/// </summary>
		public Indicator.VolumeOscillator VolumeOscillator(IDataSeries input, int fast, int slow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VolumeOscillator(input, fast, slow);
		}
		/// <summary>
		/// Triple Exponential Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.TRIX TRIX(int period, int signalPeriod)
		{
			// The period comes first and the signal period second. Both are ints, so a swap would
			// compile.
			return indicator.TRIX(emptyDataSeries, period, signalPeriod);
		}
		
		/// <summary>
		/// Triple Exponential Average
		/// </summary>
		public Indicator.TRIX TRIX(IDataSeries input, int period, int signalPeriod)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.TRIX(input, period, signalPeriod);
		}
		/// <summary>
		/// Rolling summation
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.SUM SUM(int period)
		{
			return indicator.SUM(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Rolling summation
		/// </summary>
		public Indicator.SUM SUM(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.SUM(input, period);
		}
		/// <summary>
		/// Bollinger Bands
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Bollinger Bollinger(double numStdDev, int period)
		{
			// The standard-deviation multiplier comes before the period here.
			return indicator.Bollinger(emptyDataSeries, numStdDev, period);
		}
		
		/// <summary>
		/// Bollinger Bands
		/// </summary>
		public Indicator.Bollinger Bollinger(IDataSeries input, double numStdDev, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Bollinger(input, numStdDev, period);
		}
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.APZ APZ(double bandPct, int period)
		{
			// The band percentage (double) comes before the period (int).
			return indicator.APZ(emptyDataSeries, bandPct, period);
		}
		
		public Indicator.APZ APZ(IDataSeries input, double bandPct, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.APZ(input, bandPct, period);
		}
		/// <summary>
		/// Fifteen settings, most of them bool, passed by position. Adding or removing one requires
		/// the same change in the factory call below and in the explicit overload.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MTPInternal MTPInternal(bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound)
		{
			// Forwarded in declaration order. The alert sound string is passed unchanged,
			// including when it is null or empty.
			return indicator.MTPInternal(emptyDataSeries, barConditions, barLimit, commision, debugLogging, displayIntSetup, displayMjrDPSetup, displayMjrSetup, displayTS4, filterRR, filterSTF, filterTwoPlusTwo, minRRRatio, retraceLimit, signalAlert, signalAlertSound);
		}
		
		/// <summary>
		/// Explicit-series form. It must keep the same order as the default-input form.
		/// </summary>
		public Indicator.MTPInternal MTPInternal(IDataSeries input, bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.MTPInternal(input, barConditions, barLimit, commision, debugLogging, displayIntSetup, displayMjrDPSetup, displayMjrSetup, displayTS4, filterRR, filterSTF, filterTwoPlusTwo, minRRRatio, retraceLimit, signalAlert, signalAlertSound);
		}
		/// <summary>
		/// Volatility-based moving average.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VMA VMA(int period, int volatilityPeriod)
		{
			// The period comes before the volatility period. Both are ints, so the order matters.
			return indicator.VMA(emptyDataSeries, period, volatilityPeriod);
		}
		
		/// <summary>
		/// Volatility-based moving average.
		/// </summary>
		public Indicator.VMA VMA(IDataSeries input, int period, int volatilityPeriod)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VMA(input, period, volatilityPeriod);
		}
		/// <summary>
		/// Uses weighted averages of 3 time frames to remove common false buy and sell signals
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.UltimateOscillator UltimateOscillator(int fast, int intermediate, int slow)
		{
			// Three int periods in fast, intermediate, slow order. A reorder would compile and
			// change the weighting.
			return indicator.UltimateOscillator(emptyDataSeries, fast, intermediate, slow);
		}
		
		/// <summary>
		/// Uses weighted averages of 3 time frames to remove common false buy and sell signals
		/// </summary>
		public Indicator.UltimateOscillator UltimateOscillator(IDataSeries input, int fast, int intermediate, int slow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.UltimateOscillator(input, fast, intermediate, slow);
		}
		/// <summary>
		/// Shows overbought and oversold conditions as well as crossovers to signal entry and exits.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.TSI TSI(int fast, int slow)
		{
			// Fast and slow are both ints, so they must stay in this order.
			return indicator.TSI(emptyDataSeries, fast, slow);
		}
		
		/// <summary>
		/// Shows overbought and oversold conditions as well as crossovers to signal entry and exits.
		/// </summary>
		public Indicator.TSI TSI(IDataSeries input, int fast, int slow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.TSI(input, fast, slow);
		}
		/// <summary>
		/// Charts the prior day OHLC.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.PriorDayOHLC PriorDayOHLC()
		{
			// Takes no settings; only the input series is forwarded.
			return indicator.PriorDayOHLC(emptyDataSeries);
		}
		
		/// <summary>
		/// Charts the prior day OHLC.
		/// </summary>
		public Indicator.PriorDayOHLC PriorDayOHLC(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.PriorDayOHLC(input);
		}
		/// <summary>
		/// Heiken Ashi charting technique
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.HeikenAshi HeikenAshi()
		{
			return indicator.HeikenAshi(emptyDataSeries);
		}
		
		/// <summary>
		/// Heiken Ashi charting technique
		/// </summary>
		public Indicator.HeikenAshi HeikenAshi(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.HeikenAshi(input);
		}
		/// <summary>
		/// Exponential moving average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.EMA EMA(int period)
		{
			return indicator.EMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Exponential moving average
		/// </summary>
		public Indicator.EMA EMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.EMA(input, period);
		}
		/// <summary>
		/// Buy/sell market pressure on a bar-by-bar basis
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.BuySellVolume BuySellVolume()
		{
			return indicator.BuySellVolume(emptyDataSeries);
		}
		
		/// <summary>
		/// Buy/sell market pressure on a bar-by-bar basis
		/// </summary>
		public Indicator.BuySellVolume BuySellVolume(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.BuySellVolume(input);
		}
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ParabolicSAR ParabolicSAR(double acceleration, double accelerationMax, double accelerationStep)
		{
			// The three acceleration doubles are forwarded in declaration order. The compiler
			// cannot detect a swap between them.
			return indicator.ParabolicSAR(emptyDataSeries, acceleration, accelerationMax, accelerationStep);
		}
		
		public Indicator.ParabolicSAR ParabolicSAR(IDataSeries input, double acceleration, double accelerationMax, double accelerationStep)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ParabolicSAR(input, acceleration, accelerationMax, accelerationStep);
		}
		/// <summary>
		/// A counter of the number of consecutive down bars
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.NBarsDown NBarsDown(int barCount, bool barDown, bool lowerHigh, bool lowerLow)
		{
			// The count comes first, then the three flags in declaration order. The flags are all
			// bool and can be swapped without error.
			return indicator.NBarsDown(emptyDataSeries, barCount, barDown, lowerHigh, lowerLow);
		}
		
		/// <summary>
		/// A counter of the number of consecutive down bars
		/// </summary>
		public Indicator.NBarsDown NBarsDown(IDataSeries input, int barCount, bool barDown, bool lowerHigh, bool lowerLow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.NBarsDown(input, barCount, barDown, lowerHigh, lowerLow);
		}
		/// <summary>
		/// Commodity Channel Index
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.CCI CCI(int period)
		{
			return indicator.CCI(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Commodity Channel Index
		/// </summary>
		public Indicator.CCI CCI(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.CCI(input, period);
		}
		/// <summary>
		/// An oscillator that measures divergence between price movement and volume flow
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ADL ADL()
		{
			return indicator.ADL(emptyDataSeries);
		}
		
		/// <summary>
		/// An oscillator that measures divergence between price movement and volume flow
		/// </summary>
		public Indicator.ADL ADL(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ADL(input);
		}
		/// <summary>
		/// Triangular moving average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.TMA TMA(int period)
		{
			return indicator.TMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Triangular moving average
		/// </summary>
		public Indicator.TMA TMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.TMA(input, period);
		}
		/// <summary>
		/// Relative strength index
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.RSI RSI(int period, int smooth)
		{
			// The period comes before smooth. Both are ints.
			return indicator.RSI(emptyDataSeries, period, smooth);
		}
		
		/// <summary>
		/// Relative strength index
		/// </summary>
		public Indicator.RSI RSI(IDataSeries input, int period, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.RSI(input, period, smooth);
		}
		/// <summary>
		/// Plots the current day OHL
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.CurrentDayOHL CurrentDayOHL()
		{
			return indicator.CurrentDayOHL(emptyDataSeries);
		}
		
		/// <summary>
		/// Plots the current day OHL
		/// </summary>
		public Indicator.CurrentDayOHL CurrentDayOHL(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.CurrentDayOHL(input);
		}
		/// <summary>
		/// Measures time between peaks and troughs.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Aroon Aroon(int period)
		{
			return indicator.Aroon(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Measures time between peaks and troughs.
		/// </summary>
		public Indicator.Aroon Aroon(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Aroon(input, period);
		}
		/// <summary>
		/// Analyzes the consolidation volume levels to chart volume support and resistance of the stock, over the whole chart.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VolumeZones VolumeZones(int barCount, int barSpacing, int transparency)
		{
			// Three int settings (count, spacing, transparency) passed by position.
			return indicator.VolumeZones(emptyDataSeries, barCount, barSpacing, transparency);
		}
		
		/// <summary>
		/// Analyzes the consolidation volume levels to chart volume support and resistance of the stock, over the whole chart.
		/// </summary>
		public Indicator.VolumeZones VolumeZones(IDataSeries input, int barCount, int barSpacing, int transparency)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VolumeZones(input, barCount, barSpacing, transparency);
		}
		/// <summary>
		/// Counts up and/or down volume.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VolumeCounter VolumeCounter()
		{
			return indicator.VolumeCounter(emptyDataSeries);
		}
		
		/// <summary>
		/// Counts up and/or down volume.
		/// </summary>
		public Indicator.VolumeCounter VolumeCounter(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VolumeCounter(input);
		}
		/// <summary>
		/// Time Series Forecast
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.TSF TSF(int forecast, int period)
		{
			// The forecast comes before the period. Both are ints, so this order must match the
			// factory.
			return indicator.TSF(emptyDataSeries, forecast, period);
		}
		
		/// <summary>
		/// Time Series Forecast
		/// </summary>
		public Indicator.TSF TSF(IDataSeries input, int forecast, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.TSF(input, forecast, period);
		}
		/// <summary>
		/// Simple moving average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.SMA SMA(int period)
		{
			return indicator.SMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Simple moving average
		/// </summary>
		public Indicator.SMA SMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.SMA(input, period);
		}
		/// <summary>
		/// Kaufman's Adaptive Moving Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.KAMA KAMA(int fast, int period, int slow)
		{
			// The order is fast, period, slow, which is not fast, slow, period. Keep it aligned
			// with the factory's parameter order.
			return indicator.KAMA(emptyDataSeries, fast, period, slow);
		}
		
		/// <summary>
		/// Kaufman's Adaptive Moving Average
		/// </summary>
		public Indicator.KAMA KAMA(IDataSeries input, int fast, int period, int slow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.KAMA(input, fast, period, slow);
		}
		/// <summary>
		/// Rate-of-change
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ROC ROC(int period)
		{
			// This wrapper calls GetRoc rather than a factory named like the wrapper, so renaming
			// either side must keep this call in step.
			return indicator.GetRoc(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Rate-of-change
		/// </summary>
		public Indicator.ROC ROC(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Same GetRoc factory as the default-input form. Both overloads must target the same
			// method.
			return indicator.GetRoc(input, period);
		}
		/// <summary>
		/// MESA Adaptive Moving Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MAMA MAMA(double fastLimit, double slowLimit)
		{
			// Both limits are doubles, so fast and slow can be swapped without a compile error.
			return indicator.MAMA(emptyDataSeries, fastLimit, slowLimit);
		}
		
		/// <summary>
		/// MESA Adaptive Moving Average
		/// </summary>
		public Indicator.MAMA MAMA(IDataSeries input, double fastLimit, double slowLimit)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.MAMA(input, fastLimit, slowLimit);
		}
		/// <summary>
		/// ADXR wrapper. It delegates to GetAdxr, not to a method with the wrapper's own name.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ADXR ADXR(int interval, int period)
		{
			// The interval comes before the period. Both are ints.
			return indicator.GetAdxr(emptyDataSeries, interval, period);
		}
		
		/// <summary>
		/// Explicit-series form. It also routes through GetAdxr.
		/// </summary>
		public Indicator.ADXR ADXR(IDataSeries input, int interval, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Must use the same GetAdxr factory as the default-input overload.
			return indicator.GetAdxr(input, interval, period);
		}
		/// <summary>
		/// Presents various candlestick signals.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Candlechart Candlechart(bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop)
		{
			// Thirty bool filters passed by position in declaration order. Any reorder here
			// compiles but enables the wrong pattern filters.
			return indicator.Candlechart(emptyDataSeries, filter_BearCounterAttack, filter_BearHarami, filter_BearishEngulfing, filter_BearSash, filter_BearSeperatingLine, filter_BullCounterAttack, filter_BullHarami, filter_BullishEngulfing, filter_BullSash, filter_BullSeperatingLine, filter_DarkCloudCover, filter_Doji, filter_EveningStar, filter_FallingThree, filter_FallingWindow, filter_Hammer, filter_HangingMan, filter_HighWave, filter_InvertedHammer, filter_MorningStar, filter_NorthernDoji, filter_Piercing, filter_RisingThree, filter_RisingWindow, filter_ShootingStar, filter_SouthernDoji, filter_ThreeBlackCrows, filter_ThreeWhiteSoldiers, filter_TweezersBottom, filter_TweezersTop);
		}
		
		/// <summary>
		/// Presents various candlestick signals.
		/// </summary>
		public Indicator.Candlechart Candlechart(IDataSeries input, bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Same thirty filters in the same order as the default-input form. The two lists must
			// change together.
			return indicator.Candlechart(input, filter_BearCounterAttack, filter_BearHarami, filter_BearishEngulfing, filter_BearSash, filter_BearSeperatingLine, filter_BullCounterAttack, filter_BullHarami, filter_BullishEngulfing, filter_BullSash, filter_BullSeperatingLine, filter_DarkCloudCover, filter_Doji, filter_EveningStar, filter_FallingThree, filter_FallingWindow, filter_Hammer, filter_HangingMan, filter_HighWave, filter_InvertedHammer, filter_MorningStar, filter_NorthernDoji, filter_Piercing, filter_RisingThree, filter_RisingWindow, filter_ShootingStar, filter_SouthernDoji, filter_ThreeBlackCrows, filter_ThreeWhiteSoldiers, filter_TweezersBottom, filter_TweezersTop);
		}
		/// <summary>
		/// Volume Weighted Moving Average
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VWMA VWMA(int period)
		{
			return indicator.VWMA(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Volume Weighted Moving Average
		/// </summary>
		public Indicator.VWMA VWMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VWMA(input, period);
		}
		/// <summary>
		/// Linear regression error or standard error
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.StdError StdError(int period)
		{
			return indicator.StdError(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Linear regression error or standard error
		/// </summary>
		public Indicator.StdError StdError(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.StdError(input, period);
		}
		/// <summary>
		/// Relative Vigor Index
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.RVI RVI(int period)
		{
			return indicator.RVI(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Relative Vigor Index
		/// </summary>
		public Indicator.RVI RVI(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.RVI(input, period);
		}
		/// <summary>
		/// Rate of change momentum
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Momentum Momentum(int period)
		{
			return indicator.Momentum(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Rate of change momentum
		/// </summary>
		public Indicator.Momentum Momentum(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Momentum(input, period);
		}
		/// <summary>
		/// Determines potential ranges of the stock.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Darvas Darvas()
		{
			return indicator.Darvas(emptyDataSeries);
		}
		
		/// <summary>
		/// Determines potential ranges of the stock.
		/// </summary>
		public Indicator.Darvas Darvas(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Darvas(input);
		}
		/// <summary>
		/// Wrapper with no settings; only the series is forwarded.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.CustomPlotSample CustomPlotSample()
		{
			return indicator.CustomPlotSample(emptyDataSeries);
		}
		
		public Indicator.CustomPlotSample CustomPlotSample(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.CustomPlotSample(input);
		}
		/// <summary>
		/// Chande momentum oscillator
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.CMO CMO(int period)
		{
			return indicator.CMO(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Chande momentum oscillator
		/// </summary>
		public Indicator.CMO CMO(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.CMO(input, period);
		}
		/// <summary>
		/// Paints bar colors to identify trend direction.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ARTColorBar ARTColorBar()
		{
			return indicator.ARTColorBar(emptyDataSeries);
		}
		
		/// <summary>
		/// Paints bar colors to identify trend direction.
		/// </summary>
		public Indicator.ARTColorBar ARTColorBar(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ARTColorBar(input);
		}
		/// <summary>
		/// Single-period wrapper with no summary. It behaves like the other single-period wrappers.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VOLMA VOLMA(int period)
		{
			return indicator.VOLMA(emptyDataSeries, period);
		}
		
		public Indicator.VOLMA VOLMA(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VOLMA(input, period);
		}
		/// <summary>
		/// periodD comes before periodK. Both are ints, so the order must match the factory.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.StochasticsFast StochasticsFast(int periodD, int periodK)
		{
			// Forwarded as D then K, following declaration order.
			return indicator.StochasticsFast(emptyDataSeries, periodD, periodK);
		}
		
		public Indicator.StochasticsFast StochasticsFast(IDataSeries input, int periodD, int periodK)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.StochasticsFast(input, periodD, periodK);
		}
		/// <summary>
		/// Oscillator of the difference between 2 moving averages
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.PriceOscillator PriceOscillator(int fast, int slow, int smooth)
		{
			// Fast, slow, smooth in declaration order, all ints.
			return indicator.PriceOscillator(emptyDataSeries, fast, slow, smooth);
		}
		
		/// <summary>
		/// Oscillator of the difference between 2 moving averages
		/// </summary>
		public Indicator.PriceOscillator PriceOscillator(IDataSeries input, int fast, int slow, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.PriceOscillator(input, fast, slow, smooth);
		}
		/// <summary>
		/// Forecast Oscillator
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.FOSC FOSC(int period)
		{
			return indicator.FOSC(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Forecast Oscillator
		/// </summary>
		public Indicator.FOSC FOSC(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.FOSC(input, period);
		}
		/// <summary>
		/// Oscillator of the difference between the Aroon lines
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.AroonOscillator AroonOscillator(int period)
		{
			return indicator.AroonOscillator(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Oscillator of the difference between the Aroon lines
		/// </summary>
		public Indicator.AroonOscillator AroonOscillator(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.AroonOscillator(input, period);
		}
		/// <summary>
		/// Gauges the strength or weakness of a trend.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ADX ADX(int period)
		{
			return indicator.ADX(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Gauges the strength or weakness of a trend.
		/// </summary>
		public Indicator.ADX ADX(IDataSeries input, int period)
		{
			// The message wording here differs slightly from the other wrappers. The condition and
			// the exception type are the same.
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You can only access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ADX(input, period);
		}
		/// <summary>
		/// Center of a linear regression +/- standard deviation
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.RegressionChannel RegressionChannel(int period, double width)
		{
			// The period (int) comes before the width (double).
			return indicator.RegressionChannel(emptyDataSeries, period, width);
		}
		
		/// <summary>
		/// Center of a linear regression +/- standard deviation
		/// </summary>
		public Indicator.RegressionChannel RegressionChannel(IDataSeries input, int period, double width)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.RegressionChannel(input, period, width);
		}
		/// <summary>
		/// Measures key locations relative to market activity
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Pivots Pivots(int width)
		{
			return indicator.Pivots(emptyDataSeries, width);
		}
		
		/// <summary>
		/// Measures key locations relative to market activity
		/// </summary>
		public Indicator.Pivots Pivots(IDataSeries input, int width)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Pivots(input, width);
		}
		/// <summary>
		/// Fisher Transform
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.FisherTransform FisherTransform(int period)
		{
			return indicator.FisherTransform(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Fisher Transform
		/// </summary>
		public Indicator.FisherTransform FisherTransform(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.FisherTransform(input, period);
		}
		/// <summary>
		/// Ease of Movement
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.EaseOfMovement EaseOfMovement(int smoothing, int volumeDivisor)
		{
			// Smoothing comes before the volume divisor. Both are ints.
			return indicator.EaseOfMovement(emptyDataSeries, smoothing, volumeDivisor);
		}
		
		/// <summary>
		/// Ease of Movement
		/// </summary>
		public Indicator.EaseOfMovement EaseOfMovement(IDataSeries input, int smoothing, int volumeDivisor)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.EaseOfMovement(input, smoothing, volumeDivisor);
		}
		/// <summary>
		/// Volume up/ Volume down
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.BuySellPressure BuySellPressure()
		{
			return indicator.BuySellPressure(emptyDataSeries);
		}
		
		/// <summary>
		/// Volume up/ Volume down
		/// </summary>
		public Indicator.BuySellPressure BuySellPressure(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.BuySellPressure(input);
		}
		/// <summary>
		/// Balance of Power
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.BOP BOP(int smooth)
		{
			return indicator.BOP(emptyDataSeries, smooth);
		}
		
		/// <summary>
		/// Balance of Power
		/// </summary>
		public Indicator.BOP BOP(IDataSeries input, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.BOP(input, smooth);
		}
		/// <summary>
		/// Here the sound setting is a bool, while the other wrapper with the same name takes a
		/// VSound. Keep the factory call matched to this signature.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ARTInternalR ARTInternalR(Color bearRevColor, Color bullRevColor, Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, Color voidRevColor, bool vSound, VVoice vVoice)
		{
			// Forwarded in declaration order after the empty series. The colors are adjacent and
			// can be swapped without error.
			return indicator.ARTInternalR(emptyDataSeries, bearRevColor, bullRevColor, defTextBGColor, fontSize, graphicOffsetLength, runMode, showText, v2BRevType, voidRevColor, vSound, vVoice);
		}
		
		/// <summary>
		/// Must keep the same parameter order as the default-input form above.
		/// </summary>
		public Indicator.ARTInternalR ARTInternalR(IDataSeries input, Color bearRevColor, Color bullRevColor, Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, Color voidRevColor, bool vSound, VVoice vVoice)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ARTInternalR(input, bearRevColor, bullRevColor, defTextBGColor, fontSize, graphicOffsetLength, runMode, showText, v2BRevType, voidRevColor, vSound, vVoice);
		}
		/// <summary>
		/// Volume
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VOL VOL()
		{
			return indicator.VOL(emptyDataSeries);
		}
		
		/// <summary>
		/// Volume
		/// </summary>
		public Indicator.VOL VOL(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.VOL(input);
		}
		/// <summary>
		/// Highest value over the specified period
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MAX MAX(int period)
		{
			return indicator.MAX(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Highest value over the specified period
		/// </summary>
		public Indicator.MAX MAX(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.MAX(input, period);
		}
		/// <summary>
		/// Moving average convergence divergence
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MACD MACD(int fast, int slow, int smooth)
		{
			// Fast, slow, smooth are all ints, so the order matters.
			return indicator.MACD(emptyDataSeries, fast, slow, smooth);
		}
		
		/// <summary>
		/// Moving average convergence divergence
		/// </summary>
		public Indicator.MACD MACD(IDataSeries input, int fast, int slow, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.MACD(input, fast, slow, smooth);
		}
		/// <summary>
		/// Directional Movement
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.DM DM(int period)
		{
			return indicator.DM(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Directional Movement
		/// </summary>
		public Indicator.DM DM(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.DM(input, period);
		}
		/// <summary>
		/// Chaikin Oscillator
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ChaikinOscillator ChaikinOscillator(int fast, int slow)
		{
			// Fast and slow are both ints.
			return indicator.ChaikinOscillator(emptyDataSeries, fast, slow);
		}
		
		/// <summary>
		/// Chaikin Oscillator
		/// </summary>
		public Indicator.ChaikinOscillator ChaikinOscillator(IDataSeries input, int fast, int slow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ChaikinOscillator(input, fast, slow);
		}
		/// <summary>
		/// Measures buying and selling pressure
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ChaikinMoneyFlow ChaikinMoneyFlow(int period)
		{
			return indicator.ChaikinMoneyFlow(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Measures buying and selling pressure
		/// </summary>
		public Indicator.ChaikinMoneyFlow ChaikinMoneyFlow(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ChaikinMoneyFlow(input, period);
		}
		/// <summary>
		/// The ATR multiple comes first, then the base enum, then the period.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ATRStop3 ATRStop3(double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period)
		{
			// Forwarded in declaration order.
			return indicator.ATRStop3(emptyDataSeries, numberOfAtrs, pAtrBase, period);
		}
		
		public Indicator.ATRStop3 ATRStop3(IDataSeries input, double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ATRStop3(input, numberOfAtrs, pAtrBase, period);
		}
		/// <summary>
		/// Ehler's smoothed RSI
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.RSS RSS(int eMA1, int eMA2, int length)
		{
			// The two EMA lengths and the overall length are all ints and are passed by position.
			return indicator.RSS(emptyDataSeries, eMA1, eMA2, length);
		}
		
		/// <summary>
		/// Ehler's smoothed RSI
		/// </summary>
		public Indicator.RSS RSS(IDataSeries input, int eMA1, int eMA2, int length)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.RSS(input, eMA1, eMA2, length);
		}
		/// <summary>
		/// On Balance Volume
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.OBV OBV()
		{
			return indicator.OBV(emptyDataSeries);
		}
		
		/// <summary>
		/// On Balance Volume
		/// </summary>
		public Indicator.OBV OBV(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.OBV(input);
		}
		/// <summary>
		/// Minimum value over the specified period
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MIN MIN(int period)
		{
			return indicator.MIN(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Minimum value over the specified period
		/// </summary>
		public Indicator.MIN MIN(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.MIN(input, period);
		}
		/// <summary>
		/// Linear regression calculation
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.LinReg LinReg(int period)
		{
			return indicator.LinReg(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Linear regression calculation
		/// </summary>
		public Indicator.LinReg LinReg(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.LinReg(input, period);
		}
		/// <summary>
		/// Measure the price ranges in a stock identified by the upper and lower edges of the bands.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.DonchianChannel DonchianChannel(int period)
		{
			return indicator.DonchianChannel(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Measure the price ranges in a stock identified by the upper and lower edges of the bands.
		/// </summary>
		public Indicator.DonchianChannel DonchianChannel(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.DonchianChannel(input, period);
		}
		/// <summary>
		/// Plots up to four fully configurable constant lines.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ConstantLines ConstantLines(double line1Value, double line2Value, double line3Value, double line4Value)
		{
			// Four line values, all doubles, passed in order. A swap would move lines silently.
			return indicator.ConstantLines(emptyDataSeries, line1Value, line2Value, line3Value, line4Value);
		}
		
		/// <summary>
		/// Plots up to four fully configurable constant lines.
		/// </summary>
		public Indicator.ConstantLines ConstantLines(IDataSeries input, double line1Value, double line2Value, double line3Value, double line4Value)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ConstantLines(input, line1Value, line2Value, line3Value, line4Value);
		}
		/// <summary>
		/// The scan flags and the price filters are passed by position. filterMaxPrice and
		/// filterMinPrice are adjacent doubles and can be swapped without error.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ARTInternal ARTInternal(int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed)
		{
			// Forwarded in declaration order after the empty series.
			return indicator.ARTInternal(emptyDataSeries, bracketLength, filterBracketSize, filterMaxPrice, filterMinPrice, minScore, scan1B, scan2B, scanBearish, scanBracketed, scanBreakout, scanBullish, scanConsecutiveP, scanMP, scanP, scanUnconfirmed);
		}
		
		/// <summary>
		/// Explicit-series form. It must keep the same order as the default-input form.
		/// </summary>
		public Indicator.ARTInternal ARTInternal(IDataSeries input, int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.ARTInternal(input, bracketLength, filterBracketSize, filterMaxPrice, filterMinPrice, minScore, scan1B, scan2B, scanBearish, scanBracketed, scanBreakout, scanBullish, scanConsecutiveP, scanMP, scanP, scanUnconfirmed);
		}
		/// <summary>
		/// Volume Rate-of-change
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.VROC VROC(int period, int smooth)
		{
			// Delegates to GetVroc. The period comes before smooth.
			return indicator.GetVroc(emptyDataSeries, period, smooth);
		}
		
		/// <summary>
		/// Volume Rate-of-change
		/// </summary>
		public Indicator.VROC VROC(IDataSeries input, int period, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Uses the same GetVroc factory as the default-input form.
			return indicator.GetVroc(input, period, smooth);
		}
		/// <summary>
		/// Measurement of volatility of the data series
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.StdDev StdDev(int period)
		{
			return indicator.StdDev(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Measurement of volatility of the data series
		/// </summary>
		public Indicator.StdDev StdDev(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.StdDev(input, period);
		}
		/// <summary>
		/// Wrapper with a price and a flag; both are forwarded unchanged.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.PriceAlert PriceAlert(double price, bool showTriggerLine)
		{
			return indicator.PriceAlert(emptyDataSeries, price, showTriggerLine);
		}
		
		public Indicator.PriceAlert PriceAlert(IDataSeries input, double price, bool showTriggerLine)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.PriceAlert(input, price, showTriggerLine);
		}
		/// <summary>
		/// A counter of the number of consecutive up bars
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.NBarsUp NBarsUp(int barCount, bool barUp, bool higherHigh, bool higherLow)
		{
			// The count comes first, then the three bool conditions in declaration order.
			return indicator.NBarsUp(emptyDataSeries, barCount, barUp, higherHigh, higherLow);
		}
		
		/// <summary>
		/// A counter of the number of consecutive up bars
		/// </summary>
		public Indicator.NBarsUp NBarsUp(IDataSeries input, int barCount, bool barUp, bool higherHigh, bool higherLow)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.NBarsUp(input, barCount, barUp, higherHigh, higherLow);
		}
		/// <summary>
		/// Draws an arrow to mark a local price top
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.KeyReversalDown KeyReversalDown(int period)
		{
			return indicator.KeyReversalDown(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Draws an arrow to mark a local price top
		/// </summary>
		public Indicator.KeyReversalDown KeyReversalDown(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.KeyReversalDown(input, period);
		}
		/// <summary>
		/// Directional movement index
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.DMI DMI(int period)
		{
			// Delegates to GetDmi rather than a same-named method.
			return indicator.GetDmi(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Directional movement index
		/// </summary>
		public Indicator.DMI DMI(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Uses the same GetDmi factory as the default-input overload.
			return indicator.GetDmi(input, period);
		}
		/// <summary>
		/// Stochastic relative strength index
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.StochRSI StochRSI(int period)
		{
			return indicator.StochRSI(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Stochastic relative strength index
		/// </summary>
		public Indicator.StochRSI StochRSI(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.StochRSI(input, period);
		}
		/// <summary>
		/// Momentum indicator showing the location of the close relative to the high/low range.
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Stochastics Stochastics(int periodD, int periodK, int smooth)
		{
			// periodD, periodK, smooth are all ints, so the order must match the factory.
			return indicator.Stochastics(emptyDataSeries, periodD, periodK, smooth);
		}
		
		/// <summary>
		/// Momentum indicator showing the location of the close relative to the high/low range.
		/// </summary>
		public Indicator.Stochastics Stochastics(IDataSeries input, int periodD, int periodK, int smooth)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Stochastics(input, periodD, periodK, smooth);
		}
		/// <summary>
		/// Highest high less lowest low
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.Range Range()
		{
			return indicator.Range(emptyDataSeries);
		}
		
		/// <summary>
		/// Highest high less lowest low
		/// </summary>
		public Indicator.Range Range(IDataSeries input)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			return indicator.Range(input);
		}
		/// <summary>
		/// Money flow index volume weighted RSI
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.MFI MFI(int period)
		{
			// Delegates to GetMfi.
			return indicator.GetMfi(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Money flow index volume weighted RSI
		/// </summary>
		public Indicator.MFI MFI(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Uses the same GetMfi factory as the default-input form.
			return indicator.GetMfi(input, period);
		}
		/// <summary>
		/// Average true range
		/// </summary>
		[Gui.Design.WizardCondition("Indicator")]
		public Indicator.ATR ATR(int period)
		{
			// Delegates to GetAtr. Keep both overloads on this factory.
			return indicator.GetAtr(emptyDataSeries, period);
		}
		
		/// <summary>
		/// Average true range
		/// </summary>
		public Indicator.ATR ATR(IDataSeries input, int period)
		{
			if (useRealtimeCalcs && input == null)
				throw new ArgumentException("You only can access an indicator with the default input/bar series from within the 'Initialize()' method");
			// Uses the same GetAtr factory as the default-input overload.
			return indicator.GetAtr(input, period);
		}

		#endregion
	}
}
