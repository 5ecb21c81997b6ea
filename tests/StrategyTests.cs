/*
 * Checks that a strategy subclass and a market-analyzer column compute SMA and EMA over bars built
 * in memory from a fixed list of closes. It also checks that the pen and font wrappers survive a
 * round trip through XML and that the pen editor paints its preview line. Each test builds its own
 * bars with MakeBars, and RoundTrip serializes to a string and reads the value back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Design;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A platform's strategy and market-analyzer column read indicators through the wrappers,
	/// and the property grid's serializable pen and font round-trip and pen preview.
	/// </summary>
	public class StrategyTests
	{
		// Closes 10, 12, 11, 15, 17: SMA(3) on the last bar = (11 + 15 + 17) / 3 = 14.333...
		private static readonly double[] closes = { 10, 12, 11, 15, 17 };

		private static Bars MakeBars()
		{
			VIXLib.BarDataImp data = new VIXLib.BarDataImp();
			Bars bars = new Bars(data);
			DateTime t = new DateTime(2026, 3, 2, 9, 30, 0);
			for (int i = 0; i < closes.Length; i++)
				data.AddBarExternal(i + 1, t.AddMinutes(i), closes[i], closes[i] + 1, closes[i] - 1, closes[i], 100);
			return bars;
		}

		private class SmaStrategy : NinjaTrader.Strategy.Strategy
		{
			public readonly List<double> Sma = new List<double>();
			public readonly List<double> Ema = new List<double>();
			public readonly List<double> Closes = new List<double>();

			protected override void OnBarUpdate()
			{
				// Index 0 reads the indicator on the bar being updated, so each list gains one
				// entry per bar.
				Sma.Add(SMA(3)[0]);
				Ema.Add(EMA(3)[0]);
				Closes.Add(Close[0]);
			}
		}

		private class SmaColumn : NinjaTrader.MarketAnalyzer.Column
		{
		}

		[Fact]
		public void StrategyReadsSmaAndEmaOnItsOwnInput()
		{
			SmaStrategy strategy = new SmaStrategy();
			Bars bars = MakeBars();
			strategy.Input = bars;
			strategy.Run(bars);

			// One entry per close shows that Run calls OnBarUpdate once for every bar.
			Assert.Equal(closes.Length, strategy.Sma.Count);
			// Index 4 is the last bar.
			Assert.Equal((11 + 15 + 17) / 3.0, strategy.Sma[4], 6);
			// EMA(3), k = 0.5, seeded with the first close: 10, 11, 11, 13, 15.
			Assert.Equal(15.0, strategy.Ema[4], 6);

			// Run alone also points the price series at the bars.
			SmaStrategy runOnly = new SmaStrategy();
			runOnly.Run(MakeBars());
			Assert.Equal(closes, runOnly.Closes);
		}

		[Fact]
		public void ColumnReadsSmaOnItsOwnInput()
		{
			SmaColumn column = new SmaColumn();
			Bars bars = MakeBars();
			column.Input = bars;
			// A column has no bar loop, so the current bar is set to the last index (4) before
			// reading index 0.
			bars.CurrentBar = closes.Length - 1;

			Assert.Equal((11 + 15 + 17) / 3.0, column.SMA(3)[0], 6);
			// SMA(2) on the last bar uses only the closes 15 and 17, giving 16.
			Assert.Equal((15 + 17) / 2.0, column.SMA(2)[0], 6);
		}

		[Fact]
		public void SerializablePenAndFontRoundTripThroughXml()
		{
			Pen pen = new Pen(Color.Red, 3);
			pen.DashStyle = DashStyle.Dash;
			SerializablePen back = RoundTrip(SerializablePen.FromPen(pen));
			Pen restored = SerializablePen.ToPen(back);
			Assert.Equal(Color.Red.ToArgb(), restored.Color.ToArgb());
			Assert.Equal(3f, restored.Width);
			Assert.Equal(DashStyle.Dash, restored.DashStyle);

			Font font = new Font(FontFamily.GenericSansSerif, 11f, FontStyle.Bold);
			Font restoredFont = SerializableFont.ToFont(RoundTrip(SerializableFont.FromFont(font)));
			Assert.Equal(font.FontFamily.Name, restoredFont.FontFamily.Name);
			Assert.Equal(11f, restoredFont.Size);
			Assert.Equal(FontStyle.Bold, restoredFont.Style);
		}

		[Fact]
		public void PenPreviewIsDrawnInTheMiddleOfItsBox()
		{
			using (Bitmap bitmap = new Bitmap(60, 60))
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.White);
				// Box at (10, 30), 40 x 16: the line one pixel below its middle, y = 30 + 8 + 1.
				new PenEditor().PaintValue(new System.Drawing.Design.PaintValueEventArgs(null, new Pen(Color.Red), graphics, new Rectangle(10, 30, 40, 16)));
				// x = 30 lies inside the box, which spans x 10 to 49, and y = 39 is the preview
				// line.
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 39).ToArgb());
				// Row 9 is above the box.
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(30, 9).ToArgb());
				// Column 55 is to the right of the box.
				Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(55, 39).ToArgb());
			}
		}

		private static T RoundTrip<T>(T value)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, value);
			// Deserialize returns object, so the result is cast back to T.
			return (T)serializer.Deserialize(new StringReader(writer.ToString()));
		}
	}
}
