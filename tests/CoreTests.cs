using System;
using System.IO;
using NinjaTrader.Cbi;
using SolraRia;
using VIXLib;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start and the core, driven through IndicatorsEntry and IndDLL as a platform
	/// calls them (Init, CreateIndicator, SetProperty*, Setup, Bar, GetSeriesValue, drawings).
	/// Error paths that end in LogException/ReportError show a MessageBox and are not run here.
	/// </summary>
	public class CoreTests
	{
		static readonly DateTime Start = new DateTime(2026, 3, 2, 9, 30, 0);

		readonly IndicatorsEntry entry = new IndicatorsEntry();

		public CoreTests()
		{
			Assert.Equal(0, entry.Init("NinjaTrader"));
		}

		/// <summary>Creates, sets int properties (name, value pairs) and sets up one-minute bars.</summary>
		int Create(string name, params object[] properties)
		{
			int id = entry.CreateIndicator(name);
			Assert.True(id > 0);
			for (int i = 0; i < properties.Length; i += 2)
				Assert.Equal(0, entry.SetPropertyInt(id, (string)properties[i], (int)properties[i + 1]));
			Assert.Equal(0, entry.Setup(id, "ES", 0.25, 50, "Minute", 1));
			return id;
		}

		/// <summary>Feeds bars numbered from 1 with the given closes (open = close - 0.5).</summary>
		void Feed(int id, params double[] closes)
		{
			for (int i = 0; i < closes.Length; i++)
				Assert.Equal(0, entry.Bar(id, i + 1, Start.AddMinutes(i), closes[i] - 0.5, closes[i] + 1, closes[i] - 1.5, closes[i], 100, 1));
		}

		[Fact]
		public void InitSetDirectoriesAndDiagnosticTraceToFinallog()
		{
			string dir = Path.Combine(Path.GetTempPath(), "CoreTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(dir, "log"));
			Assert.Equal(0, entry.SetDirectories(dir, dir));
			Assert.Equal(dir, Core.UserDataDir);
			Assert.Equal(0, entry.SetDiagnostic(1));
			try
			{
				Assert.Equal(0, entry.log("core test trace line"));
			}
			finally
			{
				entry.SetDiagnostic(0);
			}
			Assert.Contains("core test trace line", File.ReadAllText(Path.Combine(Path.Combine(dir, "log"), "finallog.txt")));
			Assert.Equal(0, entry.DeInit());
		}

		[Fact]
		public void SumByNameOverBarsThenDestroy()
		{
			int id = Create("SUM", "Period", 3);
			Feed(id, 10, 11, 12, 13);
			// 11 + 12 + 13
			Assert.Equal(36, entry.GetSeriesValue(id, "Value", 0), 6);
			Assert.Equal(0, entry.DestroyIndicator(id, 0));
		}

		[Fact]
		public void PropertySettersColourIsOpaqueAndStringsRoundTrip()
		{
			int id = entry.CreateIndicator("RangeFinder");
			// A platform's 24-bit RGB colour becomes an opaque colour.
			Assert.Equal(0, entry.SetPropertyInt(id, "LowRangeColor", 0x00FF00));
			Assert.Equal("x:ff00ff00", entry.GetPropertyString(id, "LowRangeColorSerialize"));
			Assert.Equal(0, entry.SetPropertyString(id, "SoundAlertName", "Alert2.wav"));
			Assert.Equal("Alert2.wav", entry.GetPropertyString(id, "SoundAlertName"));
			Assert.Equal(0, entry.SetPropertyDouble(id, "LowRange", 4.0));
			Assert.Equal(0, entry.SetPropertyBool(id, "PaintBar", false));
			NinjaTrader.Indicator.RangeFinder ind = (NinjaTrader.Indicator.RangeFinder)((System.Collections.IDictionary)typeof(IndicatorsEntry)
				.GetField("IndicatorList", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null))[id];
			Assert.Equal(4.0, ind.LowRange);
			Assert.False(ind.PaintBar);
		}

		[Fact]
		public void DrawingsBarColourAndMapAreReadFromPlotObjects()
		{
			// DecisionBarPivots draws its signals as markers through PlotObjects, with no licence.
			int id = Create("DecisionBarPivots");
			for (int i = 0; i < 40; i++)
			{
				double c = 100 + 10 * Math.Sin(i / 4.0);
				Assert.Equal(0, entry.Bar(id, i + 1, Start.AddMinutes(i), c - 0.5, c + 1, c - 1.5, c, 100, 1));
			}
			int markers = 0;
			long tag;
			System.Collections.Generic.Dictionary<string, int> ids = new System.Collections.Generic.Dictionary<string, int>();
			while ((tag = entry.GetDrawObjects(id)) != 0)
			{
				Assert.Equal(3, entry.GetDrawObjectType(id, tag));
				int text = -1, bar = 0, textColor = 0, font = -1, frame = 0, color = 0, direction = 0, width = 0, mode = 0;
				double price = 0, size = 0;
				entry.GetDraw_Marker(id, tag, ref text, ref bar, ref price, ref textColor, ref font, ref size, ref frame, ref color, ref direction, ref width, ref mode);
				string label = entry.GetString(id, text);
				Assert.False(string.IsNullOrEmpty(label));
				Assert.False(string.IsNullOrEmpty(entry.GetString(id, font)));
				// The same text always gets the same string id.
				if (ids.ContainsKey(label))
					Assert.Equal(ids[label], text);
				ids[label] = text;
				Assert.InRange(bar, 0, 39);
				markers++;
			}
			Assert.True(markers > 0);
			int barColor = -2;
			Assert.Equal(0, entry.GetBarColor(id, ref barColor));
			Assert.Equal(1, barColor); // Color.Blue is palette code 1
			Assert.Equal(0, entry.MapAdd(id, 5, 7));
			Assert.Equal(7, entry.MapGet(id, 5));
		}

		[Fact]
		public void IndDllCreatesByNameFeedsBarsAndFillsTheOutBuffers()
		{
			IndDLL.IInit("NinjaTrader");
			long handle = DateTime.Now.Ticks;
			int id = IndDLL.TSCreateIndicator(handle, "SUM");
			Assert.True(id > 0);
			Assert.Equal(0, IndDLL.ISetPropertyInt(id, "Period", 2));
			Assert.Equal(0, IndDLL.ISetup(id, "ES", 0.25, 50, "Minute", 1));
			Assert.Equal(0, IndDLL.TSBar(id, 1, "03/02/2026 0930", 9.5, 11, 9, 10, 100, 1));
			Assert.Equal(0, IndDLL.TSBar(id, 2, "03/02/2026 0931", 10.5, 12, 10, 11, 100, 1));
			double seconds = (Start.AddMinutes(2) - new DateTime(1970, 1, 1)).TotalSeconds;
			Assert.Equal(0, IndDLL.eSignal_Bar(id, 3, seconds, 11.5, 13, 11, 12.5, 100, 1));
			Assert.Equal(23.5, IndDLL.IGetSeriesValue(id, "Value", 0), 6);
			Assert.Equal(0, IndDLL.TSDeInit(handle));

			// Drawings come back through the shared out-buffers IGetLong/IGetDouble and IGetString.
			int draw = IndDLL.ICreateIndicator("DecisionBarPivots");
			Assert.Equal(0, IndDLL.ISetup(draw, "ES", 0.25, 50, "Minute", 1));
			for (int i = 0; i < 40; i++)
			{
				double c = 100 + 10 * Math.Sin(i / 4.0);
				Assert.Equal(0, IndDLL.eSignal_Bar(draw, i + 1, seconds + 60 * i, c - 0.5, c + 1, c - 1.5, c, 100, 1));
			}
			int tag = IndDLL.IGetDrawObject(draw);
			Assert.Equal(3, IndDLL.IGetDrawObjectType(draw, tag));
			Assert.Equal(0, IndDLL.IGetDraw_Marker(draw, tag));
			Assert.False(string.IsNullOrEmpty(IndDLL.IGetString(draw, IndDLL.IGetLong(draw, 0))));
			Assert.InRange(IndDLL.IGetDouble(draw, 2), 89.0, 111.0);
		}

		[Fact]
		public void BarDataImpAppendsNewBarNumberAndReplacesTheLast()
		{
			BarDataImp data = new BarDataImp();
			data.AddBarExternal(7, Start, 10, 12, 9, 11, 100);
			data.AddBarExternal(7, Start.AddMinutes(1), 99, 13, 8, 12, 150);
			Assert.Equal(1, data.Count);
			// Close 0, open 1, high 2, low 3, volume 7; the open and time of the first call stay.
			Assert.Equal(new double[] { 12, 10, 13, 8, 150 }, new double[] { data[0, 0], data[0, 1], data[0, 2], data[0, 3], data[0, 7] });
			Assert.Equal(Start, data.GetDateTime(0));
			data.AddBarExternal(8, Start.AddMinutes(1), 12, 14, 11, 13, 50);
			Assert.Equal(2, data.Count);
			Assert.Equal(13, data[1, 0]);
		}

		[Fact]
		public void BarsAgoReadsTheBarThatManyBarsBack()
		{
			int id = Create("SUM", "Period", 1);
			Feed(id, 10, 11, 12, 13, 14);
			Assert.Equal(14, entry.GetSeriesValue(id, "Value", 0), 6);
			Assert.Equal(12, entry.GetSeriesValue(id, "Value", 2), 6);
			Assert.Equal(10, entry.GetSeriesValue(id, "Value", 4), 6);
			// More bars back than there are bars: no value.
			Assert.True(double.IsNaN(entry.GetSeriesValue(id, "Value", 5)));
		}

		[Fact]
		public void HistoryResentFromBarOneKeepsTheSettings()
		{
			int id = Create("SUM", "Period", 3);
			Feed(id, 10, 11, 12, 13);
			// The re-sent bar 1 clones the indicator; the clone keeps Period 3.
			Feed(id, 10, 11, 12, 13);
			Assert.Equal(36, entry.GetSeriesValue(id, "Value", 0), 6);
		}

		[Fact]
		public void UnknownIndicatorNameGetsNoId()
		{
			Assert.Equal(-1, entry.CreateIndicator("NoSuchIndicator"));
		}

		// An unknown property name (SetProperty*/GetPropertyString/GetSeriesValue) always ends in
		// IndicatorsEntry.LogException, which shows a MessageBox: that path is tried by hand only.

		[Fact]
		public void ValuesColonIndexReadsThePlotAtThatIndex()
		{
			int id = Create("StdError", "Period", 3);
			Feed(id, 10, 12, 11, 13, 12);
			Assert.Equal(entry.GetSeriesValue(id, "Middle", 0), entry.GetSeriesValue(id, "Values:0", 0), 6);
			Assert.Equal(entry.GetSeriesValue(id, "Upper", 1), entry.GetSeriesValue(id, "Values:1", 1), 6);
			Assert.Equal(entry.GetSeriesValue(id, "Lower", 0), entry.GetSeriesValue(id, "Values:2", 0), 6);
			Assert.True(entry.GetSeriesValue(id, "Values:1", 0) > entry.GetSeriesValue(id, "Values:2", 0));
		}
	}
}
