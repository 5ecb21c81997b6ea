/*
 * Draws swing or zig-zag lines over the price chart from pivots supplied by a PivotFinder. On each
 * licensed bar update the indicator lazily builds its PivotFinder and PlotObjects, then passes the
 * newest pivot to eval_pivot. When the previous pivot lands on the current bar, that pivot is
 * passed first. eval_pivot keeps the highest high and lowest low of the running leg in shared
 * fields and re-adds the lines for that leg, and Plot hands the drawing to PlotObjects.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Zig zag swings
	/// </summary>
	[Description("Swing Chart")]
	public class SwingChart : Indicator, IndicatorHosting.IIndicatorHost
	{

		#region Variables
		// Wizard generated variables
		private PivotPlotType pivotPlotType 	= PivotPlotType.SwingChart;  // Default setting for PivotPlotType
        /// <summary>
        /// Each holds the bar at which the current low leg (lastSwingUp) or high leg
        /// (lastSwingDown) began, with -1 meaning none yet. Bars below 3 are skipped, so any value
        /// that has been set is at least 3, which is why the drawing code tests for &gt; 0.
        /// </summary>
        int lastSwingUp = -1;
        int lastSwingDown = -1;
		
		// User defined variables (add any user defined variables below)
        private PivotFinder pivotFinder;
        private PlotObjects plotObjects;
        /// <summary>
        /// lastBarNo is the bar of the last pivot evaluated. swingVal and retrBarNo hold the
        /// highest high of the current high leg and its bar, and retrAmt and swingBarNo hold the
        /// lowest low of the current low leg and its bar. lastPeak is 1 after a high pivot, -1
        /// after a low, and 0 before any.
        /// </summary>
        private int lastBarNo = 0;
        private double swingVal = 0.0;
        private double retrAmt = 0.0;
        private int swingBarNo = 0;
        private int retrBarNo = 0;
        private int lastPeak = 0;
        /// <summary>
        /// Set only when PlotObjects is created, and left at 0 without a chart. Integer division
        /// makes a BarSpace of 9 give -4.
        /// </summary>
        private int barOffset;
        private Pen upPen = new Pen(Color.Lime, 3);
        private Pen downPen = new Pen(Color.Red, 3);
        private Pen flatpen = new Pen(Color.Black, 3);

		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Name        = " Swing Chart";
			CalculateOnBarClose   = true;
			Overlay     = true;
            PriceTypeSupported = false;
        }

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
        protected override void OnBarUpdate()
		{
            // The swing work runs only when CheckLicense returns true; otherwise this bar is
            // skipped and nothing is tracked or drawn.
            if (!CheckLicense("AldaVik", "SwingChart", "support@vendor.example", "www.vendor.example", 1))
            {
                return;
            }
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The swing work, run once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
            // Built on the first licensed update, so SwingStrength and comEnabled are read only at
            // that point, and changing them later rebuilds neither the finder nor the tracking
            // flag.
            if (plotObjects == null)
            {
                pivotFinder = PivotFinder(0, EWaveType.Intermediate, PivotCalculationMode.OneSideSwing, 0, 0, 0, swingstrength, 0);
                plotObjects = new PlotObjects(this, ChartControl);
                plotObjects.IsTracking = comEnabled;
                plotObjects.ClearObjects();
                if (ChartControl != null)
                    barOffset = -ChartControl.BarSpace /2;

                log("Swing chart int {0} {1}", swingstrength, Color.FromArgb(swingstrength));
            }
            // SetBar runs on every update, including bars 0 to 2, which return early below.
            plotObjects.SetBar(CurrentBar);
            if (CurrentBar < 3)
                return;

            PivotFinder.PivotPoint p1 = pivotFinder.GetPivot(1);

            // When the previous pivot falls on the current bar it is evaluated first. lastBarNo is
            // then reset to -1 so that the next call treats pivot 0 as new and sets lastPeak, even
            // if it shares that bar number.
            if (p1 != null && p1.BarNo == CurrentBar)
            {
                log("Found special case p1");
                eval_pivot(p1);
                lastBarNo = -1;
            }

			PivotFinder.PivotPoint pivot = pivotFinder.GetPivot(0);
            eval_pivot(pivot);
        }

        private void eval_pivot(PivotFinder.PivotPoint pivot)
        {
            // A null pivot, or one already seen, leaves lastPeak unchanged, so the code below
            // keeps extending the leg started by the last new pivot.
            if (pivot != null && pivot.BarNo != lastBarNo)
            {
                lastPeak = (pivot.IsHigh) ? 1 : -1;
                lastBarNo = pivot.BarNo;
            }
            
            if (lastPeak == 1 && pivot != null)
            {
                // A high pivot that follows a low leg starts a new high leg at the current bar;
                // otherwise it replaces swingVal only if it is higher. For example, highs of 10
                // and then 12 within one leg leave swingVal at 12 and retrBarNo at the bar of the
                // 12.
                if (lastSwingDown <= lastSwingUp)
                {
                    swingVal = pivot.Value(this);
                    lastSwingDown = CurrentBar;
                    retrBarNo = pivot.BarNo;
                }
                else if (swingVal < pivot.Value(this))
                {
                    swingVal = pivot.Value(this);
                    retrBarNo = pivot.BarNo;
                }
            }
            else if (lastPeak == -1 && pivot != null)
            {
                // Mirrors the high case: a low pivot that follows a high leg starts a low leg, and
                // otherwise only a lower low replaces retrAmt and swingBarNo.
                if (lastSwingUp <= lastSwingDown)
                {
                    retrAmt = pivot.Value(this);
                    lastSwingUp = CurrentBar;
                    swingBarNo = pivot.BarNo;
                }
                else if (retrAmt > pivot.Value(this))
                {
                    retrAmt = pivot.Value(this);
                    swingBarNo = pivot.BarNo;
                }
            }

            // X positions are given as bars ago, CurrentBar minus a stored bar number, so at bar
            // 120 a high on bar 112 is 8. Line names join the leg's start bar with a suffix, so
            // every update within one leg passes the same name.
            PlotObjects.LineObject line;
            // A high leg is newest. Swing mode draws a flat line at the high between the two
            // extreme bars and a vertical line at the low's bar rising from the low to the high;
            // zig-zag mode draws a single line from the low to the high.
            if (lastSwingUp < lastSwingDown)
            {
                if (lastSwingUp > 0)
                {
                    if (PPivotPlotType == PivotPlotType.SwingChart)
                    {
                        line = plotObjects.AddStyledLine((lastSwingUp).ToString() + "flat", CurrentBar - retrBarNo, swingVal, CurrentBar - swingBarNo, swingVal, flatpen.Color, flatpen.DashStyle, flatpen.Width);
                        line.EnsureCreated();
                        line.XOffset = barOffset;
                        line.LinePen = flatpen;
                        line.PenWidth = flatpen.Width;

                        line = plotObjects.AddStyledLine((lastSwingUp).ToString() + "up", CurrentBar - swingBarNo, retrAmt, CurrentBar - swingBarNo, swingVal, UpPen.Color, UpPen.DashStyle, UpPen.Width);
                        line.EnsureCreated();
                        line.XOffset = barOffset;
                        line.LinePen = UpPen;
                        line.PenWidth = UpPen.Width;
                    }
                    else
                    {
                        line = plotObjects.AddStyledLine((lastSwingUp).ToString() + "zig1", CurrentBar - swingBarNo, retrAmt, CurrentBar - retrBarNo, swingVal, UpPen.Color, UpPen.DashStyle, UpPen.Width);
                        line.EnsureCreated();
                        line.LinePen = UpPen;
                        line.PenWidth = UpPen.Width;
                    }
                }
            }
            else if (lastSwingDown > 0)
            {
                if (PPivotPlotType == PivotPlotType.SwingChart)
                {
                    line = plotObjects.AddStyledLine((lastSwingDown).ToString() + "flat", CurrentBar - swingBarNo, retrAmt, CurrentBar - retrBarNo, retrAmt, flatpen.Color, flatpen.DashStyle, flatpen.Width);
                    line.EnsureCreated();
                    line.XOffset = barOffset;
                    line.LinePen = flatpen;
                    line.PenWidth = flatpen.Width;

                    line = plotObjects.AddStyledLine((lastSwingDown).ToString() + "down", CurrentBar - retrBarNo, swingVal, CurrentBar - retrBarNo, retrAmt, DownPen.Color, DownPen.DashStyle, DownPen.Width);
                    line.EnsureCreated();
                    line.XOffset = barOffset;
                    line.LinePen = DownPen;
                    line.PenWidth = DownPen.Width;
                }
                else
                {
                    line = plotObjects.AddStyledLine((lastSwingUp).ToString() + "zig2", CurrentBar - retrBarNo, swingVal, CurrentBar - swingBarNo, retrAmt, DownPen.Color, DownPen.DashStyle, DownPen.Width);
                    line.EnsureCreated();
                    line.LinePen = DownPen;
                    line.PenWidth = DownPen.Width;
                }
            }
        }

        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            base.Plot(graphics, bounds, min, max);
            // plotObjects stays null until the first licensed bar update, so before then only the
            // base plot is drawn.
            if (plotObjects != null)
            {
                plotObjects.Plot(graphics, bounds, min, max);
            }
	}

		#region Properties
		/// <summary>
        /// Gets or sets the pen used for UpPen
		/// </summary>
		[Description("Pen to draw up line")]
		[Category("Display")]
		[Gui.Design.DisplayName("Up Line")]
        [Editor(typeof (Gui.Design.PenEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(Gui.Design.PenConverter))]
		[Gui.Design.VisualizationOnly]
		[XmlIgnore()]
        public Pen UpPen
		{
			get { return upPen; }
			set	{ upPen = value; }
		}

		/// <summary>
		/// XmlSerializer class used only to save Pen when owner serialized.
		/// </summary>
		[Browsable(false)]
		public Gui.Design.SerializablePen UpPenSerializable
		{
			get { return Gui.Design.SerializablePen.FromPen(UpPen); }
			set { UpPen = Gui.Design.SerializablePen.ToPen(value); }
		}

		/// <summary>
		/// Gets or sets the pen used for DownPen
		/// </summary>
		[Description("Pen to draw Down line")]
		[Category("Display")]
		[Gui.Design.DisplayName("Down Line")]
        [Editor(typeof (Gui.Design.PenEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(Gui.Design.PenConverter))]
		[Gui.Design.VisualizationOnly]
		[XmlIgnore()]
        public Pen DownPen
		{
			get { return downPen; }
			set	{ downPen = value; }
		}

		/// <summary>
		/// XmlSerializer class used only to save Pen when owner serialized.
		/// </summary>
		[Browsable(false)]
		public Gui.Design.SerializablePen DownPenSerializable
		{
			get { return Gui.Design.SerializablePen.FromPen(DownPen); }
			set { DownPen = Gui.Design.SerializablePen.ToPen(value); }
		}

		/// <summary>
		/// Gets or sets the pen used for FlatPen
		/// </summary>
		[Description("Pen to draw Flat line")]
		[Category("Display")]
		[Gui.Design.DisplayName("Flat Line")]
        [Editor(typeof (Gui.Design.PenEditor), typeof (System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(Gui.Design.PenConverter))]
		[Gui.Design.VisualizationOnly]
		[XmlIgnore()]
        public Pen FlatPen
		{
			get { return flatpen; }
			set	{ flatpen = value; }
		}

		/// <summary>
		/// XmlSerializer class used only to save Pen when owner serialized.
		/// </summary>
		[Browsable(false)]
		public Gui.Design.SerializablePen FlatPenSerializable
		{
			get { return Gui.Design.SerializablePen.FromPen(FlatPen); }
			set { FlatPen = Gui.Design.SerializablePen.ToPen(value); }
		}

		/// <summary>
		/// Swing Strength
		/// </summary>
		[Description("Swing Strength")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("Swing Strength")]
		public int SwingStrength
		{
			get { return swingstrength; }
			// Values below 1 are raised to 1, so setting 0 or -3 stores 1.
			set { swingstrength = Math.Max(1, value); }
		}
        private int swingstrength = 5;

		/// <summary>
		/// Gets or sets Plot Mode
		/// </summary>
		[Description("Pivot Plot Mode")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("Pivot Plot Mode")]
		public PivotPlotType PPivotPlotType
		{
			get { return pivotPlotType; }
			set { pivotPlotType = value; }
		}
        #endregion

        /// <summary>
        /// Defaults to true and is copied to plotObjects.IsTracking only once, when plotObjects is
        /// first created.
        /// </summary>
        internal bool comEnabled = true;

        /// <summary>
        /// Affects plotObjects.IsTracking only if called before plotObjects is created.
        /// </summary>
        public void SetSolraRia() 
        { 
            comEnabled = true; 
        }

        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return plotObjects; }
        }

        /// <summary>
        /// These members exist only to satisfy IndicatorHosting.IIndicatorHost and do nothing here.
        /// </summary>
        public void ClearMouseClicks() { }
        public void SetMouseClick(int barNo, double price) { }
        public void ButtonOp(string op) { }
        /// <summary>
        /// Returns a fixed blue whatever the indicator's state.
        /// </summary>
        public Color GetPaintBarColor() { return Color.Blue; }

        #region Enums
        /// <summary>
        /// Used to switch between viewing swings or zig zags
        /// </summary>
        public enum PivotPlotType
        {
            /// <summary>
            /// eval_pivot tests only for SwingChart, so any other value draws zig-zag lines.
            /// </summary>
            SwingChart			= 0,
            ZigZag				= 1,
        }
		#endregion
	}
}
