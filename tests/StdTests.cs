using System;
using System.Collections;
using System.Reflection;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The standard indicators, run by name through IndicatorsEntry as a platform does:
	/// CreateIndicator, SetProperty*, Setup, one Bar call per minute bar, GetSeriesValue. The
	/// expected numbers are worked out by hand in the comments.
	/// </summary>
	public class StdTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly DateTime Start = new DateTime(2024, 1, 2, 10, 0, 0);

		readonly IndicatorsEntry entry = new IndicatorsEntry();

		public StdTests()
		{
			entry.Init("NinjaTrader");
		}

		/// <summary>Creates the indicator by name, sets int/double/bool properties (name, value pairs), then Setup.</summary>
		int Create(string name, params object[] properties)
		{
			int id = entry.CreateIndicator(name);
			Assert.True(id > 0);
			for (int i = 0; i < properties.Length; i += 2)
			{
				string property = (string)properties[i];
				object value = properties[i + 1];
				if (value is int) Assert.Equal(0, entry.SetPropertyInt(id, property, (int)value));
				else if (value is double) Assert.Equal(0, entry.SetPropertyDouble(id, property, (double)value));
				else if (value is bool) Assert.Equal(0, entry.SetPropertyBool(id, property, (bool)value));
				else Object(id).GetType().GetProperty(property).SetValue(Object(id), value, null);
			}
			Assert.Equal(0, entry.Setup(id, "ES", 0.25, 50, "Minute", 1));
			return id;
		}

		Indicator Object(int id)
		{
			return (Indicator)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
		}

		/// <summary>Feeds minute bars (open, high, low, close, volume) numbered from 0; day shifts the date.</summary>
		void Feed(int id, double[][] bars, int firstBar = 0, int day = 0)
		{
			for (int i = 0; i < bars.Length; i++)
			{
				double[] b = bars[i];
				int barNo = firstBar + i;
				Assert.Equal(0, entry.Bar(id, barNo, Start.AddDays(day).AddMinutes(barNo), b[0], b[1], b[2], b[3], b.Length > 4 ? (int)b[4] : 100, 1));
			}
		}

		static double[][] Closes(params double[] closes)
		{
			double[][] bars = new double[closes.Length][];
			for (int i = 0; i < closes.Length; i++)
				bars[i] = new double[] { closes[i], closes[i], closes[i], closes[i] };
			return bars;
		}

		double V(int id, string series, int barsAgo = 0)
		{
			return entry.GetSeriesValue(id, series, barsAgo);
		}

		[Fact]
		public void MovingAveragesAverageTheBarsLoadedSoFar()
		{
			// Closes 1, 2, 4, 3.
			double[][] bars = Closes(1, 2, 4, 3);
			int sma = Create("SMA", "Period", 3);
			int ema = Create("EMA", "Period", 3);
			int linReg = Create("LinReg", "Period", 3);
			int min = Create("MIN", "Period", 3);
			int min0 = Create("MIN", "Period", 0);
			int vwma = Create("VWMA", "Period", 3);
			foreach (int id in new[] { sma, ema, linReg, min, min0, vwma })
				Feed(id, bars);

			// SMA(3): 1, 1.5 (two bars loaded), 7/3, 3.
			Assert.Equal(1.5, V(sma, "Value", 2), 6);
			Assert.Equal(7.0 / 3, V(sma, "Value", 1), 6);
			Assert.Equal(3, V(sma, "Value"), 6);
			// EMA(3), k = 0.5: 1, 1.5, 2.75, 2.875.
			Assert.Equal(2.875, V(ema, "Value"), 6);
			// LinReg(3) over 1, 2, 4: slope 1.5, intercept 5/6, end 23/6; over 2, 4, 3: 3.5.
			Assert.Equal(23.0 / 6, V(linReg, "Value", 1), 6);
			Assert.Equal(3.5, V(linReg, "Value"), 6);
			// MIN(3) of 2, 4, 3 is 2; MIN with period 0 works as period 1: the current value.
			Assert.Equal(2, V(min, "Value"), 6);
			Assert.Equal(1, ((MIN)Object(min0)).Period);
			Assert.Equal(3, V(min0, "Value"), 6);
			// VWMA(3) with equal volumes is the SMA, from the first bar on.
			Assert.Equal(1, V(vwma, "Value", 3), 6);
			Assert.Equal(1.5, V(vwma, "Value", 2), 6);
		}

		[Fact]
		public void OscillatorsFollowTheirFormulas()
		{
			// (open, high, low, close)
			double[][] bars = {
				new double[] { 10, 11,  9, 10 },
				new double[] { 10, 12, 10, 11 },
				new double[] { 11, 12,  8,  9 },
				new double[] {  9, 14, 10, 13 } };
			int rsi = Create("RSI", "Period", 3, "Smooth", 1);
			int stoch = Create("StochasticsFast", "PeriodD", 2, "PeriodK", 3);
			int williams = Create("WilliamsR", "Period", 3);
			int atr = Create("ATR", "Period", 3);
			foreach (int id in new[] { rsi, stoch, williams, atr })
				Feed(id, bars);

			// Changes +1, -2, +4. Bar 1: gains only, 100. Bar 2 (mean of 2): up 0.5, down 1, 33.33.
			// Bar 3 (mean of 3): up 5/3, down 2/3, RS 2.5, 100 - 100/3.5 = 71.43.
			Assert.Equal(50, V(rsi, "Value", 3), 6);
			Assert.Equal(100, V(rsi, "Value", 2), 6);
			Assert.Equal(100.0 / 3, V(rsi, "Value", 1), 6);
			Assert.Equal(100 - 100 / 3.5, V(rsi, "Value"), 6);
			// K: (10-9)/2 = 50, (11-9)/3 = 66.67, (9-8)/4 = 25, (13-8)/6 = 83.33; D(2) = 54.17.
			Assert.Equal(250.0 / 3, V(stoch, "K"), 6);
			Assert.Equal((25 + 250.0 / 3) / 2, V(stoch, "D"), 6);
			// Williams %R: -100 * (14 - 13) / (14 - 8).
			Assert.Equal(-100.0 / 6, V(williams, "Value"), 6);
			// True ranges 2, 2, 4, 5; ATR 2, 2, 8/3, then Wilder 8/3 + (5 - 8/3) / 3.
			Assert.Equal(8.0 / 3, V(atr, "Value", 1), 6);
			Assert.Equal(8.0 / 3 + (5 - 8.0 / 3) / 3, V(atr, "Value"), 6);

			// Periods set before Setup are kept. TSI(1, 1) is 100 times the sign of the last change;
			// PriceOscillator(1, 2, 1) over closes 1, 4 is 4 - EMA(2) = 4 - 3.
			int tsi = Create("TSI", "Fast", 1, "Slow", 1);
			int priceOscillator = Create("PriceOscillator", "Fast", 1, "Slow", 2, "Smooth", 1);
			Feed(tsi, Closes(1, 2, 1));
			Feed(priceOscillator, Closes(1, 4));
			Assert.Equal(-100, V(tsi, "Value"), 6);
			Assert.Equal(1, V(priceOscillator, "Value"), 6);
		}

		[Fact]
		public void BandsAndChannelsSurroundTheirMiddle()
		{
			double[][] bars = {
				new double[] { 1, 2, 0, 1 },
				new double[] { 2, 3, 1, 2 },
				new double[] { 3, 5, 2, 3 } };
			int bollinger = Create("Bollinger", "NumStdDev", 2.0, "Period", 3);
			int donchian = Create("DonchianChannel", "Period", 2);
			Feed(bollinger, bars);
			Feed(donchian, bars);

			// Closes 1, 2, 3: mean 2, population deviation sqrt(2/3).
			Assert.Equal(2 + 2 * Math.Sqrt(2.0 / 3), V(bollinger, "Upper"), 6);
			Assert.Equal(2, V(bollinger, "Middle"), 6);
			Assert.Equal(2 - 2 * Math.Sqrt(2.0 / 3), V(bollinger, "Lower"), 6);
			// Last two bars: highest 5, lowest 1.
			Assert.Equal(5, V(donchian, "Upper"), 6);
			Assert.Equal(1, V(donchian, "Lower"), 6);
			Assert.Equal(3, V(donchian, "Mean"), 6);

			// APZ with the Period and BandPct set: Period 1 makes the midline the close (10) and
			// the half-width BandPct times the bar's range (4).
			int apz = Create("APZ", "BandPct", 1.0, "Period", 1);
			Feed(apz, new[] { new double[] { 10, 11, 9, 10 }, new double[] { 10, 12, 8, 10 } });
			Assert.Equal(6, V(apz, "Lower"), 6);
			Assert.Equal(14, V(apz, "Upper"), 6);
		}

		[Fact]
		public void VolumeIndicatorsAddUpVolume()
		{
			double[][] bars = {
				new double[] { 10, 10, 10, 10, 100 },
				new double[] { 10, 11, 10, 11, 200 },
				new double[] { 11, 11, 10, 10, 300 },
				new double[] { 10, 14, 10, 13, 400 } };
			int obv = Create("OBV");
			int adl = Create("ADL");
			Feed(obv, bars);
			Feed(adl, bars);

			// OBV: 0, +200, -300, +400.
			Assert.Equal(300, V(obv, "Value"), 6);
			// ADL: bar 1 closes at its high (+200), bar 2 at its low (-300), bar 3 at 3/4 of its
			// range (+400 * (3 - 1) / 4 = +200).
			Assert.Equal(100, V(adl, "Value"), 6);
			// VolumeOscillator with the periods set: SMA(1) 400 less SMA(2) 350.
			int volumeOscillator = Create("VolumeOscillator", "Fast", 1, "Slow", 2);
			Feed(volumeOscillator, bars);
			Assert.Equal(50, V(volumeOscillator, "Value"), 6);

			// Trades come in as market data: at the ask they count as bought, at the bid as sold.
			int bsv = Create("BuySellVolume");
			Feed(bsv, Closes(100));
			entry.MarketData(bsv, (int)MarketDataType.Ask, 100.25, 1);
			entry.MarketData(bsv, (int)MarketDataType.Bid, 100, 1);
			entry.MarketData(bsv, (int)MarketDataType.Last, 100.25, 5);
			entry.MarketData(bsv, (int)MarketDataType.Last, 100, 3);
			Feed(bsv, Closes(100));
			Assert.Equal(8, V(bsv, "Buys"), 6);
			Assert.Equal(3, V(bsv, "Sells"), 6);
		}

		[Fact]
		public void PivotsComeFromThePriorDay()
		{
			// Day 1: high 110, low 100, close 105. Day 2 gets the floor pivots from it.
			int pivots = Create("Pivots");
			Feed(pivots, new[] { new double[] { 100, 108, 100, 104 }, new double[] { 104, 110, 103, 105 } });
			Feed(pivots, new[] { new double[] { 105, 106, 104, 105 } }, 2, 1);

			// Nothing on the first day, which has no prior day.
			Assert.True(double.IsNaN(V(pivots, "PP", 1)));
			Assert.Equal(105, V(pivots, "PP"), 6);
			Assert.Equal(110, V(pivots, "R1"), 6);
			Assert.Equal(95, V(pivots, "S2"), 6);
			Assert.Equal(120, V(pivots, "R3"), 6);
			Assert.Equal(90, V(pivots, "S3"), 6);
		}

		[Fact]
		public void PivotFinderFindsOneSideSwings()
		{
			int id = Create("PivotFinder", "SwingStrength", 2);
			PivotFinder finder = (PivotFinder)Object(id);
			Feed(id, new[] {
				new double[] { 9.5, 10, 9, 9.5 },
				new double[] { 10.5, 11, 10, 10.5 },
				new double[] { 11.5, 12, 11, 11.5 },		// high above the two highs before it
				new double[] { 11, 11.5, 8.5, 9 } });		// low below the two lows before it

			PivotFinder.PivotPoint latest = finder.GetPivot(0);
			PivotFinder.PivotPoint before = finder.GetPivot(1);
			Assert.False(latest.IsHigh);
			Assert.Equal(3, latest.BarNo);
			Assert.Equal(8.5, latest.Value(finder));
			Assert.True(before.IsHigh);
			Assert.Equal(2, before.BarNo);
			Assert.Equal(12, before.Value(finder));
			Assert.Null(finder.GetPivot(2));
		}

		[Fact]
		public void AtrStopTrailsTheLongSideAndTurnsByItsBase()
		{
			// ATR over 1 bar (the true range), one ATR from the close.
			double[][] bars = {
				new double[] { 10, 11, 9, 10 },				// TR 2: long stop 8
				new double[] { 10, 12, 10, 11.5 },			// TR 2: stop rises to 9.5
				new double[] { 11.5, 11.6, 9.4, 11 } };		// low 9.4 touches 9.5, close 11 stays above
			int onClose = Create("ATRStop3", "NumberOfAtrs", 1.0, "Period", 1, "PAtrBase", ATRBaseOnType3.OnCloseBelow);
			int touched = Create("ATRStop3", "NumberOfAtrs", 1.0, "Period", 1, "PAtrBase", ATRBaseOnType3.IfTouched);
			Feed(onClose, bars);
			Feed(touched, bars);

			Assert.Equal(8, V(onClose, "StopSeriesLong", 2), 6);
			Assert.Equal(9.5, V(onClose, "StopSeriesLong", 1), 6);
			// On a close below only: still long, the stop stays at 9.5 (11 - 2.2 is lower).
			Assert.Equal(9.5, V(onClose, "StopSeriesLong"), 6);
			Assert.True(double.IsNaN(V(onClose, "StopSeriesShort")));
			// If touched: the trend turns short, the stop 11 + 2.2 above; the long side is empty.
			Assert.True(double.IsNaN(V(touched, "StopSeriesLong")));
			Assert.Equal(13.2, V(touched, "StopSeriesShort"), 6);
			Assert.False(((ATRStop3)Object(touched)).StopSeriesLong.ContainsValue(0));
		}

		[Fact]
		public void BarPatternsWaitForTheirBars()
		{
			double[][] bars = {
				new double[] { 10, 11, 9, 10.5 },
				new double[] { 10.5, 12, 10, 11.5 },
				new double[] { 11.5, 13, 11, 12.5 },
				new double[] { 12, 12.6, 10.5, 12.6 } };
			int nBarsUp = Create("NBarsUp", "BarCount", 2, "BarUp", true, "HigherHigh", true, "HigherLow", true);
			int keyUp = Create("KeyReversalUp", "Period", 1);
			int heiken = Create("HeikenAshi");
			foreach (int id in new[] { nBarsUp, keyUp, heiken })
				Feed(id, bars);

			// Two rising bars in a row are first complete on bar 2; bars 0 and 1 have no value.
			Assert.True(double.IsNaN(V(nBarsUp, "Value", 2)));
			Assert.Equal(1, V(nBarsUp, "Value", 1), 6);
			Assert.Equal(0, V(nBarsUp, "Value"), 6);
			// Bar 3 dips below the prior low 11 and closes above the prior close 12.5.
			Assert.True(double.IsNaN(V(keyUp, "Value", 2)));
			Assert.Equal(1, V(keyUp, "Value"), 6);
			// Heiken Ashi: bar 0 close 40.5/4, open (10 + 10.5)/2; bar 1 open is their mean.
			Assert.Equal((10.125 + 10.25) / 2, V(heiken, "HAOpen", 2), 6);
			Assert.Equal(44.0 / 4, V(heiken, "HAClose", 2), 6);
		}
	}
}
