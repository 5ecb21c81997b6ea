/*
 * Plots a MACD value as a coloured histogram and a coloured line, with bands set at a number of
 * standard deviations around the MACD average and a translucent fill between them. OnBarUpdate
 * does the per-bar work only after a licence check. That work writes the MACD value and the bands
 * into data series, then hands the MACD value and a colour to two PlotRenderer objects that the
 * first licensed bar creates. Plot draws in a fixed order: histogram bars through
 * PaintHistogramBar, then the base plots, then the MACD line renderer, then the band fill.
 * GetMinMaxValues sizes the chart scale to the MACD line and both bands over the visible bars.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    [Description("compilation of MACD and BB Bands in one indicator")]
    [Gui.Design.DisplayName(" VZ MACD BB")]
    public class MACDBB3 : Indicator
    {
        #region Variables

        private int fastLen = 12;
        /// <summary>
        /// Only the colour of each of the three pens reaches the renderers. Their width of 3 is not
        /// passed on.
        /// </summary>
        private Pen penDown = new Pen(Color.Red, 3);
        private Pen penUp = new Pen(Color.Green, 3);
        private Pen penChanging = new Pen(Color.Yellow, 3);
        private int slowLen = 26;
        /// <summary>
        /// Read through Length and used twice: as the MACD smoothing period and as the StdDev
        /// period for the bands.
        /// </summary>
        private int priceLen = 10;
        /// <summary>
        /// Band width in standard deviations. The StDv setter keeps it at 0.1 or more.
        /// </summary>
        private double stDv = 1;
        /// <summary>
        /// Holds the MACD value for each bar. It is not one of the Values plots, so it shows on the
        /// chart only through the renderers.
        /// </summary>
        private DataSeries macdLine;

        #endregion

        #region Methods

        protected override void Initialize()
        {
            Name = "VZ MACD BB";
            macdLine = new DataSeries(this);
            // The plot order fixes the Values indexes: 0 is BB_Low, 1 is BB_High, 2 is the
            // histogram and 3 is the MACD line. The properties and the renderers rely on these
            // indexes.
            Add(new Plot(Color.Blue, PlotStyle.Line, "Low"));
            Add(new Plot(Color.Red, PlotStyle.Line, "High"));
            Add(new Plot(new Pen(Color.Red, 4), PlotStyle.Bar, "Histogram"));
            Add(new Plot(new Pen(Color.Red, 3), PlotStyle.Line, "Macd"));
            Add(new Line(Color.DarkGray, 0, "ZeroLine"));
        }

        /// <summary>
        /// Both stay null until the first licensed bar. Plot and HistogramColor test for null
        /// before using them.
        /// </summary>
        private PlotRendering.PlotRenderer colorSeries;
        private PlotRendering.PlotRenderer macdSeries;

        protected override void OnBarUpdate()
        {
            if (!CheckLicense("Final", "ValueZone", "licensing@valuevendor.example", "www.valuevendor.example", 1.0))
            {
                return;
            }
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The work of a licensed bar: the MACD line, its bands and the bar colours.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
                // The renderers are built here on first use rather than in Initialize. colorSeries
                // draws plot 2 in the Custom style, so each bar is painted by PaintHistogramBar.
                // macdSeries draws plot 3 in its default style.
                if (colorSeries == null)
                {
                    colorSeries = new PlotRendering.PlotRenderer(this, Values[2], Plots[2]);
                    colorSeries.renderStyle = PlotType.Custom;
                    colorSeries.markerHandler = PaintHistogramBar;

                    macdSeries = new PlotRendering.PlotRenderer(this, Values[3], Plots[3]);
                }
                // Bar 0 has no previous MACD value for the rising/falling test, so it gets zeros
                // instead.
                if (CurrentBar > 0)
                {
                    MACDLine.Set(MACD(fastLen, slowLen, Length)[0]);
                    double m = MACD(fastLen, slowLen, Length).Avg[0];
                    double s = StdDev(MACD(fastLen, slowLen, Length), Length)[0];
                    // The bands sit around the MACD average, not around the MACD line. With m =
                    // 0.5, s = 0.2 and stDv = 1 they are 0.3 and 0.7.
                    BB_Low.Set(m - (s * stDv));
                    BB_High.Set(m + (s * stDv));

                    Pen color;
                    // Rising and above the upper band gives the up colour, falling and below the
                    // lower band gives the down colour, and anything else gives the changing
                    // colour. For example, MACD 0.8 after 0.75 with an upper band of 0.7 is up.
                    if (MACDLine[0] > MACDLine[1] && MACDLine[0] > BB_High[0])
                        color = penUp;
                    else if (MACDLine[0] < MACDLine[1] && MACDLine[0] < BB_Low[0])
                        color = penDown;
                    else
                        color = penChanging;

                    //setting colors
                    colorSeries.SetCurrent(MACDLine[0], color.Color, 0);
                    macdSeries.SetCurrent(MACDLine[0], color.Color, 0);
                }
                else
                {
                    MACDLine.Set(0);
                    BB_Low.Set(0);
                    BB_High.Set(0);
                }
        }

        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            // Nothing is built before the first licensed bar, so there is nothing to draw yet.
            if (Bars == null || colorSeries == null)
                return;
            // With CalculateOnBarClose set, the band fill below stops one bar earlier than without
            // it.
            int lastBarPainted = (CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1);

            // Pixel row of value 0, used by PaintHistogramBar as the base of every bar, so it must
            // be set before colorSeries.Render. With bounds.Y = 0, height 200, min = -1 and max =
            // 1, it is 200 - 0.5 * 200 = 100.
            histogramZeroY = bounds.Y + bounds.Height - (int)((0 - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);
            colorSeries.Render(graphics, bounds, min, max);
            // Both renderers are in the hidden-line state while base.Plot draws. They are switched
            // back before macdSeries renders on top.
            colorSeries.HideLine();
            macdSeries.HideLine();

            base.Plot(graphics, bounds, min, max);

            colorSeries.ShowLine();
            macdSeries.ShowLine();

            macdSeries.Render(graphics, bounds, min, max);


            if (Bars == null || Plots.Count < 2 || ChartControl == null)
                return;

            int lastX = -1,
                lastY = -1;

            SolidBrush brush = new SolidBrush(Color.FromArgb(0x20, 0x00, 0x00, 0xC0));
            int barPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);

            // The fill is drawn with anti-aliasing, and the previous mode is restored afterwards
            // so later drawing is unaffected.
            SmoothingMode oldSmoothingMode = graphics.SmoothingMode;

            // create path for fill
            GraphicsPath path = new GraphicsPath();

            // Series 0 is BB_Low and series 1 is BB_High. Reversing the path after the lower band
            // leaves it running right to left and ending at the left edge. The upper band's
            // left-to-right segments continue from there, so the two bands outline one closed area
            // for FillPath.
            for (int series = 0; series <= 1; series++)  // draw line for upper band then lower
            {
                lastX = -1;
                lastY = -1;
                DataSeries ds = (DataSeries)Values[series];
                double val = 0;
                Plot plot = Plots[series];

                for (int barIdx = 0; barIdx <= lastBarPainted; barIdx++)
                {
                    // Maps a screen slot to a bar index. With LastBarPainted 500 and BarsPainted
                    // 100, barIdx 0 is bar 401 and barIdx 99 is bar 500. Bars pushed out of range
                    // by Displacement are skipped, as are bars inside BarsRequired when those are
                    // hidden.
                    int index = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + barIdx;
                    if (index - Displacement < 0 || index - Displacement >= Input.Count)
                        continue;
                    if (!ChartControl.ShowBarsRequired && index - Displacement < BarsRequired)
                        continue;

                    val = ds.Get(index);

                    // Slot 0 sits (BarsPainted - 1) BarSpace steps left of the rightmost bar
                    // centre, and each later slot moves one BarSpace to the right.
                    int x = ChartControl.CanvasRight - ChartControl.BarMarginRight - barPaintWidth / 2 - (ChartControl.BarsPainted - 1) * ChartControl.BarSpace + barIdx * ChartControl.BarSpace + 1;
                    int y = bounds.Y + bounds.Height - (int)((val - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);

                    // The first point of each band only sets lastX and lastY. Segments start at
                    // the second point and are shifted left by half the plot pen width.
                    if (lastX >= 0)
                        path.AddLine(lastX - plot.Pen.Width / 2, lastY, x - plot.Pen.Width / 2, y);

                    lastX = x;
                    lastY = y;
                }
                path.Reverse();
            }

            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.FillPath(brush, path);
            graphics.SmoothingMode = oldSmoothingMode;
        }

        private int histogramZeroY;

        /// <summary>
        /// Draws one histogram bar for the Custom style: from the zero line to the value, in the
        /// bar's colour and the plot's width.
        /// </summary>
        private void PaintHistogramBar(int fidx, Graphics graphics, int x, int y, bool isBullish, Color barColor, bool empty, int weight)
        {
            // A new pen is made for each bar and disposed straight away. The line is vertical, so
            // both ends share x.
            using (Pen pen = new Pen(barColor, weight))
                graphics.DrawLine(pen, x, histogramZeroY, x, y);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Values[1] is the upper band and Values[0] the lower one, matching the plot order in
        /// Initialize.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries BB_High
        {
            get { return Values[1]; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries BB_Low
        {
            get { return Values[0]; }
        }

        [Description("MACD Fast length")]
        [Category("Parameters")]
        public int FastLen
        {
            get { return fastLen; }
            set { fastLen = Math.Max(1, value); }
        }


        /// <summary>
        /// This smooth length also sets the StdDev period of the bands.
        /// </summary>
        [Description("MACD Smooth length")]
        [Category("Parameters")]
        public int Length
        {
            get { return priceLen; }
            set { priceLen = Math.Max(1, value); }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries MACDLine
        {
            get { return macdLine; }
        }

        [Browsable(false)]
        [XmlIgnore]
        public DataSeries HistogramColor
        {
            // Null until the first licensed bar creates the renderer.
            get { return colorSeries == null ? null : colorSeries.ColorSeries; }
        }

        [Description("Pen for MA down.")]
        [Category("MACD color")]
        [Gui.Design.DisplayName("Down Color")]
        [XmlIgnore()]
        [TypeConverter(typeof(NinjaTrader.Gui.Design.PenConverter))]
        [Editor(typeof(NinjaTrader.Gui.Design.PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Gui.Design.VisualizationOnly()]
        public Pen PenDown
        {
            get { return penDown; }
            set { penDown = value; }
        }

        /// <summary>
        /// The pens are XmlIgnore, so these SerializablePen wrappers carry them through saving and
        /// loading.
        /// </summary>
        [Browsable(false)]        
        public NinjaTrader.Gui.Design.SerializablePen PenDownSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializablePen.FromPen(PenDown); }
            set { PenDown = NinjaTrader.Gui.Design.SerializablePen.ToPen(value); }
        }

        /// <summary>
        /// This property serialises PenWarning, the no-signal pen.
        /// </summary>
        [Browsable(false)]        
        public NinjaTrader.Gui.Design.SerializablePen PenFrameSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializablePen.FromPen(PenWarning); }
            set { PenWarning = NinjaTrader.Gui.Design.SerializablePen.ToPen(value); }
        }

        [Description("Pen for MA up.")]
        [Category("MACD color")]
        [Gui.Design.DisplayName("Up Color")]
        [XmlIgnore()]
        [TypeConverter(typeof(NinjaTrader.Gui.Design.PenConverter))]
        [Editor(typeof(NinjaTrader.Gui.Design.PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Gui.Design.VisualizationOnly()]
        public Pen PenUp
        {
            get { return penUp; }
            set { penUp = value; }
        }

        [Browsable(false)]        
        public NinjaTrader.Gui.Design.SerializablePen PenUpSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializablePen.FromPen(PenUp); }
            set { PenUp = NinjaTrader.Gui.Design.SerializablePen.ToPen(value); }
        }

        [Description("Pen for MA changing.")]
        [Category("MACD color")]
        [Gui.Design.DisplayName("No Signal Color")]
        [XmlIgnore()]
        [TypeConverter(typeof(NinjaTrader.Gui.Design.PenConverter))]
        [Editor(typeof(NinjaTrader.Gui.Design.PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Gui.Design.VisualizationOnly()]
        public Pen PenWarning
        {
            get { return penChanging; }
            set { penChanging = value; }
        }

        [Description("MACD Slow length")]
        [Category("Parameters")]
        public int SlowLen
        {
            get { return slowLen; }
            set { slowLen = Math.Max(1, value); }
        }


        [Description("BB StDv width")]
        [Category("Parameters")]
        public double StDv
        {
            get { return stDv; }
            set { stDv = Math.Max(0.1, value); }
        }
        #endregion

        /// <summary>
        /// Widens the incoming min and max over the visible bars and never narrows them. It uses
        /// the same index and skip rules as the band fill in Plot, but the bound is Bars.Count.
        /// </summary>
        public void GetSeriesMinMaxValues(DataSeries series, ChartControl chartControl, ref double min, ref double max)
        {
            for (int barIdx = 0; barIdx < chartControl.BarsPainted; barIdx++)
            {
                int index = chartControl.LastBarPainted - chartControl.BarsPainted + 1 + barIdx;
                if (index - Displacement < 0 || index - Displacement >= Bars.Count)
                    continue;
                if (!chartControl.ShowBarsRequired && index - Displacement < BarsRequired)
                    continue;
                if (index >= 0 && index < Bars.Count)
                {
                    max = Math.Max(max, series.Get(index));
                    min = Math.Min(min, series.Get(index));
                }
            }
        }

        /// <summary>
        /// Covers the MACD line and both bands, so the scale fits the MACD values and the band
        /// fill.
        /// </summary>
        public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
        {
            GetSeriesMinMaxValues(MACDLine, chartControl, ref min, ref max);
            GetSeriesMinMaxValues(BB_High, chartControl, ref min, ref max);
            GetSeriesMinMaxValues(BB_Low, chartControl, ref min, ref max);
        }
    }
}
