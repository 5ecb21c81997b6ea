using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using NinjaTrader.Indicator;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// ART family, driven as a platform does through IndicatorsEntry. The licence refuses (no user name,
	/// no network), so the behaviour tests begin behind it: after each bar they call the hosts'
	/// OnLicensedBarUpdate, the code OnBarUpdate runs once the check has passed.
	/// </summary>
	public class ArtTests
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		readonly IndicatorsEntry entry = new IndicatorsEntry();
		int id, barNo;

		T Create<T>() where T : Indicator
		{
			id = entry.CreateIndicator(typeof(T).Name);
			Assert.True(id > 0);
			Assert.Equal(0, entry.Setup(id, "TEST", 0.25, 50, "Day", 1));
			barNo = 0;
			return (T)((IDictionary)typeof(IndicatorsEntry).GetField("IndicatorList", Any).GetValue(null))[id];
		}

		/// <summary>Feeds one daily bar; behind = true then runs the code behind the licence check.</summary>
		void Bar(Indicator ind, double o, double h, double l, double c, int v = 1000, bool behind = true)
		{
			barNo++;
			Assert.Equal(0, entry.Bar(id, barNo, new DateTime(2024, 1, 1).AddDays(barNo), o, h, l, c, v, 1));
			if (behind)
				ind.GetType().GetMethod("OnLicensedBarUpdate", Any).Invoke(ind, null);
		}

		/// <summary>Bar with midpoint m, range 2, closing below the midpoint (bearish close).</summary>
		void Mid(Indicator ind, double m, bool behind = true)
		{
			Bar(ind, m + 0.5, m + 1, m - 1, m - 0.5, 1000 + 100 * (barNo % 2), behind);
		}

		static string Alert(PlotObjects po) { return ((PlotObjects.AlertObject)po.ObjectsByTag["ALERT"]).AlertId; }
		static string Sound(PlotObjects po) { return ((PlotObjects.PlayObject)po.ObjectsByTag["PLAY"]).PlayFile; }

		[Fact]
		public void ArtIndicatorsRunByNameButTheLicenceRefuses()
		{
			ARTColorBar bar = Create<ARTColorBar>();
			for (int i = 0; i < 25; i++) Mid(bar, 150 - 2 * i, false);
			Assert.Equal("invalid", bar.LicenseStatus);
			Assert.Equal(Color.Empty, bar.GetPaintBarColor());

			ARTInternal scanner = Create<ARTInternal>();
			for (int i = 0; i < 25; i++) Mid(scanner, 150 - 2 * i, false);
			Assert.Equal("invalid", scanner.LicenseStatus);

			ARTInternalP p = Create<ARTInternalP>();
			for (int i = 0; i < 25; i++) Mid(p, 150 - 2 * i, false);
			Assert.Null(p.PlotObject);
			Assert.Null(p.impl);

			ARTInternalR r = Create<ARTInternalR>();
			for (int i = 0; i < 25; i++) Mid(r, 150 - 2 * i, false);
			Assert.Null(r.PlotObject);
			Assert.Null(r.impl);
		}

		[Fact]
		public void ScannerCreatesBothChildrenBehindTheLicence()
		{
			ARTInternal scanner = Create<ARTInternal>();
			Mid(scanner, 150, false);
			Assert.Null(typeof(ARTInternal).GetField("InternalP", Any).GetValue(scanner));
			Mid(scanner, 148);
			Assert.IsType<ARTInternalP>(typeof(ARTInternal).GetField("InternalP", Any).GetValue(scanner));
			Assert.IsType<ARTInternalR>(typeof(ARTInternal).GetField("InternalR", Any).GetValue(scanner));
		}

		[Fact]
		public void ColorBarComparesCloseWithTheMidpoint()
		{
			ARTColorBar bar = Create<ARTColorBar>();
			Bar(bar, 10, 12, 8, 11);
			Assert.Equal(Color.Green.ToArgb(), bar.GetPaintBarColor().ToArgb());
			Bar(bar, 10.5, 12, 8, 10);	// on the midpoint, opened above it
			Assert.Equal(Color.Red.ToArgb(), bar.GetPaintBarColor().ToArgb());
			Bar(bar, 10, 12, 8, 10);	// on the midpoint, opened on it
			Assert.Equal(Color.Black.ToArgb(), bar.GetPaintBarColor().ToArgb());
		}

		/// <summary>
		/// Falling bars to swing low 101 (bar 24), swing high 111 (bar 28), higher swing low 105 (bar 30):
		/// a bull pyramid setup with apex 111 at bar 28, found on bar 33.
		/// </summary>
		ARTInternalP PyramidSetup()
		{
			ARTInternalP p = Create<ARTInternalP>();
			for (int i = 0; i < 25; i++) Mid(p, 150 - 2 * i);
			foreach (double m in new double[] { 104, 106, 108, 110, 108, 106, 108, 110, 110 }) Mid(p, m);
			Assert.Equal(33, p.CurrentBar);
			Assert.Equal(ArtSignalType.BullUnconfirmed, p.patternsByBar[28].Signal);
			Assert.True(p.PlotObject.ObjectsByTag.ContainsKey("LINE:28HSBR"));
			return p;
		}

		[Fact]
		public void PyramidPointConfirmsAboveTheApexAndExitsBelowTheBase()
		{
			ARTInternalP p = PyramidSetup();
			Mid(p, 112);	// high 113 > apex 111
			Assert.Equal(ArtSignalType.BullP, p.patternsByBar[28].Signal);
			Assert.Equal("P", ((PlotObjects.TextObject)p.PlotObject.ObjectsByTag["TEXT:28HSBT"]).Text);
			Assert.True(p.PlotObject.ObjectsByTag.ContainsKey("TRIANGLE:28"));
			Assert.StartsWith("Confirm Bullish Pyramid Trading Point TEST", Alert(p.PlotObject));
			Assert.Equal("BullPTP.wav", Sound(p.PlotObject));

			Mid(p, 103);	// low 102 < base 105
			Assert.StartsWith("Bullish Pyramid Trading Point Exit", Alert(p.PlotObject));
		}

		[Fact]
		public void PyramidSetupIsCancelledWhenTheBaseBreaksFirst()
		{
			ARTInternalP p = PyramidSetup();
			Mid(p, 104);	// low 103 < base 105, high 105 below the apex
			Assert.False(p.patternsByBar.ContainsKey(28));
			Assert.False(p.PlotObject.ObjectsByTag.ContainsKey("LINE:28HSBR"));
			Assert.False(p.PlotObject.ObjectsByTag.ContainsKey("ALERT"));
		}

		/// <summary>
		/// Falling days, then bar 26 undercuts the last four lows and closes bullish: a bull 1B. The engine
		/// counts the days it has seen from bar 21 on and looks for reversals from the sixth.
		/// </summary>
		ARTInternalR Reversal(VRunMode mode)
		{
			ARTInternalR r = Create<ARTInternalR>();
			r.RunMode = mode;
			for (int i = 0; i < 26; i++) Mid(r, 150 - 2 * i);
			Bar(r, 98, 101, 97, 100.5, 1200);
			Assert.Equal(1, r.patternsByBar[26].Signal);
			Assert.Equal(1, r.patternsByBar[26].Direction);
			Assert.Equal(r.BullRevColor.ToArgb(), r.ReversalSignalColor[0]);
			Assert.True(r.PlotObject.ObjectsByTag.ContainsKey("DIAMOND:26"));
			return r;
		}

		[Fact]
		public void ReversalBarConfirmsAboveItsHigh()
		{
			ARTInternalR r = Reversal(VRunMode.Quick);
			Bar(r, 99, 102, 99, 101.5);
			Assert.StartsWith("CONFIRM Bullish Reversal Bar on TEST", Alert(r.PlotObject));
			Assert.Equal("W_BullConfirm.wav", Sound(r.PlotObject));
			Assert.Equal(1, r.patternsByBar[26].Direction);
		}

		[Fact]
		public void VoidedReversalBarTakesTheVoidColourInLongMode()
		{
			ARTInternalR r = Reversal(VRunMode.Long);
			Bar(r, 98, 100, 96, 97);	// under the signal low before confirming
			Assert.Equal(0, r.patternsByBar[26].Direction);
			Assert.Equal(r.VoidRevColor.ToArgb(), r.ReversalSignalColor[1]);
			Assert.False(r.PlotObject.ObjectsByTag.ContainsKey("ALERT"));
		}
	}
}
