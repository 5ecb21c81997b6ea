/*
 * Line describes a reference level and Plot describes the drawing settings of an indicator series.
 * Each keeps a GDI+ Pen that XML serialization skips and stores instead through a SerializablePen
 * property. Plot also holds a fill brush whose colour follows its pen, Max/Min limits and a plot
 * style.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;

namespace NinjaTrader.Gui.Chart
{
    public class Line : System.ICloneable
    {
        private Pen	    pen;
        private double	value;
        private string	name;

        public Line() : this(new Pen(Color.DarkGray), 0, "Line") {}
        public Line(Color color, double levelValue, string name) : this(new Pen(color), levelValue, name) {}
        public Line(Pen pen, double levelValue, string name) { this.name = name; this.pen = pen; this.value = levelValue; }

        public object Clone() { return null; }
        public override string ToString() { return "Line(" + Value + ")"; }

        public string		Name			{ get { return name; } set { name = value; } }
        [Browsable(false)]
        [XmlIgnore]
        public Pen			Pen				{ get { return pen; } set { pen = value; } }
        /// <summary>
        /// Converts on every read and write, so setting it replaces the Pen object rather than
        /// editing the existing one.
        /// </summary>
        public SerializablePen PenSerializable
        {
            get { return SerializablePen.FromPen(Pen); }
            set { Pen = SerializablePen.ToPen(value); }
        }
        [Description("The line value")]
        [RefreshProperties(RefreshProperties.All)]
        public double		Value			{ get { return value; } set { this.value = value; } }
    }
/* =================================================================================== *
 * Plot																				   *
 * =================================================================================== */
    public class Plot : System.ICloneable
    {
        private SolidBrush	brush	            = null;
        /// <summary>
        /// Max and Min start at the widest double range and change only through their setters.
        /// </summary>
        private double		max		            = double.MaxValue;
        private double		min		            = double.MinValue;
        private string		name	            = "Series";
        private Pen			pen		            = null;
        private PlotStyle	plotStyle			= PlotStyle.Line;

        /// <summary>
        /// Every constructor creates the brush, so FillBrush and the Pen setter can use it without
        /// a null check; the Pen-taking constructors read pen.Color and so need a non-null pen.
        /// </summary>
        public Plot()																{ brush = new SolidBrush(Color.Orange); pen = new Pen(Color.Orange); }
        public Plot(Color color, string name)										{ brush = new SolidBrush(color); this.name = name; pen = new Pen(color); }
        public Plot(Pen pen, string name)											{ brush = new SolidBrush(pen.Color); this.name = name; this.pen = pen; }
        public Plot(Color color, PlotStyle plotStyle, string name)					{ brush = new SolidBrush(color); this.name = name; pen = new Pen(color); this.plotStyle = plotStyle;}
        public Plot(Pen pen, PlotStyle plotStyle, string name)						{ brush = new SolidBrush(pen.Color); this.name = name; this.pen = pen; this.plotStyle = plotStyle;}

        public object Clone()
        {
            // Starts from a default Orange plot and overwrites each field. The brush takes the
            // source pen's colour, and the new pen copies only colour and width, so other pen
            // settings such as dash style are not carried over.
            Plot CloneReturn = new Plot();
            CloneReturn.brush.Color = Pen.Color;
            CloneReturn.max         = Max;
            CloneReturn.min         = Min;
            CloneReturn.name		= Name;
            CloneReturn.pen         = new Pen(Pen.Color, Pen.Width);
            CloneReturn.plotStyle   = PlotStyle;
            return CloneReturn;
        }

        public override string ToString() { return this.Name; }

        [XmlIgnore]
        [Browsable(false)]
        internal SolidBrush		FillBrush	{ get { return brush; } }
        [XmlIgnore]
        [Browsable(false)]
        public double			Max		{ get { return max; } set { max = value; } }
        [XmlIgnore]
        [Browsable(false)]
        public double			Min		{ get { return min; } set { min = value; } }
        public string			Name	{ get { return name; } set { name = value; } }
        [XmlIgnore]
        [Browsable(false)]
        public Pen				Pen
        { 
            get { return pen; } 
            // A null pen leaves the brush colour as it was; any other pen recolours the fill brush
            // to match, keeping fill and outline the same colour.
            set 
            { 
                pen = value; 
                if (pen != null) 
                    brush.Color = pen.Color; 
            } 
        }
        /// <summary>
        /// Like Line.PenSerializable, a write goes through the Pen setter, so the fill brush is
        /// recoloured too.
        /// </summary>
        public SerializablePen PenSerializable
        {
            get { return SerializablePen.FromPen(Pen); }
            set { Pen = SerializablePen.ToPen(value); }
        }
        [NinjaTrader.Gui.Design.DisplayName("Plot style")]
        [Description("Style of the series")]
        [RefreshProperties(RefreshProperties.All)]
        public PlotStyle PlotStyle {	get { return plotStyle; } set { plotStyle  = value; } }
    }
}
