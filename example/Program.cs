using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using SolraRia;

namespace Example
{
	/// <summary>
	/// Does a charting platform's part: creates the entry, runs one indicator over a bars file
	/// (time,open,high,low,close,volume) and prints what the platform reads back.
	/// Usage: Example.exe INDICATOR BARS.csv [NAME=VALUE ...] [SERIES ...]
	/// NAME=VALUE sets a property (a number with a '.' as double, a whole number as int,
	/// true/false as bool, anything else as string). SERIES are the series printed for each bar
	/// ("Value", "Values:1", "Avg", ...); without any, "Values:0".
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.Error.WriteLine("usage: Example.exe INDICATOR BARS.csv [NAME=VALUE ...] [SERIES ...]");
				return 2;
			}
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
			for (int i = 2; i < args.Length; i++)
			{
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

			entry.Setup(id, "ES", 0.25, 50.0, "Minute", 5);
			Console.WriteLine("time,close," + string.Join(",", series.ToArray()));
			int barNo = 0;
			foreach (string line in File.ReadAllLines(args[1]))
			{
				string[] f = line.Split(',');
				DateTime time;
				if (f.Length < 6 || !DateTime.TryParseExact(f[0], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
					continue;
				double close = Num(f[4]);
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
			entry.DestroyIndicator(id, 0);
			entry.DeInit();
			return 0;
		}

		private static void PrintDrawObjects(IndicatorsEntry entry, int id)
		{
			long tag;
			while ((tag = entry.GetDrawObjects(id)) != 0)
			{
				int type = entry.GetDrawObjectType(id, tag);
				int text = -1, bar = 0, bar2 = 0, color = 0, color2 = 0, font = -1, hAlign = 0, vAlign = 0;
				int frame = 0, direction = 0, width = 0, mode = 0, style = 0, subject = -1;
				double price = 0, price2 = 0, size = 0;
				switch (type)
				{
					case 1:
					case 7:
						entry.GetDraw_Line(id, tag, ref bar, ref price, ref bar2, ref price2, ref width, ref color, ref style);
						Console.WriteLine("line: bars ago {0}..{1}, price {2}..{3}, colour {4}", bar, bar2, price, price2, Colour(color));
						break;
					case 2:
						entry.GetDraw_Text(id, tag, ref text, ref bar, ref price, ref color, ref font, ref size, ref hAlign, ref vAlign);
						Console.WriteLine("text: \"{0}\", bars ago {1}, price {2}, colour {3}", Text(entry, id, text), bar, price, Colour(color));
						break;
					case 3:
						entry.GetDraw_Marker(id, tag, ref text, ref bar, ref price, ref color, ref font, ref size, ref frame, ref color2, ref direction, ref width, ref mode);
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
			return c >= -1 && c <= 8 ? "palette " + c : "#" + c.ToString("X6");
		}

		private static double Num(string s)
		{
			return double.Parse(s, CultureInfo.InvariantCulture);
		}
	}
}
