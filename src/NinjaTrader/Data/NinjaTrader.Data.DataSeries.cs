/*
 * Stores one double per bar of an owning indicator in an array that grows as the indicator's
 * CurrentBar advances, with a parallel flag array marking which bars were set. Writes use
 * CurrentBar, minus barsAgo, as the slot. Reads through the indexer either return that slot
 * directly or, for series created with updateIndicator, call Get. Get removes Displacement and
 * asks the indicator to ProcessBars up to any bar not yet computed. BoolSeries builds on this
 * series by storing 1.0 and 0.0.
 */
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using System;
using System.Collections.Generic;
namespace NinjaTrader.Data
{
    public class DataSeries : IDataSeries
    {
        /// <summary>
        /// values and hasValue always have the same length; hasValue[i] tells whether values[i] was
        /// assigned for bar i.
        /// </summary>
        private double[] values;
        private IndicatorBase indicator;
        /// <summary>
        /// Highest bar written through Set(double); Get and HasValueAt run ProcessBars for slots
        /// beyond it. Set(barsAgo, value) does not move it.
        /// </summary>
        internal int lastSetBar;
        private bool[] hasValue;
        private bool updateIndicator;
        /// <summary>
        /// Whether the current bar received a value since the last Reset.
        /// </summary>
        private bool barHasValue;
        public delegate bool Condition();

        public DataSeries(IndicatorBase indicator, MaximumBarsLookBack maximumBarsLookBack)
            : this(indicator, false) { }
        public DataSeries(IndicatorBase indicator)
            : this(indicator, false) { }
        /// <summary>
        /// Starts with 1024 slots; EnsureCapacity doubles them as bars are added.
        /// </summary>
        internal DataSeries(IndicatorBase indicator, bool updateIndicator)
        {
            this.values = new double[0x400];
            this.lastSetBar = -1;
            this.hasValue = new bool[0x400];
            this.updateIndicator = false;
            this.barHasValue = false;
            this.indicator = indicator;
            this.updateIndicator = updateIndicator;
        }

        /// <summary>
        /// Doubles both arrays until CurrentBar fits, e.g. CurrentBar 1500 with 1024 slots grows
        /// them to 2048. Old entries are copied and new ones start at 0 and false. It reads the
        /// owning indicator, so the series needs one.
        /// </summary>
        private void EnsureCapacity()
        {
            while (this.values.Length <= this.indicator.CurrentBar)
            {
                double[] array = new double[this.values.Length * 2];
                bool[] flagArray = new bool[this.values.Length * 2];
                this.values.CopyTo(array, 0);
                for (int i = this.hasValue.Length; i < array.Length; i++)
                {
                    array[i] = 0.0;
                }
                this.values = array;
                this.hasValue.CopyTo(flagArray, 0);
                for (int j = this.hasValue.Length; j < flagArray.Length; j++)
                {
                    flagArray[j] = false;
                }
                this.hasValue = flagArray;
            }
        }

        public DataSeries(StrategyBase indicator) { }
        /// <summary>
        /// index is an absolute bar number that includes Displacement, and the slot is index -
        /// Displacement; e.g. Displacement 2 and index 10 read slot 8. If that slot is past
        /// lastSetBar, or nothing has been set yet, the indicator first processes bars up to it. A
        /// slot beyond the array returns NaN.
        /// </summary>
        public double Get(int index)
        {
            if (((index - this.indicator.Displacement) > this.lastSetBar) || (this.lastSetBar < 0))
            {
                this.indicator.ProcessBars(index - this.indicator.Displacement);
            }
            if (this.values.Length <= (index - this.indicator.Displacement))
            {
                return double.NaN;
            }
            return this.values[index - this.indicator.Displacement];
        }

        /// <summary>
        /// Same displacement and on-demand processing as Get, but a slot beyond the array gives
        /// false rather than NaN.
        /// </summary>
        internal bool HasValueAt(int index)
        {
            if ((index - this.indicator.Displacement) > this.lastSetBar)
            {
                this.indicator.ProcessBars(index - this.indicator.Displacement);
            }
            return (((index - this.indicator.Displacement) < this.hasValue.Length) && this.hasValue[index - this.indicator.Displacement]);
        }

        /// <summary>
        /// Adds Displacement back to turn barsAgo into the absolute index HasValueAt expects; e.g.
        /// CurrentBar 20, Displacement 2 and barsAgo 3 give index 19 and slot 17.
        /// </summary>
        public bool ContainsValue(int barsAgo)
        {
            return this.HasValueAt((this.indicator.Displacement + this.indicator.CurrentBar) - barsAgo);
        }

        public bool IsValidPlot(int index)
        {
            return this.HasValueAt(index);
        }

        /// <summary>
        /// Clears only the current bar's flag; the stored number stays in place.
        /// </summary>
        public void Reset()
        {
            this.EnsureCapacity();
            this.hasValue[this.indicator.CurrentBar] = false;
            this.barHasValue = false;
        }

        public void Reset(int i)
        {
            this.hasValue[this.indicator.CurrentBar - i] = false;
        }

        /// <summary>
        /// Writes barsAgo bars back from CurrentBar; only barsAgo 0 marks the current bar as having
        /// a value.
        /// </summary>
        public void Set(int barsAgo, double value)
        {
            this.EnsureCapacity();
            this.values[this.indicator.CurrentBar - barsAgo] = value;
            this.hasValue[this.indicator.CurrentBar - barsAgo] = true;
            if (barsAgo == 0)
            {
                this.barHasValue = true;
            }
        }

        /// <summary>
        /// Also raises lastSetBar, which tells Get that bars up to here are already computed.
        /// </summary>
        public void Set(double value)
        {
            this.EnsureCapacity();
            this.values[this.indicator.CurrentBar] = value;
            this.hasValue[this.indicator.CurrentBar] = true;
            this.lastSetBar = Math.Max(this.lastSetBar, this.indicator.CurrentBar);
            this.barHasValue = true;
        }

        public override string ToString()
        {
            return this[0].ToString();
        }

        /// <summary>
        /// Follows the indicator's CurrentBar, not the number of bars actually set.
        /// </summary>
        public int Count
        {
            get
            {
                return (this.indicator.CurrentBar + 1);
            }
        }

        public IndicatorBase Indicator
        {
            get
            {
                return this.indicator;
            }
        }

        public double this[int barsAgo]
        {
            get
            {
                // barsAgo must lie in 0 through indicator.Count - 1, or an exception names the
                // indicator type.
                if (barsAgo < 0)
                {
                    throw new Exception(this.indicator.GetType().Name + "[barsAgo]: barsAgo must be greater/equal 0 but was " + barsAgo);
                }
                if (barsAgo >= this.indicator.Count)
                {
                    throw new Exception(this.indicator.GetType().Name + "[barsAgo]: barsAgo out of valid range 0 through " + (this.indicator.Count - 1) + ", was " + barsAgo + ".");
                }
                // updateIndicator series go through Get, so pending bars are processed first; the
                // others read the stored slot, which is 0 for a bar never set.
                if (this.updateIndicator)
                {
                    return this.Get((this.indicator.Displacement + this.indicator.CurrentBar) - barsAgo);
                }
                this.EnsureCapacity();
                return this.values[this.indicator.CurrentBar - barsAgo];
            }
            set
            {
                this.Set(barsAgo, value);
            }
        }

        /// <summary>
        /// Setting true on a bar with no value first fills it with the indicator's current Input
        /// value; setting false only clears the flag.
        /// </summary>
        public bool Plot
        {
            get
            {
                this.EnsureCapacity();
                return this.hasValue[this.indicator.CurrentBar];
            }
            set
            {
                this.EnsureCapacity();
                if (!this.hasValue[this.indicator.CurrentBar])
                {
                    if (value)
                    {
                        this.values[this.indicator.CurrentBar] = this.indicator.Input[0];
                    }
                }
                this.hasValue[this.indicator.CurrentBar] = value;
            }
        }

        internal bool BarHasValue
        {
            get
            {
                return this.barHasValue;
            }
            set
            {
                this.barHasValue = value;
            }
        }
    }
}
