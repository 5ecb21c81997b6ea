/*
 * Exposes indicator factory calls for a market-analyzer column by forwarding each call to one host
 * object held in a field. Every indicator comes as a pair of overloads: one carries a
 * WizardCondition("Indicator") attribute and uses the column's own Input series, and the other
 * takes the series as its first argument. Both overloads of a pair call the same host method with
 * the same remaining arguments in the same order, so setting Input to a series and using the short
 * form matches passing that series to the long form. Input and the host field are the only state,
 * and both are read afresh on every call rather than captured. Most wrappers call a host method of
 * the same name, but ROC, ADXR, VROC, DMI, MFI and ATR call Get-prefixed host methods instead.
 */
#region Using declarations
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.MarketAnalyzer
{
	/// <summary>
	/// Adds only the two public fields below to ColumnBase. Every method after them is a single
	/// return statement that hands back whatever object the host gives, with no caching, checking
	/// or conversion in between.
	/// </summary>
	public class Column : ColumnBase
	{
		/// <summary>
		/// Default series for every wizard-marked overload. It is read when each such method runs,
		/// so assigning a new series affects only later calls. Nothing here checks it, so whatever
		/// it holds, null included, is passed to the host unchanged.
		/// </summary>
		public NinjaTrader.Data.IDataSeries Input;
		/// <summary>
		/// Every method in this class dereferences _indicator without a null check. It is public
		/// and can be replaced at any time, so later calls go to whichever host is assigned at that
		/// moment.
		/// </summary>
		public NinjaTrader.Indicator.Indicator _indicator = new NinjaTrader.Indicator.WrapperHost();

		/// <summary>
		/// In every pair the WizardCondition attribute sits only on the form that reads Input,
		/// never on the overload with an explicit series. TickCounter takes no settings, so its
		/// whole argument list is the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.TickCounter TickCounter() { return _indicator.TickCounter(Input); }

		/// <summary>
		/// Same host call with a caller-chosen series, so a column can feed an indicator from a
		/// series other than its own. For example, TickCounter(other) leaves Input untouched.
		/// </summary>
		public NinjaTrader.Indicator.TickCounter TickCounter(NinjaTrader.Data.IDataSeries input) { return _indicator.TickCounter(input); }
		/// <summary>
		/// Arguments keep their declared order fast, slow, smooth. PPO(12, 26, 9) becomes
		/// _indicator.PPO(Input, 12, 26, 9).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.PPO PPO(int fast, int slow, int smooth) { return _indicator.PPO(Input, fast, slow, smooth); }

		/// <summary>
		/// Keeps the same fast, slow, smooth order after the series, so this overload and the one
		/// above stay interchangeable when input equals Input.
		/// </summary>
		public NinjaTrader.Indicator.PPO PPO(NinjaTrader.Data.IDataSeries input, int fast, int slow, int smooth) { return _indicator.PPO(input, fast, slow, smooth); }
		/// <summary>
		/// The double multiplier comes before the int period. KeltnerChannel(1.5, 10) passes
		/// offsetMultiplier 1.5 and period 10, while KeltnerChannel(10, 1.5) does not compile
		/// because 1.5 cannot become an int.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.KeltnerChannel KeltnerChannel(double offsetMultiplier, int period) { return _indicator.KeltnerChannel(Input, offsetMultiplier, period); }

		public NinjaTrader.Indicator.KeltnerChannel KeltnerChannel(NinjaTrader.Data.IDataSeries input, double offsetMultiplier, int period) { return _indicator.KeltnerChannel(input, offsetMultiplier, period); }
		/// <summary>
		/// Eight settings are forwarded by position. The three doubles pSARAcceleration,
		/// pSARAccelerationMax and pSARAccelerationStep sit side by side, so swapping any two of
		/// them still compiles and changes the values the host receives. The names zigZagDaviation
		/// and dTBStrength must match what callers use for named arguments.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.PivotFinder PivotFinder(int dTBStrength, NinjaTrader.Indicator.EWaveType eEWaveType, NinjaTrader.Indicator.PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation) { return _indicator.PivotFinder(Input, dTBStrength, eEWaveType, pPivotCalculationMode, pSARAcceleration, pSARAccelerationMax, pSARAccelerationStep, swingStrength, zigZagDaviation); }

		/// <summary>
		/// Same eight settings after an explicit series. Any change to parameter order here must be
		/// mirrored in the overload above, or the two forms would stop being equivalent.
		/// </summary>
		public NinjaTrader.Indicator.PivotFinder PivotFinder(NinjaTrader.Data.IDataSeries input, int dTBStrength, NinjaTrader.Indicator.EWaveType eEWaveType, NinjaTrader.Indicator.PivotCalculationMode pPivotCalculationMode, double pSARAcceleration, double pSARAccelerationMax, double pSARAccelerationStep, int swingStrength, double zigZagDaviation) { return _indicator.PivotFinder(input, dTBStrength, eEWaveType, pPivotCalculationMode, pSARAcceleration, pSARAccelerationMax, pSARAccelerationStep, swingStrength, zigZagDaviation); }
		/// <summary>
		/// A single period is the only setting. WilliamsR(14) forwards (Input, 14).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.WilliamsR WilliamsR(int period) { return _indicator.WilliamsR(Input, period); }

		public NinjaTrader.Indicator.WilliamsR WilliamsR(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.WilliamsR(input, period); }
		/// <summary>
		/// Takes only a period. KeyReversalUp(5) reaches the host as (Input, 5), and
		/// KeyReversalDown further down has the same shape.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.KeyReversalUp KeyReversalUp(int period) { return _indicator.KeyReversalUp(Input, period); }

		public NinjaTrader.Indicator.KeyReversalUp KeyReversalUp(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.KeyReversalUp(input, period); }
		/// <summary>
		/// Sixteen settings follow the series: six Color values, five bools, three ints and the
		/// enum-like VSound and VVoice. Here vSound is typed VSound, unlike the ARTInternalR
		/// wrapper below, so a value cannot be shared between the two.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ARTInternalP ARTInternalP(System.Drawing.Color bearPTPColor, System.Drawing.Color bullPTPColor, bool debugLogging, System.Drawing.Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, System.Drawing.Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, System.Drawing.Color textBGColor, System.Drawing.Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice) { return _indicator.ARTInternalP(Input, bearPTPColor, bullPTPColor, debugLogging, defBarColor, fontSize, graphicOffsetLength, minScore, potentialPTPColor, pTPColorBars, showIcons, showPivots, textBGColor, textColor, usePyramidBarsColor, vSound, vVoice); }

		/// <summary>
		/// Explicit-series form of the sixteen-setting call. The settings reach the host in the
		/// same sequence as in the overload above.
		/// </summary>
		public NinjaTrader.Indicator.ARTInternalP ARTInternalP(NinjaTrader.Data.IDataSeries input, System.Drawing.Color bearPTPColor, System.Drawing.Color bullPTPColor, bool debugLogging, System.Drawing.Color defBarColor, int fontSize, int graphicOffsetLength, int minScore, System.Drawing.Color potentialPTPColor, bool pTPColorBars, bool showIcons, bool showPivots, System.Drawing.Color textBGColor, System.Drawing.Color textColor, bool usePyramidBarsColor, VSound vSound, VVoice vVoice) { return _indicator.ARTInternalP(input, bearPTPColor, bullPTPColor, debugLogging, defBarColor, fontSize, graphicOffsetLength, minScore, potentialPTPColor, pTPColorBars, showIcons, showPivots, textBGColor, textColor, usePyramidBarsColor, vSound, vVoice); }
		/// <summary>
		/// The four ints come in alphabetical order of name, so lookbackPeriod sits between
		/// highSensitivity and lowSensitivity. DecisionBarPivots(3, 20, 3, 5, false, true) means
		/// high 3, lookback 20, low 3 and pivot length 5.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.DecisionBarPivots DecisionBarPivots(int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody) { return _indicator.DecisionBarPivots(Input, highSensitivity, lookbackPeriod, lowSensitivity, pivotLength, tradersPivots, useBody); }

		public NinjaTrader.Indicator.DecisionBarPivots DecisionBarPivots(NinjaTrader.Data.IDataSeries input, int highSensitivity, int lookbackPeriod, int lowSensitivity, int pivotLength, bool tradersPivots, bool useBody) { return _indicator.DecisionBarPivots(input, highSensitivity, lookbackPeriod, lowSensitivity, pivotLength, tradersPivots, useBody); }
		/// <summary>
		/// periodQ comes before smooth. RIND(3, 10) sends periodQ 3 and smooth 10, with Input ahead
		/// of both.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.RIND RIND(int periodQ, int smooth) { return _indicator.RIND(Input, periodQ, smooth); }

		public NinjaTrader.Indicator.RIND RIND(NinjaTrader.Data.IDataSeries input, int periodQ, int smooth) { return _indicator.RIND(input, periodQ, smooth); }
		/// <summary>
		/// Single-period wrappers like this one pass the int through unchanged. There is no range
		/// check here, so a zero or negative period reaches the host as is.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.HMA HMA(int period) { return _indicator.HMA(Input, period); }

		public NinjaTrader.Indicator.HMA HMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.HMA(input, period); }
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.WMA WMA(int period) { return _indicator.WMA(Input, period); }

		public NinjaTrader.Indicator.WMA WMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.WMA(input, period); }
		/// <summary>
		/// Both settings are ints, fast then slow. VolumeOscillator(26, 12) still compiles and
		/// reaches the host with fast 26 and slow 12, because nothing here requires fast to be
		/// below slow.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VolumeOscillator VolumeOscillator(int fast, int slow) { return _indicator.VolumeOscillator(Input, fast, slow); }

		public NinjaTrader.Indicator.VolumeOscillator VolumeOscillator(NinjaTrader.Data.IDataSeries input, int fast, int slow) { return _indicator.VolumeOscillator(input, fast, slow); }
		/// <summary>
		/// period is the first int and signalPeriod the second. TRIX(14, 3) forwards (Input, 14,
		/// 3).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.TRIX TRIX(int period, int signalPeriod) { return _indicator.TRIX(Input, period, signalPeriod); }

		public NinjaTrader.Indicator.TRIX TRIX(NinjaTrader.Data.IDataSeries input, int period, int signalPeriod) { return _indicator.TRIX(input, period, signalPeriod); }
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.SUM SUM(int period) { return _indicator.SUM(Input, period); }

		public NinjaTrader.Indicator.SUM SUM(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.SUM(input, period); }
		/// <summary>
		/// The double comes before the int period. Bollinger(2, 20) works because the literal 2
		/// widens to double, but Bollinger(20, 2.5) does not compile.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Bollinger Bollinger(double numStdDev, int period) { return _indicator.Bollinger(Input, numStdDev, period); }

		public NinjaTrader.Indicator.Bollinger Bollinger(NinjaTrader.Data.IDataSeries input, double numStdDev, int period) { return _indicator.Bollinger(input, numStdDev, period); }
		/// <summary>
		/// Same double-then-int shape as Bollinger. APZ(2, 20) gives bandPct 2.0 and period 20.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.APZ APZ(double bandPct, int period) { return _indicator.APZ(Input, bandPct, period); }

		public NinjaTrader.Indicator.APZ APZ(NinjaTrader.Data.IDataSeries input, double bandPct, int period) { return _indicator.APZ(input, bandPct, period); }
		/// <summary>
		/// Fifteen settings are forwarded in declared order: twelve bools, the doubles commision
		/// and minRRRatio, and the string signalAlertSound, which is handed over without any check.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MTPInternal MTPInternal(bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound) { return _indicator.MTPInternal(Input, barConditions, barLimit, commision, debugLogging, displayIntSetup, displayMjrDPSetup, displayMjrSetup, displayTS4, filterRR, filterSTF, filterTwoPlusTwo, minRRRatio, retraceLimit, signalAlert, signalAlertSound); }

		/// <summary>
		/// Explicit-series form of the fifteen-setting call. With twelve bools in a row, callers
		/// get more from named arguments than from positional ones.
		/// </summary>
		public NinjaTrader.Indicator.MTPInternal MTPInternal(NinjaTrader.Data.IDataSeries input, bool barConditions, bool barLimit, double commision, bool debugLogging, bool displayIntSetup, bool displayMjrDPSetup, bool displayMjrSetup, bool displayTS4, bool filterRR, bool filterSTF, bool filterTwoPlusTwo, double minRRRatio, bool retraceLimit, bool signalAlert, string signalAlertSound) { return _indicator.MTPInternal(input, barConditions, barLimit, commision, debugLogging, displayIntSetup, displayMjrDPSetup, displayMjrSetup, displayTS4, filterRR, filterSTF, filterTwoPlusTwo, minRRRatio, retraceLimit, signalAlert, signalAlertSound); }
		/// <summary>
		/// period comes before volatilityPeriod. VMA(9, 9) forwards (Input, 9, 9).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VMA VMA(int period, int volatilityPeriod) { return _indicator.VMA(Input, period, volatilityPeriod); }

		public NinjaTrader.Indicator.VMA VMA(NinjaTrader.Data.IDataSeries input, int period, int volatilityPeriod) { return _indicator.VMA(input, period, volatilityPeriod); }
		/// <summary>
		/// Three ints in the order fast, intermediate, slow. UltimateOscillator(7, 14, 28) sends
		/// exactly those values after Input.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.UltimateOscillator UltimateOscillator(int fast, int intermediate, int slow) { return _indicator.UltimateOscillator(Input, fast, intermediate, slow); }

		public NinjaTrader.Indicator.UltimateOscillator UltimateOscillator(NinjaTrader.Data.IDataSeries input, int fast, int intermediate, int slow) { return _indicator.UltimateOscillator(input, fast, intermediate, slow); }
		/// <summary>
		/// fast precedes slow, and both are forwarded without any check on their relative size.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.TSI TSI(int fast, int slow) { return _indicator.TSI(Input, fast, slow); }

		public NinjaTrader.Indicator.TSI TSI(NinjaTrader.Data.IDataSeries input, int fast, int slow) { return _indicator.TSI(input, fast, slow); }
		/// <summary>
		/// No settings, so the result depends only on the series passed along.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.PriorDayOHLC PriorDayOHLC() { return _indicator.PriorDayOHLC(Input); }

		public NinjaTrader.Indicator.PriorDayOHLC PriorDayOHLC(NinjaTrader.Data.IDataSeries input) { return _indicator.PriorDayOHLC(input); }
		/// <summary>
		/// No settings. Like PriorDayOHLC, the Input series is the host's only argument.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.HeikenAshi HeikenAshi() { return _indicator.HeikenAshi(Input); }

		public NinjaTrader.Indicator.HeikenAshi HeikenAshi(NinjaTrader.Data.IDataSeries input) { return _indicator.HeikenAshi(input); }
		/// <summary>
		/// EMA(20) forwards (Input, 20). The explicit overload below lets the average run on
		/// another series, such as an indicator's output.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.EMA EMA(int period) { return _indicator.EMA(Input, period); }

		public NinjaTrader.Indicator.EMA EMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.EMA(input, period); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.BuySellVolume BuySellVolume() { return _indicator.BuySellVolume(Input); }

		public NinjaTrader.Indicator.BuySellVolume BuySellVolume(NinjaTrader.Data.IDataSeries input) { return _indicator.BuySellVolume(input); }
		/// <summary>
		/// Three doubles in the order acceleration, accelerationMax, accelerationStep. Because they
		/// share a type, ParabolicSAR(0.02, 0.2, 0.02) and a call with max and step swapped both
		/// compile.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ParabolicSAR ParabolicSAR(double acceleration, double accelerationMax, double accelerationStep) { return _indicator.ParabolicSAR(Input, acceleration, accelerationMax, accelerationStep); }

		public NinjaTrader.Indicator.ParabolicSAR ParabolicSAR(NinjaTrader.Data.IDataSeries input, double acceleration, double accelerationMax, double accelerationStep) { return _indicator.ParabolicSAR(input, acceleration, accelerationMax, accelerationStep); }
		/// <summary>
		/// barCount comes first, followed by three bool switches. NBarsDown(3, true, false, false)
		/// forwards those four values after Input in that order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.NBarsDown NBarsDown(int barCount, bool barDown, bool lowerHigh, bool lowerLow) { return _indicator.NBarsDown(Input, barCount, barDown, lowerHigh, lowerLow); }

		public NinjaTrader.Indicator.NBarsDown NBarsDown(NinjaTrader.Data.IDataSeries input, int barCount, bool barDown, bool lowerHigh, bool lowerLow) { return _indicator.NBarsDown(input, barCount, barDown, lowerHigh, lowerLow); }
		/// <summary>
		/// One period, forwarded with Input. CCI(14) becomes _indicator.CCI(Input, 14).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.CCI CCI(int period) { return _indicator.CCI(Input, period); }

		public NinjaTrader.Indicator.CCI CCI(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.CCI(input, period); }
		/// <summary>
		/// Parameterless form that uses Input as the host's only argument.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ADL ADL() { return _indicator.ADL(Input); }

		public NinjaTrader.Indicator.ADL ADL(NinjaTrader.Data.IDataSeries input) { return _indicator.ADL(input); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.TMA TMA(int period) { return _indicator.TMA(Input, period); }

		public NinjaTrader.Indicator.TMA TMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.TMA(input, period); }
		/// <summary>
		/// period and then smooth. RSI(14, 3) reaches the host as (Input, 14, 3).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.RSI RSI(int period, int smooth) { return _indicator.RSI(Input, period, smooth); }

		public NinjaTrader.Indicator.RSI RSI(NinjaTrader.Data.IDataSeries input, int period, int smooth) { return _indicator.RSI(input, period, smooth); }
		/// <summary>
		/// No settings. This differs from PriorDayOHLC above only in the host method it calls.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.CurrentDayOHL CurrentDayOHL() { return _indicator.CurrentDayOHL(Input); }

		public NinjaTrader.Indicator.CurrentDayOHL CurrentDayOHL(NinjaTrader.Data.IDataSeries input) { return _indicator.CurrentDayOHL(input); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Aroon Aroon(int period) { return _indicator.Aroon(Input, period); }

		public NinjaTrader.Indicator.Aroon Aroon(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.Aroon(input, period); }
		/// <summary>
		/// Three ints in the order barCount, barSpacing, transparency. Nothing here limits
		/// transparency to any range before forwarding.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VolumeZones VolumeZones(int barCount, int barSpacing, int transparency) { return _indicator.VolumeZones(Input, barCount, barSpacing, transparency); }

		public NinjaTrader.Indicator.VolumeZones VolumeZones(NinjaTrader.Data.IDataSeries input, int barCount, int barSpacing, int transparency) { return _indicator.VolumeZones(input, barCount, barSpacing, transparency); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VolumeCounter VolumeCounter() { return _indicator.VolumeCounter(Input); }

		public NinjaTrader.Indicator.VolumeCounter VolumeCounter(NinjaTrader.Data.IDataSeries input) { return _indicator.VolumeCounter(input); }
		/// <summary>
		/// forecast comes before period. TSF(3, 14) means forecast 3 and period 14.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.TSF TSF(int forecast, int period) { return _indicator.TSF(Input, forecast, period); }

		public NinjaTrader.Indicator.TSF TSF(NinjaTrader.Data.IDataSeries input, int forecast, int period) { return _indicator.TSF(input, forecast, period); }
		/// <summary>
		/// SMA(14) is equivalent to SMA(Input, 14) at the moment of the call.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.SMA SMA(int period) { return _indicator.SMA(Input, period); }

		public NinjaTrader.Indicator.SMA SMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.SMA(input, period); }
		/// <summary>
		/// Parameters are in alphabetical order, which puts period between fast and slow. KAMA(2,
		/// 10, 30) therefore means fast 2, period 10 and slow 30.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.KAMA KAMA(int fast, int period, int slow) { return _indicator.KAMA(Input, fast, period, slow); }

		public NinjaTrader.Indicator.KAMA KAMA(NinjaTrader.Data.IDataSeries input, int fast, int period, int slow) { return _indicator.KAMA(input, fast, period, slow); }
		/// <summary>
		/// Calls the host's GetRoc rather than a method named ROC, so a rename on the host side has
		/// to be made in this pair by hand.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ROC ROC(int period) { return _indicator.GetRoc(Input, period); }

		/// <summary>
		/// Explicit-series form that also goes through GetRoc.
		/// </summary>
		public NinjaTrader.Indicator.ROC ROC(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.GetRoc(input, period); }
		/// <summary>
		/// Two doubles, fastLimit then slowLimit. MAMA(0.5, 0.05) forwards them in that order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MAMA MAMA(double fastLimit, double slowLimit) { return _indicator.MAMA(Input, fastLimit, slowLimit); }

		public NinjaTrader.Indicator.MAMA MAMA(NinjaTrader.Data.IDataSeries input, double fastLimit, double slowLimit) { return _indicator.MAMA(input, fastLimit, slowLimit); }
		/// <summary>
		/// Calls the host's GetAdxr. interval comes before period, so ADXR(10, 14) passes interval
		/// 10 and period 14.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ADXR ADXR(int interval, int period) { return _indicator.GetAdxr(Input, interval, period); }

		/// <summary>
		/// Also calls GetAdxr, with the same interval and period order.
		/// </summary>
		public NinjaTrader.Indicator.ADXR ADXR(NinjaTrader.Data.IDataSeries input, int interval, int period) { return _indicator.GetAdxr(input, interval, period); }
		/// <summary>
		/// Thirty bool filters follow the series, ordered by name. A positional call that swaps two
		/// of them still compiles, so naming them, as in filter_Doji: true, keeps a call readable.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Candlechart Candlechart(bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop) { return _indicator.Candlechart(Input, filter_BearCounterAttack, filter_BearHarami, filter_BearishEngulfing, filter_BearSash, filter_BearSeperatingLine, filter_BullCounterAttack, filter_BullHarami, filter_BullishEngulfing, filter_BullSash, filter_BullSeperatingLine, filter_DarkCloudCover, filter_Doji, filter_EveningStar, filter_FallingThree, filter_FallingWindow, filter_Hammer, filter_HangingMan, filter_HighWave, filter_InvertedHammer, filter_MorningStar, filter_NorthernDoji, filter_Piercing, filter_RisingThree, filter_RisingWindow, filter_ShootingStar, filter_SouthernDoji, filter_ThreeBlackCrows, filter_ThreeWhiteSoldiers, filter_TweezersBottom, filter_TweezersTop); }

		/// <summary>
		/// Explicit-series form of the thirty-filter call. Each filter keeps its position, so any
		/// reordering must be copied to the overload above.
		/// </summary>
		public NinjaTrader.Indicator.Candlechart Candlechart(NinjaTrader.Data.IDataSeries input, bool filter_BearCounterAttack, bool filter_BearHarami, bool filter_BearishEngulfing, bool filter_BearSash, bool filter_BearSeperatingLine, bool filter_BullCounterAttack, bool filter_BullHarami, bool filter_BullishEngulfing, bool filter_BullSash, bool filter_BullSeperatingLine, bool filter_DarkCloudCover, bool filter_Doji, bool filter_EveningStar, bool filter_FallingThree, bool filter_FallingWindow, bool filter_Hammer, bool filter_HangingMan, bool filter_HighWave, bool filter_InvertedHammer, bool filter_MorningStar, bool filter_NorthernDoji, bool filter_Piercing, bool filter_RisingThree, bool filter_RisingWindow, bool filter_ShootingStar, bool filter_SouthernDoji, bool filter_ThreeBlackCrows, bool filter_ThreeWhiteSoldiers, bool filter_TweezersBottom, bool filter_TweezersTop) { return _indicator.Candlechart(input, filter_BearCounterAttack, filter_BearHarami, filter_BearishEngulfing, filter_BearSash, filter_BearSeperatingLine, filter_BullCounterAttack, filter_BullHarami, filter_BullishEngulfing, filter_BullSash, filter_BullSeperatingLine, filter_DarkCloudCover, filter_Doji, filter_EveningStar, filter_FallingThree, filter_FallingWindow, filter_Hammer, filter_HangingMan, filter_HighWave, filter_InvertedHammer, filter_MorningStar, filter_NorthernDoji, filter_Piercing, filter_RisingThree, filter_RisingWindow, filter_ShootingStar, filter_SouthernDoji, filter_ThreeBlackCrows, filter_ThreeWhiteSoldiers, filter_TweezersBottom, filter_TweezersTop); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VWMA VWMA(int period) { return _indicator.VWMA(Input, period); }

		public NinjaTrader.Indicator.VWMA VWMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.VWMA(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.StdError StdError(int period) { return _indicator.StdError(Input, period); }

		public NinjaTrader.Indicator.StdError StdError(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.StdError(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.RVI RVI(int period) { return _indicator.RVI(Input, period); }

		public NinjaTrader.Indicator.RVI RVI(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.RVI(input, period); }
		/// <summary>
		/// Momentum(10) forwards (Input, 10).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Momentum Momentum(int period) { return _indicator.Momentum(Input, period); }

		public NinjaTrader.Indicator.Momentum Momentum(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.Momentum(input, period); }
		/// <summary>
		/// No settings, so the series is the only argument.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Darvas Darvas() { return _indicator.Darvas(Input); }

		public NinjaTrader.Indicator.Darvas Darvas(NinjaTrader.Data.IDataSeries input) { return _indicator.Darvas(input); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.CustomPlotSample CustomPlotSample() { return _indicator.CustomPlotSample(Input); }

		public NinjaTrader.Indicator.CustomPlotSample CustomPlotSample(NinjaTrader.Data.IDataSeries input) { return _indicator.CustomPlotSample(input); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.CMO CMO(int period) { return _indicator.CMO(Input, period); }

		public NinjaTrader.Indicator.CMO CMO(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.CMO(input, period); }
		/// <summary>
		/// No settings, so the series is the only argument.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ARTColorBar ARTColorBar() { return _indicator.ARTColorBar(Input); }

		public NinjaTrader.Indicator.ARTColorBar ARTColorBar(NinjaTrader.Data.IDataSeries input) { return _indicator.ARTColorBar(input); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VOLMA VOLMA(int period) { return _indicator.VOLMA(Input, period); }

		public NinjaTrader.Indicator.VOLMA VOLMA(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.VOLMA(input, period); }
		/// <summary>
		/// periodD comes before periodK. StochasticsFast(3, 14) passes D 3 and K 14, which is the
		/// reverse of how the two are often written.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.StochasticsFast StochasticsFast(int periodD, int periodK) { return _indicator.StochasticsFast(Input, periodD, periodK); }

		public NinjaTrader.Indicator.StochasticsFast StochasticsFast(NinjaTrader.Data.IDataSeries input, int periodD, int periodK) { return _indicator.StochasticsFast(input, periodD, periodK); }
		/// <summary>
		/// Same fast, slow, smooth shape as PPO and MACD, forwarded in that order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.PriceOscillator PriceOscillator(int fast, int slow, int smooth) { return _indicator.PriceOscillator(Input, fast, slow, smooth); }

		public NinjaTrader.Indicator.PriceOscillator PriceOscillator(NinjaTrader.Data.IDataSeries input, int fast, int slow, int smooth) { return _indicator.PriceOscillator(input, fast, slow, smooth); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.FOSC FOSC(int period) { return _indicator.FOSC(Input, period); }

		public NinjaTrader.Indicator.FOSC FOSC(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.FOSC(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.AroonOscillator AroonOscillator(int period) { return _indicator.AroonOscillator(Input, period); }

		public NinjaTrader.Indicator.AroonOscillator AroonOscillator(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.AroonOscillator(input, period); }
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ADX ADX(int period) { return _indicator.ADX(Input, period); }

		public NinjaTrader.Indicator.ADX ADX(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.ADX(input, period); }
		/// <summary>
		/// The int period comes before the double width, the reverse of Bollinger.
		/// RegressionChannel(100, 2) passes period 100 and width 2.0.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.RegressionChannel RegressionChannel(int period, double width) { return _indicator.RegressionChannel(Input, period, width); }

		public NinjaTrader.Indicator.RegressionChannel RegressionChannel(NinjaTrader.Data.IDataSeries input, int period, double width) { return _indicator.RegressionChannel(input, period, width); }
		/// <summary>
		/// width is an int here, unlike RegressionChannel's double width.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Pivots Pivots(int width) { return _indicator.Pivots(Input, width); }

		public NinjaTrader.Indicator.Pivots Pivots(NinjaTrader.Data.IDataSeries input, int width) { return _indicator.Pivots(input, width); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.FisherTransform FisherTransform(int period) { return _indicator.FisherTransform(Input, period); }

		public NinjaTrader.Indicator.FisherTransform FisherTransform(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.FisherTransform(input, period); }
		/// <summary>
		/// Two ints, smoothing then volumeDivisor. The divisor is passed as is, and zero is not
		/// screened here.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.EaseOfMovement EaseOfMovement(int smoothing, int volumeDivisor) { return _indicator.EaseOfMovement(Input, smoothing, volumeDivisor); }

		public NinjaTrader.Indicator.EaseOfMovement EaseOfMovement(NinjaTrader.Data.IDataSeries input, int smoothing, int volumeDivisor) { return _indicator.EaseOfMovement(input, smoothing, volumeDivisor); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.BuySellPressure BuySellPressure() { return _indicator.BuySellPressure(Input); }

		public NinjaTrader.Indicator.BuySellPressure BuySellPressure(NinjaTrader.Data.IDataSeries input) { return _indicator.BuySellPressure(input); }
		/// <summary>
		/// One smoothing length, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.BOP BOP(int smooth) { return _indicator.BOP(Input, smooth); }

		public NinjaTrader.Indicator.BOP BOP(NinjaTrader.Data.IDataSeries input, int smooth) { return _indicator.BOP(input, smooth); }
		/// <summary>
		/// Eleven settings follow the series. Here vSound is a plain bool, unlike ARTInternalP,
		/// whose vSound is a VSound. runMode and v2BRevType carry the VRunMode and VBarType values.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ARTInternalR ARTInternalR(System.Drawing.Color bearRevColor, System.Drawing.Color bullRevColor, System.Drawing.Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, System.Drawing.Color voidRevColor, bool vSound, VVoice vVoice) { return _indicator.ARTInternalR(Input, bearRevColor, bullRevColor, defTextBGColor, fontSize, graphicOffsetLength, runMode, showText, v2BRevType, voidRevColor, vSound, vVoice); }

		/// <summary>
		/// Explicit-series form of the eleven-setting call, with the same sequence of settings.
		/// </summary>
		public NinjaTrader.Indicator.ARTInternalR ARTInternalR(NinjaTrader.Data.IDataSeries input, System.Drawing.Color bearRevColor, System.Drawing.Color bullRevColor, System.Drawing.Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, System.Drawing.Color voidRevColor, bool vSound, VVoice vVoice) { return _indicator.ARTInternalR(input, bearRevColor, bullRevColor, defTextBGColor, fontSize, graphicOffsetLength, runMode, showText, v2BRevType, voidRevColor, vSound, vVoice); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VOL VOL() { return _indicator.VOL(Input); }

		public NinjaTrader.Indicator.VOL VOL(NinjaTrader.Data.IDataSeries input) { return _indicator.VOL(input); }
		/// <summary>
		/// MAX(20) forwards (Input, 20). MIN further down has the same shape.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MAX MAX(int period) { return _indicator.MAX(Input, period); }

		public NinjaTrader.Indicator.MAX MAX(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.MAX(input, period); }
		/// <summary>
		/// fast, slow, smooth, for example MACD(12, 26, 9). These values reach the host unchanged
		/// after Input.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MACD MACD(int fast, int slow, int smooth) { return _indicator.MACD(Input, fast, slow, smooth); }

		public NinjaTrader.Indicator.MACD MACD(NinjaTrader.Data.IDataSeries input, int fast, int slow, int smooth) { return _indicator.MACD(input, fast, slow, smooth); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.DM DM(int period) { return _indicator.DM(Input, period); }

		public NinjaTrader.Indicator.DM DM(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.DM(input, period); }
		/// <summary>
		/// fast then slow, like VolumeOscillator, with no ordering check.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ChaikinOscillator ChaikinOscillator(int fast, int slow) { return _indicator.ChaikinOscillator(Input, fast, slow); }

		public NinjaTrader.Indicator.ChaikinOscillator ChaikinOscillator(NinjaTrader.Data.IDataSeries input, int fast, int slow) { return _indicator.ChaikinOscillator(input, fast, slow); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ChaikinMoneyFlow ChaikinMoneyFlow(int period) { return _indicator.ChaikinMoneyFlow(Input, period); }

		public NinjaTrader.Indicator.ChaikinMoneyFlow ChaikinMoneyFlow(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.ChaikinMoneyFlow(input, period); }
		/// <summary>
		/// A double count, then the ATRBaseOnType3 value, then an int period. ATRStop3(2.5, base,
		/// 14) forwards those three after Input.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ATRStop3 ATRStop3(double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period) { return _indicator.ATRStop3(Input, numberOfAtrs, pAtrBase, period); }

		public NinjaTrader.Indicator.ATRStop3 ATRStop3(NinjaTrader.Data.IDataSeries input, double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period) { return _indicator.ATRStop3(input, numberOfAtrs, pAtrBase, period); }
		/// <summary>
		/// Three ints in the order eMA1, eMA2, length. RSS(10, 40, 5) forwards them in that order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.RSS RSS(int eMA1, int eMA2, int length) { return _indicator.RSS(Input, eMA1, eMA2, length); }

		public NinjaTrader.Indicator.RSS RSS(NinjaTrader.Data.IDataSeries input, int eMA1, int eMA2, int length) { return _indicator.RSS(input, eMA1, eMA2, length); }
		/// <summary>
		/// No settings beyond the series.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.OBV OBV() { return _indicator.OBV(Input); }

		public NinjaTrader.Indicator.OBV OBV(NinjaTrader.Data.IDataSeries input) { return _indicator.OBV(input); }
		/// <summary>
		/// One period, mirroring MAX above.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MIN MIN(int period) { return _indicator.MIN(Input, period); }

		public NinjaTrader.Indicator.MIN MIN(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.MIN(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.LinReg LinReg(int period) { return _indicator.LinReg(Input, period); }

		public NinjaTrader.Indicator.LinReg LinReg(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.LinReg(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.DonchianChannel DonchianChannel(int period) { return _indicator.DonchianChannel(Input, period); }

		public NinjaTrader.Indicator.DonchianChannel DonchianChannel(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.DonchianChannel(input, period); }
		/// <summary>
		/// Four doubles, line1Value to line4Value, passed straight through in that order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ConstantLines ConstantLines(double line1Value, double line2Value, double line3Value, double line4Value) { return _indicator.ConstantLines(Input, line1Value, line2Value, line3Value, line4Value); }

		public NinjaTrader.Indicator.ConstantLines ConstantLines(NinjaTrader.Data.IDataSeries input, double line1Value, double line2Value, double line3Value, double line4Value) { return _indicator.ConstantLines(input, line1Value, line2Value, line3Value, line4Value); }
		/// <summary>
		/// Fifteen settings: three ints, three doubles and nine bools. filterMaxPrice comes before
		/// filterMinPrice, so a positional call must give the upper bound first.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ARTInternal ARTInternal(int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed) { return _indicator.ARTInternal(Input, bracketLength, filterBracketSize, filterMaxPrice, filterMinPrice, minScore, scan1B, scan2B, scanBearish, scanBracketed, scanBreakout, scanBullish, scanConsecutiveP, scanMP, scanP, scanUnconfirmed); }

		/// <summary>
		/// Explicit-series form. The fifteen settings keep the same positions as in the overload
		/// above.
		/// </summary>
		public NinjaTrader.Indicator.ARTInternal ARTInternal(NinjaTrader.Data.IDataSeries input, int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed) { return _indicator.ARTInternal(input, bracketLength, filterBracketSize, filterMaxPrice, filterMinPrice, minScore, scan1B, scan2B, scanBearish, scanBracketed, scanBreakout, scanBullish, scanConsecutiveP, scanMP, scanP, scanUnconfirmed); }
		/// <summary>
		/// Calls the host's GetVroc. period comes before smooth, so VROC(14, 3) passes 14 and 3.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.VROC VROC(int period, int smooth) { return _indicator.GetVroc(Input, period, smooth); }

		/// <summary>
		/// Also goes through GetVroc.
		/// </summary>
		public NinjaTrader.Indicator.VROC VROC(NinjaTrader.Data.IDataSeries input, int period, int smooth) { return _indicator.GetVroc(input, period, smooth); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.StdDev StdDev(int period) { return _indicator.StdDev(Input, period); }

		public NinjaTrader.Indicator.StdDev StdDev(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.StdDev(input, period); }
		/// <summary>
		/// The double price, then the bool showTriggerLine. PriceAlert(100.5, true) forwards both
		/// after Input.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.PriceAlert PriceAlert(double price, bool showTriggerLine) { return _indicator.PriceAlert(Input, price, showTriggerLine); }

		public NinjaTrader.Indicator.PriceAlert PriceAlert(NinjaTrader.Data.IDataSeries input, double price, bool showTriggerLine) { return _indicator.PriceAlert(input, price, showTriggerLine); }
		/// <summary>
		/// Mirror of NBarsDown: barCount, then three bool switches, in declared order.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.NBarsUp NBarsUp(int barCount, bool barUp, bool higherHigh, bool higherLow) { return _indicator.NBarsUp(Input, barCount, barUp, higherHigh, higherLow); }

		public NinjaTrader.Indicator.NBarsUp NBarsUp(NinjaTrader.Data.IDataSeries input, int barCount, bool barUp, bool higherHigh, bool higherLow) { return _indicator.NBarsUp(input, barCount, barUp, higherHigh, higherLow); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.KeyReversalDown KeyReversalDown(int period) { return _indicator.KeyReversalDown(Input, period); }

		public NinjaTrader.Indicator.KeyReversalDown KeyReversalDown(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.KeyReversalDown(input, period); }
		/// <summary>
		/// Calls the host's GetDmi rather than a method named DMI.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.DMI DMI(int period) { return _indicator.GetDmi(Input, period); }

		/// <summary>
		/// Also calls GetDmi, with the caller's series.
		/// </summary>
		public NinjaTrader.Indicator.DMI DMI(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.GetDmi(input, period); }
		/// <summary>
		/// One period, forwarded unchanged.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.StochRSI StochRSI(int period) { return _indicator.StochRSI(Input, period); }

		public NinjaTrader.Indicator.StochRSI StochRSI(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.StochRSI(input, period); }
		/// <summary>
		/// periodD, periodK, smooth in that order. Stochastics(7, 14, 3) passes D 7, K 14 and
		/// smooth 3.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Stochastics Stochastics(int periodD, int periodK, int smooth) { return _indicator.Stochastics(Input, periodD, periodK, smooth); }

		public NinjaTrader.Indicator.Stochastics Stochastics(NinjaTrader.Data.IDataSeries input, int periodD, int periodK, int smooth) { return _indicator.Stochastics(input, periodD, periodK, smooth); }
		/// <summary>
		/// No settings. This member is a method on Column named Range, not a type.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.Range Range() { return _indicator.Range(Input); }

		public NinjaTrader.Indicator.Range Range(NinjaTrader.Data.IDataSeries input) { return _indicator.Range(input); }
		/// <summary>
		/// Calls the host's GetMfi with Input and the period.
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.MFI MFI(int period) { return _indicator.GetMfi(Input, period); }

		public NinjaTrader.Indicator.MFI MFI(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.GetMfi(input, period); }
		/// <summary>
		/// Calls the host's GetAtr. ATR(14) becomes _indicator.GetAtr(Input, 14).
		/// </summary>
		[NinjaTrader.Gui.Design.WizardCondition("Indicator")]
		public NinjaTrader.Indicator.ATR ATR(int period) { return _indicator.GetAtr(Input, period); }

		/// <summary>
		/// Explicit-series form, which also goes through GetAtr.
		/// </summary>
		public NinjaTrader.Indicator.ATR ATR(NinjaTrader.Data.IDataSeries input, int period) { return _indicator.GetAtr(input, period); }
	}
}
