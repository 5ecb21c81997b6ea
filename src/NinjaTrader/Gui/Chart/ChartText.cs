/*
 * Places a text label on a chart panel at a bar and a price, optionally with a translucent
 * background box and a border, and supports cloning and XML serialization. GetTextBounds lays the
 * text out as a graphics path anchored at the bar's x and the value's y to get a padded rectangle.
 * Both hit-testing and painting use that rectangle. Background color and alpha are stored
 * separately and combined into the background brush whenever either changes. Colors, font and pen
 * are serialized through companion properties, while the drawing objects themselves are excluded
 * from XML.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Gui.Design;

namespace NinjaTrader.Gui.Chart
{
	public class ChartText : ChartObject, ICloneable
	{
		/// <summary>
		/// Background opacity for Color.FromArgb, which throws for values outside 0 to 255.
		/// Starting at 0 keeps the background hidden once BackColor is applied.
		/// </summary>
		private int alpha = 0;
		private System.Drawing.Color backColor = System.Drawing.Color.Blue;
		private SolidBrush backBrush = new SolidBrush(System.Drawing.Color.Blue);
		private System.Drawing.Font font = new System.Drawing.Font("Arial", 8f);
		private System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromKnownColor(KnownColor.Blue), 0f);
		private StringFormat stringFormat = new StringFormat();
		private string text = string.Empty;
		private SolidBrush textBrush = new SolidBrush(System.Drawing.Color.Black);
		private int padding = 2;

		public ChartText()
		{
			// Centred alignment makes the anchor x the horizontal middle of the text.
			stringFormat.Alignment = StringAlignment.Center;
		}

		public ChartText(int panel, string text, DateTime time, double value) : base(panel, time, value)
		{
			stringFormat.Alignment = StringAlignment.Center;
			this.text = text;
		}

		public ChartText(int panel, string text, int bar, double value) : base(panel, bar, value)
		{
			stringFormat.Alignment = StringAlignment.Center;
			this.text = text;
		}

		public object Clone()
		{
			// The copy is built by bar index, and it shares the same Font and Pen instances rather
			// than copies of them.
			ChartText copy = new ChartText(Panel, Text, Bar, Value);
			copy.Alignment = Alignment;
			copy.Alpha = Alpha;
			copy.BackColor = BackColor;
			copy.Color = Color;
			copy.Font = Font;
			copy.Pen = Pen;
			return copy;
		}

		internal RectangleF GetTextBounds(ChartControl chartControl)
		{
			GraphicsPath path = new GraphicsPath();
			ChartPanel chartPanel = chartControl.Panels[Panel];
			// The font height is passed as the size, and the origin is raised by half of it so the
			// text is vertically centred on the value's y.
			path.AddString(Text, Font.FontFamily, (int)Font.Style, Font.GetHeight(),
				new Point(chartControl.GetXByBarIdx(bars, Bar), chartPanel.ValueToY(Value) - (int)(font.GetHeight() / 2f)),
				stringFormat);
			RectangleF bounds = path.GetBounds();
			// Padding is added above and below, and the top also moves up by the pen width; the
			// horizontal extent is left as laid out.
			return new RectangleF(bounds.X, bounds.Y - padding - Pen.Width, bounds.Width, bounds.Height + 2 * padding);
		}

		protected internal override bool IsOutlineVisible(ChartControl chartControl, int x, int y)
		{
			RectangleF bounds = GetTextBounds(chartControl);
			// Edges are inclusive, so a click exactly on the box border counts as a hit.
			return bounds.X <= x && x <= bounds.X + bounds.Width && bounds.Y <= y && y <= bounds.Y + bounds.Height;
		}

		protected internal override void Plot(ChartControl chartControl, Graphics graphics, bool outline)
		{
			ChartPanel chartPanel = chartControl.Panels[Panel];
			RectangleF bounds = GetTextBounds(chartControl);
			// The background is filled only when its brush has some opacity, and the border is
			// drawn only when the pen has width.
			if (backBrush.Color.A > 0)
				graphics.FillRectangle(backBrush, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
			if (Pen.Width > 0f)
				graphics.DrawRectangle(Pen, (int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
			// The text is drawn at the same anchor GetTextBounds uses, so it lines up with the
			// box.
			graphics.DrawString(text, font, textBrush, (float)chartControl.GetXByBarIdx(bars, Bar),
				(float)(chartPanel.ValueToY(Value) - (int)(font.GetHeight() / 2f)), stringFormat);
			if (outline)
			{
				// The outline is shown as four 6-pixel black squares centred on the box corners.
				graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Black), bounds.X - 3f, bounds.Y - 3f, 6f, 6f);
				graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Black), bounds.X - 3f, bounds.Y + bounds.Height - 3f, 6f, 6f);
				graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Black), bounds.X + bounds.Width - 3f, bounds.Y - 3f, 6f, 6f);
				graphics.FillRectangle(new SolidBrush(System.Drawing.Color.Black), bounds.X + bounds.Width - 3f, bounds.Y + bounds.Height - 3f, 6f, 6f);
			}
		}

		public StringAlignment Alignment
		{
			get { return stringFormat.Alignment; }
			set { stringFormat.Alignment = value; }
		}

		public int Alpha
		{
			get { return alpha; }
			set
			{
				alpha = value;
				// Reassigning the current color rebuilds the background brush with the new alpha.
				BackColor = BackColor;
			}
		}

		[XmlIgnore]
		public System.Drawing.Color BackColor
		{
			get { return backColor; }
			set
			{
				backColor = value;
				backBrush.Color = System.Drawing.Color.FromArgb(Alpha, value);
			}
		}

		public string BackColorSerialize
		{
			get { return SerializableColor.ToString(BackColor); }
			set { BackColor = SerializableColor.FromString(value); }
		}

		[XmlIgnore]
		public System.Drawing.Color Color
		{
			get { return textBrush.Color; }
			set { textBrush = new SolidBrush(value); }
		}

		public int ColorSerialize
		{
			// Serialized as one ARGB integer and restored with FromArgb, so the alpha survives the
			// round trip.
			get { return Color.ToArgb(); }
			set { Color = System.Drawing.Color.FromArgb(value); }
		}

		[XmlIgnore]
		public System.Drawing.Font Font
		{
			get { return font; }
			set { font = value; }
		}

		public SerializableFont FontSerializable
		{
			get { return SerializableFont.FromFont(Font); }
			set { Font = SerializableFont.ToFont(value); }
		}

		internal override string Name
		{
			get { return "Text"; }
		}

		[XmlIgnore]
		public System.Drawing.Pen Pen
		{
			get { return pen; }
			set { pen = value; }
		}

		public SerializablePen PenSerializable
		{
			get { return SerializablePen.FromPen(Pen); }
			set { Pen = SerializablePen.ToPen(value); }
		}

		public string Text
		{
			get { return text; }
			set { text = value; }
		}
	}
}
