/*
 * Provides one cached factory per indicator type for indicators built on this abstract base. Each
 * call returns an existing child indicator whose parameters and input series match, or else
 * builds, sets up and registers a new one. Parameters are first written to a per-type template
 * object and read back, so both the lookup and any new instance use the value as the template
 * stores it. Each type keeps its own array cache, grown by one slot per new instance, and every
 * new instance is also added to Indicators. Overloads without an input series pass the host's
 * Input, so both forms share one cache.
 */
namespace NinjaTrader.Indicator

{
	using System;

	public abstract partial class Indicator : IndicatorBase
	{
		/// <summary>
		/// Find MIN value for a period
		/// </summary>
		public MIN MIN(NinjaTrader.Data.IDataSeries input, int period)
		{
			// Writing the period into MinTemplate and reading it back means the cache lookup and
			// the new MIN both use whatever the template's Period property holds after assignment,
			// not necessarily the raw argument.
			MinTemplate.Period = period;
			period = MinTemplate.Period;

			// Linear scan of the cache. A hit needs an equal stored period and an input for which
			// EqualsInput is true, and the first match wins, so repeating a request never creates
			// a second MIN. A null array means nothing has been cached yet.
			if (MinIndicators != null)
				for (int a = 0; a < MinIndicators.Length; a++)
					if (MinIndicators[a].Period == period && MinIndicators[a].EqualsInput(input))
						return MinIndicators[a];

			// On a miss, the new instance inherits BarsRequired and CalculateOnBarClose from the
			// calling indicator. SetUp runs only after Input and Period are assigned, so it sees
			// the final parameters.
			MIN indicator = new MIN();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grows the cache by exactly one slot. With 3 cached entries, tmp has length 4: the
			// old entries are copied into indexes 0 to 2 and the new one goes to index 3. With a
			// null cache, tmp has length 1. Each miss therefore costs a full copy of the array.
			MIN[] tmp = new MIN[MinIndicators == null ? 1 : MinIndicators.Length + 1];
			if (MinIndicators != null)
				MinIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			// The field is replaced only after tmp is fully filled, so it never points at an array
			// with an empty last slot.
			MinIndicators = tmp;
			// Besides the per-type cache, the child is registered in the host's Indicators
			// collection.
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Returns the linear regression price for a period.
		/// </summary>
		public LinReg LinReg(int period)
		{
			// Passes the host's own Input, so LinReg(14) and LinReg(Input, 14) resolve to the same
			// cached instance.
			return LinReg(Input, period);
		}

		/// <summary>
		/// Returns the linear regression price for a period.
		/// </summary>
		public LinReg LinReg(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is round-tripped through LinRegTemplate before matching, as in the other
			// single-period factories.
			LinRegTemplate.Period = period;
			period = LinRegTemplate.Period;

			// Only Period and EqualsInput decide a match. Two requests for period 20 on the same
			// series share one LinReg, while periods 20 and 21 give two instances.
			if (LinRegIndicators != null)
				for (int a = 0; a < LinRegIndicators.Length; a++)
					if (LinRegIndicators[a].Period == period && LinRegIndicators[a].EqualsInput(input))
						return LinRegIndicators[a];

			LinReg indicator = new LinReg();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Same grow-by-one append as the other factories, here into LinRegIndicators.
			LinReg[] tmp = new LinReg[LinRegIndicators == null ? 1 : LinRegIndicators.Length + 1];
			if (LinRegIndicators != null)
				LinRegIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			LinRegIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Returns a Donchian channel for a period.
		/// </summary>
		public DonchianChannel DonchianChannel(int period)
		{
			// Forwards the host's Input, sharing the cache with the explicit-input overload.
			return DonchianChannel(Input, period);
		}

		/// <summary>
		/// Returns a Donchian channel for a period.
		/// </summary>
		public DonchianChannel DonchianChannel(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through DonchianChannelTemplate so that the cache key
			// matches what the template stores.
			DonchianChannelTemplate.Period = period;
			period = DonchianChannelTemplate.Period;

			if (DonchianChannelIndicators != null)
				for (int a = 0; a < DonchianChannelIndicators.Length; a++)
					if (DonchianChannelIndicators[a].Period == period && DonchianChannelIndicators[a].EqualsInput(input))
						return DonchianChannelIndicators[a];

			// A new DonchianChannel is created only when no cached one has both the same period
			// and the same input.
			DonchianChannel indicator = new DonchianChannel();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// On the first miss the cache goes from null to a one-element array; on each later
			// miss it grows by one.
			DonchianChannel[] tmp = new DonchianChannel[DonchianChannelIndicators == null ? 1 : DonchianChannelIndicators.Length + 1];
			if (DonchianChannelIndicators != null)
				DonchianChannelIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			DonchianChannelIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Displays constant lines at the position specified.
		/// </summary>
		public ConstantLines ConstantLines(double line1Value, double line2Value, double line3Value, double line4Value)
		{
			// Forwards the host's Input along with all four line values unchanged.
			return ConstantLines(Input, line1Value, line2Value, line3Value, line4Value);
		}

		/// <summary>
		/// Displays constant lines at the position specified.
		/// </summary>
		public ConstantLines ConstantLines(NinjaTrader.Data.IDataSeries input, double line1Value, double line2Value, double line3Value, double line4Value)
		{
			// Each of the four line values is written to ConstantLinesTemplate and read back in
			// turn, so all four keys are in the template's stored form before the lookup.
			ConstantLinesTemplate.Line1Value = line1Value;
			line1Value = ConstantLinesTemplate.Line1Value;

			ConstantLinesTemplate.Line2Value = line2Value;
			line2Value = ConstantLinesTemplate.Line2Value;

			ConstantLinesTemplate.Line3Value = line3Value;
			line3Value = ConstantLinesTemplate.Line3Value;

			ConstantLinesTemplate.Line4Value = line4Value;
			line4Value = ConstantLinesTemplate.Line4Value;

			// double.Epsilon is the smallest positive double, so "difference <= double.Epsilon"
			// holds in practice only for identical values. For example, 100.25 against a cached
			// 100.2500001 differs by about 1e-7 and misses, creating a new instance. A NaN line
			// value never matches, since the subtraction yields NaN and the comparison is false,
			// so each such call adds a new entry.
			if (ConstantLinesIndicators != null)
				for (int a = 0; a < ConstantLinesIndicators.Length; a++)
					if (Math.Abs(ConstantLinesIndicators[a].Line1Value - line1Value) <= double.Epsilon && Math.Abs(ConstantLinesIndicators[a].Line2Value - line2Value) <= double.Epsilon && Math.Abs(ConstantLinesIndicators[a].Line3Value - line3Value) <= double.Epsilon && Math.Abs(ConstantLinesIndicators[a].Line4Value - line4Value) <= double.Epsilon && ConstantLinesIndicators[a].EqualsInput(input))
						return ConstantLinesIndicators[a];

			// All four line values are assigned before SetUp, so SetUp sees the complete set.
			ConstantLines indicator = new ConstantLines();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Line1Value = line1Value;
			indicator.Line2Value = line2Value;
			indicator.Line3Value = line3Value;
			indicator.Line4Value = line4Value;
			indicator.SetUp();

			// Grow-by-one append into ConstantLinesIndicators.
			ConstantLines[] tmp = new ConstantLines[ConstantLinesIndicators == null ? 1 : ConstantLinesIndicators.Length + 1];
			if (ConstantLinesIndicators != null)
				ConstantLinesIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			ConstantLinesIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Forwards the host's Input with all fifteen settings in the same order.
		/// </summary>
		public ARTInternal ARTInternal(int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed)
		{
			return ARTInternal(Input, bracketLength, filterBracketSize, filterMaxPrice, filterMinPrice, minScore, scan1B, scan2B, scanBearish, scanBracketed, scanBreakout, scanBullish, scanConsecutiveP, scanMP, scanP, scanUnconfirmed);
		}

		public ARTInternal ARTInternal(NinjaTrader.Data.IDataSeries input, int bracketLength, double filterBracketSize, double filterMaxPrice, double filterMinPrice, int minScore, bool scan1B, bool scan2B, bool scanBearish, bool scanBracketed, bool scanBreakout, bool scanBullish, int scanConsecutiveP, bool scanMP, bool scanP, bool scanUnconfirmed)
		{
			// This first scan compares the raw arguments, before any template round trip and
			// outside the lock. It returns early when the arguments already equal a cached
			// instance's stored values. All fifteen settings plus the input must match; the three
			// double filters use the near-exact double.Epsilon test.
			if (ArtInternalIndicators != null)
				for (int a = 0; a < ArtInternalIndicators.Length; a++)
					if (ArtInternalIndicators[a].BracketLength == bracketLength && Math.Abs(ArtInternalIndicators[a].filterBracketSize - filterBracketSize) <= double.Epsilon && Math.Abs(ArtInternalIndicators[a].filterMaxPrice - filterMaxPrice) <= double.Epsilon && Math.Abs(ArtInternalIndicators[a].filterMinPrice - filterMinPrice) <= double.Epsilon && ArtInternalIndicators[a].MinScore == minScore && ArtInternalIndicators[a].scan1B == scan1B && ArtInternalIndicators[a].scan2B == scan2B && ArtInternalIndicators[a].scanBearish == scanBearish && ArtInternalIndicators[a].scanBracketed == scanBracketed && ArtInternalIndicators[a].scanBreakout == scanBreakout && ArtInternalIndicators[a].scanBullish == scanBullish && ArtInternalIndicators[a].scanConsecutiveP == scanConsecutiveP && ArtInternalIndicators[a].scanMP == scanMP && ArtInternalIndicators[a].scanP == scanP && ArtInternalIndicators[a].scanUnconfirmed == scanUnconfirmed && ArtInternalIndicators[a].EqualsInput(input))
						return ArtInternalIndicators[a];

			// The lock is held across each write-then-read pair. Among callers that also lock
			// ArtInternalTemplate, the value read back is therefore this call's own, not one
			// written by another such caller in between.
			lock (ArtInternalTemplate)
			{
				ArtInternalTemplate.BracketLength = bracketLength;
				bracketLength = ArtInternalTemplate.BracketLength;

				ArtInternalTemplate.filterBracketSize = filterBracketSize;
				filterBracketSize = ArtInternalTemplate.filterBracketSize;

				ArtInternalTemplate.filterMaxPrice = filterMaxPrice;
				filterMaxPrice = ArtInternalTemplate.filterMaxPrice;

				ArtInternalTemplate.filterMinPrice = filterMinPrice;
				filterMinPrice = ArtInternalTemplate.filterMinPrice;

				ArtInternalTemplate.MinScore = minScore;
				minScore = ArtInternalTemplate.MinScore;

				ArtInternalTemplate.scan1B = scan1B;
				scan1B = ArtInternalTemplate.scan1B;

				ArtInternalTemplate.scan2B = scan2B;
				scan2B = ArtInternalTemplate.scan2B;

				ArtInternalTemplate.scanBearish = scanBearish;
				scanBearish = ArtInternalTemplate.scanBearish;

				ArtInternalTemplate.scanBracketed = scanBracketed;
				scanBracketed = ArtInternalTemplate.scanBracketed;

				ArtInternalTemplate.scanBreakout = scanBreakout;
				scanBreakout = ArtInternalTemplate.scanBreakout;

				ArtInternalTemplate.scanBullish = scanBullish;
				scanBullish = ArtInternalTemplate.scanBullish;

				ArtInternalTemplate.scanConsecutiveP = scanConsecutiveP;
				scanConsecutiveP = ArtInternalTemplate.scanConsecutiveP;

				ArtInternalTemplate.scanMP = scanMP;
				scanMP = ArtInternalTemplate.scanMP;

				ArtInternalTemplate.scanP = scanP;
				scanP = ArtInternalTemplate.scanP;

				ArtInternalTemplate.scanUnconfirmed = scanUnconfirmed;
				scanUnconfirmed = ArtInternalTemplate.scanUnconfirmed;

				// The second scan repeats the match with the template-stored values. An argument
				// that the template changes on assignment can thus still find an existing
				// instance. This scan also sees any entry appended under this lock after the first
				// scan ran.
				if (ArtInternalIndicators != null)
					for (int a = 0; a < ArtInternalIndicators.Length; a++)
						if (ArtInternalIndicators[a].BracketLength == bracketLength && Math.Abs(ArtInternalIndicators[a].filterBracketSize - filterBracketSize) <= double.Epsilon && Math.Abs(ArtInternalIndicators[a].filterMaxPrice - filterMaxPrice) <= double.Epsilon && Math.Abs(ArtInternalIndicators[a].filterMinPrice - filterMinPrice) <= double.Epsilon && ArtInternalIndicators[a].MinScore == minScore && ArtInternalIndicators[a].scan1B == scan1B && ArtInternalIndicators[a].scan2B == scan2B && ArtInternalIndicators[a].scanBearish == scanBearish && ArtInternalIndicators[a].scanBracketed == scanBracketed && ArtInternalIndicators[a].scanBreakout == scanBreakout && ArtInternalIndicators[a].scanBullish == scanBullish && ArtInternalIndicators[a].scanConsecutiveP == scanConsecutiveP && ArtInternalIndicators[a].scanMP == scanMP && ArtInternalIndicators[a].scanP == scanP && ArtInternalIndicators[a].scanUnconfirmed == scanUnconfirmed && ArtInternalIndicators[a].EqualsInput(input))
							return ArtInternalIndicators[a];

				// Creation, SetUp and the append below all stay inside the lock. Callers that lock
				// the template cannot interleave between this scan and the append for the same
				// cache.
				ARTInternal indicator = new ARTInternal();
				indicator.BarsRequired = BarsRequired;
				indicator.CalculateOnBarClose = CalculateOnBarClose;
				indicator.Input = input;
				indicator.BracketLength = bracketLength;
				indicator.filterBracketSize = filterBracketSize;
				indicator.filterMaxPrice = filterMaxPrice;
				indicator.filterMinPrice = filterMinPrice;
				indicator.MinScore = minScore;
				indicator.scan1B = scan1B;
				indicator.scan2B = scan2B;
				indicator.scanBearish = scanBearish;
				indicator.scanBracketed = scanBracketed;
				indicator.scanBreakout = scanBreakout;
				indicator.scanBullish = scanBullish;
				indicator.scanConsecutiveP = scanConsecutiveP;
				indicator.scanMP = scanMP;
				indicator.scanP = scanP;
				indicator.scanUnconfirmed = scanUnconfirmed;
				indicator.SetUp();

				// Grow-by-one append: a cache of 2 becomes a new array of 3, with the new
				// ARTInternal at index 2.
				ARTInternal[] tmp = new ARTInternal[ArtInternalIndicators == null ? 1 : ArtInternalIndicators.Length + 1];
				if (ArtInternalIndicators != null)
					ArtInternalIndicators.CopyTo(tmp, 0);
				tmp[tmp.Length - 1] = indicator;
				ArtInternalIndicators = tmp;
				Indicators.Add(indicator);

				// Returning from inside the lock block releases the lock on exit.
				return indicator;
			}
		}

		public VROC GetVroc(int period, int smooth)
		{
			// Forwards the host's Input, so GetVroc(14, 3) and GetVroc(Input, 14, 3) share a cache
			// entry.
			return GetVroc(Input, period, smooth);
		}

		public VROC GetVroc(NinjaTrader.Data.IDataSeries input, int period, int smooth)
		{
			// Both period and smooth are round-tripped through the template before the lookup. The
			// cache array is the field vrocCache.
			VrocTemplate.Period = period;
			period = VrocTemplate.Period;

			VrocTemplate.Smooth = smooth;
			smooth = VrocTemplate.Smooth;

			// Both Period and Smooth must match along with the input. GetVroc(14, 3) and
			// GetVroc(14, 5) on the same series therefore produce two separate VROC instances.
			if (vrocCache != null)
				for (int a = 0; a < vrocCache.Length; a++)
					if (vrocCache[a].Period == period && vrocCache[a].Smooth == smooth && vrocCache[a].EqualsInput(input))
						return vrocCache[a];

			// Input, Period and Smooth are all assigned before SetUp runs.
			VROC indicator = new VROC();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.Smooth = smooth;
			indicator.SetUp();

			// Grow-by-one append into vrocCache; a null cache becomes a one-element array.
			VROC[] tmp = new VROC[vrocCache == null ? 1 : vrocCache.Length + 1];
			if (vrocCache != null)
				vrocCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			vrocCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Returns the standard deviation.
		/// </summary>
		public StdDev StdDev(int period)
		{
			// Forwards the host's Input, sharing the cache with the explicit-input overload.
			return StdDev(Input, period);
		}

		/// <summary>
		/// Returns the standard deviation.
		/// </summary>
		public StdDev StdDev(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is round-tripped through StdDevTemplate so that lookup and construction
			// agree on the value.
			StdDevTemplate.Period = period;
			period = StdDevTemplate.Period;

			// A match needs the stored period and EqualsInput; otherwise a new StdDev is built
			// below.
			if (StdDevIndicators != null)
				for (int a = 0; a < StdDevIndicators.Length; a++)
					if (StdDevIndicators[a].Period == period && StdDevIndicators[a].EqualsInput(input))
						return StdDevIndicators[a];

			StdDev indicator = new StdDev();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into StdDevIndicators.
			StdDev[] tmp = new StdDev[StdDevIndicators == null ? 1 : StdDevIndicators.Length + 1];
			if (StdDevIndicators != null)
				StdDevIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			StdDevIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		public PriceAlert PriceAlert(double price, bool showTriggerLine)
		{
			// Forwards the host's Input with price and flag unchanged.
			return PriceAlert(Input, price, showTriggerLine);
		}

		public PriceAlert PriceAlert(NinjaTrader.Data.IDataSeries input, double price, bool showTriggerLine)
		{
			// Price and ShowTriggerLine are each normalized through PriceAlertTemplate before
			// matching.
			PriceAlertTemplate.Price = price;
			price = PriceAlertTemplate.Price;

			PriceAlertTemplate.ShowTriggerLine = showTriggerLine;
			showTriggerLine = PriceAlertTemplate.ShowTriggerLine;

			// The price uses the near-exact double.Epsilon comparison, and the flag must be equal
			// too. The same price requested with true and with false yields two PriceAlert
			// instances.
			if (PriceAlertIndicators != null)
				for (int a = 0; a < PriceAlertIndicators.Length; a++)
					if (Math.Abs(PriceAlertIndicators[a].Price - price) <= double.Epsilon && PriceAlertIndicators[a].ShowTriggerLine == showTriggerLine && PriceAlertIndicators[a].EqualsInput(input))
						return PriceAlertIndicators[a];

			PriceAlert indicator = new PriceAlert();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Price = price;
			indicator.ShowTriggerLine = showTriggerLine;
			indicator.SetUp();

			// Grow-by-one append into PriceAlertIndicators.
			PriceAlert[] tmp = new PriceAlert[PriceAlertIndicators == null ? 1 : PriceAlertIndicators.Length + 1];
			if (PriceAlertIndicators != null)
				PriceAlertIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			PriceAlertIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		public NBarsUp NBarsUp(int barCount, bool barUp, bool higherHigh, bool higherLow)
		{
			// Forwards the host's Input with the count and three flags.
			return NBarsUp(Input, barCount, barUp, higherHigh, higherLow);
		}

		public NBarsUp NBarsUp(NinjaTrader.Data.IDataSeries input, int barCount, bool barUp, bool higherHigh, bool higherLow)
		{
			// The count and all three flags round-trip through NBarsUpTemplate, one after another,
			// before the lookup.
			NBarsUpTemplate.BarCount = barCount;
			barCount = NBarsUpTemplate.BarCount;

			NBarsUpTemplate.BarUp = barUp;
			barUp = NBarsUpTemplate.BarUp;

			NBarsUpTemplate.HigherHigh = higherHigh;
			higherHigh = NBarsUpTemplate.HigherHigh;

			NBarsUpTemplate.HigherLow = higherLow;
			higherLow = NBarsUpTemplate.HigherLow;

			// All four settings and the input must match. Changing any single flag, for example
			// HigherLow, produces a separate instance.
			if (NBarsUpIndicators != null)
				for (int a = 0; a < NBarsUpIndicators.Length; a++)
					if (NBarsUpIndicators[a].BarCount == barCount && NBarsUpIndicators[a].BarUp == barUp && NBarsUpIndicators[a].HigherHigh == higherHigh && NBarsUpIndicators[a].HigherLow == higherLow && NBarsUpIndicators[a].EqualsInput(input))
						return NBarsUpIndicators[a];

			NBarsUp indicator = new NBarsUp();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.BarCount = barCount;
			indicator.BarUp = barUp;
			indicator.HigherHigh = higherHigh;
			indicator.HigherLow = higherLow;
			indicator.SetUp();

			// Grow-by-one append into NBarsUpIndicators.
			NBarsUp[] tmp = new NBarsUp[NBarsUpIndicators == null ? 1 : NBarsUpIndicators.Length + 1];
			if (NBarsUpIndicators != null)
				NBarsUpIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			NBarsUpIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		public KeyReversalDown KeyReversalDown(int period)
		{
			// Forwards the host's Input.
			return KeyReversalDown(Input, period);
		}

		public KeyReversalDown KeyReversalDown(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through KeyReversalDownTemplate before matching.
			KeyReversalDownTemplate.Period = period;
			period = KeyReversalDownTemplate.Period;

			// Period and EqualsInput form the whole cache key for this type.
			if (KeyReversalDownIndicators != null)
				for (int a = 0; a < KeyReversalDownIndicators.Length; a++)
					if (KeyReversalDownIndicators[a].Period == period && KeyReversalDownIndicators[a].EqualsInput(input))
						return KeyReversalDownIndicators[a];

			KeyReversalDown indicator = new KeyReversalDown();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into KeyReversalDownIndicators.
			KeyReversalDown[] tmp = new KeyReversalDown[KeyReversalDownIndicators == null ? 1 : KeyReversalDownIndicators.Length + 1];
			if (KeyReversalDownIndicators != null)
				KeyReversalDownIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			KeyReversalDownIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Use this indicator to determine if a security is trending or not. DMI values can also indicate the strength of a trend.
		/// </summary>
		public DMI GetDmi(int period)
		{
			// Forwards the host's Input, sharing the cache with the explicit-input overload.
			return GetDmi(Input, period);
		}

		/// <summary>
		/// Use this indicator to determine if a security is trending or not. DMI values can also indicate the strength of a trend.
		/// </summary>
		public DMI GetDmi(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through DmiTemplate so that the cached and the new instance
			// use the same stored value.
			DmiTemplate.Period = period;
			period = DmiTemplate.Period;

			// Period and input decide a match; the first matching DMI is returned.
			if (DmiIndicators != null)
				for (int a = 0; a < DmiIndicators.Length; a++)
					if (DmiIndicators[a].Period == period && DmiIndicators[a].EqualsInput(input))
						return DmiIndicators[a];

			DMI indicator = new DMI();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into DmiIndicators.
			DMI[] tmp = new DMI[DmiIndicators == null ? 1 : DmiIndicators.Length + 1];
			if (DmiIndicators != null)
				DmiIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			DmiIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Returns the Stochastic RSI.
		/// </summary>
		public StochRSI StochRSI(int period)
		{
			// Forwards the host's Input.
			return StochRSI(Input, period);
		}

		/// <summary>
		/// Returns the Stochastic RSI.
		/// </summary>
		public StochRSI StochRSI(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through StochRsiTemplate before matching.
			StochRsiTemplate.Period = period;
			period = StochRsiTemplate.Period;

			if (StochRsiIndicators != null)
				for (int a = 0; a < StochRsiIndicators.Length; a++)
					if (StochRsiIndicators[a].Period == period && StochRsiIndicators[a].EqualsInput(input))
						return StochRsiIndicators[a];

			StochRSI indicator = new StochRSI();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into StochRsiIndicators.
			StochRSI[] tmp = new StochRSI[StochRsiIndicators == null ? 1 : StochRsiIndicators.Length + 1];
			if (StochRsiIndicators != null)
				StochRsiIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			StochRsiIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Returns the Stochastics.
		/// </summary>
		public Stochastics Stochastics(int periodD, int periodK, int smooth)
		{
			// Forwards the host's Input with PeriodD, PeriodK and Smooth in that order.
			return Stochastics(Input, periodD, periodK, smooth);
		}

		/// <summary>
		/// Returns the Stochastics.
		/// </summary>
		public Stochastics Stochastics(NinjaTrader.Data.IDataSeries input, int periodD, int periodK, int smooth)
		{
			// The three integers are round-tripped through StochasticsTemplate in the order
			// PeriodD, PeriodK, Smooth, then used as the cache key.
			StochasticsTemplate.PeriodD = periodD;
			periodD = StochasticsTemplate.PeriodD;

			StochasticsTemplate.PeriodK = periodK;
			periodK = StochasticsTemplate.PeriodK;

			StochasticsTemplate.Smooth = smooth;
			smooth = StochasticsTemplate.Smooth;

			// All three must match. Calls with (3, 14, 7) and (3, 14, 3) on the same series yield
			// two Stochastics instances.
			if (StochasticsIndicators != null)
				for (int a = 0; a < StochasticsIndicators.Length; a++)
					if (StochasticsIndicators[a].PeriodD == periodD && StochasticsIndicators[a].PeriodK == periodK && StochasticsIndicators[a].Smooth == smooth && StochasticsIndicators[a].EqualsInput(input))
						return StochasticsIndicators[a];

			Stochastics indicator = new Stochastics();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.PeriodD = periodD;
			indicator.PeriodK = periodK;
			indicator.Smooth = smooth;
			indicator.SetUp();

			// Grow-by-one append into StochasticsIndicators.
			Stochastics[] tmp = new Stochastics[StochasticsIndicators == null ? 1 : StochasticsIndicators.Length + 1];
			if (StochasticsIndicators != null)
				StochasticsIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			StochasticsIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		public Range Range()
		{
			// Forwards the host's Input.
			return Range(Input);
		}

		public Range Range(NinjaTrader.Data.IDataSeries input)
		{
			// Range takes no parameters and uses no template, so the input alone is the key. The
			// cache holds at most one Range per input that EqualsInput tells apart.
			if (RangeIndicators != null)
				for (int a = 0; a < RangeIndicators.Length; a++)
					if (RangeIndicators[a].EqualsInput(input))
						return RangeIndicators[a];

			Range indicator = new Range();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.SetUp();

			// Grow-by-one append into RangeIndicators.
			Range[] tmp = new Range[RangeIndicators == null ? 1 : RangeIndicators.Length + 1];
			if (RangeIndicators != null)
				RangeIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			RangeIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Displays the money flow index.
		/// </summary>
		public MFI GetMfi(int period)
		{
			// Forwards the host's Input.
			return GetMfi(Input, period);
		}

		/// <summary>
		/// Displays the money flow index.
		/// </summary>
		public MFI GetMfi(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through MfiTemplate before matching.
			MfiTemplate.Period = period;
			period = MfiTemplate.Period;

			if (MfiIndicators != null)
				for (int a = 0; a < MfiIndicators.Length; a++)
					if (MfiIndicators[a].Period == period && MfiIndicators[a].EqualsInput(input))
						return MfiIndicators[a];

			MFI indicator = new MFI();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into MfiIndicators.
			MFI[] tmp = new MFI[MfiIndicators == null ? 1 : MfiIndicators.Length + 1];
			if (MfiIndicators != null)
				MfiIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			MfiIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Get the Average True Range (ATR) of an input for the given period.
		/// </summary>
		public ATR GetAtr(int period)
		{
			// Forwards the host's Input, so GetAtr(14) and GetAtr(Input, 14) return the same ATR.
			return GetAtr(Input, period);
		}

		/// <summary>
		/// Get the Average True Range (ATR) of an input for the given period.
		/// </summary>
		public ATR GetAtr(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The period is normalized through AtrTemplate so that the cache key equals the
			// template's stored value.
			AtrTemplate.Period = period;
			period = AtrTemplate.Period;

			// Period and EqualsInput decide a match. Requests for periods 14 and 20 on one series
			// keep two ATR instances.
			if (AtrIndicators != null)
				for (int a = 0; a < AtrIndicators.Length; a++)
					if (AtrIndicators[a].Period == period && AtrIndicators[a].EqualsInput(input))
						return AtrIndicators[a];

			ATR indicator = new ATR();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// Grow-by-one append into AtrIndicators, followed by registration in Indicators.
			ATR[] tmp = new ATR[AtrIndicators == null ? 1 : AtrIndicators.Length + 1];
			if (AtrIndicators != null)
				AtrIndicators.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			AtrIndicators = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		private string DataDirectory = @"C:\LORVEVEX\";

		private System.Collections.Generic.Dictionary<double, double> ValueByPrice = 
			new System.Collections.Generic.Dictionary<double, double>();

		private System.Collections.Generic.Dictionary<double, 
				System.Collections.Generic.Dictionary<System.DateTime, double>> LORVEVEX_NASDAQ_Backtest_Data = 
			new System.Collections.Generic.Dictionary<double, 
				System.Collections.Generic.Dictionary<System.DateTime, double>>();

		/// <summary>
		/// The class is abstract, so this constructor runs only for derived types. Apart from the
		/// field initializers above, it sets no state.
		/// </summary>
		protected Indicator()
		{
		}
	}
}
