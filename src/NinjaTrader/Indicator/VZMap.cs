/*
 * Builds a volume-at-price profile for each session, publishes its point of control, value-area
 * high and low, the previous session's values and an opening range as plot series, and paints the
 * profiles on the price panel. OnBarUpdate passes each primary-series bar through a license check
 * into OnLicensedBarUpdate. On its first call that method creates the shared PlotObjects and
 * ProfileCalculator; on every call it feeds the calculator any unprocessed bars from Bars2 and
 * copies the newest and previous sessions' values into the Values series. Profiles are drawn
 * either as line objects during bar updates (when HologramAsRectangleInNinjaTrader is set) or
 * directly with GDI+ in Plot from the calculator's session list. Initialize must run first,
 * because the plots it adds fix the series indices and it creates the two brushes both drawing
 * paths use.
 */
#region Using declarations

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;

using TpoProfile;
using MarketProfile;
using Trading.Volume;
using System.Drawing.Design;

#endregion

namespace NinjaTrader.Indicator {
    /// <summary>
    /// Volume Zone Map plot based Volume at Price indicator
    /// </summary>
    [Description(" VZ Map")]
    [NinjaTrader.Gui.Design.DisplayName(" VZ Map")]
    public class VZMap : Indicator, IndicatorHosting.IIndicatorHost, IMarketDataHost {
        private const string NAME = " VZ Map";
        private const bool ShowDebugEachBar = false;
        private const bool LogCalcualtion = false;
        private const bool LogCalculationExceptions = false;
        private const bool LogIndicatorCalculationExceptions = false;
        private const bool LogIndicatorCalculations = false;
        private const bool LogBars = false;

        /// <summary>
        /// Copied from isSolraRia when the calculator is built; when true, each bar's current
        /// profile is added as line objects by DrawVolumesInBarTree and Plot skips its own
        /// histogram and hologram painting.
        /// </summary>
        private bool HologramAsRectangleInNinjaTrader;

        #region Misc

        /// <summary>
        /// None turns off the custom painting in Plot, Histogram draws one bar per price level, and
        /// Hologram traces a single stepped outline around each profile.
        /// </summary>
        public enum PriceHistogramPlotMode {
            None,
            Histogram,
            Hologram
        }

        /// <summary>
        /// Stays null until the first licensed primary bar, when it is created together with the
        /// calculator; Plot checks for null before using it.
        /// </summary>
        [XmlIgnore()]
        PlotObjects plotObjects = null;

        /// <summary>
        /// Only its colour is read: levels whose price lies inside the session's value area use it
        /// in both drawing paths.
        /// </summary>
        SolidBrush vaBrush;

        /// <summary>
        /// Only its colour is read: the default colour for levels outside the value area; created
        /// from VolumeBarsColor in Initialize.
        /// </summary>
        SolidBrush fillBrush;

        #endregion

        #region Properties
        /// <summary>
        /// Records the last CurrentBar whose values were carried forward. Because
        /// CalculateOnBarClose is false, OnBarUpdate runs on every tick of the forming bar, and
        /// this guard keeps the carry-forward to once per bar.
        /// </summary>
        int calculatedBarProfile;
        int OpenRangeStartBar;
        /// <summary>
        /// Index in the source bar series of the last bar fed to the calculator as finished; the
        /// feed loop resumes at the next index, so each closed bar is processed once.
        /// </summary>
        private int onBarUpdateBar;
        private int barsProcessed = 0;

        [XmlIgnore()]
        private bool allDataReceived;

        /// <summary>
        /// Scratch series that Gradient fills with absolute values so MIN and MAX can scan its
        /// lookback window.
        /// </summary>
        [XmlIgnore()]
        private DataSeries defer;

        /// <summary>
        /// Created once on the first licensed primary bar and null before then. Its sessions list
        /// is read with the last entry as the developing session and the second-to-last as the
        /// previous one.
        /// </summary>
        [XmlIgnore()]
        private ProfileCalculator vp;

        /// <summary>
        /// Both values are set to 8 in Initialize, which is the number of plots added there, so the
        /// Micro and Session accessors return null unless a series exists at that index or beyond.
        /// </summary>
        private int _microIndicatorStartShift;
        private int SessionOpenIndicator;

        /// <summary>
        /// Running open, high and low of the primary bars within the current session date, reset
        /// when the session date changes.
        /// </summary>
        private double rangeOpen;
        private double rangeHigh;
        private double rangeLow;

        //POC Used for daily indicator
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries POC { get { return Values[0]; } }

        /// <summary>
        /// Indices follow the Add order in Initialize (POC 0, VAH 1, VAL 2, YVAH 3, YVAL 4, YPOC
        /// 5); reordering those calls changes what each accessor returns.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries VAL { get { return Values[2]; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries VAH { get { return Values[1]; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries YVAL { get { return Values[4]; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries YVAH { get { return Values[3]; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries YPOC { get { return Values[5]; } }

        /// <summary>
        /// The opening range high was added before the low, so the low is at index 7 and the high
        /// at index 6.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries OpenRangeLow { get { return Values[7]; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries OpenRangeHigh { get { return Values[6]; } }

        /// <summary>
        /// The count check returns null instead of throwing when no series exists at the shifted
        /// index.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries MicroPOC { get { return Values.Count > _microIndicatorStartShift ? Values[_microIndicatorStartShift] : null; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries MicroVAL { get { return Values.Count > _microIndicatorStartShift + 2 ? Values[_microIndicatorStartShift + 2] : null; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries MicroVAH { get { return Values.Count > _microIndicatorStartShift + 1 ? Values[_microIndicatorStartShift + 1] : null; } }

        /// <summary>
        /// Percentage of volume the value area covers; read only when the calculator is constructed
        /// on the first licensed bar.
        /// </summary>
        private double valueAreaSize = 68;
        [Description("Value area size (%)"), NinjaTrader.Gui.Design.DisplayName("Value Area Size (%)")]
        [GridCategory("Value Area")]
        public double ValueAreaSize {
            get { return valueAreaSize; }
            set { valueAreaSize = value; }
        }

        /// <summary>
        /// When true, Plot anchors the last session's histogram at the right edge of the paint area
        /// and grows it leftwards.
        /// </summary>
        private bool forceCurrentHistorgram = true;
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("Plot Last Profile To The Right"), Description("Plot Last Profile To The Right")]
        public bool ForceCurrentHistorgram {
            get { return forceCurrentHistorgram; }
            set { forceCurrentHistorgram = value; }
        }

        /// <summary>
        /// Source bars fed to the calculator. While null, OnLicensedBarUpdate returns right after
        /// setup and no profile values are produced.
        /// </summary>
        [XmlIgnore()]
        [Browsable(false)]
        public Data.Bars Bars2 { get; set; }

        /// <summary>
        /// Alpha 128 makes levels outside the value area half transparent over the price bars.
        /// </summary>
        private Color volumeBarsColor = Color.FromArgb(128, 174, 174, 255);
        [XmlIgnore()]
        [VisualizationOnly]
        [Description("Outside VA")]
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("Outside VA")]
        public Color VolumeBarsColor {
            get { return volumeBarsColor; }
            set { volumeBarsColor = value; }
        }

        /// <summary>
        /// Colours are excluded from XML, so this string proxy, converted with SerializableColor,
        /// is what gets saved and restored.
        /// </summary>
        [Browsable(false)]
        public string VolumeBarsColorSerialize {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(VolumeBarsColor); }
            set { VolumeBarsColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

        private Color colorVA = Color.FromArgb(128, 255, 0, 0);
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("VA (Value Area)")]
        [XmlIgnore()]
        [Description("Color for Value Area (VA)")]
        [VisualizationOnly]
        public Color ColorVA {
            get { return colorVA; }
            set { colorVA = value; }
        }

        [Browsable(false)]
        public string ColorVASerialize {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(ColorVA); }
            set { ColorVA = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

        private PriceHistogramPlotMode volumeAtPricePlotMode = PriceHistogramPlotMode.Histogram;
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("\tPlot Mode"), Description("Plot Volume at Price")]
        public PriceHistogramPlotMode VolumeAtPricePlotMode {
            get { return volumeAtPricePlotMode; }
            set { volumeAtPricePlotMode = value; }
        }

        /// <summary>
        /// Pen width for Histogram lines in Plot, applied only when nonzero and thinner than one
        /// tick in pixels; also the line width used by DrawVolumesInBarTree.
        /// </summary>
        private double priceHistogramLineWidthWidth = 2;
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("Line Width"), Description("Line Width")]
        public double PriceHistogramLineWidthWidth {
            get { return priceHistogramLineWidthWidth; }
            set { priceHistogramLineWidthWidth = value; }
        }

        /// <summary>
        /// Width in bars of the level with the most volume; other levels scale linearly, so with 20
        /// bars and a maximum of 1000, a level of 250 spans 5 bars.
        /// </summary>
        private int histogramWidth = 20;
        [GridCategory("Volume at Price"), NinjaTrader.Gui.Design.DisplayName("Hisotgram Width (Bars)"), Description("Hisotgram Width (Bars)")]
        public int HistogramWidth {
            get { return histogramWidth; }
            set { histogramWidth = value; }
        }

        /// <summary>
        /// Sets each session's Left pixel to its DataIndex times the bar spacing minus half the
        /// painted bar width, then returns the x of the last painted bar plus the right margin.
        /// Example: DataIndex 10, spacing 8 and paint width 5 give 80 - (int)2.5 = 78.
        /// </summary>
        private int CalulateLast(int x) {
            int BarPlotWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);
            int Space = ChartControl.BarSpace;
            foreach (ProfileSession t in vp.sessions) {
                t.UpdateBarsForChart();
                t.Left = t.DataIndex * Space - (int)(BarPlotWidth / 2.0);
            }
            return ChartControl.LastBarPainted * Space + ChartControl.BarMarginRight;
        }
        int pocLen;
        int valueAreaLen;
        int lastBarX;
        /// <summary>
        /// The factor a is pixels per price unit, negative because screen y grows downward.
        /// Example: a 400-pixel panel spanning 20 points gives a = -20, so a price step of 0.25
        /// yields pocLen 5 and valueAreaLen 3. pocLen is then used in Plot to centre levels
        /// vertically.
        /// </summary>
        private void CromputeRulers(Rectangle graphicsBounds, double min, double max) {
            double a = -(graphicsBounds.Height / (max - min));
            double Y = graphicsBounds.Y;
            double Height = graphicsBounds.Height;
            pocLen = -(int)(vp.priceStep * a);
            valueAreaLen = pocLen - 2;
            lastBarX = CalulateLast(valueAreaLen);

        }

        /// <summary>
        /// Controls whether the previous session's POC, VAH and VAL are carried and plotted.
        /// </summary>
        private bool showYesterdayValues = true;
        [GridCategory("Show Lines"), NinjaTrader.Gui.Design.DisplayName("Yesterday Values"), Description("Show Yesterday Values")]
        public bool ShowYesterdayValues {
            get { return showYesterdayValues; }
            set { showYesterdayValues = value; }
        }

        /// <summary>
        /// Controls the developing POC, VAH and VAL series and, together with FillValueArea, the
        /// value-area fill.
        /// </summary>
        private bool showTodayVA = true;
        [GridCategory("Show Lines"), Description("Developing VA"), NinjaTrader.Gui.Design.DisplayName("Developing VA")]
        public bool ShowTodayVA {
            get { return showTodayVA; }
            set { showTodayVA = value; }
        }

        /// <summary>
        /// When set, adds labelled horizontal lines at the current session's POC, VAH and VAL on
        /// each update.
        /// </summary>
        private bool showCurrentVA;
        [GridCategory("Show Lines"), Description("Current VA"), NinjaTrader.Gui.Design.DisplayName("Current VA")]
        public bool ShowCurrentVA {
            get { return showCurrentVA; }
            set { showCurrentVA = value; }
        }

        private bool showOpenRange = true;
        [GridCategory("Show Lines"), Description("Show Open Range"), NinjaTrader.Gui.Design.DisplayName("Open Range")]
        public bool ShowOpenRange {
            get { return showOpenRange; }
            set { showOpenRange = value; }
        }

        /// <summary>
        /// Minutes passed to the calculator; the plotted opening range comes from the session's
        /// window high and low.
        /// </summary>
        private int openRangeLength = 60;
        [GridCategory("Sessions"), Description("Open Range Length (Minutes)"), NinjaTrader.Gui.Design.DisplayName("Open Range Length (Minutes)")]
        public int OpenRangeLength {
            get { return openRangeLength; }
            set { openRangeLength = value; }
        }
        #endregion

        private bool fillValueArea = true;
        [GridCategory("Value Area"), Description("Fill Value Area"), NinjaTrader.Gui.Design.DisplayName("Fill Value Area")]
        public bool FillValueArea {
            get { return fillValueArea; }
            set { fillValueArea = value; }
        }

        /// <summary>
        /// The setter clamps to 0..10 before the value reaches DrawRegion, so 15 is stored as 10
        /// and -3 as 0.
        /// </summary>
        [GridCategory("Value Area"), Description("VA Fill Opacity 0 to 10"), NinjaTrader.Gui.Design.DisplayName("VA Fill Opacity 0 to 10")]
        public int Opacity {
            get { return _opacity; }
            set { _opacity = Math.Min(10, Math.Max(0, value)); }
        }

        private Color vaFillColor = Color.FromArgb(255, 192, 255);
        [GridCategory("Value Area"), NinjaTrader.Gui.Design.DisplayName("VA Fill Color"), VisualizationOnly, XmlIgnore(), Description("VA Fill Color")]
        public Color VaFillColor {
            get { return vaFillColor; }
            set { vaFillColor = value; }
        }

        [Browsable(false)]
        public string vaFillColorSerialize {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(VaFillColor); }
            set { VaFillColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

        /// <summary>
        /// Block sessions make the calculator's period text "1"; all other types use "30".
        /// </summary>
        private SessionType pSessionType = SessionType.Day;
        [GridCategory("Sessions"), Description("Session Type"), NinjaTrader.Gui.Design.DisplayName("Session Type")]
        public SessionType PSessionType {
            get { return pSessionType; }
            set { pSessionType = value; }
        }

        private int sessionValue = 1;
        [GridCategory("Sessions"), Description("Session Value"), NinjaTrader.Gui.Design.DisplayName("Session Value")]
        public int SessionValue {
            get { return sessionValue; }
            set { sessionValue = value; }
        }

        /// <summary>
        /// Selects how the calculator derives the value area and POC; read once when the calculator
        /// is built.
        /// </summary>
        private ValueAreaCalculation volumeBasedValueArea = ValueAreaCalculation.VWAP;
        [GridCategory("Value Area"), Description("Volume -> Value area and POC calculation is based on volume, TPO -> Will use the traditional TPO based calculation"), NinjaTrader.Gui.Design.DisplayName("Calculation")]
        public ValueAreaCalculation VolumeBasedValueArea {
            get { return volumeBasedValueArea; }
            set { volumeBasedValueArea = value; }
        }

        #region PainrBars
        private bool enablePaintBar = true;
        [GridCategory("Paint Bar"), Description("Enable Paint Bar based on Delta"), NinjaTrader.Gui.Design.DisplayName("\t\tEnable")]
        public bool EnablePaintBar {
            get { return enablePaintBar; }
            set { enablePaintBar = value; }
        }

        private Color upColor = Color.LightGreen;
        [XmlIgnore()]
        [VisualizationOnly]
        [Description("Up Color")]
        [GridCategory("Paint Bar"), NinjaTrader.Gui.Design.DisplayName("\tUp Color")]
        public Color UpColor {
            get { return upColor; }
            set { upColor = value; }
        }

        [Browsable(false)]
        public string UpColorSerialize {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(UpColor); }
            set { UpColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

        private Color downColor = Color.Red;
        [XmlIgnore()]
        [VisualizationOnly]
        [Description("Down Color")]
        [GridCategory("Paint Bar"), NinjaTrader.Gui.Design.DisplayName("Down Color")]
        public Color DownColor {
            get { return downColor; }
            set { downColor = value; }
        }

        [Browsable(false)]
        public string DownColorSerialize {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(DownColor); }
            set { DownColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }
        #endregion

        /// <summary>
        /// Shares base index 8 with the Micro accessors, so SessionOpen and MicroPOC resolve to the
        /// same series when one exists.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries SessionOpen { get { return Values.Count > SessionOpenIndicator ? Values[SessionOpenIndicator] : null; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries SessionHigh { get { return Values.Count > SessionOpenIndicator + 1 ? Values[SessionOpenIndicator + 1] : null; } }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries SessionLow { get { return Values.Count > SessionOpenIndicator + 2 ? Values[SessionOpenIndicator + 2] : null; } }

        /// <summary>
        /// Outline pen for Hologram mode; excluded from XML and persisted through
        /// PenHologramSerializable.
        /// </summary>
        private Pen penHologram = new Pen(Color.FromArgb(128, Color.Blue), 2f);
        [XmlIgnore()]
        [GridCategory("Volume at Price")]
        [Description("Hologram Pen")]
        [VisualizationOnly]
        [Editor(typeof(PenEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(PenConverter))]
        [NinjaTrader.Gui.Design.DisplayName("Hologram Line")]
        public Pen PenHologram {
            get { return penHologram; }
            set { penHologram = value; }
        }

        [Browsable(false)]
        public SerializablePen PenHologramSerializable {
            get { return SerializablePen.FromPen(PenHologram); }
            set { PenHologram = SerializablePen.ToPen(value); }
        }

        /// <summary>
        /// Font for the price labels that DrawHorizontalLine attaches to the current POC, VAH and
        /// VAL lines.
        /// </summary>
        private Font labelFont = new Font("Arial", 8f);

        /// <summary>
        /// The eight Add calls fix the Values indices used by the accessors. Brushes are created
        /// here from the colour properties as they stand at this point. With CalculateOnBarClose
        /// false, the forming bar updates on every tick, and Overlay true draws on the price panel.
        /// </summary>
        protected override void Initialize() {
            Name = NAME;

            defer = new DataSeries(this);

            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Red, 2), NinjaTrader.Gui.Chart.PlotStyle.Line, "POC"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Blue, 2), NinjaTrader.Gui.Chart.PlotStyle.Line, "VAH"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Blue, 2), NinjaTrader.Gui.Chart.PlotStyle.Line, "VAL"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Green, 2), NinjaTrader.Gui.Chart.PlotStyle.Dot, "YVAH"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Green, 2), NinjaTrader.Gui.Chart.PlotStyle.Dot, "YVAL"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Gold, 2), NinjaTrader.Gui.Chart.PlotStyle.Dot, "YPOC"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Black, 2), NinjaTrader.Gui.Chart.PlotStyle.Dot, "Open Range High"));
            Add(new NinjaTrader.Gui.Chart.Plot(new Pen(Color.Black, 2), NinjaTrader.Gui.Chart.PlotStyle.Dot, "Open Range Low"));

            _microIndicatorStartShift = 8;
            SessionOpenIndicator = 8;

            fillBrush = new SolidBrush(VolumeBarsColor);
            vaBrush = new SolidBrush(ColorVA);

            AutoScale = false;
            DisplayInDataBox = true;
            PaintPriceMarkers = true;
            CalculateOnBarClose = false;
            Overlay = true;
        }

        #region Misc
        /// <summary>
        /// Returns the time of day as an offset from midnight; 14:45:30 on any date gives a
        /// 14:45:30 span.
        /// </summary>
        TimeSpan ToTime(DateTime dateTime) {
            return dateTime.Subtract(dateTime.Date);
        }

        private void CheckNewDay() {
        }
        #endregion

        protected override void OnBarUpdate() {
            try {
                if (CurrentBar < 0)
                    return;
                // Updates from the secondary series only record its bar number; profile work runs
                // on the primary series alone.
                if (BarsInProgress == 1) {
                    OpenRangeStartBar = CurrentBar;
                    return;
                }
                if (BarsInProgress == 0) {

                    #region Init license
                    var resource = "Final";
                    var project =  "ValueZone";
                    var name =  "support@vendor.example";
                    var website =  "www.vendor.example";
                    var version = 1.0;
                    // Primary bar work stops for this bar whenever CheckLicense returns false.
                    if (!CheckLicense(resource, project, name, website, version)) {
                        return;
                    }
                    #endregion

                    OnLicensedBarUpdate();
                }
            }
            catch (Exception ex) {
                // The exception is logged under the "bar" tag and then rethrown, so the host still
                // sees the failure.
                LogException("bar", ex);
                throw ex;
            }
        }

        /// <summary>
        /// The profile work of a licensed primary bar: POC/VAH/VAL, yesterday's values and the opening range.
        /// </summary>
        internal void OnLicensedBarUpdate() {
                    CheckNewDay();

                    barsProcessed = CurrentBar;

                    #region Init vp

                    // First-call setup: the plot objects, drawing mode, session times, period text
                    // and calculator are built once. Everything later in this method and in Plot
                    // depends on vp and plotObjects existing.
                    if (vp == null) {
                        plotObjects = new PlotObjects(this, ChartControl);
                        plotObjects.IsTracking = isSolraRia;
                    
                        plotObjects.ClearObjects();
                        HologramAsRectangleInNinjaTrader = isSolraRia;

                        // RTH times are passed when UseRTH is set or isSolraRia is true. Otherwise
                        // both times are zero.
                        if (this.UseRTH || isSolraRia) {
                            sessionStart = _rthSessionStart;
                            sessionEnd = _rthSessionEnd;
                        }
                        else {
                            sessionStart = TimeSpan.Zero;
                            sessionEnd = TimeSpan.Zero;
                        }

                        String periodTypeText;
                        // The period text chosen here goes to the calculator as a string: "1" for
                        // Block sessions and "30" for all others.
                        switch (PSessionType) {
                            case SessionType.Block:
                                periodTypeText = "1";
                                break;
                            default:
                                periodTypeText = "30";
                                break;
                        }

                        // The price step is TickSize times chartTickRange, which is 1, so levels
                        // sit one tick apart; with TickSize 0.25 they are 0.25 points apart.
                        vp = new ProfileCalculator(this, TickSize * chartTickRange,
                            this.UseRTH,
                            sessionStart,
                            sessionEnd,
                            templatePath,
                            periodTypeText,
                            VolumeBasedValueArea,
                            PSessionType,
                            SessionValue,
                            ValueAreaSize,
                            2,
                            OpenRangeLength);
                    }

                    #endregion

                    // Without Bars2 nothing is fed to the calculator; the flag is set and the bar
                    // ends here on every call.
                    if (Bars2 == null) {
                        allDataReceived = true;
                        return;
                    }

                    // Passes the current bar number to the plot objects before any lines or text
                    // are added for this bar.
                    plotObjects.SetBar(CurrentBar);

                    //Settine POC line for previous session Values
                    if (CurrentBar > 0 && CurrentBar != calculatedBarProfile) {
                        calculatedBarProfile = CurrentBar;
                        if (ShowTodayVA) {
                            POC.Set(POC[1]);
                            VAL.Set(VAL[1]);
                            VAH.Set(VAH[1]);
                        }

                        // The opening range is copied only when the previous bar has a value and
                        // the current bar has none yet.
                        if (ShowOpenRange && OpenRangeLow.IsValidPlot(CurrentBar - 1) && !OpenRangeLow.ContainsValue(0)) {
                            OpenRangeLow.Set(OpenRangeLow[1]);
                            OpenRangeHigh.Set(OpenRangeHigh[1]);
                        }

                        if (ShowYesterdayValues) {
                            // If the previous bar has no yesterday values, the current bar's are
                            // reset, leaving a gap in the dotted lines instead of copying an empty
                            // value.
                            if (CurrentBar < 1 || !YVAL.ContainsValue(1)) {
                                YVAL.Reset();
                                YVAH.Reset();
                                YPOC.Reset();

                            }
                            else {
                                YVAL.Set(YVAL[1]);
                                YVAH.Set(YVAH[1]);
                                YPOC.Set(YPOC[1]);
                            }
                        }
                    }
                    Data.Bars localBars = this.Bars2 ?? Bars;
                    // Maps the primary bar's time to an index in the source series; the feed below
                    // runs only when that index is above zero.
                    int localBarCurrentBar = localBars.GetBar(base.Time[0]);

                    // Need to update profile
                    if (localBarCurrentBar > 0 && CurrentBar > 0) {
                        // Feeds every source bar after the last finished one. Example:
                        // onBarUpdateBar 100 and a match at 103 feed 101, 102 and 103.
                        // Historically 103 is then marked done; in real time 103 goes in with zero
                        // volume and onBarUpdateBar stays at 102, so the forming bar is fed again
                        // on the next tick.
                        for (int i = onBarUpdateBar + 1; i <= localBarCurrentBar; i++) {
                            IBar localBarData = localBars.Get(i);
                            long volume = localBarData.Volume;
                            if (!Historical && i == localBarCurrentBar)
                                volume = 0;
                            else
                                onBarUpdateBar = i;

                            if (Time[0] == new DateTime(2010,6,21,9,30,0)) {
                                debugTag = 45;
                            }

                            // The final flag is true only for the last bar of the batch, the same
                            // point at which the session values below are read.
                            vp.ProcessBar(CurrentBar, i, localBarData.Time, localBarData.Open, localBarData.Low, localBarData.High, localBarData.Close, (long)(volume), false, i == localBarCurrentBar);

                            // Session values are read once per batch, after its last bar, so the
                            // plots reflect every bar fed; the last session is the developing one.
                            if (vp.sessions.Count > 0 && i == localBarCurrentBar) {
                                ProfileSession volumeTree = vp.sessions[vp.sessions.Count - 1] as ProfileSession;
                                if (ShowTodayVA) {
                                    // Values are published only when all three are finite and
                                    // nonzero and VAH is positive; otherwise the current bar's
                                    // points are reset, leaving a gap in the lines.
                                    if (!double.IsInfinity(volumeTree.PointOfControl) && volumeTree.PointOfControl != 0 &&
                                        !double.IsInfinity(volumeTree.ValueAreaHigh) && volumeTree.ValueAreaHigh != 0 &&
                                        !double.IsInfinity(volumeTree.ValueAreaLow) && volumeTree.ValueAreaLow != 0 &&
                                        volumeTree.ValueAreaHigh > 0) {
                                        POC.Set(volumeTree.PointOfControl);

                                        VAL.Set(volumeTree.ValueAreaLow);
                                        VAH.Set(volumeTree.ValueAreaHigh);
                                    }
                                    else {
                                        POC.Reset();
                                        VAL.Reset();
                                        VAH.Reset();
                                    }
                                }


                                if (ShowCurrentVA) {
                                    // Uses the pens of the first three plots so the labelled lines
                                    // match the POC, VAH and VAL series in colour.
                                    DrawHorizontalLine("POC", volumeTree.PointOfControl, Plots[0].Pen, System.Drawing.Color.White, Plots[0].Pen.Color);
                                    DrawHorizontalLine("VAH", volumeTree.ValueAreaHigh, Plots[1].Pen, System.Drawing.Color.White, Plots[1].Pen.Color);
                                    DrawHorizontalLine("VAL", volumeTree.ValueAreaLow, Plots[2].Pen, System.Drawing.Color.White, Plots[2].Pen.Color);
                                }

                                // A change of session date restarts the range from the current
                                // bar's OHLC; otherwise it widens. Example: a range of 100-105 and
                                // a bar with high 106 and low 101 gives 100-106.
                                if (dayNumber != volumeTree.SessionDate) {
                                    rangeOpen = Open[0];
                                    rangeHigh = High[0];
                                    rangeLow = Low[0];
                                    dayNumber = volumeTree.SessionDate;
                                }
                                else {
                                    rangeHigh = Math.Max(High[0], rangeHigh);
                                    rangeLow = Math.Min(Low[0], rangeLow);
                                }

                                if (ShowOpenRange) {
                                    // The opening range is plotted only for Day, DaysBack and
                                    // Block sessions, and is skipped while either window price is
                                    // NaN, the high still equals double.MinValue or the low
                                    // double.MaxValue.
                                    if (this.PSessionType == SessionType.Day ||
                                        this.PSessionType == SessionType.DaysBack ||
                                        this.PSessionType == SessionType.Block) {
                                        if (!double.IsNaN(volumeTree.WindowLowPrice) && !double.IsNaN(volumeTree.WindowHighPrice) &&
                                            volumeTree.WindowHighPrice != double.MinValue && volumeTree.WindowLowPrice != double.MaxValue) {
                                            OpenRangeLow.Set(volumeTree.WindowLowPrice);
                                            OpenRangeHigh.Set(volumeTree.WindowHighPrice);
                                        }
                                    }

                                }

                                // Line-object mode: the current session's profile is rebuilt as
                                // plot-object lines on each batch instead of being painted in
                                // Plot.
                                if (HologramAsRectangleInNinjaTrader) {
                                    DrawVolumesInBarTree(volumeTree);
                                }

                                // Assign yesterday variables
                                if (vp.sessions.Count > 1 && ShowYesterdayValues) {
                                    volumeTree = vp.sessions[vp.sessions.Count - 2] as ProfileSession;

                                    if (volumeTree.ValueAreaHigh > 0) {
                                        YVAL.Set(volumeTree.ValueAreaLow);
                                        YVAH.Set(volumeTree.ValueAreaHigh);
                                        YPOC.Set(volumeTree.PointOfControl);
                                    }
                                }
                            }
                        }
                    }

                    // Fills between VAH and VAL from CurrentBar bars ago to the current bar, so
                    // the region under the tag "va" covers the whole series history.
                    if (FillValueArea && ShowTodayVA) // Fill Value Area
                        DrawRegion("va", CurrentBar, 0, VAH, VAL, Color.Empty, VaFillColor, Opacity);
        }

        /// <summary>
        /// Resets each level's BarCount and finds the largest level volume; when that maximum is
        /// zero nothing is drawn, which also avoids dividing by it. Each level with a numeric
        /// Threshold becomes a line at its price whose length is proportional to its volume, for
        /// example 300 of 1200 with HistogramWidth 20 gives 5 bars. The line name joins the
        /// session's DataIndex and the price, giving each session and level pair its own name.
        /// </summary>
        private void DrawVolumesInBarTree(ProfileSession volumeTree) {
            long maxVolInLevel = 0;
            foreach (VolumeAccumulator volumeDots in volumeTree.PriceLevels.Values) {
                volumeDots.BarCount = 0;
                maxVolInLevel = Math.Max(volumeDots.TotalVolume, maxVolInLevel);
            }

            if (maxVolInLevel > 0)
                foreach (VolumeAccumulator volumeDots in volumeTree.PriceLevels.Values) {
                    if (!double.IsNaN(volumeDots.Threshold)) {
                        double y = volumeDots.Threshold;
                        Color lineColor = fillBrush.Color;
                        // The value-area test is inclusive at both ends, so levels exactly at VAH
                        // or VAL take the value-area colour.
                        if (volumeDots.Threshold <= volumeTree.ValueAreaHigh && volumeDots.Threshold >= volumeTree.ValueAreaLow)
                            lineColor = vaBrush.Color;

                        int length = (int)((long)volumeDots.TotalVolume * HistogramWidth / maxVolInLevel);

                        plotObjects.AddStyledLine("line" + volumeTree.DataIndex.ToString() + y.ToString(), CurrentBar - volumeTree.DataIndex, y, CurrentBar - volumeTree.DataIndex - length, y, lineColor, DashStyle.Solid, PriceHistogramLineWidthWidth);
                    }
                }
        }


        /// <summary>
        /// Stores |val|, normalises it to 0..100 against the MIN and MAX over the lookback,
        /// restores the sign and maps -100..100 onto the two colours. Example: a window of 2..10
        /// and val -6 give 50, then -50, which MixColor blends as 75% of min and 25% of max. A flat
        /// window gives 0, an even blend.
        /// </summary>
        private Color Gradient(double val, int lookback, Color min, Color max) {
            defer.Set(Math.Abs(val));

            double minval = this.MIN(defer, lookback)[0];
            double maxval = this.MAX(defer, lookback)[0];

            double normh = defer[0] - minval;
            double normr = maxval - minval;

            double percent;
            if (normr > 0) {
                percent = (normh / normr) * 100;
            }
            else {
                percent = 0;
            }
            Color h = GradientColor(Math.Sign(val) * percent, -100, 100, min, max);

            return h;
        }

        public static Color GradientColor(double Value, double Min, double Max, Color MinColor, Color MaxColor) {
            return MixColor(Value, Min, Max, MinColor, MaxColor);
        }

        #region Tools
        /// <summary>
        /// Return a color in between Min color and Max color
        /// </summary>
        /// <param name="Value">double: Value of what we have</param>
        /// <param name="Min">double: Minimum value we could have</param>
        /// <param name="Max">double: Maximum value we could have</param>
        /// <param name="C1">Color: The color representing Min value</param>
        /// <param name="C2">Color: The color representing Max value</param>
        /// <returns>Color: the color corresponding to Value</returns>
        public static Color MixColor(double Value, double Min, double Max, Color C1, Color C2) {
            // Values outside Min..Max clamp to the end colours; inside, each channel is a weighted
            // average, and FromArgb with three channels yields full opacity. Example: Min 0, Max
            // 100 and Value 25 weigh C1 at 75/100 and C2 at 25/100.
            if (Value < Min) {
                return C1;
            }
            else if (Value > Max) {
                return C2;
            }
            else {
                double range = Max - Min;
                double modulator1 = Max - Value;
                double modulator2 = Value - Min;

                return Color.FromArgb((int)((C1.R * modulator1 + C2.R * modulator2) / range),
                                      (int)((C1.G * modulator1 + C2.G * modulator2) / range),
                                      (int)((C1.B * modulator1 + C2.B * modulator2) / range));
            }
        }
        #endregion

        /// <summary>
        /// Custom painting runs only when line-object mode is off, the calculator exists and the
        /// plot mode is not None. base.Plot then draws the series over the shapes, and the plot
        /// objects are drawn last. Exceptions are logged under "Plot" and rethrown.
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max) {
            debugTag = 0;
            try {
                if (!this.HologramAsRectangleInNinjaTrader && vp != null) // Plot box for each range
                {

                    if (VolumeAtPricePlotMode != PriceHistogramPlotMode.None) {
                        debugTag = 1;
                        // Draw all ranges are once
                        Pen pen = new Pen(fillBrush.Color);
                        bool drawAsLines = true; // Trick for draw hologram :) We can't draw histogram with single pixel width, so use draw line, instead of rect
                        CromputeRulers(bounds, min, max);
                        // Pixels per price unit, negative because y grows downward; a 400-pixel
                        // panel from 100 to 120 gives -20.
                        double MultiStep = -(bounds.Height / (max - min));

                        double hStep = MultiStep;
                        // A custom width applies only when it is thinner than one tick in pixels;
                        // with TickSize 0.25 at -20 px per point a tick is 5 px, so a width of 2
                        // is used.
                        if (PriceHistogramLineWidthWidth != 0 && PriceHistogramLineWidthWidth < Math.Abs(MultiStep * TickSize)) {
                            pen.Width = (float)PriceHistogramLineWidthWidth;
                            drawAsLines = true;
                        }
                        debugTag = 2;
                        // Price times MultiStep plus Y0 gives a pixel y, offset by half the level
                        // height. Example: Y 0, height 400, min 100, MultiStep -20 and pocLen 5
                        // give Y0 = 400 + 2000 - 2 - 1 = 2397; price 110 then maps to -2200 + 2397
                        // + 1 = 198, near mid-panel.
                        double Y0 = bounds.Y + bounds.Height - min * MultiStep - (pocLen) / 2 - 1;

                        int rightEnd = ChartControl.CanvasRight;

                        int multiCount = 0;
                        int y0 = 0;
                        int heigh1 = 0;
                        debugTag = 3;
                        // Draw each range separately
                        for (int ran = 0; ran < vp.sessions.Count; ran++) {
                            debugTag = 4;
                            bool isWholeRange = ran == vp.sessions.Count - 1; // Is range under drawing a current one?
                            ProfileSession volumeTree = vp.sessions[ran] as ProfileSession; // get the pointer to this range

                            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

                            int newX = 0;
                            // Pixel x of the bar where the session starts; it is the anchor unless
                            // the last session is forced to the right edge.
                            int left = ChartControl.GetXByBarIdx(BarsArray[0], volumeTree.DataIndex);
                            int x0 = left;
                            int orientation = 1; // tell us where to end the drawing - Left or Right
                            if (isWholeRange && ForceCurrentHistorgram) {
                                x0 = bounds.Right; // Draw till the right edge of the paint area for arrange no ended in current time
                                orientation = -1; // And drawing histogram in the left direction
                            }

                            heigh1 = -1;

                            debugTag = 5;
                            // Sessions anchored more than 600 pixels left of the canvas or beyond
                            // its right edge are skipped; the -600 margin lets a profile that
                            // starts off screen still show its visible part.
                            if (x0 > -600 && x0 <= bounds.Right) // Don't forge to not to draw out of visible area
                            {
                                // Pixel width of HistogramWidth bars measured from the session's
                                // start bar; the largest level spans exactly this.
                                int multiStep = ChartControl.GetXByBarIdx(BarsArray[0], volumeTree.DataIndex + HistogramWidth) - left;
                                long maxVolInLevel = 0;
                                foreach (VolumeAccumulator volumeDots in volumeTree.PriceLevels.Values) {
                                    volumeDots.BarCount = 0;
                                    maxVolInLevel = Math.Max(volumeDots.TotalVolume, maxVolInLevel);
                                }

                                debugTag = 7;
                                if (maxVolInLevel > 0)
                                    foreach (VolumeAccumulator volumeDots in volumeTree.PriceLevels.Values) {
                                        if (!double.IsNaN(volumeDots.Threshold)) {
                                            int y = (int)(volumeDots.Threshold * MultiStep + Y0) + 1; // Calculate vertical coord in the graphics
                                            SolidBrush brush = fillBrush; // And specify histogram color default
                                            if (volumeDots.Threshold <= volumeTree.ValueAreaHigh && volumeDots.Threshold >= volumeTree.ValueAreaLow)
                                                brush = vaBrush;

                                            debugTag = 8;
                                            // Example: a width of 160 px and a level of 500
                                            // against a maximum of 1000 give 80 px, so newX is x0
                                            // + 80, or x0 - 80 when the profile is forced to the
                                            // right edge.
                                            newX = x0 + orientation * (int)((double)volumeDots.TotalVolume * multiStep / maxVolInLevel); // Calulate Length
                                            // Subtracting TickSize times the negative step moves
                                            // one tick height down the screen, so this is the
                                            // level's bottom edge; at 5 px per tick it lies about
                                            // 5 px below y.
                                            int vertLineBottom = (int)(volumeDots.Threshold * MultiStep - TickSize * hStep + Y0);

                                            if (VolumeAtPricePlotMode == PriceHistogramPlotMode.Histogram) {
                                                if (drawAsLines)
                                                {
                                                    pen.Color = brush.Color;
                                                    // The line sits half a tick below y, in the vertical
                                                    // middle of the level.
                                                    graphics.DrawLine(pen, x0, (int)(y - MultiStep * TickSize / 2), newX, (int)(y - MultiStep * TickSize / 2));
                                                }
                                                else {
                                                    // Guarantees the rectangle is at least one pixel
                                                    // tall when a tick is thinner than a pixel.
                                                    vertLineBottom = Math.Max(vertLineBottom, y + 1);
                                                    graphics.FillRectangle(brush, x0, y, newX + 1 - x0, vertLineBottom - y);
                                                }
                                            }
                                            else {
                                                // The first level opens the path with a horizontal
                                                // edge at its bottom; each later level adds a
                                                // vertical step at its own length up to its y,
                                                // giving a stepped outline in the order
                                                // PriceLevels.Values returns them.
                                                if (heigh1 == -1) {
                                                    heigh1 = vertLineBottom;

                                                    gp.AddLine(x0, heigh1, newX, heigh1); //Upper horizotal line
                                                    y0 = heigh1;
                                                }
                                                debugTag = 9;

                                                gp.AddLine(newX, heigh1, newX, y); // Draw side horizotal lines
                                                heigh1 = y;
                                            }
                                        }
                                        else {
                                            log("double.IsNaN(tickData2.price) {0} {1}", volumeDots.ChangeCount, volumeTree.SessionDate);
                                        }
                                    }

                                debugTag = 10;
                                multiCount++;
                            }

                            debugTag = 11;
                            // Closes the outline with a line back to the anchor at the last
                            // level's height and strokes it with PenHologram.
                            if (VolumeAtPricePlotMode == PriceHistogramPlotMode.Hologram) { // The Hologram mode. Use Draw for this mode
                                // Bound the shape
                                gp.AddLine(newX, heigh1, x0, heigh1);

                                gp.AddLine(x0, y0, x0, y0); // Draw side horizotal lines

                                graphics.DrawPath(PenHologram, gp);
                            }
                        }
                    }
                }

                debugTag = 16;
                // Drawn after the custom shapes, so the POC and value-area lines lie on top of the
                // histograms.
                base.Plot(graphics, bounds, min, max);

                debugTag = 17;
                if (plotObjects != null) {
                    plotObjects.Plot(graphics, bounds, min, max);
                }

                debugTag = 18;
            }
            catch (Exception ex) {
                LogException("Plot", ex);
                throw ex;
            }
        }

        private void DrawHorizontalLine(string name, double price, Pen pen, Color textColor, Color backColor) {
            // The line starts Math.Min(CurrentBar, 250) bars from the anchor and the label sits at
            // -2 with the price formatted by FormatPrice, so name "POC" at 1050.25 reads "POC
            // 1050.25".
            PlotObjects.LineObject line = plotObjects.AddLine(name, Math.Min(CurrentBar, 250), price, -2, price, pen);
            // Extended to the right edge of the chart (PlotObjects maps int.MaxValue there).
            line.EndBar = int.MaxValue;
            PlotObjects.TextObject text = plotObjects.AddText(name + "text", name + " " + FormatPrice(price), -2, price, textColor, labelFont, StringAlignment.Near, Color.Empty, backColor, 10);
        }

        /// <summary>
        /// Set once when the calculator is built: the RTH times when UseRTH or isSolraRia is true,
        /// otherwise both zero.
        /// </summary>
        private TimeSpan sessionStart = TimeSpan.Zero;
        private TimeSpan sessionEnd = TimeSpan.Zero;

        private bool useRTH;
        [GridCategory("Sessions"), Description("Limit claculation to RTH session times"), NinjaTrader.Gui.Design.DisplayName("\t\t\tRTH: Use RTH Times")]
        public bool UseRTH {
            get { return useRTH; }
            set { useRTH = value; }
        }

        int currentDayNumber = -1;
        /// <summary>
        /// Multiplier on TickSize for the calculator's price step; at 1 each level is one tick.
        /// </summary>
        int chartTickRange = 1;
        string templatePath = "DEFGHIJKLMNPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzABC";
        /// <summary>
        /// Session date of the last range reset; starting at DateTime.MinValue makes the first
        /// session reset the range.
        /// </summary>
        DateTime dayNumber = DateTime.MinValue;

        /// <summary>
        /// TimeSpan view hidden from the property grid; the grid edits RthSessionStart as text
        /// instead.
        /// </summary>
        [Browsable(false)]
        public TimeSpan _RthSessionStart {
            get { return _rthSessionStart; }
            set { _rthSessionStart = value; }
        }

        TimeSpan _rthSessionStart = new TimeSpan(9, 30, 0);
        [GridCategory("Sessions"), Description("RTH: Start Time"), NinjaTrader.Gui.Design.DisplayName("\t\tRTH: Start Time")]
        public string RthSessionStart {
            get {
                return _rthSessionStart.ToString();
            }
            set {
                // TimeSpan.Parse throws FormatException on malformed text; "09:30:00" parses to 9
                // h 30 min. The value is read only when the calculator is built with UseRTH or
                // isSolraRia set.
                _rthSessionStart = TimeSpan.Parse(value);
            }
        }

        [Browsable(false)]
        public TimeSpan _RthSessionEnd {
            get { return _rthSessionEnd; }
            set { _rthSessionEnd = value; }
        }

        TimeSpan _rthSessionEnd = new TimeSpan(15, 15, 0);
        [GridCategory("Sessions"), Description("RTH: End Time"), NinjaTrader.Gui.Design.DisplayName("\tRTH: End Time")]
        public string RthSessionEnd {
            get {
                return _rthSessionEnd.ToString();
            }
            set {
                // Parsed the same way as the start time; "15:15:00" gives 15 h 15 min.
                _rthSessionEnd = TimeSpan.Parse(value);
            }
        }

        private int _opacity = 2;
        /// <summary>
        /// Starts true, and SetSolraRia only sets it to true. It is read when the calculator is
        /// built to choose RTH times, plot-object tracking and line-object drawing.
        /// </summary>
        internal bool isSolraRia = true;

        public void SetSolraRia() {
            isSolraRia = true;
        }

        /// <summary>
        /// Exposes the plot objects, which are null until the first licensed primary bar.
        /// </summary>
        [Browsable(false)]
        public PlotObjects PlotObject { get { return plotObjects; } }

        public void ClearMouseClicks() {
        }

        public void SetMouseClick(int barNo, double price) {
        }

        public void ButtonOp(string op) {
        }

        public Color GetPaintBarColor() {
            return Color.Blue;
        }
    }
}
