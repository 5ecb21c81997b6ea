/*
 * Extends the abstract Indicator partial class with three groups of helpers: adding and removing
 * chart context-menu items, splitting a timeframe string such as "5M" into a period type and a
 * count, and factory methods that hand out child indicators. Most factories first pass their
 * parameters through a shared calc instance so that the value used matches what the property
 * setter keeps. They then search a per-type cache array for an instance with the same parameters
 * and input. On a miss they build and set up a new instance, append it to the array and register
 * it in Indicators. Menu items carry a name prefix built from the runtime type name, which is how
 * RemoveMenuItems finds the ones AddMenuItem created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using NinjaTrader.Data;

namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Base class for indicators.
    /// </summary>
    public abstract partial class Indicator : IndicatorBase
	{
		#region Utility methods
		/// <summary>
		/// Hands the comparison to the master instrument of the bars this indicator runs on, so
		/// Bars and its Instrument must already be set when it is called.
		/// </summary>
		protected int Compare(double price1, double price2)
		{
			return Bars.Instrument.MasterInstrument.Compare(price1, price2);
		}

    /// <summary>
    /// Does nothing when there is no chart or no context menu; otherwise it removes every
    /// context-menu item whose name starts with this indicator's "FINAL:" prefix, separators
    /// included.
    /// </summary>
    protected void RemoveMenuItems()
    {
      if(ChartControl != null && ChartControl.ContextMenuStrip != null)
      {
        // This is the shared prefix of the names AddMenuItem gives, without the id suffix; for a
        // type named X it is "FINAL:X".
        string            name = "FINAL:" + GetType().Name;
        // Matches are gathered first and removed in a second loop so the Items collection is not
        // changed while the foreach is still walking it.
        List<ToolStripItem> items = new List<ToolStripItem>();
        foreach (ToolStripItem i in ChartControl.ContextMenuStrip.Items)
          if (i.Name.StartsWith(name))
            items.Add(i);
        foreach(ToolStripItem i in items)
          ChartControl.ContextMenuStrip.Items.Remove(i);
      }
    }

    /// <summary>
    /// Returns null when there is no chart or context menu, so callers must check the result. The
    /// id is used twice: it is the name suffix and the position where the item is inserted. Insert
    /// therefore needs id to lie between 0 and the current item count.
    /// </summary>
    protected ToolStripItem AddMenuItem(int id, string text, System.EventHandler eventHandler, Keys shortcut)
    {
      ToolStripItem item = null;
      if(ChartControl != null && ChartControl.ContextMenuStrip != null)
      {
        // For a type named X and id 3 the name is "FINAL:X3", which still starts with the prefix
        // RemoveMenuItems searches for.
        string name = "FINAL:" + GetType().Name + id.ToString();
        // Passing "-" as text creates a separator; in that case eventHandler and shortcut are
        // ignored.
        if(text != "-")
        {
          // create new menu item
          ToolStripMenuItem mi = new ToolStripMenuItem(text, null, eventHandler, name);
          // Keys.None, which the shorter overload passes, leaves the item without a shortcut.
          mi.ShortcutKeys = shortcut;
          item = mi;
        }
        else
        {
          // create seperator such that we can identify a property button seperator
          item = new ToolStripSeparator();
          // The menu item gets its name through the constructor's last argument, but the separator
          // has to be named here, or RemoveMenuItems would never find and remove it.
          item.Name = name;
        }
        ChartControl.ContextMenuStrip.Items.Insert(id, item);
        
      }
      return item;
    }

    /// <summary>
    /// Same as the four-argument overload, with Keys.None as the shortcut.
    /// </summary>
    protected ToolStripItem AddMenuItem(int id, string text, System.EventHandler eventHandler)
    {
      return (AddMenuItem(id, text, eventHandler, Keys.None));
    }

    /// <summary>
    /// Only the last character counts, and case is ignored. For example, "15m" gives Minute, "100T"
    /// gives Tick and "3r" gives Range. A string ending in a digit, an unknown letter or an empty
    /// string all fall back to Minute, and a null string throws on Length.
    /// </summary>
    protected PeriodType PeriodTypeId(string timeFrame)
    {
      if(timeFrame.Length > 0)
      {
        char last = timeFrame[timeFrame.Length-1];
        last = Char.ToUpper(last);
        if(last == 'M')
          return PeriodType.Minute;
        if(last == 'T')
          return PeriodType.Tick;
        if(last == 'V')
          return PeriodType.Volume;
        if(last == 'S')
          return PeriodType.Second;
        if(last == 'D')
          return PeriodType.Day;
        if(last == 'W')
          return PeriodType.Week;
        if(last == 'R')
          return PeriodType.Range;
      }
      return PeriodType.Minute;
    }

    /// <summary>
    /// Returns the count part of a timeframe. "250" ends in a digit, so the whole string is parsed
    /// and gives 250. "5M" drops the last character and gives 5. "M" and "" both give 1. Text that
    /// Convert.ToInt32 cannot parse, such as "1.5M", throws a FormatException.
    /// </summary>
    protected int PeriodTypeValue(string timeFrame)
    {
      if(timeFrame.Length > 0)
      {
        char last = timeFrame[timeFrame.Length-1];
        if(char.IsDigit(last))
          return Convert.ToInt32(timeFrame);
        else
          if(timeFrame.Length > 1)
          return Convert.ToInt32(timeFrame.Substring(0, timeFrame.Length-1));
      }
      return 1;
    }

    /// <summary>
    /// Validates the passed period. If the specified period is invalid,
    /// ""(empty string) will be returned.
    /// </summary>
    /// <returns>Returns ""-empty string if the specified time frame is invalid.</returns>
    public string validatePeriod(string timeFrame)
    {
      // Every failure inside the try, including the out-of-range index on an empty string, a null
      // argument and parse errors from PeriodTypeValue, is caught, and the method returns "".
      try
      {
        char last = timeFrame[timeFrame.Length-1];
        last = Char.ToUpper(last);
        // The accepted letters are the ones PeriodTypeId recognises. A trailing digit is also
        // accepted, so a bare number such as "30" passes and would later be read as Minute.
        if(last == 'S' || last == 'T' || last == 'W' || last == 'D' || last == 'M' || last == 'T' || last == 'V' || last == 'R' || char.IsDigit(last))
          if(PeriodTypeValue(timeFrame) > 0)
          return timeFrame.ToUpper();
      }
      catch(Exception)
      {
      }
      return "";
    }
		#endregion

		#region Indicator cache

		/// <summary>
		/// Uses this indicator's own Input as the data series for the child.
		/// </summary>
		public VWMA VWMA(int period)
		{
			return VWMA(Input, period);
		}

		public VWMA VWMA(NinjaTrader.Data.IDataSeries input, int period)
		{
			// The requested period is written to the shared vwmaCalc and read back, so whatever
			// adjustment the Period setter makes is applied before the cache lookup. This way the
			// lookup compares the same value a new instance would end up holding.
			vwmaCalc.Period = period;
			period = vwmaCalc.Period;

			// A linear search where a hit needs both the same period and EqualsInput to be true
			// for the given input. The first match is returned and nothing new is created.
			if (vwmaCache != null)
				for (int idx = 0; idx < vwmaCache.Length; idx++)
					if (vwmaCache[idx].Period == period && vwmaCache[idx].EqualsInput(input))
						return vwmaCache[idx];

			// A new child copies BarsRequired and CalculateOnBarClose from this host indicator.
			// SetUp runs only after all properties are assigned.
			VWMA indicator = new VWMA();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			// The array grows by exactly one for each miss. It is copied into a new array and the
			// new instance is appended, so entries stay in creation order. Nothing here ever
			// removes an entry.
			VWMA[] tmp = new VWMA[vwmaCache == null ? 1 : vwmaCache.Length + 1];
			if (vwmaCache != null)
				vwmaCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			vwmaCache = tmp;
			// Registering the child in Indicators is separate from caching it; the cache only
			// serves repeated requests for the same parameters.
			Indicators.Add(indicator);

			return indicator;
		}


		/// <summary>
		/// Same lookup-or-create pattern as VWMA, keyed on the normalised Period and the input
		/// series.
		/// </summary>
		public StdError StdError(int period)
		{
			return StdError(Input, period);
		}

		public StdError StdError(NinjaTrader.Data.IDataSeries input, int period)
		{
			stdErrorCalc.Period = period;
			period = stdErrorCalc.Period;

			if (stdErrorCache != null)
				for (int idx = 0; idx < stdErrorCache.Length; idx++)
					if (stdErrorCache[idx].Period == period && stdErrorCache[idx].EqualsInput(input))
						return stdErrorCache[idx];

			StdError indicator = new StdError();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			StdError[] tmp = new StdError[stdErrorCache == null ? 1 : stdErrorCache.Length + 1];
			if (stdErrorCache != null)
				stdErrorCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			stdErrorCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public RVI RVI(int period)
		{
			return RVI(Input, period);
		}

		public RVI RVI(NinjaTrader.Data.IDataSeries input, int period)
		{
			rviCalc.Period = period;
			period = rviCalc.Period;

			if (rviCache != null)
				for (int idx = 0; idx < rviCache.Length; idx++)
					if (rviCache[idx].Period == period && rviCache[idx].EqualsInput(input))
						return rviCache[idx];

			RVI indicator = new RVI();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			RVI[] tmp = new RVI[rviCache == null ? 1 : rviCache.Length + 1];
			if (rviCache != null)
				rviCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			rviCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public Momentum Momentum(int period)
		{
			return Momentum(Input, period);
		}

		public Momentum Momentum(NinjaTrader.Data.IDataSeries input, int period)
		{
			momentumCalc.Period = period;
			period = momentumCalc.Period;

			if (momentumCache != null)
				for (int idx = 0; idx < momentumCache.Length; idx++)
					if (momentumCache[idx].Period == period && momentumCache[idx].EqualsInput(input))
						return momentumCache[idx];

			Momentum indicator = new Momentum();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			Momentum[] tmp = new Momentum[momentumCache == null ? 1 : momentumCache.Length + 1];
			if (momentumCache != null)
				momentumCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			momentumCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public Darvas Darvas()
		{
			return Darvas(Input);
		}

		/// <summary>
		/// With no parameters, the input series alone decides a cache hit, so each distinct input
		/// gets at most one instance from this method.
		/// </summary>
		public Darvas Darvas(NinjaTrader.Data.IDataSeries input)
		{
			if (darvasCache != null)
				for (int idx = 0; idx < darvasCache.Length; idx++)
					if (darvasCache[idx].EqualsInput(input))
						return darvasCache[idx];

			Darvas indicator = new Darvas();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.SetUp();

			Darvas[] tmp = new Darvas[darvasCache == null ? 1 : darvasCache.Length + 1];
			if (darvasCache != null)
				darvasCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			darvasCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public CustomPlotSample CustomPlotSample()
		{
			return CustomPlotSample(Input);
		}

		/// <summary>
		/// Keyed only on the input series, like Darvas.
		/// </summary>
		public CustomPlotSample CustomPlotSample(NinjaTrader.Data.IDataSeries input)
		{
			if (customPlotSampleCache != null)
				for (int idx = 0; idx < customPlotSampleCache.Length; idx++)
					if (customPlotSampleCache[idx].EqualsInput(input))
						return customPlotSampleCache[idx];

			CustomPlotSample indicator = new CustomPlotSample();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.SetUp();

			CustomPlotSample[] tmp = new CustomPlotSample[customPlotSampleCache == null ? 1 : customPlotSampleCache.Length + 1];
			if (customPlotSampleCache != null)
				customPlotSampleCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			customPlotSampleCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public CMO CMO(int period)
		{
			return CMO(Input, period);
		}

		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public CMO CMO(NinjaTrader.Data.IDataSeries input, int period)
		{
			cmoCalc.Period = period;
			period = cmoCalc.Period;

			if (cmoCache != null)
				for (int idx = 0; idx < cmoCache.Length; idx++)
					if (cmoCache[idx].Period == period && cmoCache[idx].EqualsInput(input))
						return cmoCache[idx];

			CMO indicator = new CMO();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			CMO[] tmp = new CMO[cmoCache == null ? 1 : cmoCache.Length + 1];
			if (cmoCache != null)
				cmoCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			cmoCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public ARTColorBar ARTColorBar()
		{
			return ARTColorBar(Input);
		}

		public ARTColorBar ARTColorBar(NinjaTrader.Data.IDataSeries input)
		{
			// First a search without a lock, which is cheap on the common hit path.
			if (artColorBarCache != null)
				for (int idx = 0; idx < artColorBarCache.Length; idx++)
					if (artColorBarCache[idx].EqualsInput(input))
						return artColorBarCache[idx];

			// The search is repeated under a lock on artColorBarCalc. A caller that waited while
			// another one added a matching instance then returns that instance instead of
			// appending a second one. The cache array is fully built in tmp before the field is
			// replaced, so the unlocked search above only ever sees a complete array.
			lock (artColorBarCalc)
			{
				if (artColorBarCache != null)
					for (int idx = 0; idx < artColorBarCache.Length; idx++)
						if (artColorBarCache[idx].EqualsInput(input))
							return artColorBarCache[idx];

				ARTColorBar indicator = new ARTColorBar();
				indicator.BarsRequired = BarsRequired;
				indicator.CalculateOnBarClose = CalculateOnBarClose;
				indicator.Input = input;
				indicator.SetUp();

				ARTColorBar[] tmp = new ARTColorBar[artColorBarCache == null ? 1 : artColorBarCache.Length + 1];
				if (artColorBarCache != null)
					artColorBarCache.CopyTo(tmp, 0);
				tmp[tmp.Length - 1] = indicator;
				artColorBarCache = tmp;
				Indicators.Add(indicator);

				return indicator;
			}
		}


		public VOLMA VOLMA(int period)
		{
			return VOLMA(Input, period);
		}

		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public VOLMA VOLMA(NinjaTrader.Data.IDataSeries input, int period)
		{
			volmaCalc.Period = period;
			period = volmaCalc.Period;

			if (volmaCache != null)
				for (int idx = 0; idx < volmaCache.Length; idx++)
					if (volmaCache[idx].Period == period && volmaCache[idx].EqualsInput(input))
						return volmaCache[idx];

			VOLMA indicator = new VOLMA();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			VOLMA[] tmp = new VOLMA[volmaCache == null ? 1 : volmaCache.Length + 1];
			if (volmaCache != null)
				volmaCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			volmaCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public StochasticsFast StochasticsFast(int periodD, int periodK)
		{
			return StochasticsFast(Input, periodD, periodK);
		}

		public StochasticsFast StochasticsFast(NinjaTrader.Data.IDataSeries input, int periodD, int periodK)
		{
			// PeriodD and PeriodK go through the calc instance separately. A cache hit needs both
			// of them and the input to match.
			stochasticsFastCalc.PeriodD = periodD;
			periodD = stochasticsFastCalc.PeriodD;
			stochasticsFastCalc.PeriodK = periodK;
			periodK = stochasticsFastCalc.PeriodK;

			if (stochasticsFastCache != null)
				for (int idx = 0; idx < stochasticsFastCache.Length; idx++)
					if (stochasticsFastCache[idx].PeriodD == periodD && stochasticsFastCache[idx].PeriodK == periodK && stochasticsFastCache[idx].EqualsInput(input))
						return stochasticsFastCache[idx];

			StochasticsFast indicator = new StochasticsFast();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.PeriodD = periodD;
			indicator.PeriodK = periodK;
			indicator.SetUp();

			StochasticsFast[] tmp = new StochasticsFast[stochasticsFastCache == null ? 1 : stochasticsFastCache.Length + 1];
			if (stochasticsFastCache != null)
				stochasticsFastCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			stochasticsFastCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public PriceOscillator PriceOscillator(int fast, int slow, int smooth)
		{
			return PriceOscillator(Input, fast, slow, smooth);
		}

		public PriceOscillator PriceOscillator(NinjaTrader.Data.IDataSeries input, int fast, int slow, int smooth)
		{
			// All three lengths are normalised through the calc instance, and a hit requires Fast,
			// Slow, Smooth and the input to match.
			priceOscillatorCalc.Fast = fast;
			fast = priceOscillatorCalc.Fast;
			priceOscillatorCalc.Slow = slow;
			slow = priceOscillatorCalc.Slow;
			priceOscillatorCalc.Smooth = smooth;
			smooth = priceOscillatorCalc.Smooth;

			if (priceOscillatorCache != null)
				for (int idx = 0; idx < priceOscillatorCache.Length; idx++)
					if (priceOscillatorCache[idx].Fast == fast && priceOscillatorCache[idx].Slow == slow && priceOscillatorCache[idx].Smooth == smooth && priceOscillatorCache[idx].EqualsInput(input))
						return priceOscillatorCache[idx];

			PriceOscillator indicator = new PriceOscillator();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Fast = fast;
			indicator.Slow = slow;
			indicator.Smooth = smooth;
			indicator.SetUp();

			PriceOscillator[] tmp = new PriceOscillator[priceOscillatorCache == null ? 1 : priceOscillatorCache.Length + 1];
			if (priceOscillatorCache != null)
				priceOscillatorCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			priceOscillatorCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public FOSC FOSC(int period)
		{
			return FOSC(Input, period);
		}

		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public FOSC FOSC(NinjaTrader.Data.IDataSeries input, int period)
		{
			foscCalc.Period = period;
			period = foscCalc.Period;

			if (foscCache != null)
				for (int idx = 0; idx < foscCache.Length; idx++)
					if (foscCache[idx].Period == period && foscCache[idx].EqualsInput(input))
						return foscCache[idx];

			FOSC indicator = new FOSC();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			FOSC[] tmp = new FOSC[foscCache == null ? 1 : foscCache.Length + 1];
			if (foscCache != null)
				foscCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			foscCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public AroonOscillator AroonOscillator(int period)
		{
			return AroonOscillator(Input, period);
		}

		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public AroonOscillator AroonOscillator(NinjaTrader.Data.IDataSeries input, int period)
		{
			aroonOscillatorCalc.Period = period;
			period = aroonOscillatorCalc.Period;

			if (aroonOscillatorCache != null)
				for (int idx = 0; idx < aroonOscillatorCache.Length; idx++)
					if (aroonOscillatorCache[idx].Period == period && aroonOscillatorCache[idx].EqualsInput(input))
						return aroonOscillatorCache[idx];

			AroonOscillator indicator = new AroonOscillator();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			AroonOscillator[] tmp = new AroonOscillator[aroonOscillatorCache == null ? 1 : aroonOscillatorCache.Length + 1];
			if (aroonOscillatorCache != null)
				aroonOscillatorCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			aroonOscillatorCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public ADX ADX(int period)
		{
			return ADX(Input, period);
		}

		/// <summary>
		/// Same lookup-or-create pattern, keyed on the normalised Period and the input series.
		/// </summary>
		public ADX ADX(NinjaTrader.Data.IDataSeries input, int period)
		{
			adxCalc.Period = period;
			period = adxCalc.Period;

			if (adxCache != null)
				for (int idx = 0; idx < adxCache.Length; idx++)
					if (adxCache[idx].Period == period && adxCache[idx].EqualsInput(input))
						return adxCache[idx];

			ADX indicator = new ADX();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.SetUp();

			ADX[] tmp = new ADX[adxCache == null ? 1 : adxCache.Length + 1];
			if (adxCache != null)
				adxCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			adxCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public RegressionChannel RegressionChannel(int period, double width)
		{
			return RegressionChannel(Input, period, width);
		}

		public RegressionChannel RegressionChannel(NinjaTrader.Data.IDataSeries input, int period, double width)
		{
			regressionChannelCalc.Period = period;
			period = regressionChannelCalc.Period;
			regressionChannelCalc.Width = width;
			width = regressionChannelCalc.Width;

			// Width is a double, and the tolerance is double.Epsilon, the smallest positive
			// double. In practice only equal widths match: 2.0 against 2.0000001 differs by about
			// 1e-7, so a new instance is created.
			if (this.regressionChannelCache != null)
				for (int idx = 0; idx < this.regressionChannelCache.Length; idx++)
					if (this.regressionChannelCache[idx].Period == period && Math.Abs(this.regressionChannelCache[idx].Width - width) <= double.Epsilon && this.regressionChannelCache[idx].EqualsInput(input))
						return this.regressionChannelCache[idx];

			RegressionChannel indicator = new RegressionChannel();
			indicator.BarsRequired = BarsRequired;
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Period = period;
			indicator.Width = width;
			indicator.SetUp();

			RegressionChannel[] tmp = new RegressionChannel[this.regressionChannelCache == null ? 1 : this.regressionChannelCache.Length + 1];
			if (this.regressionChannelCache != null)
				this.regressionChannelCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			this.regressionChannelCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}


		public Pivots Pivots(int width)
		{
			return Pivots(Input, width);
		}

		public Pivots Pivots(NinjaTrader.Data.IDataSeries input, int width)
		{
			pivotsCalc.Width = width;
			width = pivotsCalc.Width;

			if (pivotsCache != null)
				for (int idx = 0; idx < pivotsCache.Length; idx++)
					if (pivotsCache[idx].Width == width && pivotsCache[idx].EqualsInput(input))
						return pivotsCache[idx];

			// Unlike the other factories, SetUp runs here before CalculateOnBarClose, Input and
			// Width are assigned, so those assignments replace anything SetUp sets for them.
			// BarsRequired is not copied from the host.
			Pivots indicator = new Pivots();
			indicator.SetUp();
			indicator.CalculateOnBarClose = CalculateOnBarClose;
			indicator.Input = input;
			indicator.Width = width;

			Pivots[] tmp = new Pivots[pivotsCache == null ? 1 : pivotsCache.Length + 1];
			if (pivotsCache != null)
				pivotsCache.CopyTo(tmp, 0);
			tmp[tmp.Length - 1] = indicator;
			pivotsCache = tmp;
			Indicators.Add(indicator);

			return indicator;
		}

		/// <summary>
		/// Delegates to the two-argument overload with this indicator's Input.
		/// </summary>
		public FisherTransform FisherTransform(int period)
		{
			return FisherTransform(Input, period);
		}
		#endregion
  }    
}
