/*
 * VolumeAccumulator adds up bar volume where repeated reports for the same bar index count only
 * their change, and collects the PriceBar objects it is given. PriceBar keeps a running low, high
 * and close and reports whether its range widened.
 */
using System;
using NinjaTrader.Data;
using System.Collections.Generic;

namespace Trading.Volume
{
	internal class VolumeAccumulator
	{
		internal VolumeAccumulator(double threshold)
		{
			this.Offset = 0;
			this.ChangeCount = 0;
			this.TotalVolume = 0L;
			this.Threshold = threshold;
		}

		internal void Accumulate(int barIndex, long volume, MarketProfile.PriceBar bar)
		{
			if (volume < 0L)
			{
				throw new Exception(string.Format("Volume < 0, {0}", volume));
			}
			// A repeat of the last bar index treats volume as that bar's running total, so only
			// the difference is added: 100 then 150 for bar 5 adds 100, then 50.
			if (this.lastBarIndex == barIndex)
			{
				this.TotalVolume += volume - this.lastVolume;
			}
			else
			{
				this.lastBarIndex = barIndex;
				this.TotalVolume += volume;
				// Counts each switch of bar index between consecutive calls, so returning to an
				// earlier index counts again.
				this.ChangeCount++;
			}
			this.lastVolume = volume;
			// Used as a set; the same bar passed again just overwrites its entry.
			this.Entries[bar] = bar;
		}

		private int lastBarIndex = -1;
		private long lastVolume;
		internal int BarCount;
		internal double Threshold;
		internal int ChangeCount;
		internal int Offset;
		internal long TotalVolume;
		internal Dictionary<MarketProfile.PriceBar, MarketProfile.PriceBar> Entries = new Dictionary<MarketProfile.PriceBar, MarketProfile.PriceBar>();
	}
}

namespace MarketProfile
{

	internal class PriceBar
	{
		internal PriceBar(int index, int size, DateTime time, TimeSpan duration, int tag)
		{
			this.Index = index;
			this.Size = size;
			this.Time = time;
			// Extreme starting values let the first real low and high replace them.
			this.Low = double.MaxValue;
			this.High = double.MinValue;
			this.Close = double.MinValue;
			this.Duration = duration;
			this.Tag = tag;
		}

		internal bool Update(double open, double low, double high, double close)
		{
			low = Math.Min(this.Low, low);
			high = Math.Max(this.High, high);
			// True only when this update widened the low–high range.
			bool changed = low != this.Low || high != this.High;
			this.Low = low;
			this.High = high;
			this.Close = close;
			return changed;
		}

		internal double High;
		internal double Close;
		internal double Low;
		internal DateTime Time;
		internal int Size;
		internal int Index;
		internal TimeSpan Duration;
		internal int Tag;

		internal DateTime BarTime
		{
			get
			{
				return this.Time;
			}
		}

		internal DateTime BarEnd
		{
			get
			{
				return this.Time.Add(this.Duration);
			}
		}
	}
}
