using System;
using System.Drawing;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using SolraRia;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A platform hands an indicator its chart; the price panel scales to the
	/// indicator, maps values to y and bars to x, and paints the indicator's chart objects.
	/// Painting goes into a Bitmap; no window is shown.
	/// </summary>
	public class ChartTests
	{
		static readonly DateTime Start = new DateTime(2026, 3, 2, 9, 30, 0);

		/// <summary>Canvas of a 300x200 chart: CanvasLeft 5, CanvasRight 250, CanvasBottom 125.</summary>
		static readonly Rectangle Canvas = new Rectangle(5, 0, 245, 125);

		/// <summary>Five bars 0..4 in view, 10 px apart.</summary>
		static ChartControl NewChart()
		{
			ChartControl chart = new ChartControl();
			chart.SetSize(new Size(300, 200));
			chart.BarSpace = 10;
			chart.FirstBarPainted = 0;
			chart.LastBarPainted = 4;
			chart.BarsPainted = 5;
			return chart;
		}

		static Bitmap Paint(ChartControl chart)
		{
			Bitmap bitmap = new Bitmap(300, 200);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				chart.Panels[0].DoPaint(g, Canvas);
			}
			return bitmap;
		}

		[Fact]
		public void PlatformChartMapsValuesToYAndBarsToX()
		{
			IndicatorsEntry entry = new IndicatorsEntry();
			entry.Init("NinjaTrader");
			int id = entry.CreateIndicator("SMA");
			entry.SetPropertyInt(id, "Period", 2);
			entry.Setup(id, "ES", 0.25, 50, "Minute", 1);
			ChartControl chart = NewChart();
			Assert.Equal(0, entry.SetChartControl(id, chart));
			for (int i = 0; i < 5; i++)
				entry.Bar(id, i + 1, Start.AddMinutes(i), 10 + i, 11 + i, 9 + i, 10 + i, 100, 1);
			Bars bars = chart.Bars[0];
			Assert.Equal(5, bars.Count);
			Paint(chart).Dispose();

			// The scale is the SMA's own range plus 5% each side: its highest value sits
			// 1/22 of the height below the top, its lowest 1/22 above the bottom.
			double low = entry.GetSeriesValue(id, "Value", 4), high = entry.GetSeriesValue(id, "Value", 0);
			Assert.Equal(125 - 119, chart.GetYByValue(bars, high));
			Assert.Equal(125 - 5, chart.GetYByValue(bars, low));
			// The last bar sits at CanvasRight - half the paint width (3 / 2), each earlier one
			// BarSpace further left; by time it is the same bar.
			Assert.Equal(249, chart.GetXByBarIdx(bars, 4));
			Assert.Equal(209, chart.GetXByBarIdx(bars, 0));
			Assert.Equal(229, chart.GetXByTime(Start.AddMinutes(2)));
			Assert.Equal(Start.AddMinutes(4), chart.LastBarTimePainted);
			entry.DestroyIndicator(id, 0);
		}

		/// <summary>Plots the closes; on bar 4 draws a blue line from bar 0 at 10 to bar 4 at 14 and a red X at bar 2, 11.</summary>
		class Drawer : Indicator
		{
			protected override void OnBarUpdate()
			{
				Value.Set(Close[0]);
				if (CurrentBar == 4)
				{
					DrawLine("line", 4, 10, 0, 14, Color.Blue);
					DrawText("text", "X", 2, 11, Color.Red);
				}
			}
		}

		static int Count(Bitmap bitmap, Rectangle box, Func<Color, bool> match)
		{
			int n = 0;
			for (int x = box.Left; x < box.Right; x++)
				for (int y = box.Top; y < box.Bottom; y++)
					if (match(bitmap.GetPixel(x, y)))
						n++;
			return n;
		}

		[Fact]
		public void DrawLineAndDrawTextPaintWhereTheirBarsAndValuesMap()
		{
			ChartControl chart = NewChart();
			Drawer drawer = new Drawer();
			Bars bars = new Bars(new VIXLib.BarDataImp());
			drawer.Input = bars;
			drawer.SetChartControl(chart);
			chart.indicators.Add(drawer);
			for (int i = 0; i < 5; i++)
			{
				((VIXLib.BarDataImp)bars.Input).AddBarExternal(i + 1, Start.AddMinutes(i), 10 + i, 11 + i, 9 + i, 10 + i, 100);
				drawer.Update();
			}

			Assert.Equal(2, chart.ChartObjects.Count);
			ChartLine line = (ChartLine)chart.ChartObjects[0];
			Assert.Equal(0, line.Bar);
			Assert.Equal(4, line.EndBar);
			Assert.Equal(2, ((ChartText)chart.ChartObjects[1]).Bar);

			using (Bitmap bitmap = Paint(chart))
			{
				// Scale 9.8..14.2 over 125 px: the line's midpoint (bar 2, value 12) is at (229, 63),
				// the text's centre (bar 2, value 11) at (229, 91).
				Assert.True(Count(bitmap, new Rectangle(226, 60, 7, 7), c => c.B > 150 && c.R < 150) > 0);
				Assert.True(Count(bitmap, new Rectangle(219, 81, 21, 21), c => c.R > 150 && c.G < 120 && c.B < 120) > 0);
				// Nothing red or blue far from both.
				Assert.Equal(0, Count(bitmap, new Rectangle(5, 100, 60, 25), c => c.R < 200 || c.B < 200));
			}
		}
	}
}
