/*
 * Abstract base for bar painting styles. It holds a border pen and up/down colours, and leaves bar
 * width and painting to subclasses. Each colour is exposed as a Color property that XML
 * serialization skips, and as a string twin that XML serialization reads and writes through
 * SerializableColor.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Design;

namespace NinjaTrader.Gui.Chart
{
    public abstract class ChartStyle : System.ICloneable
    {
        public int			BarWidthUI      = 4;

        internal Pen	    borderPen;
        private Color	    downColor;
        private Color	    upColor;

        protected ChartStyle()
        {
            borderPen = new Pen(Color.Black, 1);
            downColor = Color.Red;
            upColor = Color.LightGreen;
        }

        public object Clone()
        {
            // The copy is created from the subclass's own assembly by full type name, so each
            // subclass needs a public parameterless constructor. Only the two colours carry over,
            // and they are read through the virtual properties. The border pen is reset to black
            // with width 1.
            ChartStyle CloneReturn = (ChartStyle)GetType().Assembly.CreateInstance(GetType().FullName);
            CloneReturn.borderPen	= new Pen(Color.Black);
            CloneReturn.downColor   = DownColor;
            CloneReturn.upColor		= UpColor;
            return CloneReturn;
        }

        public abstract int GetBarPaintWidth(int barWidth);
        public abstract void PaintBar(Graphics graphics, Color barColor, IBar bar, int x, int y, int height, int barWidth);

        [XmlIgnore]
        public virtual Color DownColor { get { return downColor; } set { downColor = value; } }
        public string DownColorSerialize
        {
            get { return SerializableColor.ToString(downColor); }
            set { downColor = SerializableColor.FromString(value); }
        }

        [XmlIgnore]
        public virtual Color UpColor { get { return upColor; } set { upColor = value; } }
        public string UpColorSerialize
        {
            get { return SerializableColor.ToString(upColor); }
            set { upColor = SerializableColor.FromString(value); }
        }
    }
}
