/*
 * Builds a session profile from a second bar series and plots, as a line, the point of control
 * (POC) of the prior session. Earlier sessions' POC prices are kept as virgin levels and drawn as
 * styled lines until price trades through them. OnBarUpdate works only on the primary series and
 * only after a licence check. The first per-bar call creates the PlotObjects and the
 * ProfileCalculator, and no further work happens until Bars2 is assigned. Each primary bar then
 * feeds the Bars2 bars up to its time into the calculator and tests every stored level against the
 * bar's range.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

namespace NinjaTrader.Indicator
{
    [Description(" VZ Map POC")]
	public class VZMapPOC : Indicator, IndicatorHosting.IIndicatorHost, IMarketDataHost
    {
		[XmlIgnore()]
        private PlotObjects _plotObjects;
        [XmlIgnore()]
        private Bars bars2;

        /// <summary>
        /// Index of the last Bars2 bar fed with its full volume. The next update resumes at the bar
        /// after it.
        /// </summary>
        private int _lastBar;
        private TimeSpan midnightSessionStart = TimeSpan.Zero;
        private TimeSpan midnightSessionEnd = TimeSpan.Zero;
        /// <summary>
        /// WindowStart of the last session turned into a virgin level, so each session is added
        /// only once.
        /// </summary>
        private DateTime lastPOC = DateTime.MinValue;
        private SessionType sType = SessionType.TOD;

        // Tick Size used to determine the value area
        private int ticksPerLevel = 1;

        // letters-> to be assigned to minute bars
        private string timeString = "DEFGHIJKLMNPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzABC";
        [XmlIgnore()]
        private bool vRealTime;
        /// <summary>
        /// Maps each virgin POC price to the CurrentBar at which it was added. A duplicate price
        /// keeps its first bar.
        /// </summary>
        private Dictionary<double, int> virginPOCDic = new Dictionary<double,int>();
        private int sessionValue  = 120;
        private ValueAreaCalculation volumeBased = ValueAreaCalculation.VWAP;
        [XmlIgnore()]
        private TpoProfile.ProfileCalculator sessions;

        /// <summary>
        /// Highest CurrentBar seen so far, used to detect the first update of a new bar.
        /// </summary>
        private int maxBar;

        private Pen virginPen = new Pen(Color.Blue, 2);

        /// <summary>
        /// Passed to PlotObjects.IsTracking only at the moment the PlotObjects is created.
        /// </summary>
        internal bool indicatorComReady = true;

        #region Defaults Processing
        public VZMapPOC()
            : base()
        {
            // The default virgin-level pen is drawn dashed.
            VPOCPen.DashStyle = DashStyle.Dash;
        }

        protected override void Initialize()
        {
            Name = " VZ Map POC";
            // The single plot is Values[0], exposed as POC.
            Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Line, "POC"));
            DisplayInDataBox = false;
            PaintPriceMarkers = false;
            CalculateOnBarClose = true;
            Overlay = true;
        }

        protected override void OnBarUpdate()
        {
            // Updates for other bar series, and those before the first bar, are ignored.
            if (BarsInProgress != 0)
            {
                return;
            }
            else
            {
                if (CurrentBar < 0)
                {
                    return;
                }
                else
                {
                    if (!CheckLicense("Final", "ValueZone", "licensing@valuevendor.example", "www.valuevendor.example", 1.0))
                    {
                        return;
                    }
                    OnLicensedBarUpdate();
                }
            }
        }

        /// <summary>
        /// The work of a licensed bar: feeds the profile, plots the prior session's POC and
        /// keeps or removes the virgin POC levels.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
                        // On the first licensed bar, creates the drawing store and the profile
                        // calculator. Price levels are TickSize * ticksPerLevel apart. The string
                        // argument is "30" for any session type other than TOD and "1" for TOD.
                        if (_plotObjects == null)
                        {
                            _plotObjects = new PlotObjects(this, ChartControl);
                            _plotObjects.IsTracking = indicatorComReady;
                            _plotObjects.ClearObjects();

                            midnightSessionStart = TimeSpan.Zero;
                            midnightSessionEnd = TimeSpan.Zero;

                            sessions = new TpoProfile.ProfileCalculator(this, TickSize * ticksPerLevel, false, midnightSessionStart, midnightSessionEnd, timeString, PSessionType != SessionType.TOD ? "30" : "1",
                                            volumeBased, PSessionType, SessionValue, 68, 2, 0);
                        }
                        // Until Bars2 is assigned, every bar returns here after setting vRealTime,
                        // so no POC or virgin level is produced.
                        if (bars2 == null)
                        {
                            vRealTime = true;
                            return;
                        }
                        _plotObjects.SetBar(CurrentBar);

                        Bars bars = bars2;
                        if (bars2 == null)
                        {
                            bars = Bars;
                            log("No 2nd bars, set Bars2 = Bars", new object[0]);
                        }
                        // Bar 0 stops here because the carry-forward below reads POC[1].
                        if (CurrentBar < 1)
                        {
                            return;
                        }
                        // On the first update of a new bar the POC is copied from the previous
                        // bar, so the plot stays flat until a session sets a new value.
                        if (CurrentBar > 0 && CurrentBar != maxBar)
                        {
                            maxBar = CurrentBar;
                            POC.Set(POC[1]);
                        }

                        // Feeds every Bars2 bar from the one after _lastBar up to the one matching
                        // this bar's time.
                        int barIndex = bars.GetBar(Time[0]);
                        if (barIndex > 0 && CurrentBar > 0)
                        {
                            for (int i = _lastBar + 1; i <= barIndex; i++)
                            {
                                IBar bar = bars.Get(i);
                                long vol = bar.Volume;
                                // In real time the newest Bars2 bar in the batch is fed with
                                // volume 0, and _lastBar is not advanced past it, so it is fed
                                // again with its volume later. With _lastBar 40 and barIndex 43,
                                // historical data feeds 41 to 43 and ends at 43. Real time feeds
                                // 41 and 42 with volume and 43 with none, ending at 42.
                                if (!Historical && i == barIndex)
                                    vol = 0;
                                else
                                    _lastBar = i;

                                // The last argument marks the final bar of this batch.
                                sessions.ProcessBar(CurrentBar, i, bar.Time, bar.Open, bar.Low, bar.High, bar.Close, vol, false, i == barIndex);
                                // The last session in the list is the one still building. Count -
                                // 2 is the prior session, and its POC is plotted only once it has
                                // a last bar (LastTickIndex).
                                if (sessions.sessions.Count > 1)
                                {
                                    // check the real time changes
                                    MarketProfile.ProfileSession tSession = sessions.sessions[sessions.sessions.Count - 2] as MarketProfile.ProfileSession;
                                    if (tSession.LastTickIndex > 0)
                                    {
                                        POC.Set(tSession.PointOfControl);
                                        // The session before that, at Count - 3, becomes an
                                        // untouched level. lastPOC holds its WindowStart so each
                                        // session is added only once.
                                        if (sessions.sessions.Count > 2)
                                        {
                                            tSession = sessions.sessions[sessions.sessions.Count - 3] as MarketProfile.ProfileSession;
                                            if (lastPOC != tSession.WindowStart)
                                            {
                                                if (tSession.LastTickIndex > 0)
                                                {
                                                    AddVPOC(tSession.PointOfControl);
                                                    lastPOC = tSession.WindowStart;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Levels hit by this bar are collected and removed after the loop, because
                        // a Dictionary cannot change while it is being enumerated.
                        List<double> vpocRemoveList = new List<double>();

                        foreach (KeyValuePair<double, int> kv in virginPOCDic)
                        {
                            double value = kv.Key;
                            int barN = -100;
                            // A level inside this bar's high-low range is drawn once more with an
                            // end value of 0 and then removed. Untouched levels are drawn with
                            // -100.
                            if (value <= High[0] && value >= Low[0])
                            {
                                vpocRemoveList.Add(value);
                                barN = 0;
                            }
                            DrawVPOC(value, kv.Value, barN);
                        }

                        foreach (double vpoc in vpocRemoveList)
                        {
                            log("{0} Remove VPOC: {1}", new object[] { Time[0], vpoc });
                            virginPOCDic.Remove(vpoc);
                        }
        }

        private void DrawVPOC(double value, int barNo, int spackCount)
        {
            // The bar number at which the level was added serves as the line's tag, and CurrentBar
            // - barNo gives its start position in bars.
            _plotObjects.AddStyledLine(barNo.ToString(), CurrentBar - barNo, value, spackCount, value, VPOCPen.Color, VPOCPen.DashStyle, VPOCPen.Width);
        }

        private void AddVPOC(double value)
        {
            log("{0} Add V POC: {1}", new object[] { Time[0], value });
            // A price already stored is not added again, so its start bar stays the earlier one.
            if (!virginPOCDic.ContainsKey(value))
            {
                virginPOCDic.Add(value, CurrentBar);
            }
        }

        /// <summary>
        /// The POC plot is drawn first, then the virgin-level lines over it.
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            base.Plot(graphics, bounds, min, max);
            if (_plotObjects != null)
                _plotObjects.Plot(graphics, bounds, min, max);
        }

        #endregion

        [Description("Session Type")]
        [GridCategory("Sessions")]
        [Gui.Design.DisplayName("Session Type")]
        public SessionType PSessionType
        {
            get { return sType; }
            set { sType = value; }
        }

        [Description("Session Value")]
        [GridCategory("Sessions")]
        [Gui.Design.DisplayName("Session Value")]
        public int SessionValue
        {
            get { return sessionValue; }
            set { sessionValue = value; }
        }

        [Description("Volume -> Value area and POC calculation is based on volume, TPO -> Will use the traditional TPO based calculation")]
        [GridCategory("Value Area")]
        [Gui.Design.DisplayName("Calculation")]
        public ValueAreaCalculation VolumeBasedValueArea
        {
            get { return volumeBased; }
            set { volumeBased = value; }
        }

        [Description("Pen to draw Virgin POC")]
        [XmlIgnore()]
        [Category("Plots")]
        [Gui.Design.DisplayName("Virgin POC Line")]
        [Gui.Design.VisualizationOnly()]
        [TypeConverter(typeof(NinjaTrader.Gui.Design.PenConverter))]
        [Editor(typeof(NinjaTrader.Gui.Design.PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public Pen VPOCPen
        {
            get { return virginPen; }
            set { virginPen = value; }
        }

        [Browsable(false)]        
        public NinjaTrader.Gui.Design.SerializablePen VPOCPenSerializable
        {
            get { return NinjaTrader.Gui.Design.SerializablePen.FromPen(VPOCPen); }
            set { VPOCPen = NinjaTrader.Gui.Design.SerializablePen.ToPen(value); }
        }

        /// <summary>
        /// Returns the time of day. For example, any date at 14:30 gives 14:30.
        /// </summary>
        private TimeSpan getTime(DateTime time)
        {
            return time.Subtract(time.Date);
        }

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries POC
		{
			get { return Values[0]; }		
		}
		#region PlotObjects Accessor
		
		/// <summary>
		/// Sets the flag that is read only when PlotObjects is created. Once that first bar has
		/// passed, it does not change the existing object.
		/// </summary>
		public void SetSolraRia()
        {
            indicatorComReady = true;
        }
        [Browsable(false)]
		public PlotObjects PlotObject { get { return _plotObjects; } }
		
		/// <summary>
		/// These host members take no action in this indicator.
		/// </summary>
		public void ClearMouseClicks() {}
		public void SetMouseClick (int barNo, double price) {}
		public void ButtonOp(string op) {}

        public Color GetPaintBarColor()
        {
            return Color.Blue;
        }

		#endregion
        #region Properties

        /// <summary>
        /// Secondary series used for the profile. Until it is set, the indicator builds no profile.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public Bars Bars2
        {
            get { return bars2; }
            set { bars2 = value; }
        }
        #endregion
	}
}
