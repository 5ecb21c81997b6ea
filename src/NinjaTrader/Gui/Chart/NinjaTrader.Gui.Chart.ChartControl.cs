/*
 * Holds a chart's layout, colors and painting state and converts bar indexes, times and values
 * into pixel positions. X comes from bar spacing anchored to the right edge of the canvas at
 * LastBarPainted, and Y comes from the panel that holds the value. Times become bar indexes
 * through the first indicator's bars. The constructor sets up a candle style and one price panel
 * that shares the indicators list. SetSize supplies the width and height from which every canvas
 * edge is derived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.Strategy;
using System.Windows.Forms;
namespace NinjaTrader.Gui.Chart
{
    public class ChartControl : Control
    {
        public int BarMarginLeft;
        public int BarMarginRight;
        private int barSpace;
        public int BarsPainted;
        public int BarWidth;
        public ChartStyle ChartStyle;
        public Color BackColor;
        public Font Font;
        public Pen DayBreakPen = new Pen(Color.Black);
        public bool PlotDayBreaks = true;
        public int LastBarPainted;
        public bool ShowBarsRequired;
        public string LabelFormatMinute;
        public int MarginLeft;
        public Color AxisColor = Color.Black;
        public int FirstBarPainted;
        public BarColorSeries ColorSeries;
        public Color UpColor = Color.LightGreen;
        public Color DownColor = Color.Red;
        /// <summary>
        /// Shared by reference with Panels[0], so an indicator added here is also painted by that
        /// panel.
        /// </summary>
        public List<IndicatorBase> indicators = new List<IndicatorBase>();
        public bool HorizontalGridLines = true;
        public bool VerticalGridLines = true;
        public bool ExcludeWeekend = true;
        public Color PriceMarkerInactive = Color.Blue;
        public ChartObjectCollection chartObjects;
        public List<ChartPanel> Panels;
        public Control.ControlCollection Controls = new Control.ControlCollection(null);
        public Control Parent;
        public ContextMenuStrip ContextMenuStrip = new ContextMenuStrip();
        /// <summary>
        /// width and height change only through SetSize; Width, Height and the canvas edges read
        /// them.
        /// </summary>
        public int width;
        public int height;
        public ChartStyleType ChartStyleType;
        public Panel ChartPanel = new Panel();
        internal Brush axisBrush = new SolidBrush(Color.Black);
        /// <summary>
        /// Starts with 100 bars painted ending at bar 200 and BarSpace 0, so every bar maps to the
        /// same X until BarSpace is set.
        /// </summary>
        public ChartControl()
        {
            this.BarMarginLeft = 0;
            this.BarMarginRight = 0;
            this.BarSpace = 0;
            this.BarsPainted = 100;
            this.BarWidth = 0;
            this.LastBarPainted = 200;
            this.ShowBarsRequired = false;
            this.ChartStyle = null;
            this.Font = null;
            this.ColorSeries = new BarColorSeries();
            this.chartObjects = new ChartObjectCollection();
            this.ChartStyle = new CandleStyle();
            this.ChartStyle.borderPen = new Pen(Color.Black);
            this.ChartStyle.DownColor = Color.Red;
            this.ChartStyle.UpColor = Color.LightGreen;
            // One price panel; it paints the chart's indicators (every indicator draws on panel 0).
            this.Panels = new List<ChartPanel>();
            this.Panels.Add(new ChartPanel());
            this.Panels[0].chartControl = this;
            this.Panels[0].indicators = this.indicators;
        }
        public NinjaTrader.Strategy.StrategyBase[] Strategies;
        public bool EquidistantBars;
        public event PaintEventHandler AfterPaint;
        /// <summary>
        /// Until this is called both sizes are 0, which puts CanvasRight at -50 and CanvasBottom at
        /// -75.
        /// </summary>
        public void SetSize(Size val) { this.width = val.Width; this.height = val.Height; }
        /// <summary>
        /// Span used for scaling, kept at 0.00001 or more so dividing by it stays finite for a flat
        /// range, e.g. max = min = 100 gives 0.00001.
        /// </summary>
        public static double MaxMinusMin(double max, double min)
        {
            return Math.Max(Math.Abs((double)(max - min)), 0.00001);
        }
        /// <summary>
        /// Keeps 75 pixels below the canvas.
        /// </summary>
        public int CanvasBottom
        {
            get
            {
                return (this.Height - 0x4b);
            }
        }
        public int CanvasLeft
        {
            get
            {
                return 5;
            }
        }
        /// <summary>
        /// Keeps 50 pixels to the right of the canvas.
        /// </summary>
        public int CanvasRight
        {
            get
            {
                return (this.Width - 50);
            }
        }
        /// <summary>
        /// Hides Control.Height so geometry reads the plain height field set by SetSize.
        /// </summary>
        public int Height
        {
            get
            {
                return height;
            }
        }
        /// <summary>
        /// Likewise hides Control.Width, returning the value set by SetSize.
        /// </summary>
        public int Width
        {
            get
            {
                return width;
            }
        }
        public ChartObjectCollection ChartObjects
        {
            get
            {
                return this.chartObjects;
            }
        }
        /// <summary>
        /// LastBarPainted sits at CanvasRight - BarMarginRight - half the painted bar width, and
        /// each earlier bar is BarSpace pixels further left; the two (BarsPainted - 1) terms
        /// cancel. Example: Width 800, margin 0, painted width 6 and BarSpace 8 put bar 200 at 750
        /// - 3 = 747 and bar 199 at 739 when LastBarPainted is 200.
        /// </summary>
        public int GetXByBarIdx(Bars bars, int idx)
        {
            return ((((this.CanvasRight - this.BarMarginRight) - (this.ChartStyle.GetBarPaintWidth(this.BarWidth) / 2)) - ((this.BarsPainted - 1) * this.BarSpace)) + ((idx - this.LastBarPainted) + (this.BarsPainted - 1)) * this.BarSpace);
        }
        [Browsable(false)]
        public Bars[] Bars
        {
            get
            {
                // The bars the platform handed to the chart's first indicator; null without one.
                return this.indicators.Count == 0 ? null : this.indicators[0].BarsArray;
            }
        }
        /// <summary>
        /// Same mapping as GetXByBarIdx, after finding the bar with GetBar on the first series.
        /// </summary>
        public int GetXByTime(DateTime time)
        {
            // Needs at least one indicator, since Bars is null otherwise; a time past the end maps
            // to the last bar because GetBar returns Count - 1.
            int bar = this.Bars[0].GetBar(time);
            return ((((this.CanvasRight - this.BarMarginRight) - (this.ChartStyle.GetBarPaintWidth(this.BarWidth) / 2)) - ((this.BarsPainted - 1) * this.BarSpace)) + ((bar - this.LastBarPainted) + (this.BarsPainted - 1)) * this.BarSpace);
        }
        /// <summary>
        /// Scales by the min and max of the panel's last DoPaint; the bars sit on the price panel.
        /// </summary>
        public int GetYByValue(Bars bars, double value)
        {
            return this.Panels[0].ValueToY(value);
        }
        public int GetYByValue(IndicatorBase indicator, double value)
        {
            // Uses the first panel whose list contains the indicator; Panels[0] shares the chart's
            // indicators list, so any chart indicator maps to the price panel.
            return this.Panels.Find(p => p.indicators.Contains(indicator)).ValueToY(value);
        }
        public void Focus() { }
        public void SuspendLayout() { }
        public void ResumeLayout(bool val) { }
        public void PerformLayout() { }
        public int BarSpace
        {
            get
            {
                return this.barSpace;
            }
            set
            {
                this.barSpace = value;
            }
        }
        /// <summary>
        /// Returns a copy, so changing the array does not change the chart's list.
        /// </summary>
        public IndicatorBase[] Indicators
        {
            get
            {
                return this.indicators.ToArray();
            }
        }
        public void BeginInvoke(object a, object b) { }
        /// <summary>
        /// Time of the bar at LastBarPainted in the first series; Get throws when that index is
        /// past the end.
        /// </summary>
        public DateTime LastBarTimePainted
        {
            get
            {
                return this.Bars[0].Get(this.LastBarPainted).Time;
            }
        }
    }
}
