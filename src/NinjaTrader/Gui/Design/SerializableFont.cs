using System;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// Helper class for serializing System.Drawing.Font objects.
	/// </summary>
	public class SerializableFont
	{
		private Font		font;
		private string		fontFamily;
		private float		size;
		private FontStyle	style;
		
		#region Properties

		/// <summary>
		/// Gets os sets the Font to FontFamily represented by the string value.
		/// </summary>
		public string FontFamily
		{
			get {return fontFamily;}
			set {fontFamily = value;}
		}	
		
		/// <summary>
		/// Gets os sets the Font to Size represented by the string value.
		/// </summary>
		public float Size
		{
			get {return size;}
			set {size = value;}
		}		

		/// <summary>
		/// Gets os sets the Font to FontStyle represented by the string value.
		/// </summary>
		public FontStyle Style
		{
			get {return style;}
			set {style = value;}
		}
		#endregion
	
		#region Methods

		/// <summary>
		/// Constructor.
		/// </summary>
		public SerializableFont()
		{
			// The default is Arial 8 Regular. FromFont changes the family, size and style but not
			// this font field.
			this.font 		= new Font("Arial", 8);
			this.fontFamily = "Arial";
			this.size 		= 8;
			this.style		= FontStyle.Regular;
		}
		
		/// <summary>
		/// Constructs a new serializable font from a font.
		/// </summary>
		/// <returns>New SerializableFont from a given Font</returns>
		public static SerializableFont FromFont(Font font)
		{
			SerializableFont	newFont	= new SerializableFont();
		
			newFont.FontFamily	= font.FontFamily.Name;
			newFont.Style		= font.Style;
			newFont.Size		= font.Size;

			return newFont;
		}
		
		/// <summary>
		/// Constructs a new Font from a serializable font.
		/// </summary>
		/// <returns>New Font from a given SerializableFont</returns>
		public static Font FromString(string name)
		{
			// The expected format is what ToString writes:
			// "family:size:bold:italic:strikeout:underline". For example,
			// "Arial:8:True:False:False:False" gives Arial 8 Bold. With fewer than six parts this
			// throws, and a family name containing ':' is split wrongly.
			string[]	parts	= name.Split(new Char[] {':'});
			
			FontStyle	style = new FontStyle();
			style = FontStyle.Regular;
			
			// Each flag must parse with Convert.ToBoolean, for example "True" or "False". Anything
			// else throws FormatException.
			if (Convert.ToBoolean(parts[2])) style |= FontStyle.Bold;
			if (Convert.ToBoolean(parts[3])) style |= FontStyle.Italic;
			if (Convert.ToBoolean(parts[4])) style |= FontStyle.Strikeout;
			if (Convert.ToBoolean(parts[5])) style |= FontStyle.Underline;

			// The size is parsed with the invariant culture to match ToString, so "8.25" reads the
			// same in every locale.
			return new Font(parts[0], Convert.ToSingle(parts[1], CultureInfo.InvariantCulture), style);
		}

		/// <summary>
		/// Constructs a new Font from a serializable font.
		/// </summary>
		/// <returns>New Font from a given SerializableFont</returns>
		public static Font ToFont(SerializableFont serializableFont)
		{
			return new Font(serializableFont.FontFamily, serializableFont.Size, serializableFont.Style);
		}

		/// <summary>
		/// Converts a Font to a FontString for serialization.
		/// </summary>
		public static string ToString(Font font)
		{
			// The size is written with the invariant culture, so the string reads back with
			// FromString in any locale.
			return font.FontFamily.Name + ":" + Convert.ToString(font.Size, CultureInfo.InvariantCulture) + ":"  + font.Bold + ":" + font.Italic + ":" + font.Strikeout + ":" + font.Underline;
		}

		#endregion
	}
}
