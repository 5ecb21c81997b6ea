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
	/// MTP family. The engine's bar work (MTPImpl.OnBarUpdate) sits behind the licence check, which
	/// refuses here, so the engine tests begin behind it: each bar runs the host's own OnBarUpdate,
	/// and from bar 21, where the hosts start the engine, MTPImpl.OnLicensedBarUpdate, the code that
	/// runs once the check passed.
	/// </summary>
	public class MtpTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		// Bar midpoints after 21 flat bars at 100: Int swings 107, 101, 110, 104, then a higher high
		// of 111 on bar 35 that the momentum does not confirm, and a fall.
		static readonly double[] Mids = { 100, 102, 104, 106, 104, 102, 103, 105, 107, 109, 107, 105, 106, 108, 110, 108, 106 };

		readonly MTPInternal host = new MTPInternal();
		readonly Bars bars = new Bars(new VIXLib.BarDataImp());
		int fed;

		public MtpTests()
		{
			bars.Instrument.MasterInstrument.PointValue = 50;
			bars.Instrument.MasterInstrument.TickSize = 0.25;
			bars.Instrument.FullName = "TEST";
			bars.Period = new Period(PeriodType.Day, 1, MarketDataType.Last);
		}

		/// <summary>Feeds bars 0..last: up moves as rising candles, down moves as falling ones, range 2.</summary>
		void Feed(int last)
		{
			if (fed == 0)
			{
				host.Input = bars;
				host.SetUp();
			}
			for (int n = fed; n <= last; n++, fed++)
			{
				double m = n < 21 ? 100 : Mids[n - 21], prev = n < 22 ? 100 : Mids[n - 22];
				double body = Math.Sign(m - prev) * 0.5;
				((VIXLib.BarDataImp)bars.Input).AddBarExternal(n + 1, new DateTime(2024, 1, 1).AddDays(n), m - body, m + 1, m - 1, m + body, 1000);
				host.Historical = true;
				host.Update();
				if (host.CurrentBar > 20)
					host.impl.OnLicensedBarUpdate(host.CurrentBar, host.Historical);
			}
		}

		static object Get(object o, string name)
		{
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Any);
				if (f != null) return f.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		static double[] First(object impl, string list, int count)
		{
			IList l = (IList)Get(impl, list);
			double[] r = new double[count];
			for (int i = 0; i < count; i++) r[i] = Convert.ToDouble(l[i]);
			return r;
		}

		[Fact]
		public void Engine_TracksSwings_DrawsSetup_ValidatesSignal()
		{
			host.FilterRR = false;
			Feed(35);
			// Int swings, newest first.
			Assert.Equal(new double[] { 111, 110, 107 }, First(host.impl, "altHighPrices", 3));
			Assert.Equal(new double[] { 35, 30, 24 }, First(host.impl, "altHighBars", 3));
			Assert.Equal(new double[] { 104, 101 }, First(host.impl, "altLowPrices", 2));
			// A DP sell setup on bar 35, pending (MTPInternal stores sells negative).
			Assert.Equal(-5, host.Signal[0]);
			Assert.Equal(0, host.SignalStatus[0]);

			// The next bar reverses down: the signal is valid and published.
			Feed(36);
			Assert.Equal(-5, host.Signal[1]);
			Assert.Equal(1, host.SignalStatus[1]);
			Assert.Equal(SetupStatus.Valid, host.impl.externalSignalStatus);
			Assert.Equal("DP", host.impl.externalSignalName);
			Assert.Equal(35, host.impl.externalSignalBar);
			Assert.Equal(-1, host.SignalBarColor[0]);
		}

		[Fact]
		public void Engine_RiskRewardFilter_WithdrawsSignalBelowMinRatio()
		{
			// MTPInternal's default: filter on, minimum 2.
			Feed(36);
			Assert.Equal(0, host.Signal[1]);
			Assert.Equal(SetupStatus.Invalid, host.impl.externalSignalStatus);
		}

		[Fact]
		public void RiskRewardTool_ThreeClicksDrawLines_ClearRemovesThem()
		{
			IndicatorsEntry entry = new IndicatorsEntry();
			int id = entry.CreateIndicator("MTP");
			MTP mtp = (MTP)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
			mtp.AccountSize = 10000;
			mtp.PercentRisk = 1;
			Assert.Equal(0, entry.Setup(id, "TEST", 0.25, 50, "Day", 1));
			// 21 rising bars (bar k: high 101 + k, low 99 + k); the engine starts only after them.
			for (int n = 0; n <= 20; n++)
				Assert.Equal(0, entry.Bar(id, n + 1, new DateTime(2024, 1, 1).AddDays(n), 100 + n, 101 + n, 99 + n, 100.5 + n, 1000, 1));

			entry.SetMouseClick(id, 5, 0);     // entry: high of bar 15 (116) + 1 tick
			entry.SetMouseClick(id, 3, 0);     // stop: low of bar 17 (116) - 1 tick
			entry.SetMouseClick(id, 0, 120);   // target price
			entry.ButtonOp(id, "RR");

			IDictionary objects = (IDictionary)Get(mtp.PlotObject, "ObjectsByTag");
			// 100 risked at 2 ticks x 12.5 a lot = 4 lots; reward 3.75 against risk 0.5 = 7.5.
			Assert.StartsWith("Long 4 Lots at 116.25", (string)Get(objects["TEXT_LINE:RR1"], "Text"));
			Assert.StartsWith("Stop Trigger 115.75", (string)Get(objects["TEXT_LINE:RR2"], "Text"));
			Assert.Equal("Risk to Reward 7.50 ($profit=750)", (string)Get(objects["TEXT_LINE:RR3"], "Text"));
			foreach (string tag in new[] { "LINE_TEXT:RR1", "LINE_TEXT:RR2", "LINE_TEXT:RR3" })
				Assert.True(objects.Contains(tag), tag);

			entry.ButtonOp(id, "CLEAR");
			foreach (string tag in new[] { "TEXT_LINE:RR1", "TEXT_LINE:RR2", "TEXT_LINE:RR3", "LINE_TEXT:RR1", "LINE_TEXT:RR2", "LINE_TEXT:RR3" })
				Assert.False(objects.Contains(tag), tag);
		}

		[Fact]
		public void Engine_WithoutAbcLabels_HandlesDpOnPivotBar_WptClickReportsIt()
		{
			// The zig-zag of the engine tests (side 1) and its mirror about 100 (side -1), on MTP
			// with "Display ABC" off, so pivots match by exact bar.
			foreach (int side in new[] { 1, -1 })
			{
				IndicatorsEntry entry = new IndicatorsEntry();
				int id = entry.CreateIndicator("MTP");
				MTP mtp = (MTP)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
				Assert.Equal(0, entry.SetPropertyBool(id, "ABC", false));
				Assert.Equal(0, entry.Setup(id, "TEST", 0.25, 50, "Day", 1));
				for (int n = 0; n <= 37; n++)
				{
					double m = n < 21 ? 100 : Mids[n - 21], prev = n < 22 ? 100 : Mids[n - 22];
					double body = side * Math.Sign(m - prev) * 0.5;
					m = 100 + side * (m - 100);
					Assert.Equal(0, entry.Bar(id, n + 1, new DateTime(2024, 1, 1).AddDays(n), m - body, m + 1, m - 1, m + body, 1000, 1));
					if (mtp.CurrentBar > 20)
						mtp.impl.OnLicensedBarUpdate(mtp.CurrentBar, mtp.Historical);
				}

				// WPT click on the DP pivot, bar 35 (2 bars before bar 37), sent to the indicator as
				// the entry sends it.
				entry.SetMouseClick(id, 2, 0);
				mtp.ButtonOp("WPT");
				IDictionary objects = (IDictionary)Get(mtp.PlotObject, "ObjectsByTag");
				Assert.True(objects.Contains("LINE:DP1") && objects.Contains("LINE:DP2"));
				// Side 1 sells 1 tick under bar 35's low 109 = 108.75, stop 1 tick over the pivot
				// high 111 = 111.25; side -1 buys at 91.25, stop 88.75.
				var report = (System.Collections.Generic.Dictionary<string, string>)Get(mtp, "HtmlReports");
				Assert.EndsWith("trigger at <b>" + (100 + side * 8.75).ToString("0.00") + "</b>", report["enter"]);
				Assert.EndsWith("trigger at <b>" + (100 + side * 11.25).ToString("0.00") + "</b>", report["stop"]);
				Assert.Empty((IList)Get(mtp, "clickPoints"));
			}
		}

		[Fact]
		public void Engine_WptOnIntHighAndLowOfOneSlot_SecondClickOnLowClearsOnlyItsZones()
		{
			// After 21 flat bars at 100: a rise to a high of 119 on bar 29, a fall to 103 on bar 36,
			// then, one point a bar, highs of 111 on bars 42 and 50 around a low of 105 on bar 46,
			// and a fall to a low of 104 on bar 55. With the trend filter off, the Int high of bar 50
			// and the Int low of bar 55 are both TS3, each newest on its side (slot 0).
			double[] mids = { 102, 104, 106, 108, 110, 112, 114, 116, 118, 116, 114, 112, 110, 108, 106, 104,
				105, 106, 107, 108, 109, 110, 109, 108, 107, 106, 107, 108, 109, 110, 109, 108, 107, 106, 105, 106 };
			IndicatorsEntry entry = new IndicatorsEntry();
			int id = entry.CreateIndicator("MTP");
			MTP mtp = (MTP)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
			Assert.Equal(0, entry.SetPropertyBool(id, "FilterSTF", false));
			Assert.Equal(0, entry.Setup(id, "TEST", 0.25, 50, "Day", 1));
			for (int n = 0; n <= 56; n++)
			{
				double m = n < 21 ? 100 : mids[n - 21], prev = n < 22 ? 100 : mids[n - 22];
				double body = Math.Sign(m - prev) * 0.5;
				Assert.Equal(0, entry.Bar(id, n + 1, new DateTime(2024, 1, 1).AddDays(n), m - body, m + 1, m - 1, m + body, 1000, 1));
				if (mtp.CurrentBar > 20)
					mtp.impl.OnLicensedBarUpdate(mtp.CurrentBar, mtp.Historical);
			}
			Action<int> wpt = barsAgo => { entry.SetMouseClick(id, barsAgo, 0); mtp.ButtonOp("WPT"); };
			Func<string, int> slot0 = list => (int)((IList)Get(mtp.impl, list))[0];
			IDictionary objects = (IDictionary)Get(mtp.PlotObject, "ObjectsByTag");

			// Bar 56 turns up from the low and bar 51 turns down from the high, so WPT there draws
			// the low's TS3 pattern, then the high's; each keeps its own 2.618 (H) zone.
			wpt(0);
			int lowZone = slot0("sellMarkerIdsH");
			wpt(5);
			int highZone = slot0("markerIdsH");
			Assert.True(lowZone != 0 && highZone != 0 && lowZone != highZone);

			// WPT on the low again replaces the low's zones and leaves the high's.
			wpt(0);
			Assert.False(objects.Contains("LINE:" + lowZone), "low zone left");
			Assert.True(objects.Contains("LINE:" + highZone), "high zone removed");
		}
	}
}
