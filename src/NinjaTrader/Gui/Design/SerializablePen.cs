/*
 * Wraps a System.Drawing Pen so that its color, dash style and width can be read and written as
 * plain properties, with the color carried as a string through SerializableColor. FromPen copies
 * those three values into a new wrapper built over a default black pen, and ToPen builds a fresh
 * Pen from them. The properties read and write the wrapped pen directly.
 */
#region Using declarations
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

#endregion

namespace NinjaTrader.Gui.Design
{
	public class SerializablePen
	{
		private Pen pen;
		
		public SerializablePen()
		{
			pen  = new Pen(System.Drawing.Color.Black);
		}
		
		public static SerializablePen FromPen(Pen pen)
		{
			SerializablePen serializablePen = new SerializablePen();	
			serializablePen.Color     = SerializableColor.ToString(pen.Color);
			serializablePen.DashStyle = pen.DashStyle;
			serializablePen.Width     = pen.Width;
			return serializablePen;
		}
		
		public static Pen ToPen(SerializablePen serializablePen)
		{
			Pen pen       = new Pen(SerializableColor.FromString(serializablePen.Color), serializablePen.Width);
			pen.DashStyle = serializablePen.DashStyle;
			return pen;
		}

		public string Color
		{
			get { return SerializableColor.ToString(pen.Color); }
			set { pen.Color = SerializableColor.FromString(value); } 
		}
	
		public DashStyle DashStyle
		{
			get { return pen.DashStyle; }
			set { pen.DashStyle = value; } 
		}

		public float Width
		{
			get { return pen.Width; }
			set { pen.Width = value; } 
		}
	}
}
