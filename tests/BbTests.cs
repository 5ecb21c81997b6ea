using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using App.Licensing;
using NinjaTrader.Indicator;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// BBExpansionLong/Short, BBReversal, Candlechart, DecisionBarPivots, RangeFinder and SwingChart on
	/// hand-made one-minute bars (tick 0.25), driven through IndicatorsEntry as a platform does and
	/// read back through its series, property and drawing calls. The licence service is never
	/// reached: web requests go to a closed port on this machine, so the client refuses at once,
	/// and the gated work is run through OnLicensedBarUpdate, the code behind the check.
	/// </summary>
	public class BbTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		static readonly DateTime Start = new DateTime(2026, 3, 2, 9, 30, 0);

		readonly IndicatorsEntry entry = new IndicatorsEntry();
		int barNo;

		static BbTests()
		{
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
			if (LicenseClient.Instance == null)
				LicenseClient.Instance = new LicenseClient(Path.Combine(Path.GetTempPath(), "bbtest-" + Guid.NewGuid().ToString("N") + ".xml"), "");
		}

		public BbTests()
		{
			Assert.Equal(0, entry.Init("NinjaTrader"));
		}

		int Create(string name)
		{
			int id = entry.CreateIndicator(name);
			Assert.True(id > 0);
			Assert.Equal(0, entry.Setup(id, "ES", 0.25, 50, "Minute", 1));
			return id;
		}

		T Instance<T>(int id)
		{
			return (T)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
		}

		void Bar(int id, double o, double h, double l, double c, bool live = false)
		{
			barNo++;
			Assert.Equal(0, entry.Bar(id, barNo, Start.AddMinutes(barNo), o, h, l, c, 100, live ? 0 : 1));
		}

		/// <summary>Feeds one bar by name (refused by the licence), then runs the code behind the check.</summary>
		void Behind(int id, Action licensed, double o, double h, double l, double c, bool live = false)
		{
			Bar(id, o, h, l, c, live);
			licensed();
		}

		/// <summary>30 quiet bars closing 100, 100.5, 100, ... (Bollinger width 1.0).</summary>
		void Quiet(int id, int count = 30)
		{
			for (int i = 0; i < count; i++)
			{
				double c = 100 + 0.5 * (i % 2);
				Bar(id, c, c + 0.25, c - 0.25, c);
			}
		}

		/// <summary>Every object the indicator hands to the host now, by tag.</summary>
		Dictionary<string, PlotObjects.PlotObject> Published(int id)
		{
			PlotObjects po = Instance<IndicatorHosting.IIndicatorHost>(id).PlotObject;
			Dictionary<string, PlotObjects.PlotObject> seen = new Dictionary<string, PlotObjects.PlotObject>();
			long hash;
			while ((hash = entry.GetDrawObjects(id)) != 0)
			{
				PlotObjects.PlotObject o = po.ObjectsById[hash];
				seen[o.Tag] = o;
			}
			return seen;
		}

		[Fact]
		public void BBExpansionLong_stop_after_squeeze_then_entry_alert()
		{
			int id = Create("BBExpansionLong");
			Quiet(id);
			// The band widens to 12.0 (between the quiet 10.0 and the limit 15.0): stop = setup high
			// 114.5 + ATR(20) 1.425, rounded to the tick.
			Bar(id, 100.5, 114.5, 100.25, 114);
			Dictionary<string, PlotObjects.PlotObject> drawn = Published(id);
			PlotObjects.LineObject line = (PlotObjects.LineObject)drawn["Line30"];
			Assert.Equal(116.0, line.StartPrice);
			Assert.Equal(116.0, line.EndPrice);
			Assert.Equal("116.00", ((PlotObjects.TextObject)drawn["30"]).Text);

			Bar(id, 114, 116.5, 113.5, 116, true);
			drawn = Published(id);
			PlotObjects.AlertObject alert = (PlotObjects.AlertObject)drawn["ALERT"];
			Assert.Equal("BB Expansion New Long Entry at 116.00", alert.AlertId);
			Assert.Equal("Alert4.wav", ((PlotObjects.PlayObject)drawn["PLAY"]).PlayFile);
			Assert.Equal(Color.Blue, drawn["Line31"].PlotColor);
		}

		[Fact]
		public void BBExpansionShort_first_stop_is_below_the_lowest_low()
		{
			int id = Create("BBExpansionShort");
			Quiet(id);
			// Lowest low 86 - ATR(20) 1.4375 = 84.5625, rounded to 84.5.
			Bar(id, 100, 100.25, 86, 86.5);
			Assert.Equal(84.5, Published(id)["Line30"].StartPrice);

			Bar(id, 86.5, 87, 84, 84.25, true);
			Assert.Equal("BB Expansion New Short Entry at 84.50", ((PlotObjects.AlertObject)Published(id)["ALERT"]).AlertId);
		}

		[Fact]
		public void BBReversal_bar_above_the_band_with_long_wick_sets_dot_then_times_out()
		{
			int id = Create("BBReversal");
			for (int i = 0; i < 25; i++)
			{
				double c = 98 + 4 * (i % 2);
				Bar(id, c, c + 0.5, c - 0.5, c);
			}
			// Wholly above the upper band (about 106.4), body 0.25 (floored to 3 ticks), top wick
			// 2.75: the dot is 15 ticks above the high, the validation level 3 ticks below the low.
			Bar(id, 110, 113, 110, 110.25);
			Assert.Equal(116.75, entry.GetSeriesValue(id, "BBHigh", 0));
			Assert.Equal(109.25, entry.GetSeriesValue(id, "Validation1", 0));
			long dot = entry.GetDrawObjects(id);
			PlotObjects.PlotObject stop = Instance<IndicatorHosting.IIndicatorHost>(id).PlotObject.ObjectsById[dot];
			Assert.Equal(116.75, stop.StartPrice);
			Assert.Equal(0L, entry.GetDrawObjects(id));

			// The level is not touched within 5 bars: the dot and its stop object go away.
			for (int i = 0; i < 5; i++)
				Bar(id, 111, 111.5, 110.5, 111);
			Assert.True(double.IsNaN(entry.GetSeriesValue(id, "BBHigh", 5)));
			Assert.Equal(dot, entry.GetDrawObject_Removed(id));
		}

		[Fact]
		public void Candlechart_in_indicator_mode_refuses_then_publishes_text_and_alert_behind_the_licence()
		{
			int id = Create("Candlechart");
			Candlechart cc = Instance<Candlechart>(id);
			// Indicator mode asks the licence client, which refuses: the bar builds and publishes nothing.
			Bar(id, 120.8, 121, 119.8, 120);
			Assert.Null(cc.PlotObject);
			Assert.Equal(0, entry.GetDrawObjects(id));
			// Behind the check, the scanner test's down trend and hammer/counter-attack bar.
			cc.OnLicensedBarUpdate();
			for (int i = 1; i < 20; i++)
				Behind(id, cc.OnLicensedBarUpdate, 120.8 - i, 121 - i, 119.8 - i, 120 - i);
			Behind(id, cc.OnLicensedBarUpdate, 100.5, 100.85, 98.5, 100.8);
			// Indicator mode hands the host a text under the bar and an alert object.
			Dictionary<string, PlotObjects.PlotObject> drawn = Published(id);
			Assert.Equal("+H,+CA", ((PlotObjects.TextObject)drawn["Short20"]).Text);
			Assert.Equal("[1 Min] +H, +CA", ((PlotObjects.AlertObject)drawn["ALERT"]).AlertId);
		}

		[Fact]
		public void Candlechart_scanner_names_hammer_engulfing_and_doji()
		{
			int id = Create("Candlechart");
			// Outside indicator mode the scanner runs without the licence client (indicator mode
			// begins behind it).
			Instance<Candlechart>(id).indicatorMode = false;
			// A down trend of 0.8-point down bars, one point lower each bar.
			for (int i = 0; i < 20; i++)
			{
				double c = 120 - i;
				Bar(id, c + 0.8, c + 1, c - 0.2, c);
			}
			// Small up body at the top, lower shadow 2.0, closing near the prior close (counter attack).
			Bar(id, 100.5, 100.85, 98.5, 100.8);
			Assert.Contains("Hammer", entry.GetPropertyString(id, "BarSignalsText"));
			PlotObjects.ArrowMarkerObject mark = (PlotObjects.ArrowMarkerObject)Instance<Candlechart>(id).PlotObject.ObjectsByTag["Short20"];
			Assert.Equal("+H\r\n+CA", mark.Label);
			Assert.Equal(5, mark.ShapeType);
			Bar(id, 100.6, 100.8, 99.8, 100);
			// Opens under the prior close, closes over the prior open.
			Bar(id, 99.9, 100.9, 99.8, 100.8);
			Assert.Contains("Bullish Engulfing", entry.GetPropertyString(id, "BarSignalsText"));
			Bar(id, 100.5, 101.5, 99.5, 100.5);
			Assert.Contains("Doji", entry.GetPropertyString(id, "BarSignalsText"));
		}

		[Fact]
		public void DecisionBarPivots_levels_and_breakout_arrow()
		{
			int id = Create("DecisionBarPivots");
			List<double> closes = new List<double>();
			for (int i = 0; i < 15; i++)
				closes.Add(100);
			closes.AddRange(new double[] { 98, 96, 94, 92, 90, 92, 94, 96, 98, 100, 102, 104 });
			foreach (double c in closes)
				Bar(id, c, c + 1, c - 1, c);
			// The close under the average low set Upper to the highest high (101); the rise over
			// the average high set Lower to the lowest low since (89).
			Assert.Equal(101, entry.GetSeriesValue(id, "Values_0", 0));
			Assert.Equal(89, entry.GetSeriesValue(id, "Values_1", 0));
			// The last bar lies wholly above Upper: a green "B" arrow under its low, pointing up.
			PlotObjects.ArrowMarkerObject arrow = (PlotObjects.ArrowMarkerObject)Published(id)["BL26"];
			Assert.Equal("B", arrow.Label);
			Assert.True(arrow.IsAbove);
			Assert.Equal(Color.Green, arrow.PlotColor);
			Assert.Equal(103, arrow.StartPrice);
		}

		[Fact]
		public void SwingChart_swing_lines_from_pivots_behind_the_licence()
		{
			int id = Create("SwingChart");
			SwingChart sc = Instance<SwingChart>(id);
			Assert.Equal(0, entry.SetPropertyInt(id, "SwingStrength", 2));
			double[] closes = { 100, 100, 100, 102, 104, 106, 104, 102, 100, 98, 100, 103, 106 };
			// The licence is refused, so OnBarUpdate stops at its check and builds nothing.
			Bar(id, closes[0], closes[0] + 1, closes[0] - 1, closes[0]);
			Assert.Null(sc.PlotObject);
			// Behind the check, the first bar builds the pivot finder and the plot objects.
			sc.OnLicensedBarUpdate();
			for (int i = 1; i < closes.Length; i++)
				Behind(id, sc.OnLicensedBarUpdate, closes[i], closes[i] + 1, closes[i] - 1, closes[i]);
			// Down swing 107 (bar 5) to 97 (bar 9), then up swing 97 to 107 (bar 12).
			Dictionary<string, PlotObjects.PlotObject> drawn = Published(id);
			PlotObjects.LineObject down = (PlotObjects.LineObject)drawn["3down"];
			Assert.Equal(new double[] { 5, 107, 5, 97 }, new double[] { down.StartBar, down.StartPrice, down.EndBar, down.EndPrice });
			PlotObjects.LineObject up = (PlotObjects.LineObject)drawn["7up"];
			Assert.Equal(new double[] { 9, 97, 9, 107 }, new double[] { up.StartBar, up.StartPrice, up.EndBar, up.EndPrice });
			PlotObjects.LineObject flat = (PlotObjects.LineObject)drawn["7flat"];
			Assert.Equal(new double[] { 12, 107, 9, 107 }, new double[] { flat.StartBar, flat.StartPrice, flat.EndBar, flat.EndPrice });
		}

		[Fact]
		public void RangeFinder_paints_and_alerts_a_narrow_bar_behind_the_licence()
		{
			int id = Create("RangeFinder");
			RangeFinder rf = Instance<RangeFinder>(id);
			Assert.Equal(0, entry.SetPropertyBool(id, "EnableAlerts", true));
			// The licence is refused: the narrow bar by name sets no series value.
			Bar(id, 100, 101, 99, 100.5);
			Assert.True(double.IsNaN(entry.GetSeriesValue(id, "RangeSeries", 0)));
			// Behind the check, live: range 2.0 is within 10 ticks x 0.25 = 2.5, so the bar is marked 1
			// and painted blue, and the alert marks bar 1 as alerted (Alert itself records nothing).
			Behind(id, rf.OnLicensedBarUpdate, 100, 101, 99, 100.5, true);
			Assert.Equal(1, entry.GetSeriesValue(id, "RangeSeries", 0));
			Assert.Equal(Color.Blue, typeof(IndicatorBase).GetProperty("BarColor", Any).GetValue(rf));
			FieldInfo alerted = typeof(RangeFinder).GetField("lastBar", Any);
			Assert.Equal(1, alerted.GetValue(rf));
			// Range 3.0 is over 2.5: marked 0 and not alerted.
			Behind(id, rf.OnLicensedBarUpdate, 100, 101.5, 98.5, 100, true);
			Assert.Equal(0, entry.GetSeriesValue(id, "RangeSeries", 0));
			Assert.Equal(1, alerted.GetValue(rf));
		}
	}
}
