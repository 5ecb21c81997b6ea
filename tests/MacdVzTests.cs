using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using Helpers;
using MarketProfile;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SolraRia;
using TpoProfile;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The MACD family run by name through IndicatorsEntry on minute bars, and the licensed VZ and
	/// MACDBB3 work begun behind the licence check (the check itself stays in force and refuses
	/// here). The expected numbers are worked out by hand in the comments.
	/// </summary>
	public class MacdVzTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly DateTime Day1 = new DateTime(2026, 3, 2);

		readonly IndicatorsEntry entry = new IndicatorsEntry();

		public MacdVzTests()
		{
			entry.Init("NinjaTrader");
		}

		int Create(string name)
		{
			int id = entry.CreateIndicator(name);
			Assert.True(id > 0);
			Assert.Equal(0, entry.Setup(id, "ES", 0.25, 50, "Minute", 1));
			return id;
		}

		Indicator Object(int id)
		{
			return (Indicator)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
		}

		/// <summary>One minute bar per close (open = high = low = close), from start.</summary>
		void Feed(int id, double[] closes, DateTime start, int historical = 1)
		{
			for (int i = 0; i < closes.Length; i++)
				Assert.Equal(0, entry.Bar(id, i, start.AddMinutes(i), closes[i], closes[i], closes[i], closes[i], 100, historical));
		}

		/// <summary>The bar numbers that hold a valid value of the series after the last bar.</summary>
		int[] Marked(int id, string series, int bars)
		{
			return Enumerable.Range(0, bars).Where(bar => !double.IsNaN(entry.GetSeriesValue(id, series, bars - 1 - bar))).ToArray();
		}

		/// <summary>flat bars at 100, then rise bars climbing 2 a bar, then fall bars moving by step.</summary>
		static double[] Closes(int flat, int rise, int tail, double riseStep, double tailStep)
		{
			double[] closes = new double[flat + rise + tail];
			for (int i = 0; i < closes.Length; i++)
				closes[i] = i < flat ? 100 : i < flat + rise ? 100 + riseStep * (i - flat + 1) : 100 + riseStep * rise + tailStep * (i - flat - rise + 1);
			return closes;
		}

		// MACD(12,26) less its 9-bar EMA on 40 bars at 100, 10 bars up by 2 (to 120), 10 bars down by 2:
		// bar 49 1.8168 (run peak), 50 1.6297, 51 1.2712, 52 0.8213, ... The histogram rises on every
		// bar up to 49, so each of those bars restarts the run (hist[0] > hist[2]); from 50 the run grows:
		// at 51 the run peak 1.6297 less 1.2712 is 0.36, at least DeltaTripVal (0.5 tick = 0.125).
		static readonly double[] PeakPath = Closes(40, 10, 10, 2, -2);

		#region MACD family

		[Fact]
		public void MacdPeakPutsOneSellDotWhereTheHistogramTurnsDown()
		{
			int id = Create("MACDPeak");
			Feed(id, PeakPath, Day1.AddHours(10));

			// One dot, on bar 51 at its high (116) plus DotLoc 15 ticks.
			Assert.Equal(new[] { 51 }, Marked(id, "MACDDots", PeakPath.Length));
			Assert.Equal(116 + 15 * 0.25, entry.GetSeriesValue(id, "MACDDots", PeakPath.Length - 1 - 51));
		}

		[Fact]
		public void MacdValleyPutsABuyDotWhereTheHistogramTurnsUp()
		{
			// 30 bars at 100, 10 up by 1 (the rising histogram re-arms the trigger), 10 down by 2 to
			// 90, 7 up by 2. Histogram on bars 49-51: -1.8811, -1.7619, -1.4600; on 51 it stands 0.42
			// above its run low, beyond DeltaTripVal (-0.9 tick), so the buy dot goes under the low
			// (94) by DotLoc 15 ticks. (The armed start puts one on bar 21 as well; flat bars never
			// reach its level, so validation takes it away again.)
			double[] closes = Closes(30, 10, 17, 1, 0);
			for (int i = 40; i < closes.Length; i++)
				closes[i] = i < 50 ? 110 - 2 * (i - 39) : 90 + 2 * (i - 49);
			int id = Create("MACDValley");
			Feed(id, closes, Day1.AddHours(10));

			Assert.Equal(new[] { 51 }, Marked(id, "MACDDots", closes.Length));
			Assert.Equal(94 - 15 * 0.25, entry.GetSeriesValue(id, "MACDDots", closes.Length - 1 - 51));
		}

		[Fact]
		public void MacdValleySDotPutsASuperDotOnAnOversoldDipInAnUptrend()
		{
			// 60 bars up by 0.5 keep the 248-bar EMA rising; 6 bars down by 3 take the smoothed RSI
			// of the median under 30; on the first bounce bars the histogram turns up, and on bar 67
			// (116) the SuperDot goes DotLoc 15 ticks under the low.
			double[] closes = SDotPath();
			int id = Create("MACDValleySDot");
			Feed(id, closes, Day1.AddHours(10));

			Assert.Contains(67, Marked(id, "MACDDots", closes.Length));
			Assert.Equal(116 - 15 * 0.25, entry.GetSeriesValue(id, "MACDDots", closes.Length - 1 - 67));
		}

		static double[] SDotPath()
		{
			double[] closes = new double[76];
			double price = 100;
			for (int i = 0; i < closes.Length; i++)
			{
				price += i < 60 ? 0.5 : i < 66 ? -3 : 2;
				closes[i] = price;
			}
			return closes;
		}

		[Fact]
		public void MacdColorCSColoursTheHistogramBySignAndSlope()
		{
			int id = Create("MACDColorCS");
			Feed(id, PeakPath, Day1.AddHours(10));
			MACDColorCS ind = (MACDColorCS)Object(id);
			DataSeries colors = (DataSeries)typeof(MACDColorCS).GetField("_Series_Colors", Any).GetValue(ind);

			// Bar 49: histogram up and above zero; bar 51: above zero and falling.
			Assert.Equal(Color.LightGreen.ToArgb(), (int)colors[PeakPath.Length - 1 - 49]);
			Assert.Equal(Color.DarkGreen.ToArgb(), (int)colors[PeakPath.Length - 1 - 51]);
		}

		[Fact]
		public void MacdBB3IsRefusedByNameAndDrawsItsBandsBehindTheLicence()
		{
			// 30 bars at 100, then 10 bars up by 1.
			double[] closes = Closes(30, 10, 0, 1, 0);
			int id = Create("MACDBB3");
			MACDBB3 ind = (MACDBB3)Object(id);
			Assert.Equal(0, entry.Bar(id, 0, Day1.AddHours(10), 100, 100, 100, 100, 100, 1));
			// Refused: nothing was built, and painting draws nothing rather than throwing.
			using (Bitmap bitmap = new Bitmap(100, 100))
			using (Graphics graphics = Graphics.FromImage(bitmap))
				ind.Plot(graphics, new Rectangle(0, 0, 100, 100), 0, 1);
			for (int i = 0; i < closes.Length; i++)
			{
				Assert.Equal(0, entry.Bar(id, i, Day1.AddHours(10).AddMinutes(i), closes[i], closes[i], closes[i], closes[i], 100, 1));
				// Refused: the indicator itself sets nothing.
				Assert.True(double.IsNaN(entry.GetSeriesValue(id, "BB_High", 0)));
				ind.OnLicensedBarUpdate();
			}
			// On bar 39: MACD 2.244880, its 10-bar EMA +- its 10-bar deviation: 1.974561 / 0.550848.
			Assert.Equal(2.244880, ind.MACDLine[0], 5);
			Assert.Equal(1.974561, ind.BB_High[0], 5);
			Assert.Equal(0.550848, ind.BB_Low[0], 5);
			// Rising and above the upper band: the up pen.
			Assert.Equal(Color.Green.ToArgb(), (int)ind.HistogramColor[0]);
		}

		[Fact]
		public void ValidationSlotRemovesADotWhosLevelIsNotTouchedWithinValidateBars()
		{
			// 10 bars up to 120, then flat at 120: the histogram 1.7573, 1.5995, 1.3848 on bars 50-52
			// puts the dot on bar 52 (1.5995 - 1.3848 >= 0.125), with its level 3 ticks under the low
			// (119.25). The low stays at 120, so after ValidateBars (5) bars, on bar 57, the dot goes.
			double[] closes = Closes(40, 10, 12, 2, 0);
			int id = Create("MACDPeak");
			DateTime start = Day1.AddHours(10);
			double[] first = closes.Take(57).ToArray();
			Feed(id, first, start);
			Assert.Equal(new[] { 52 }, Marked(id, "MACDDots", 57));
			Assert.Equal(119.25, entry.GetSeriesValue(id, "Validation1", 56 - 52));

			Assert.Equal(0, entry.Bar(id, 57, start.AddMinutes(57), 120, 120, 120, 120, 100, 1));
			Assert.Empty(Marked(id, "MACDDots", 58));
		}

		[Fact]
		public void AlarmWindowBlocksTheDotAlertBetweenStartAndEnd()
		{
			// The dot falls on bar 51; the window is 00:00-06:00 (alerts only after 06:00).
			Assert.Equal(0, AlertsOnDotAt(new TimeSpan(3, 0, 0)));
			Assert.Equal(0, AlertsOnDotAt(new TimeSpan(6, 0, 0)));
			Assert.Equal(1, AlertsOnDotAt(new TimeSpan(6, 1, 0)));
		}

		int AlertsOnDotAt(TimeSpan dotTime)
		{
			int id = Create("MACDPeak");
			Feed(id, PeakPath.Take(52).ToArray(), Day1.Add(dotTime).AddMinutes(-51));
			return ((MACDPeak)Object(id)).PlotObject.ObjectsByTag.Values.OfType<PlotObjects.AlertObject>().Count();
		}

		#endregion

		#region Volume profile and dashboard

		[Fact]
		public void VzIndicatorsRunByNameButStayEmptyWhileTheLicenceIsRefused()
		{
			foreach (string name in new[] { "VZMap", "VZMapBox", "VZMapPOC", "VZRatio", "VZDashboardColumn" })
			{
				int id = Create(name);
				for (int i = 0; i < 3; i++)
				{
					Assert.Equal(0, entry.Bar(id, i, Day1.AddHours(10).AddMinutes(i), 100, 101, 99, 100, 100, 1));
					entry.Bar(id, i, Day1.AddHours(10).AddMinutes(i), 100, 101, 99, 100, 100, 2);
				}
				string series = name == "VZRatio" ? "VolumeRatioSeries" : name == "VZDashboardColumn" ? null : "POC";
				if (series != null)
					Assert.True(double.IsNaN(entry.GetSeriesValue(id, series, 0)), name);
			}
			Assert.Null(typeof(VZDashboardColumn).GetField("_vzdtMonitor", Any).GetValue(null));
		}

		/// <summary>The profile calculator as VZMap builds it with UseRTH (09:30-15:15, 30-minute periods, 68%).</summary>
		static ProfileCalculator Calculator(ValueAreaCalculation mode)
		{
			VZMap host = new VZMap();
			host.Input = new Bars(new VIXLib.BarDataImp());
			return new ProfileCalculator(host, 0.25, true, new TimeSpan(9, 30, 0), new TimeSpan(15, 15, 0),
				"DEFGHIJKLMNPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzABC", "30", mode, SessionType.Day, 1, 68, 2, 60);
		}

		// One-price bars, each in its own 30-minute period: 100.00 x100, 100.25 x400, 100.50 x200,
		// 100.75 x100, 100.25 x200, so the levels hold 100, 600, 200, 100 (1000 in all).
		static readonly double[] Prices = { 100.00, 100.25, 100.50, 100.75, 100.25 };
		static readonly long[] Volumes = { 100, 400, 200, 100, 200 };

		static void FeedDay(ProfileCalculator calculator, DateTime day, int firstBar)
		{
			for (int i = 0; i < Prices.Length; i++)
			{
				double p = Prices[i];
				calculator.ProcessBar(firstBar + i, firstBar + i, day.Add(new TimeSpan(9, 35, 0)).AddMinutes(30 * i), p, p, p, p, Volumes[i], false, true);
			}
		}

		[Fact]
		public void ProfileGivesPocAndValueAreaAndStartsANewSessionEachDay()
		{
			ProfileCalculator calculator = Calculator(ValueAreaCalculation.VWAP);
			FeedDay(calculator, Day1, 0);
			FeedDay(calculator, Day1.AddDays(1), 5);

			Assert.Equal(2, calculator.sessions.Count);
			ProfileSession first = (ProfileSession)calculator.sessions[0];
			// VWAP 100325 / 1000 = 100.325, on the grid 100.25. 68% is 680: 600 at the POC, then one
			// level each way (+200 +100) gives 900, so the area is 100.00 - 100.50.
			Assert.Equal(100.25, first.PointOfControl);
			Assert.Equal(100.00, first.ValueAreaLow);
			Assert.Equal(100.50, first.ValueAreaHigh);
			Assert.Equal(1000, first.TotalVolume);
			Assert.Equal(Day1.Add(new TimeSpan(9, 30, 0)), first.WindowStart);
			Assert.Equal(Day1.AddDays(1).Add(new TimeSpan(9, 30, 0)), ((ProfileSession)calculator.sessions[1]).WindowStart);
		}

		/// <summary>
		/// A day's bars to both series by name, 30 minutes apart from 09:05: one at 100 x100 (the
		/// profile starts after the first secondary bar), then Prices with Volumes from 09:35, as in
		/// FeedDay; each primary bar is then worked as a licensed bar.
		/// </summary>
		void FeedBothSeries(int id, Action licensed, DateTime day, int firstBar)
		{
			for (int i = 0; i <= Prices.Length; i++)
			{
				double p = i == 0 ? 100 : Prices[i - 1];
				int volume = i == 0 ? 100 : (int)Volumes[i - 1];
				DateTime time = day.Add(new TimeSpan(9, 5, 0)).AddMinutes(30 * i);
				entry.Bar(id, firstBar + i, time, p, p, p, p, volume, 2);
				Assert.Equal(0, entry.Bar(id, firstBar + i, time, p, p, p, p, volume, 1));
				licensed();
			}
		}

		[Fact]
		public void VzMapPlotsTheSessionPocAndValueAreaBehindTheLicence()
		{
			int id = Create("VZMap");
			FeedBothSeries(id, ((VZMap)Object(id)).OnLicensedBarUpdate, Day1, 0);

			// The day's profile (Prices with Volumes, worked out in
			// ProfileGivesPocAndValueAreaAndStartsANewSessionEachDay): POC 100.25, area 100.00 - 100.50.
			Assert.Equal(100.25, entry.GetSeriesValue(id, "POC", 0));
			Assert.Equal(100.00, entry.GetSeriesValue(id, "VAL", 0));
			Assert.Equal(100.50, entry.GetSeriesValue(id, "VAH", 0));
		}

		[Fact]
		public void VzMapBoxPlotsThePreviousSessionBehindTheLicence()
		{
			int id = Create("VZMapBox");
			VZMapBox ind = (VZMapBox)Object(id);
			ind.SessionValue = 1;
			FeedBothSeries(id, ind.OnLicensedBarUpdate, Day1, 0);
			// No finished session yet: no dots.
			Assert.Empty(Marked(id, "POC", 6));

			// On day 2's first bar (bar 6, only 100 x100 of day 2 so far) the dots show day 1's
			// profile, as for VZMap: POC 100.25, value area 100.00 - 100.50.
			FeedBothSeries(id, ind.OnLicensedBarUpdate, Day1.AddDays(1), 6);
			Assert.Equal(100.25, entry.GetSeriesValue(id, "POC", 11 - 6));
			Assert.Equal(100.00, entry.GetSeriesValue(id, "VAL", 11 - 6));
			Assert.Equal(100.50, entry.GetSeriesValue(id, "VAH", 11 - 6));
		}

		[Fact]
		public void TpoModeCountsThePeriodsAtEachLevel()
		{
			ProfileCalculator calculator = Calculator(ValueAreaCalculation.TPO);
			FeedDay(calculator, Day1, 0);
			ProfileSession session = (ProfileSession)calculator.sessions[0];

			// Periods per level: 100.00 1, 100.25 2, 100.50 1, 100.75 1 (5 in all). The POC is the
			// level with 2; 68% of 5 is 3.4, and the two levels above (1 + 1) beat the two below
			// (1 + 0), so the area is 100.25 - 100.75.
			Assert.Equal(100.25, session.PointOfControl);
			Assert.Equal(2, session.MaxTickCount);
			Assert.Equal(100.25, session.ValueAreaLow);
			Assert.Equal(100.75, session.ValueAreaHigh);
		}

		[Fact]
		public void VirginPocIsDroppedOnceABarTradesThroughIt()
		{
			VZMapPOC ind = new VZMapPOC();
			Bars bars = new Bars(new VIXLib.BarDataImp());
			bars.Instrument.MasterInstrument.TickSize = 0.25;
			ind.Input = bars;
			ind.SetUp();
			ind.Bars2 = new Bars(new VIXLib.BarDataImp());

			// Three days, four bars each, at 100, 102 and 104: on day 3 day 1's POC (100) becomes
			// a virgin level. Then a bar from 99.5 to 100.5 trades through it.
			int bar = 0;
			for (int day = 0; day < 3; day++)
				for (int i = 0; i < 4; i++)
					Add(ind, bar++, Day1.AddDays(day).AddHours(10).AddMinutes(i), 100 + 2 * day, 100 + 2 * day);
			PlotObjects.LineObject line = (PlotObjects.LineObject)ind.PlotObject.ObjectsByTag.Values.Single();
			Assert.Equal(100, line.StartPrice);
			Assert.Equal(ind.CurrentBar + 100, line.EndBar);

			Add(ind, bar++, Day1.AddDays(2).AddHours(10).AddMinutes(4), 99.5, 100.5);
			int crossed = ind.CurrentBar;
			Add(ind, bar++, Day1.AddDays(2).AddHours(10).AddMinutes(5), 104, 104);
			// The line ends on the crossing bar and is not drawn on afterwards.
			Assert.Equal(crossed, ((PlotObjects.LineObject)ind.PlotObject.ObjectsByTag.Values.Single()).EndBar);
		}

		static void Add(VZMapPOC ind, int barNo, DateTime time, double low, double high)
		{
			double close = (low + high) / 2;
			((VIXLib.BarDataImp)ind.Bars2.Input).AddBarExternal(barNo, time, close, high, low, close, 100);
			((VIXLib.BarDataImp)ind.Bars.Input).AddBarExternal(barNo, time, close, high, low, close, 100);
			ind.Historical = true;
			ind.Update();
			ind.OnLicensedBarUpdate();
		}

		[Fact]
		public void VzRatioWeighsTickVolumeAgainstTheBidAndAsk()
		{
			int id = Create("VZRatio");
			VZRatio ind = (VZRatio)Object(id);
			ind.Period = 1;
			DateTime t = Day1.AddHours(10);

			// A live bar: the first tick (volume 10) comes before any quote.
			Tick(id, ind, t, 100.00, 10);
			Assert.Equal(0, entry.MarketData(id, (int)MarketDataType.Bid, 99.75, 5));
			Assert.Equal(0, entry.MarketData(id, (int)MarketDataType.Ask, 100.00, 5));
			// 20 more at the bid (sell), then 30 more at the ask (buy): 40 ask (10 + 30) against 20
			// bid gives 100 * (40 - 20) / 60 = 33 (whole-number division).
			Tick(id, ind, t, 99.75, 30);
			Tick(id, ind, t, 100.00, 60);
			Assert.Equal(33, ind.VolumeRatioSeries[0]);
		}

		void Tick(int id, VZRatio ind, DateTime t, double price, int volume)
		{
			Assert.Equal(0, entry.Bar(id, 0, t, 100, 100.25, 99.75, price, volume, 0));
			ind.OnLicensedBarUpdate();
		}

		[Fact]
		public void VzDashboardColumnShowsItsBarsInTheStockViewBehindTheLicence()
		{
			// An empty user folder: the window finds no saved layout.
			string dir = Path.Combine(Path.GetTempPath(), "MacdVzTests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(Path.Combine(dir, "log"));
			entry.SetDirectories(dir, dir);
			int id = Create("VZDashboardColumn");
			VZDashboardColumn ind = (VZDashboardColumn)Object(id);
			double[] closes = { 100, 106, 103, 102, 104, 105 };
			for (int i = 0; i < closes.Length; i++)
			{
				double c = closes[i];
				Assert.Equal(0, entry.Bar(id, i, Day1.AddHours(10).AddMinutes(i), c - 0.5, c + 1, c - 1.5, c, 100, 1));
				ind.OnLicensedBarUpdate();
			}
			FieldInfo monitor = typeof(VZDashboardColumn).GetField("_vzdtMonitor", Any);
			StockViewCtrl view = (StockViewCtrl)monitor.GetValue(null);
			try
			{
				// One tile for the stream, with the last bar: open 104.5, high 106, low 103.5,
				// close 105, close - open 0.5; over bars 1-5 the highest high is 107 (bar 1) and
				// the lowest low 100.5 (bar 3).
				Assert.Equal(1, view.SymbolsCount);
				Symbol tile = view.GetSymbol(0);
				Assert.Equal("ES 1 Min", tile.Name);
				Assert.Equal(0.25, tile.TickSize);
				Assert.Equal(new[] { 104.5, 106, 103.5, 105, 0.5, 107, 100.5 },
					new[] { tile.Open, tile.High, tile.Low, tile.Close, tile.Delta, tile.RangeHigh, tile.RangeLow });

				// Once the user closes the window, a new stream's first bar opens it again, with
				// the new stream's tile.
				view.Invoke(new Action(view.Close));
				id = entry.CreateIndicator("VZDashboardColumn");
				Assert.Equal(0, entry.Setup(id, "NQ", 0.25, 20, "Minute", 1));
				Assert.Equal(0, entry.Bar(id, 0, Day1.AddHours(10), 200, 201, 199, 200.5, 100, 1));
				((VZDashboardColumn)Object(id)).OnLicensedBarUpdate();
				view = (StockViewCtrl)monitor.GetValue(null);
				Assert.False(view.IsDisposed);
				Assert.Equal(200.5, Enumerable.Range(0, view.SymbolsCount).Select(view.GetSymbol).Single(s => s.Name == "NQ 1 Min").Close);
			}
			finally
			{
				if (!view.IsDisposed)
					view.Invoke(new Action(view.Close));
				monitor.SetValue(null, null);
			}
		}

		[Fact]
		public void StockViewLayoutIsSavedAndReadBack()
		{
			string file = Path.GetTempFileName();
			using (StockViewCtrl view = new StockViewCtrl())
			{
				view.Register("ES 1 Min", 0.25);
				view.Register("NQ 1 Min", 0.25);
				view.Register("YM 1 Min", 1);
				view.MoveSymbol("YM 1 Min", 0);
				view.HideSymbol("NQ 1 Min");
				Assert.True(view.SaveData(file));
			}
			using (StockViewCtrl view = new StockViewCtrl())
			{
				Assert.True(view.LoadData(file));
				// Visible in their order, the hidden one kept hidden.
				Assert.Equal(2, view.SymbolsCount);
				Assert.Equal("YM 1 Min", view.GetSymbol(0).Name);
				Assert.Equal("ES 1 Min", view.GetSymbol(1).Name);
				Assert.False(view.HideSymbol("NQ 1 Min"));
				Assert.True(view.UnhideSymbol("NQ 1 Min"));
			}
			File.Delete(file);
		}

		#endregion
	}
}
