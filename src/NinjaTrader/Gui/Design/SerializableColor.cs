using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

using System.Xml.Serialization;

using NinjaTrader.Gui;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// Provides ability to serialize custom properties in an Indicator / Strategy.
	/// </summary>
	public sealed class SerializableColor
	{	
		/// <summary>
		/// FromString method
		/// </summary>
		public static Color FromString(string colorName)
		{
			// Color.Empty has no name, so ToString writes it as "x:0"; it is mapped back to
			// Color.Empty here rather than parsed as hex.
			if (colorName == "x:0")
				return Color.Empty;
			// colorName must be at least two characters, or Substring throws. "x:ff0000ff" parses
			// as alpha ff, red 00, green 00, blue ff.
			if (colorName.Substring(0,2) == "x:")
				return Color.FromArgb(Convert.ToInt32(colorName.Substring(2),16));	

			// Any other two-character prefix, such as "n:", is skipped and the rest is read as a
			// colour name.
			return Color.FromName(colorName.Substring(2));
		}

		/// <summary>
		/// ToString method
		/// </summary>
		public static string ToString(Color color)
		{
			if (color.IsNamedColor)
				return "n:" + color.Name;

			// For unnamed colours Name holds the ARGB value in hex, which FromString reads back.
			return "x:" + color.Name;
		}
	}
}
