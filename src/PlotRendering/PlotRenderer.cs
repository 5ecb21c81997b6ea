/*
 * Draws one indicator series on a chart with GDI+ in a chosen PlotType: connected lines, stairs,
 * horizontal ticks, vertical bars, OHLC bars or candles, or point markers. Per-bar values go into
 * valueSeries, next to colorSeries (ARGB ints) and modeSeries (a mode or width). GetMinMax widens
 * the chart's value range from the visible values, using bounds saved by the previous Render.
 * Render then calls DrawPlot, which walks the visible bars from newest to oldest and maps each
 * value to pixels. It batches line segments into paths and draws markers through DrawMarker or
 * markerHandler.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using NinjaTrader.Indicator;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Data;
using Final;

namespace PlotRendering
{
    class PlotRenderer
    {
        /// <summary>
        /// Marker size in pixels; it also feeds penWidth in GetMinMax. Constructors set it from the
        /// plot pen width or from the width argument.
        /// </summary>
        private int barakshift = 5;
        /// <summary>
        /// Pixel gap used two ways: as vertical padding in GetMinMax, and as the per-mode vertical
        /// shift of markers in DrawPlot.
        /// </summary>
        internal int padding = 5;
        private Pen mypen = new Pen(Color.Black, 1);
        private Pen myborderpen = new Pen(Color.Black, 1);
        private SolidBrush myfill = new SolidBrush(Color.Black);

        internal bool drawOutline = true;
        /// <summary>
        /// When false, DrawPlot ignores modeSeries for shifting, so every marker is drawn with mode
        /// 0.
        /// </summary>
        internal bool useModeSeries = true;

        internal delegate void MarkerPaintHandler(int fidx, Graphics graphics, int x, int y, bool isBullish, Color barColor, bool empty, int weigth);
        /// <summary>
        /// Called in place of DrawMarker for PlotType.Custom; with no handler set, custom bars draw
        /// nothing.
        /// </summary>
        internal MarkerPaintHandler markerHandler = null;
        
        private Pen TempPen;

        private double dbg;
        internal Indicator indicator;
        private ChartControl chartControl;
        internal double plotMax;
        internal double plotMin;
        /// <summary>
        /// Written by Render and read by GetMinMax, so padding there uses the previous frame's
        /// height. Before the first Render the height is 0 and no padding is added.
        /// </summary>
        internal Rectangle bounds;
        /// <summary>
        /// Series index offset: chart bar idx reads series index idx - barOffset.
        /// </summary>
        internal int barOffset;
        /// <summary>
        /// Value that VerticalLine bars are drawn from.
        /// </summary>
        internal double baseValue;
        internal DataSeries valueSeries;
        /// <summary>
        /// upperSeries, lowerSeries and auxSeries are read only by the VerticalLine0/1 styles and
        /// must be set before those styles draw; GetMinMax reads the upper and lower series too.
        /// </summary>
        internal DataSeries upperSeries;
        internal DataSeries lowerSeries;
        internal DataSeries auxSeries;
        private DataSeries colorSeries;
        internal DataSeries modeSeries;
        internal DataSeries widthSeries;
        /// <summary>
        /// When set, DrawPlot treats the value as a pixel offset from the rectangle's bottom
        /// instead of scaling it.
        /// </summary>
        internal bool plotInverted;
        internal Plot plot;
        internal PlotType renderStyle;
        private bool containsPlot0;

        public Pen Pen
        {
            get { return mypen; }
            set { mypen = value; }
        }

        public DataSeries ColorSeries
        {
            get { return colorSeries; }
        }

        /// <summary>
        /// Starts as Line, switching to Point for the Dot style or VerticalLine for the Bar style;
        /// both of those turn outlines off. The Pen property is assigned the plot's own Pen object.
        /// </summary>
        internal PlotRenderer(Indicator indicator, DataSeries indicatorSeries, Plot plot)
        {
            init(indicator, PlotType.Line);
            valueSeries = indicatorSeries;
            if (plot != null)
            {
                barakshift = (int)plot.Pen.Width;
                this.plot = plot;
                Pen = plot.Pen;
                if (plot.PlotStyle == PlotStyle.Dot)
                {
                    renderStyle = PlotType.Point;
                    drawOutline = false;
                }
                if (plot.PlotStyle == PlotStyle.Bar)
                {
                    renderStyle = PlotType.VerticalLine;
                    drawOutline = false;
                }
            }
        }

        /// <summary>
        /// Uses the given style and a clone of the plot pen, so later width or colour changes to
        /// mypen leave the plot untouched.
        /// </summary>
        internal PlotRenderer(Indicator indicator, DataSeries indicatorSeries, Plot plot, PlotType type)
        {
            init(indicator, type);
            valueSeries = indicatorSeries;
            if (plot != null)
            {
                barakshift = (int)plot.Pen.Width;
                this.plot = plot;
                mypen = (Pen)plot.Pen.Clone();
            }
        }

        /// <summary>
        /// No Plot here: the caller's pen is used directly, and the renderer owns a fresh value
        /// series.
        /// </summary>
        internal PlotRenderer(Indicator indicator, Pen plotPen, PlotType plotType)
        {
            init(indicator, plotType);
            barakshift = (int)plotPen.Width;
            containsPlot0 = false;
            mypen = plotPen;
            valueSeries = new DataSeries(indicator, MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// width sets the marker size for every style, but the pen width only for line-like styles.
        /// plot0 is passed on as the hollow flag for markers.
        /// </summary>
        internal PlotRenderer(Indicator indicator, PlotType type, int width, bool plot0)
        {
            init(indicator, type);
            barakshift = width;
            containsPlot0 = plot0;
            if (type == PlotType.Line || type == PlotType.VariableWidthLine || type == PlotType.ConnectedLine || type == PlotType.HorizontalStairs || type == PlotType.HorizontalLine || type == PlotType.VerticalLine)
                mypen.Width = width;
            valueSeries = new DataSeries(indicator, MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// Each renderer owns its colour and mode series; the calling constructor assigns
        /// valueSeries afterwards.
        /// </summary>
        private void init(Indicator indicator, PlotType type)
        {
            this.indicator = indicator;
            renderStyle = type;
            colorSeries = new DataSeries(indicator, MaximumBarsLookBack.Infinite);
            modeSeries = new DataSeries(indicator, MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// Stores the colour as its ARGB int and writes mode 0 at that index.
        /// </summary>
        internal void SetColorAt(int fidx, Color col)
        {
            colorSeries.Set(fidx, col.ToArgb());
            modeSeries.Set(fidx, 0);
        }

        internal double this[int idx]
        {
            get { return valueSeries[idx]; }
        }

        internal void SetColor(Color color)
        {
            colorSeries.Set(0, color.ToArgb());
            modeSeries.Reset();
        }

        /// <summary>
        /// The colour comes from the current Pen, so later pen changes do not recolour bars that
        /// are already set.
        /// </summary>
        internal void SetValue(double value)
        {
            valueSeries.Set(value);
            colorSeries.Set(0, Pen.Color.ToArgb());
            modeSeries.Reset();
        }

        internal void SetValueAt(int barsAgo, double value)
        {
            valueSeries.Set(barsAgo, value);
            colorSeries.Set(barsAgo, Pen.Color.ToArgb());
            modeSeries.Reset();
        }

        /// <summary>
        /// The mode slot holds the width here. VariableWidthLine reads it as the pen width, and
        /// marker styles read it as the shift mode.
        /// </summary>
        internal void SetPoint(int barsAgo, double value, Color color, int width)
        {
            colorSeries.Set(barsAgo, color.ToArgb());
            valueSeries.Set(barsAgo, value);
            modeSeries.Set(barsAgo, width);
        }

        internal void SetCurrent(double value, Color color, int width)
        {
            colorSeries.Set(color.ToArgb());
            valueSeries.Set(value);
            modeSeries.Set(width);
        }

        internal void Reset()
        {
            ResetAt(0);
        }

        /// <summary>
        /// Clears value, colour and mode at one index together, keeping the three series aligned.
        /// </summary>
        internal void ResetAt(int barsAgo)
        {
            colorSeries.Reset(barsAgo);
            valueSeries.Reset(barsAgo);
            modeSeries.Reset(barsAgo);
        }

        /// <summary>
        /// Widens min and max to cover the visible values plus padding. NaN inputs are first
        /// replaced by empty bounds, because Math.Max and Math.Min would return NaN.
        /// </summary>
        public void GetMinMax(ChartControl ce, ref double min, ref double max)
        {
            if (double.IsNaN(min)) min = double.MaxValue;
            if (double.IsNaN(max)) max = double.MinValue;

            dbg = 20;
            try
            {
                dbg = 21;
                chartControl = ce;
                if (indicator.Bars == null || valueSeries.Indicator == null)
                    return;
                dbg = 22;
                int penWidth = barakshift * 2 + 1;
                // First series index on screen. Example: LastBarPainted 199, BarsPainted 100 and
                // barOffset 0 give 100, covering indexes 100 to 199.
                int startIdx = ce.LastBarPainted - ce.BarsPainted + 1 - barOffset;

                double curmax = double.MinValue;
                double curmin = double.MaxValue;
                dbg = 23;
                for (int i = 0; i < ce.BarsPainted; i++)
                {
                    dbg = 23.1;
                    int barIdx = startIdx + i;

                    dbg = 23.2;
                    if (barIdx >= 0 && barIdx < indicator.Bars.Count)
                    {
                        dbg = 23.3;
                        double val = valueSeries.Get(barIdx);

                        dbg = 23.4;
                        if (IsValidPoint(valueSeries, barIdx) && !double.IsNaN(val))
                        {
                            dbg = 23.5;
                            curmax = Math.Max(curmax, val);
                            curmin = Math.Min(curmin, val);
                            // Bar-style plots also pull their high and low series into the range.
                            if (renderStyle == PlotType.VerticalLine0 || renderStyle == PlotType.VerticalLine1)
                            {
                                curmax = Math.Max(curmax, upperSeries.Get(barIdx));
                                curmin = Math.Min(curmin, lowerSeries.Get(barIdx));
                            }
                        }
                    }
                    dbg = 23.6;
                }
                dbg = 24;
                // Pads both ends by padding + penWidth pixels as a fraction of the last drawn
                // height. Example: barakshift 2 gives penWidth 5; with padding 5 that is 10 px.
                // Height 200 gives 0.05, and a span of 40 adds 2 above and 2 below.
                if (bounds.Height > 0)
                {
                    int hsize = padding + penWidth;
                    double dsize = (double)hsize / (double)bounds.Height;

                    // The span covers both the incoming range and the visible values.
                    double dataminmax = Math.Max(max, curmax) - Math.Min(min, curmin);

                    max = Math.Max(max, curmax + dataminmax * dsize);
                    min = Math.Min(min, curmin - dataminmax * dsize);
                }
                else
                {
                    max = Math.Max(max, curmax);
                    min = Math.Min(min, curmin);
                }
                dbg = 25;
            }
            catch (Exception ex)
            {
                // Logs the dbg checkpoint reached; the ref arguments keep whatever had already
                // been assigned.
                Logger.LogException("plothalper", "GetMinMax dbg=" + dbg, ex);
            }
        }

        /// <summary>
        /// Draws with high-quality smoothing and restores the caller's mode afterwards. It then
        /// stores the range and rectangle that the next GetMinMax uses for padding.
        /// </summary>
        public void Render(Graphics graphics, Rectangle backrect, double minValue, double maxValue)
        {
            try
            {
                if (indicator.Bars == null || valueSeries.Indicator == null) return;
                // Falls back to the indicator's chart control when GetMinMax has not run yet.
                if (chartControl == null) chartControl = indicator.ChartControl;
                if (indicator == null || chartControl == null) return;

                SmoothingMode prevsm = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;

                DrawPlot(graphics, backrect, minValue, maxValue, valueSeries, colorSeries);

                graphics.SmoothingMode = prevsm;

                this.plotMin = minValue;
                this.plotMax = maxValue;
                this.bounds = backrect;
            }
            catch (Exception ex)
            {
                Logger.LogException("plothalper", "plot dbg=" + dbg, ex);
            }
        }

        public void DrawPlot(Graphics graphics, Rectangle backrect, double minValue, double maxValue, DataSeries values, DataSeries colors)
        {
            dbg = 2.01;
            chartControl.ChartStyle.GetBarPaintWidth(indicator.Bars.BarsData.ChartStyle.BarWidthUI);
            dbg = 2.2;
            int shiftStep = padding;
            GraphicsPath path = null;
            int lastX = -1;
            int lastY = -1;
            Pen linePen = null;
            dbg = 2.3;
            if (plot != null)
            {
                linePen = (Pen)plot.Pen.Clone();
                dbg = 2.4;
            }
            else if (mypen != null)
                linePen = (Pen)mypen.Clone();

            // Pixel y of baseValue: the rectangle's bottom minus baseValue's fraction of the range
            // times the height. Example: Y 0, height 200, range 0 to 100 and baseValue 25 give 200
            // - 50 = 150.
            int baseY = (int)(backrect.Y + backrect.Height - (baseValue - minValue) / ChartControl.MaxMinusMin(maxValue, minValue) * backrect.Height);
            Color lastColor = Color.Black;
            dbg = 3;
            // Width restored when a NaN breaks a path; VariableWidthLine replaces it per bar.
            double lineWidth = linePen.Width;

            // Walks from the newest to the oldest painted bar, at most chartControl.Width bars
            // back, so paths are built right to left.
            for (int idx = indicator.LastBarIndexPainted; idx >= Math.Max(indicator.FirstBarIndexPainted, indicator.LastBarIndexPainted - chartControl.Width); idx--)
            {
                int barIdx = idx - barOffset;
                if (barIdx < 0 || barIdx >= values.Count)
                    continue;
                // Bars before BarsRequired are skipped unless the chart is set to show them.
                if (!chartControl.ShowBarsRequired && barIdx < indicator.BarsRequired)
                    continue;
                if (!IsValidPoint(values, barIdx))
                    continue;

                dbg = 3.1;
                double value = values.Get(barIdx);
                int mode = 0;
                dbg = 3.2;
                if (useModeSeries && IsValidPoint(modeSeries, barIdx))
                    mode = (int)modeSeries.Get(barIdx);
                dbg = 3.3;

                // A NaN ends the current line: the pending path is drawn and lastX is reset, so
                // the next value starts fresh instead of bridging the gap. ConnectedLine is not in
                // this list, so it keeps lastX and joins across NaN bars.
                if (double.IsNaN(value))
                {
                    if (renderStyle == PlotType.Line || renderStyle == PlotType.VariableWidthLine || renderStyle == PlotType.HorizontalStairs || renderStyle == PlotType.HorizontalLine)
                    {
                        if (path != null && lastX >= 0)
                        {
                            linePen.Color = lastColor;
                            linePen.Width = (float)lineWidth;
                            graphics.DrawPath(linePen, path);
                            path = new GraphicsPath();
                        }
                        lastX = -1;
                        lastY = -1;
                    }
                    continue;
                }

                dbg = 4;
                // x comes from the chart bar index idx, not from the shifted series index.
                int x = indicator.ChartControl.GetXByBarIdx(indicator.BarsArray[0], idx);
                int y = (int)(backrect.Y + backrect.Height - (value - minValue) / ChartControl.MaxMinusMin(maxValue, minValue) * backrect.Height);
                if (plotInverted)
                    y = backrect.Y + backrect.Height - (int)value;

                dbg = 5;
                Color color;
                // Falls back to the pen colour where no colour was stored.
                if (IsValidPoint(colors, barIdx))
                    color = Color.FromArgb((int)colors.Get(barIdx));
                else
                    color = linePen.Color;
                if (renderStyle == PlotType.VariableWidthLine && IsValidPoint(modeSeries, barIdx))
                    lineWidth = modeSeries.Get(barIdx);

                dbg = 6;
                if (renderStyle == PlotType.Line || renderStyle == PlotType.VariableWidthLine || renderStyle == PlotType.ConnectedLine)
                {
                    if (lastX >= 0)
                    {
                        // A new path starts whenever the colour changes, or for VariableWidthLine
                        // the width changes. The finished path is drawn in lastColor, and the
                        // width is switched only after that draw, so the old path keeps its own
                        // width.
                        if (path == null || lastColor != color || (renderStyle == PlotType.VariableWidthLine && linePen.Width != lineWidth))
                        {
                            linePen.Color = lastColor;
                            if (path != null)
                                graphics.DrawPath(linePen, path);
                            path = new GraphicsPath();
                            linePen.Width = (float)lineWidth;
                        }
                        // lastColor becomes this (older) point's colour, so each segment is drawn
                        // in the colour of its left end.
                        path.AddLine(lastX, lastY, x, y);
                        lastColor = color;
                    }
                    lastX = x;
                    lastY = y;
                }

                if (renderStyle == PlotType.HorizontalStairs)
                {
                    if (lastX >= 0)
                    {
                        // Steps at the midpoint. Example: lastX 100 and x 90 give midX 95. The
                        // path runs flat at lastY to 95, then vertical to y, then flat to 90.
                        int midX = (lastX + x) / 2;
                        if (path == null || lastColor != color)
                        {
                            linePen.Color = lastColor;
                            if (path != null)
                                graphics.DrawPath(linePen, path);
                            path = new GraphicsPath();
                        }
                        if (lastY != y)
                        {
                            path.AddLine(lastX, lastY, midX, lastY);
                            path.AddLine(midX, lastY, midX, y);
                            path.AddLine(midX, y, x, y);
                        }
                        else
                            path.AddLine(lastX, y, x, y);
                        lastColor = color;
                    }
                    lastX = x;
                    lastY = y;
                }
                else if (renderStyle == PlotType.HorizontalLine)
                {
                    linePen.Color = color;
                    // A tick one bar space wide, centred on the bar.
                    graphics.DrawLine(linePen, x - chartControl.BarSpace / 2, y, x + chartControl.BarSpace / 2, y);
                }
                else if (renderStyle == PlotType.VerticalLine)
                {
                    dbg = 7;
                    linePen.Color = color;
                    // Runs from the base line to the value, upward or downward.
                    graphics.DrawLine(linePen, x, baseY, x, y);
                }
                else if (renderStyle == PlotType.VerticalLine1 || renderStyle == PlotType.VerticalLine0)
                {
                    dbg = 7;
                    linePen.Color = color;
                    int highY = (int)(backrect.Y + backrect.Height - (upperSeries.Get(barIdx) - minValue) / ChartControl.MaxMinusMin(maxValue, minValue) * backrect.Height);
                    int lowY = (int)(backrect.Y + backrect.Height - (lowerSeries.Get(barIdx) - minValue) / ChartControl.MaxMinusMin(maxValue, minValue) * backrect.Height);
                    int closeY = (int)(backrect.Y + backrect.Height - (auxSeries.Get(barIdx) - minValue) / ChartControl.MaxMinusMin(maxValue, minValue) * backrect.Height);
                    int openY = y;
                    lineWidth = linePen.Width;
                    // Half the pen width and a tick length (bar width, at least 1) set how far
                    // ticks and bodies extend from x.
                    int halfWidth = (int)(linePen.Width / 2f);
                    int barWidth = chartControl.BarWidth;
                    int tick = Math.Max(1, barWidth);

                    // VerticalLine1 draws a high-low line with the value as a left tick and
                    // auxSeries as a right tick. VerticalLine0 draws a candle with the value and
                    // auxSeries as the body ends.
                    if (renderStyle == PlotType.VerticalLine1)
                    {
                        graphics.DrawLine(linePen, x, Math.Min(highY, lowY) - halfWidth, x, Math.Max(highY, lowY) + halfWidth);
                        graphics.DrawLine(linePen, x - halfWidth - tick, openY, x - halfWidth, openY);
                        graphics.DrawLine(linePen, x + halfWidth, closeY, x + halfWidth + tick, closeY);
                    }
                    else
                    {
                        // Equal body ends draw a flat line with the renderer's Pen rather than
                        // linePen.
                        if (openY == closeY)
                            graphics.DrawLine(Pen, x - halfWidth - tick, closeY, x + halfWidth + tick, closeY);
                        else
                        {
                            SolidBrush bodyBrush = new SolidBrush(color);
                            graphics.FillRectangle(bodyBrush, x - halfWidth - tick - 1, Math.Min(closeY, openY) + 1, 2 * (halfWidth + tick + 1), Math.Max(openY, closeY) - Math.Min(closeY, openY) - 1);
                            graphics.DrawRectangle(linePen, x - halfWidth - tick - 1, Math.Min(closeY, openY) + 1, 2 * (halfWidth + tick + 1), Math.Max(openY, closeY) - Math.Min(closeY, openY) - 1);
                        }
                        // Wicks are drawn only where high or low reach past the body.
                        if (highY < Math.Min(openY, closeY))
                            graphics.DrawLine(linePen, x, highY, x, Math.Min(openY, closeY));
                        if (lowY > Math.Max(openY, closeY))
                            graphics.DrawLine(linePen, x, lowY, x, Math.Max(openY, closeY));
                    }
                }
                else if (renderStyle == PlotType.Custom)
                {
                    // Markers move up by padding pixels per mode unit, and mode 1 is passed as
                    // bullish.
                    if (markerHandler != null)
                        markerHandler(barIdx, graphics, x, y - shiftStep * mode, mode == 1, color, containsPlot0, barakshift);
                }
                else
                {
                    dbg = 8;
                    // Color.Empty means no marker for this bar.
                    if (color != Color.Empty)
                    {
                        int size = barakshift;
                        // Once EnsureWidthSeries has created widthSeries, a valid value there
                        // overrides barakshift as the size.
                        if (widthSeries != null && IsValidPoint(widthSeries, barIdx))
                            size = (int)widthSeries.Get(barIdx);
                        DrawMarker(graphics, x, y - shiftStep * mode, mode == 1, color, containsPlot0, size);
                    }
                }
            }

            dbg = 10;
            // Draws the last open path, which the loop leaves pending.
            if (renderStyle == PlotType.Line || renderStyle == PlotType.VariableWidthLine || renderStyle == PlotType.ConnectedLine || renderStyle == PlotType.HorizontalStairs || renderStyle == PlotType.HorizontalLine)
            {
                if (path != null)
                {
                    linePen.Color = lastColor;
                    graphics.DrawPath(linePen, path);
                }
            }
            dbg = 11;
        }

        /// <summary>
        /// Draws one marker at (x, y) in the current style. Hollow markers get only an outline with
        /// myborderpen. Otherwise the shape is filled with myfill and outlined with mypen when
        /// drawOutline is on and the colour is not Empty or fully transparent. Squares use size as
        /// the side, and points use it as the radius.
        /// </summary>
        private void DrawMarker(Graphics graphics, int x, int y, bool isBullish, Color color, bool hollow, int size)
        {
            int half = size / 2;
            if (renderStyle == PlotType.Square)
            {
                if (!hollow)
                {
                    myfill.Color = color;
                    graphics.FillRectangle(myfill, x - half, y - half, size, size);
                    if (drawOutline && color != Color.Empty && color.A != 0)
                        graphics.DrawRectangle(mypen, x - half, y - half, size, size);
                }
                else
                {
                    myborderpen.Color = color;
                    graphics.DrawRectangle(myborderpen, x - half, y - half, size, size);
                }
            }
            else if (renderStyle == PlotType.Point)
            {
                if (!hollow)
                {
                    myfill.Color = color;
                    graphics.FillEllipse(myfill, x - size, y - size, size * 2, size * 2);
                    if (drawOutline && color != Color.Empty && color.A != 0)
                        graphics.DrawEllipse(mypen, x - size, y - size, size * 2, size * 2);
                }
                else
                {
                    myborderpen.Color = color;
                    graphics.DrawEllipse(myborderpen, x - size, y - size, size * 2, size * 2);
                }
            }
            else if (renderStyle == PlotType.Cross)
            {
                myborderpen.Color = color;
                // Leaves myborderpen at width 2, which later hollow markers also use.
                myborderpen.Width = 2f;
                graphics.DrawLine(myborderpen, x - size, y, x + size, y);
                graphics.DrawLine(myborderpen, x, y - size, x, y + size);
            }
            else if (renderStyle == PlotType.Triangle)
            {
                Point[] points = new Point[3];
                // Example: size 3 gives span 7 and an offset of 3, a triangle 6 px wide and 3 px
                // tall with its apex at (x, y). Bullish puts the base above the apex, bearish
                // below it.
                int span = size * 2 + 1;
                if (isBullish)
                {
                    points[0].X = x;
                    points[0].Y = y;
                    points[1].X = x - span / 2;
                    points[1].Y = y - span / 2;
                    points[2].X = x + span / 2;
                    points[2].Y = y - span / 2;
                }
                else
                {
                    points[0].X = x;
                    points[0].Y = y;
                    points[1].X = x - span / 2;
                    points[1].Y = y + span / 2;
                    points[2].X = x + span / 2;
                    points[2].Y = y + span / 2;
                }
                if (!hollow)
                {
                    myfill.Color = color;
                    graphics.FillPolygon(myfill, points);
                    if (drawOutline && color != Color.Empty && color.A != 0)
                        graphics.DrawPolygon(mypen, points);
                }
                else
                {
                    myborderpen.Color = color;
                    // Hollow triangles draw only when outlines are on and the colour is neither
                    // Empty nor Transparent.
                    if (drawOutline && color != Color.Empty && color != Color.Transparent)
                        graphics.DrawPolygon(myborderpen, points);
                }
            }
            else if (renderStyle == PlotType.Diamond)
            {
                Point[] points = new Point[4];
                // A bullish diamond runs from y + 2 up to y - 2*(span/2) - 2, lying just above the
                // point; a bearish one mirrors it below.
                int span = size * 2 + 1;
                if (isBullish)
                {
                    points[0].X = x;
                    points[0].Y = y + 2;
                    points[1].X = x - span / 2;
                    points[1].Y = y - span / 2;
                    points[2].X = x;
                    points[2].Y = y - 2 * (span / 2) - 2;
                    points[3].X = x + span / 2;
                    points[3].Y = y - span / 2;
                }
                else
                {
                    points[0].X = x;
                    points[0].Y = y - 2;
                    points[1].X = x - span / 2;
                    points[1].Y = y + span / 2;
                    points[2].X = x;
                    points[2].Y = y + 2 * (span / 2) + 2;
                    points[3].X = x + span / 2;
                    points[3].Y = y + span / 2;
                }
                if (!hollow)
                {
                    myfill.Color = color;
                    graphics.FillPolygon(myfill, points);
                    if (drawOutline && color != Color.Empty && color.A != 0)
                        graphics.DrawPolygon(mypen, points);
                }
                else
                {
                    myborderpen.Color = color;
                    graphics.DrawPolygon(myborderpen, points);
                }
            }
        }

        public void Log(string format, params object[] args)
        {
            indicator.log(format, args);
        }

        /// <summary>
        /// Swaps the plot's pen for a transparent one and keeps the old pen for ShowLine.
        /// </summary>
        public void HideLine()
        {
            if (plot != null)
            {
                TempPen = plot.Pen;
                plot.Pen = new Pen(Color.Transparent, 1);
            }
        }

        public void ShowLine()
        {
            // Restores only after HideLine has saved a pen.
            if (plot != null && TempPen != null && plot.Pen != null)
                plot.Pen = TempPen;
        }

        /// <summary>
        /// Replaces any existing width series with a new one.
        /// </summary>
        internal void EnsureWidthSeries()
        {
            widthSeries = new DataSeries(indicator, MaximumBarsLookBack.Infinite);
        }

        /// <summary>
        /// Validity comes from the series' own IsValidPlot at that index.
        /// </summary>
        private bool IsValidPoint(DataSeries series, int barIdx)
        {
            return series.IsValidPlot(barIdx);
        }
    }
}
