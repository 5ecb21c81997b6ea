/*
 * Feeds one indicator through IndicatorsEntry in a fixed order: Init and SetDirectories,
 * CreateIndicator, a setter for each NAME=VALUE argument, Setup, an optional SetChartControl, then
 * one Bar call per accepted CSV line. Each Bar call is followed by a GetSeriesValue read for every
 * requested series. After the last bar it prints the draw objects and the bar colour, optionally
 * blocks in the chart window, and only then calls DestroyIndicator and DeInit. The id from
 * CreateIndicator is the handle that every later entry call shares.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using SolraRia;

namespace Example
{
	/// <summary>
	/// Does a charting platform's part: creates the entry, runs one indicator over a bars file
	/// (time,open,high,low,close,volume) and prints what the platform reads back.
	/// Usage: Example.exe INDICATOR BARS.csv [NAME=VALUE ...] [SERIES ...] [--chart]
	/// NAME=VALUE sets a property (a number with a '.' as double, a whole number as int,
	/// true/false as bool, anything else as string). SERIES are the series printed for each bar
	/// ("Value", "Values:1", "Avg", ...); without any, "Values:0". --chart hands the indicator a
	/// chart and shows it in a window until that is closed.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Windows Forms needs a single-threaded apartment on the thread that runs the chart
		/// window.
		/// </summary>
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: Example.exe INDICATOR BARS.csv [NAME=VALUE ...] [SERIES ...] [--chart]");
				return 2;
			}
			// Both folders are made beside the executable; CreateDirectory leaves existing ones
			// alone, so reruns reuse them.
			string home = AppDomain.CurrentDomain.BaseDirectory;
			string installDir = Path.Combine(home, "install");
			string userDir = Path.Combine(home, "user");
			Directory.CreateDirectory(installDir);
			Directory.CreateDirectory(Path.Combine(userDir, "log"));

			IndicatorsEntry entry = new IndicatorsEntry();
			entry.Init("NinjaTrader");
			entry.SetDirectories(installDir, userDir);
			int id = entry.CreateIndicator(args[0]);
			if (id < 0)
			{
				Console.Error.WriteLine("cannot create " + args[0]);
				return 1;
			}

			List<string> series = new List<string>();
			ChartControl chart = null;
			for (int i = 2; i < args.Length; i++)
			{
				if (args[i] == "--chart")
				{
					chart = new ChartControl();
					continue;
				}
				// Only the first '=' splits, so a=b=c sets property a to b=c; an argument without
				// '=' names a series.
				int eq = args[i].IndexOf('=');
				if (eq < 0)
				{
					series.Add(args[i]);
					continue;
				}
				string name = args[i].Substring(0, eq), value = args[i].Substring(eq + 1);
				int n;
				double d;
				bool b;
				// Int is tried first, so 5 goes to SetPropertyInt but 5.0 or 1e3 goes to
				// SetPropertyDouble; bool.TryParse ignores case, so True is also a bool.
				if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out n))
					entry.SetPropertyInt(id, name, n);
				else if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					entry.SetPropertyDouble(id, name, d);
				else if (bool.TryParse(value, out b))
					entry.SetPropertyBool(id, name, b);
				else
					entry.SetPropertyString(id, name, value);
			}
			if (series.Count == 0)
				series.Add("Values:0");

			// Instrument and period are fixed here, whatever the bars file holds.
			entry.Setup(id, "ES", 0.25, 50.0, "Minute", 5);
			if (chart != null)
				entry.SetChartControl(id, chart);
			Console.WriteLine("time,close," + string.Join(",", series.ToArray()));
			int barNo = 0;
			foreach (string line in File.ReadAllLines(args[1]))
			{
				string[] f = line.Split(',');
				DateTime time;
				// A line with fewer than six fields, or a time not exactly in yyyy-MM-dd HH:mm
				// such as a header, is skipped without taking a bar number. A bad number in an
				// accepted line makes Num throw and ends the run.
				if (f.Length < 6 || !DateTime.TryParseExact(f[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
					continue;
				double close = Num(f[4]);
				// The volume is truncated by the cast: 1234.9 becomes 1234.
				entry.Bar(id, ++barNo, time, Num(f[1]), Num(f[2]), Num(f[3]), close, (int)Num(f[5]), 1);
				List<string> cells = new List<string>();
				cells.Add(time.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture));
				cells.Add(close.ToString(CultureInfo.InvariantCulture));
				foreach (string s in series)
					cells.Add(entry.GetSeriesValue(id, s, 0).ToString("0.####", CultureInfo.InvariantCulture));
				Console.WriteLine(string.Join(",", cells.ToArray()));
			}

			PrintDrawObjects(entry, id);
			int color = 0;
			entry.GetBarColor(id, ref color);
			Console.WriteLine("bar colour: " + Colour(color));
			// Application.Run blocks until the window is closed, so the indicator is destroyed
			// only after that.
			if (chart != null)
				ShowChart(chart, args[0]);
			entry.DestroyIndicator(id, 0);
			entry.DeInit();
			return 0;
		}

		/// <summary>
		/// The platform's chart window: a Form holding the chart's panel. Each Paint lets the price
		/// panel scale itself and paint the indicator's Plot and its chart objects, then paints
		/// the bars as candles on the same scale.
		/// </summary>
		private static void ShowChart(ChartControl chart, string title)
		{
			Form form = new Form();
			form.Text = title;
			form.ClientSize = new Size(800, 500);
			chart.BarWidth = 2;
			chart.BarSpace = 9;
			chart.ChartPanel.Dock = DockStyle.Fill;
			chart.ChartPanel.BackColor = Color.White;
			chart.ChartPanel.Paint += delegate(object sender, PaintEventArgs e)
			{
				Bars bars = chart.Bars[0];
				chart.SetSize(chart.ChartPanel.ClientSize);
				// The view is recomputed on each paint and ends at the last bar. A canvas 720 wide
				// with BarSpace 9 fits 80 bars, so 200 bars show indices 120 to 199; with no bars
				// LastBarPainted is -1 and nothing is drawn.
				chart.LastBarPainted = bars.Count - 1;
				chart.BarsPainted = Math.Min(bars.Count, (chart.CanvasRight - chart.CanvasLeft) / chart.BarSpace);
				chart.FirstBarPainted = chart.LastBarPainted - chart.BarsPainted + 1;
				chart.Panels[0].DoPaint(e.Graphics, new Rectangle(chart.CanvasLeft, 0, chart.CanvasRight - chart.CanvasLeft, chart.CanvasBottom));
				for (int i = chart.FirstBarPainted; i <= chart.LastBarPainted; i++)
				{
					IBar bar = bars.Get(i);
					int y = chart.GetYByValue(bars, bar.High);
					// The candle's height is the pixel distance from the high's y down to the
					// low's y.
					chart.ChartStyle.PaintBar(e.Graphics, Color.Empty, bar, chart.GetXByBarIdx(bars, i), y, chart.GetYByValue(bars, bar.Low) - y, chart.BarWidth);
				}
			};
			form.Controls.Add(chart.ChartPanel);
			Application.Run(form);
		}

		private static void PrintDrawObjects(IndicatorsEntry entry, int id)
		{
			long tag;
			// Each call yields the next object's tag; a tag of 0 ends the loop.
			while ((tag = entry.GetDrawObjects(id)) != 0)
			{
				int type = entry.GetDrawObjectType(id, tag);
				// The string ids start at -1, which Text turns into an empty string when a getter
				// leaves them unset.
				int text = -1, bar = 0, bar2 = 0, color = 0, color2 = 0, font = -1, hAlign = 0, vAlign = 0;
				int frame = 0, direction = 0, width = 0, mode = 0, style = 0, subject = -1;
				double price = 0, price2 = 0, size = 0;
				switch (type)
				{
					case 1:
						entry.GetDraw_Line(id, tag, ref bar, ref price, ref bar2, ref price2, ref width, ref color, ref style);
						Console.WriteLine("line: bars ago {0}..{1}, price {2}..{3}, colour {4}", bar, bar2, price, price2, Colour(color));
						break;
					case 2:
						entry.GetDraw_Text(id, tag, ref text, ref bar, ref price, ref color, ref font, ref size, ref hAlign, ref vAlign);
						Console.WriteLine("text: \"{0}\", bars ago {1}, price {2}, colour {3}", Text(entry, id, text), bar, price, Colour(color));
						break;
					case 3:
						entry.GetDraw_Marker(id, tag, ref text, ref bar, ref price, ref color, ref font, ref size, ref frame, ref color2, ref direction, ref width, ref mode);
						// Markers print their second colour, and a direction of 0 or less reads as
						// down.
						Console.WriteLine("marker: \"{0}\", bars ago {1}, price {2}, colour {3}, {4}", Text(entry, id, text), bar, price, Colour(color2), direction > 0 ? "up" : "down");
						break;
					case 4:
						entry.GetDraw_Rectangle(id, tag, ref bar, ref price, ref bar2, ref price2, ref width, ref color);
						Console.WriteLine("rectangle: bars ago {0}..{1}, price {2}..{3}, colour {4}", bar, bar2, price, price2, Colour(color));
						break;
					case 5:
						entry.GetObject_PlaySound(id, tag, ref text);
						Console.WriteLine("sound: \"{0}\"", Text(entry, id, text));
						break;
					case 6:
						entry.GetObject_Alert(id, tag, ref text, ref color, ref color2, ref subject);
						Console.WriteLine("alert: \"{0}\", colours {1} on {2}", Text(entry, id, text), Colour(color), Colour(color2));
						break;
					default:
						Console.WriteLine("object of type " + type);
						break;
				}
			}
		}

		private static string Text(IndicatorsEntry entry, int id, int strId)
		{
			return strId < 0 ? "" : entry.GetString(id, strId);
		}

		/// <summary>Palette codes -1..8 as the entry hands them out, else RGB.</summary>
		private static string Colour(int c)
		{
			// 255 prints as #0000FF and 5 as palette 5; a code below -1 gives eight hex digits, so
			// -2 prints as #FFFFFFFE.
			return c >= -1 && c <= 8 ? "palette " + c : "#" + c.ToString("X6");
		}

		private static double Num(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
