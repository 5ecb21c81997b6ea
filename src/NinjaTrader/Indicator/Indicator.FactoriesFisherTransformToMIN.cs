using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
namespace NinjaTrader.Indicator
{
	public abstract partial class Indicator : IndicatorBase
	{
		/// <summary>
		/// Adaptive Fisher Transform
		/// </summary>
		public FisherTransform FisherTransform(Data.IDataSeries input, int period)
		{
			// Writing to the calc object and reading back passes the value through the Period
			// setter, so the cache lookup and the new indicator both use the value the indicator
			// would actually store. Two raw periods that the setter maps to the same value
			// therefore share one instance.
			fisherTransformCalc.Period = period;
			period = fisherTransformCalc.Period;

			// Linear scan over every cached FisherTransform; a hit requires both the normalized
			// period and the same input series, checked by EqualsInput. A null cache means nothing
			// has been created yet and the scan is skipped.
			if (fisherTransformCache != null)
				for (int idx = 0; idx < fisherTransformCache.Length; idx++)
					if (fisherTransformCache[idx].Period == period && fisherTransformCache[idx].EqualsInput(input))
						return fisherTransformCache[idx];

			// The child inherits BarsRequired and CalculateOnBarClose from the hosting indicator,
			// so it warms up and updates on the same schedule as its caller. These two are not
			// part of the cache key, so a cached hit keeps whatever values it was created with.
			FisherTransform indicator = new FisherTransform();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Period = period;

			// SetUp runs only after Input and every parameter are assigned, so it sees the final
			// configuration.
			indicator.SetUp();

			// The cache grows by copying into a new array one slot longer, so each miss costs
			// O(n). Example: with 3 cached instances, a 4th call with new settings allocates a
			// length-4 array, copies indexes 0 to 2 and puts the new indicator at index 3. The
			// field is only reassigned after the new array is fully filled.
			FisherTransform[] cache = new FisherTransform[fisherTransformCache == null ? 1 : fisherTransformCache.Length + 1];
			if (fisherTransformCache != null)
				fisherTransformCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			fisherTransformCache = cache;
			// Registering in Indicators follows the cache store. Every instance placed in a cache
			// is also registered exactly once, because cache hits return before this point.
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// The Ease of Movement Value (EMV) is both a volume and price
		///  indicator; it equates price and volume changes so that it
		///  reveals how much movement is caused or required of volume.
		///  Large EMV values show when price advances easily due to little
		///  volume and low values show when prices advance with little
		///  effort due to high volume.
		/// </summary>
		public EaseOfMovement EaseOfMovement(int smoothing, int volumeDivisor)
		{
			// Overloads without an input series forward the host's own Input, so they share cache
			// entries with explicit calls that pass that same series.
			return EaseOfMovement(Input, smoothing, volumeDivisor);
		}

		/// <summary>
		/// The Ease of Movement Value (EMV) is both a volume and price
		///  indicator; it equates price and volume changes so that it
		///  reveals how much movement is caused or required of volume.
		///  Large EMV values show when price advances easily due to little
		///  volume and low values show when prices advance with little
		///  effort due to high volume.
		/// </summary>
		public EaseOfMovement EaseOfMovement(Data.IDataSeries input, int smoothing, int volumeDivisor)
		{
			// Each parameter goes through the setter and back so the cache key matches what the
			// indicator stores. Both smoothing and volumeDivisor must match, along with the input
			// series, for an instance to be reused.
			easeOfMovementCalc.Smoothing = smoothing;
			smoothing = easeOfMovementCalc.Smoothing;
			easeOfMovementCalc.VolumeDivisor = volumeDivisor;
			volumeDivisor = easeOfMovementCalc.VolumeDivisor;

			if (easeOfMovementCache != null)
				for (int idx = 0; idx < easeOfMovementCache.Length; idx++)
					if (easeOfMovementCache[idx].Smoothing == smoothing && easeOfMovementCache[idx].VolumeDivisor == volumeDivisor && easeOfMovementCache[idx].EqualsInput(input))
						return easeOfMovementCache[idx];

			EaseOfMovement indicator = new EaseOfMovement();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Smoothing = smoothing;
			indicator.VolumeDivisor = volumeDivisor;

			indicator.SetUp();

			EaseOfMovement[] cache = new EaseOfMovement[easeOfMovementCache == null ? 1 : easeOfMovementCache.Length + 1];
			if (easeOfMovementCache != null)
				easeOfMovementCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			easeOfMovementCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// The Buy/Sell Pressure adds the Buying Pressure from multiple time frames.
		/// It uses the Buy/Sell Pressure over the 1 minute, 5 minute, 15 minute, 30 minute,
		/// 60 minute, 4 hour, and daily time frames as long as they are smaller than the
		/// time frame the indicator is applied to.
		/// Buy/Sell Pressure measures the amount of buying and selling occurring in each bar
		/// and then expresses that as a percent of the volume for the bar.
		/// </summary>
		public BuySellPressure BuySellPressure()
		{
			return BuySellPressure(Input);
		}

		/// <summary>
		/// The Buy/Sell Pressure adds the Buying Pressure from multiple time frames.
		/// It uses the Buy/Sell Pressure over the 1 minute, 5 minute, 15 minute, 30 minute,
		/// 60 minute, 4 hour, and daily time frames as long as they are smaller than the
		/// time frame the indicator is applied to.
		/// Buy/Sell Pressure measures the amount of buying and selling occurring in each bar
		/// and then expresses that as a percent of the volume for the bar.
		/// </summary>
		public BuySellPressure BuySellPressure(Data.IDataSeries input)
		{
			// There are no parameters here, so the input series alone is the cache key. Each
			// distinct series gets exactly one BuySellPressure.
			if (buySellPressureCache != null)
				for (int idx = 0; idx < buySellPressureCache.Length; idx++)
					if (buySellPressureCache[idx].EqualsInput(input))
						return buySellPressureCache[idx];

			BuySellPressure indicator = new BuySellPressure();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;

			indicator.SetUp();

			BuySellPressure[] cache = new BuySellPressure[buySellPressureCache == null ? 1 : buySellPressureCache.Length + 1];
			if (buySellPressureCache != null)
				buySellPressureCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			buySellPressureCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Balance of Power calculates the balance of buying and selling power using
		/// a relationship between the bar's close minus open and its high minus low prices.
		/// </summary>
		public BOP BOP(int smooth)
		{
			return BOP(Input, smooth);
		}

		/// <summary>
		/// Balance of Power calculates the balance of buying and selling power using
		/// a relationship between the bar's close minus open and its high minus low prices.
		/// </summary>
		public BOP BOP(Data.IDataSeries input, int smooth)
		{
			// smooth is normalized through the setter before the lookup, so the key matches the
			// stored property value.
			bopCalc.Smooth = smooth;
			smooth = bopCalc.Smooth;

			if (bopCache != null)
				for (int idx = 0; idx < bopCache.Length; idx++)
					if (bopCache[idx].Smooth == smooth && bopCache[idx].EqualsInput(input))
						return bopCache[idx];

			BOP indicator = new BOP();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Smooth = smooth;

			indicator.SetUp();

			BOP[] cache = new BOP[bopCache == null ? 1 : bopCache.Length + 1];
			if (bopCache != null)
				bopCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			bopCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// This is internal V Bar Reversal (must be enabled by ARTSharp1.Cs)
		/// </summary>
		public ARTInternalR ARTInternalR(Color bearRevColor, Color bullRevColor, Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, Color voidRevColor, bool vSound, VVoice vVoice)
		{
			return ARTInternalR(Input, bearRevColor, bullRevColor, defTextBGColor, fontSize, graphicOffsetLength, runMode, showText, v2BRevType, voidRevColor, vSound, vVoice);
		}

		/// <summary>
		/// This is internal V Bar Reversal (must be enabled by ARTSharp1.Cs)
		/// </summary>
		public ARTInternalR ARTInternalR(Data.IDataSeries input, Color bearRevColor, Color bullRevColor, Color defTextBGColor, int fontSize, int graphicOffsetLength, VRunMode runMode, bool showText, VBarType v2BRevType, Color voidRevColor, bool vSound, VVoice vVoice)
		{
			// This first pass compares the raw arguments without taking the lock, so it only hits
			// when the caller already passes values exactly as the property setters would store
			// them. A miss here is not final; the locked path below normalizes the values and
			// searches again.
			if (artInternalRCache != null)
				for (int idx = 0; idx < artInternalRCache.Length; idx++)
					if (artInternalRCache[idx].BearRevColor == bearRevColor && artInternalRCache[idx].BullRevColor == bullRevColor && artInternalRCache[idx].DefTextBGColor == defTextBGColor && artInternalRCache[idx].FontSize == fontSize && artInternalRCache[idx].GraphicOffsetLength == graphicOffsetLength && artInternalRCache[idx].RunMode == runMode && artInternalRCache[idx].ShowText == showText && artInternalRCache[idx].v2BRevType == v2BRevType && artInternalRCache[idx].VoidRevColor == voidRevColor && artInternalRCache[idx].vSound == vSound && artInternalRCache[idx].vVoice == vVoice && artInternalRCache[idx].EqualsInput(input))
						return artInternalRCache[idx];

			// Unlike the other factories, this one normalizes its arguments on a shared probe
			// object inside a lock, then searches the cache again. Other threads may have added an
			// identical instance between the unlocked search above and acquiring the lock, and the
			// second search keeps that from producing a duplicate.
			lock (artInternalRProbe)
			{
				artInternalRProbe.BearRevColor = bearRevColor;
				bearRevColor = artInternalRProbe.BearRevColor;
				artInternalRProbe.BullRevColor = bullRevColor;
				bullRevColor = artInternalRProbe.BullRevColor;
				artInternalRProbe.DefTextBGColor = defTextBGColor;
				defTextBGColor = artInternalRProbe.DefTextBGColor;
				artInternalRProbe.FontSize = fontSize;
				fontSize = artInternalRProbe.FontSize;
				artInternalRProbe.GraphicOffsetLength = graphicOffsetLength;
				graphicOffsetLength = artInternalRProbe.GraphicOffsetLength;
				artInternalRProbe.RunMode = runMode;
				runMode = artInternalRProbe.RunMode;
				artInternalRProbe.ShowText = showText;
				showText = artInternalRProbe.ShowText;
				artInternalRProbe.v2BRevType = v2BRevType;
				v2BRevType = artInternalRProbe.v2BRevType;
				artInternalRProbe.VoidRevColor = voidRevColor;
				voidRevColor = artInternalRProbe.VoidRevColor;
				artInternalRProbe.vSound = vSound;
				vSound = artInternalRProbe.vSound;
				artInternalRProbe.vVoice = vVoice;
				vVoice = artInternalRProbe.vVoice;

				// This second search runs on normalized values and under the lock, so it is the
				// one that decides whether a new instance is built. The condition must stay
				// identical to the one above, field for field.
				if (artInternalRCache != null)
					for (int idx = 0; idx < artInternalRCache.Length; idx++)
						if (artInternalRCache[idx].BearRevColor == bearRevColor && artInternalRCache[idx].BullRevColor == bullRevColor && artInternalRCache[idx].DefTextBGColor == defTextBGColor && artInternalRCache[idx].FontSize == fontSize && artInternalRCache[idx].GraphicOffsetLength == graphicOffsetLength && artInternalRCache[idx].RunMode == runMode && artInternalRCache[idx].ShowText == showText && artInternalRCache[idx].v2BRevType == v2BRevType && artInternalRCache[idx].VoidRevColor == voidRevColor && artInternalRCache[idx].vSound == vSound && artInternalRCache[idx].vVoice == vVoice && artInternalRCache[idx].EqualsInput(input))
							return artInternalRCache[idx];

				ARTInternalR indicator = new ARTInternalR();
				indicator.BarsRequired = BarsRequired;
				indicator.CalculateOnBarClose = CalculateOnBarClose;

				indicator.Input = input;
				indicator.BearRevColor = bearRevColor;
				indicator.BullRevColor = bullRevColor;
				indicator.DefTextBGColor = defTextBGColor;
				indicator.FontSize = fontSize;
				indicator.GraphicOffsetLength = graphicOffsetLength;
				indicator.RunMode = runMode;
				indicator.ShowText = showText;
				indicator.v2BRevType = v2BRevType;
				indicator.VoidRevColor = voidRevColor;
				indicator.vSound = vSound;
				indicator.vVoice = vVoice;

				indicator.SetUp();

				// The array is still copied and replaced while the lock is held, so a concurrent
				// caller can never publish a shorter array that drops this entry.
				ARTInternalR[] cache = new ARTInternalR[artInternalRCache == null ? 1 : artInternalRCache.Length + 1];
				if (artInternalRCache != null)
					artInternalRCache.CopyTo(cache, 0);
				cache[cache.Length - 1] = indicator;
				artInternalRCache = cache;
				Indicators.Add(indicator);

				return indicator;
			}
		}

		/// <summary>
		/// VOL (Volume) Indicator
		/// </summary>
		public VOL VOL()
		{
			return VOL(Input);
		}

		/// <summary>
		/// VOL (Volume) Indicator
		/// </summary>
		public VOL VOL(Data.IDataSeries input)
		{
			// Keyed only on the input series; calling it with the same series always returns the
			// same VOL instance.
			if (volCache != null)
				for (int idx = 0; idx < volCache.Length; idx++)
					if (volCache[idx].EqualsInput(input))
						return volCache[idx];

			VOL indicator = new VOL();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;

			indicator.SetUp();

			VOL[] cache = new VOL[volCache == null ? 1 : volCache.Length + 1];
			if (volCache != null)
				volCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			volCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Highest price for the period
		/// </summary>
		public MAX MAX(int period)
		{
			return MAX(Input, period);
		}

		/// <summary>
		/// Highest price for the period
		/// </summary>
		public MAX MAX(Data.IDataSeries input, int period)
		{
			// period is normalized through the setter before the lookup, for the same reason as
			// the other factories.
			maxCalc.Period = period;
			period = maxCalc.Period;

			if (maxCache != null)
				for (int idx = 0; idx < maxCache.Length; idx++)
					if (maxCache[idx].Period == period && maxCache[idx].EqualsInput(input))
						return maxCache[idx];

			MAX indicator = new MAX();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Period = period;

			indicator.SetUp();

			MAX[] cache = new MAX[maxCache == null ? 1 : maxCache.Length + 1];
			if (maxCache != null)
				maxCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			maxCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// MACD, or Moving Average Convergence/Divergence, is a trading indicator used in
		///  technical analysis of stock prices, created by Gerald Appel in the late
		///  1970s. It is designed to reveal changes in the strength, direction, momentum,
		///  and duration of a trend in a stock's price. The MACD fluctuates above and below
		///  the zero line as the moving averages converge, cross, and diverge. Traders look
		///  for an indication of a new trend when the MACD line crosses above or below the
		///  signal line. The MACD indicator was first introduced in 1979 in Gerald Appel's 
		///  book, The Moving Average Convergence-Divergence Method. 
		///  http://en.wikipedia.org/wiki/MACD
		/// </summary>
		public MACD MACD(int fast, int slow, int smooth)
		{
			return MACD(Input, fast, slow, smooth);
		}

		/// <summary>
		/// MACD, or Moving Average Convergence/Divergence, is a trading indicator used in
		///  technical analysis of stock prices, created by Gerald Appel in the late
		///  1970s. It is designed to reveal changes in the strength, direction, momentum,
		///  and duration of a trend in a stock's price. The MACD fluctuates above and below
		///  the zero line as the moving averages converge, cross, and diverge. Traders look
		///  for an indication of a new trend when the MACD line crosses above or below the
		///  signal line. The MACD indicator was first introduced in 1979 in Gerald Appel's 
		///  book, The Moving Average Convergence-Divergence Method. 
		///  http://en.wikipedia.org/wiki/MACD
		/// </summary>
		public MACD MACD(Data.IDataSeries input, int fast, int slow, int smooth)
		{
			// fast, slow and smooth are normalized independently, each by its own setter, and all
			// three must match along with the input for a reuse.
			macdCalc.Fast = fast;
			fast = macdCalc.Fast;
			macdCalc.Slow = slow;
			slow = macdCalc.Slow;
			macdCalc.Smooth = smooth;
			smooth = macdCalc.Smooth;

			if (macdCache != null)
				for (int idx = 0; idx < macdCache.Length; idx++)
					if (macdCache[idx].Fast == fast && macdCache[idx].Slow == slow && macdCache[idx].Smooth == smooth && macdCache[idx].EqualsInput(input))
						return macdCache[idx];

			MACD indicator = new MACD();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Fast = fast;
			indicator.Slow = slow;
			indicator.Smooth = smooth;

			indicator.SetUp();

			MACD[] cache = new MACD[macdCache == null ? 1 : macdCache.Length + 1];
			if (macdCache != null)
				macdCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			macdCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// DM (Directional Movements - up and down). Gives two value series.
		/// Wilder (1978).
		/// </summary>
		public DM DM(int period)
		{
			return DM(Input, period);
		}

		/// <summary>
		/// DM (Directional Movements - up and down). Gives two value series.
		/// Wilder (1978).
		/// </summary>
		public DM DM(Data.IDataSeries input, int period)
		{
			// DM is keyed on the normalized period and input series only.
			dmCalc.Period = period;
			period = dmCalc.Period;

			if (dmCache != null)
				for (int idx = 0; idx < dmCache.Length; idx++)
					if (dmCache[idx].Period == period && dmCache[idx].EqualsInput(input))
						return dmCache[idx];

			DM indicator = new DM();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Period = period;

			indicator.SetUp();

			DM[] cache = new DM[dmCache == null ? 1 : dmCache.Length + 1];
			if (dmCache != null)
				dmCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			dmCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// The Chaikin Oscillator is the difference between the 3-day exponential moving
		/// average and the 10-day exponential moving average of the Chaikin cumulative
		/// money flow line. As such, it is a momentum indicator that measures the
		/// momentum of the money flow. Values above zero signal increasing accumulation
		/// and values below zero signal increasing distribution.
		/// http://www.linnsoft.com/tour/config_formula-help.htm
		/// </summary>
		public ChaikinOscillator ChaikinOscillator(int fast, int slow)
		{
			return ChaikinOscillator(Input, fast, slow);
		}

		/// <summary>
		/// The Chaikin Oscillator is the difference between the 3-day exponential moving
		/// average and the 10-day exponential moving average of the Chaikin cumulative
		/// money flow line. As such, it is a momentum indicator that measures the
		/// momentum of the money flow. Values above zero signal increasing accumulation
		/// and values below zero signal increasing distribution.
		/// http://www.linnsoft.com/tour/config_formula-help.htm
		/// </summary>
		public ChaikinOscillator ChaikinOscillator(Data.IDataSeries input, int fast, int slow)
		{
			// fast and slow are normalized through the setters, and both must match along with the
			// input series for an instance to be reused.
			chaikinOscillatorCalc.Fast = fast;
			fast = chaikinOscillatorCalc.Fast;
			chaikinOscillatorCalc.Slow = slow;
			slow = chaikinOscillatorCalc.Slow;

			if (chaikinOscillatorCache != null)
				for (int idx = 0; idx < chaikinOscillatorCache.Length; idx++)
					if (chaikinOscillatorCache[idx].Fast == fast && chaikinOscillatorCache[idx].Slow == slow && chaikinOscillatorCache[idx].EqualsInput(input))
						return chaikinOscillatorCache[idx];

			ChaikinOscillator indicator = new ChaikinOscillator();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Fast = fast;
			indicator.Slow = slow;

			indicator.SetUp();

			ChaikinOscillator[] cache = new ChaikinOscillator[chaikinOscillatorCache == null ? 1 : chaikinOscillatorCache.Length + 1];
			if (chaikinOscillatorCache != null)
				chaikinOscillatorCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			chaikinOscillatorCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// The Chaikin Money Flow is the summation of the money flow volume over X period
		/// divided by the summation of the volume over X period.
		/// </summary>
		public ChaikinMoneyFlow ChaikinMoneyFlow(int period)
		{
			return ChaikinMoneyFlow(Input, period);
		}

		/// <summary>
		/// The Chaikin Money Flow is the summation of the money flow volume over X period
		/// divided by the summation of the volume over X period.
		/// </summary>
		public ChaikinMoneyFlow ChaikinMoneyFlow(Data.IDataSeries input, int period)
		{
			// period is normalized through the setter before the lookup.
			chaikinMoneyFlowCalc.Period = period;
			period = chaikinMoneyFlowCalc.Period;

			if (chaikinMoneyFlowCache != null)
				for (int idx = 0; idx < chaikinMoneyFlowCache.Length; idx++)
					if (chaikinMoneyFlowCache[idx].Period == period && chaikinMoneyFlowCache[idx].EqualsInput(input))
						return chaikinMoneyFlowCache[idx];

			ChaikinMoneyFlow indicator = new ChaikinMoneyFlow();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.Period = period;

			indicator.SetUp();

			ChaikinMoneyFlow[] cache = new ChaikinMoneyFlow[chaikinMoneyFlowCache == null ? 1 : chaikinMoneyFlowCache.Length + 1];
			if (chaikinMoneyFlowCache != null)
				chaikinMoneyFlowCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			chaikinMoneyFlowCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// The ATR Stop line.
		/// </summary>
		public ATRStop3 ATRStop3(double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period)
		{
			return ATRStop3(Input, numberOfAtrs, pAtrBase, period);
		}

		/// <summary>
		/// The ATR Stop line.
		/// </summary>
		public ATRStop3 ATRStop3(Data.IDataSeries input, double numberOfAtrs, ATRBaseOnType3 pAtrBase, int period)
		{
			// The normalization here uses a probe object but takes no lock, unlike ARTInternalR.
			atrStop3Probe.NumberOfAtrs = numberOfAtrs;
			numberOfAtrs = atrStop3Probe.NumberOfAtrs;
			atrStop3Probe.PAtrBase = pAtrBase;
			pAtrBase = atrStop3Probe.PAtrBase;
			atrStop3Probe.Period = period;
			period = atrStop3Probe.Period;

			// numberOfAtrs is a double, so it is compared within double.Epsilon rather than with
			// ==. Because double.Epsilon is the smallest positive double, this tolerance accepts
			// only values that are equal or a single subnormal step apart. Two settings such as
			// 2.5 and 2.5000001 therefore produce separate instances.
			if (atrStop3Cache != null)
				for (int idx = 0; idx < atrStop3Cache.Length; idx++)
					if (Math.Abs(atrStop3Cache[idx].NumberOfAtrs - numberOfAtrs) <= double.Epsilon && atrStop3Cache[idx].PAtrBase == pAtrBase && atrStop3Cache[idx].Period == period && atrStop3Cache[idx].EqualsInput(input))
						return atrStop3Cache[idx];

			ATRStop3 indicator = new ATRStop3();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.NumberOfAtrs = numberOfAtrs;
			indicator.PAtrBase = pAtrBase;
			indicator.Period = period;

			indicator.SetUp();

			ATRStop3[] cache = new ATRStop3[atrStop3Cache == null ? 1 : atrStop3Cache.Length + 1];
			if (atrStop3Cache != null)
				atrStop3Cache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			atrStop3Cache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Smart Step method.
		/// </summary>
		public RSS RSS(int eMA1, int eMA2, int length)
		{
			return RSS(Input, eMA1, eMA2, length);
		}

		/// <summary>
		/// Smart Step method.
		/// </summary>
		public RSS RSS(Data.IDataSeries input, int eMA1, int eMA2, int length)
		{
			// EMA1, EMA2 and Length are each normalized through their setters; all three plus the
			// input series form the cache key.
			rssCalc.EMA1 = eMA1;
			eMA1 = rssCalc.EMA1;
			rssCalc.EMA2 = eMA2;
			eMA2 = rssCalc.EMA2;
			rssCalc.Length = length;
			length = rssCalc.Length;

			// This array field is the RSS cache and follows the same null-means-empty and
			// grow-by-one rules as the other caches.
			if (rssCache != null)
				for (int idx = 0; idx < rssCache.Length; idx++)
					if (rssCache[idx].EMA1 == eMA1 && rssCache[idx].EMA2 == eMA2 && rssCache[idx].Length == length && rssCache[idx].EqualsInput(input))
						return rssCache[idx];

			RSS indicator = new RSS();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;
			indicator.EMA1 = eMA1;
			indicator.EMA2 = eMA2;
			indicator.Length = length;

			indicator.SetUp();

			RSS[] cache = new RSS[rssCache == null ? 1 : rssCache.Length + 1];
			if (rssCache != null)
				rssCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			rssCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// On Balance Volume (OBV) is a measure of buying and selling pressure as a
		/// cumulative indicator that adds volume on up days and subtracts volume on
		/// down days.
		/// OBV was developed by Joseph Granville and introduced in his 1963 book
		/// Granville's New Key to Stock Market Profits.
		/// </summary>
		public OBV OBV()
		{
			return OBV(Input);
		}

		/// <summary>
		/// On Balance Volume (OBV) is a measure of buying and selling pressure as a
		/// cumulative indicator that adds volume on up days and subtracts volume on
		/// down days.
		/// OBV was developed by Joseph Granville and introduced in his 1963 book
		/// Granville's New Key to Stock Market Profits.
		/// </summary>
		public OBV OBV(Data.IDataSeries input)
		{
			// OBV is keyed only on the input series.
			if (obvCache != null)
				for (int idx = 0; idx < obvCache.Length; idx++)
					if (obvCache[idx].EqualsInput(input))
						return obvCache[idx];

			OBV indicator = new OBV();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;

			indicator.Input = input;

			indicator.SetUp();

			OBV[] cache = new OBV[obvCache == null ? 1 : obvCache.Length + 1];
			if (obvCache != null)
				obvCache.CopyTo(cache, 0);
			cache[cache.Length - 1] = indicator;
			obvCache = cache;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// This overload forwards the host's Input, so it resolves to the same instance as an
		/// explicit call with that series.
		/// </summary>
		public MIN MIN(int period)
		{
			return MIN(Input, period);
		}
	}
}
