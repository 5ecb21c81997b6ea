/*
 * Scans price bars for candlestick patterns and labels them on the chart. On each bar update,
 * OnLicensedBarUpdate measures bodies and shadows for the last three bars and derives trend flags
 * from a short and a long SMA with a GetAtr tolerance. It then tests each pattern rule, adding
 * matches to the shared signals list through DebugSingles, which keeps only patterns whose filter
 * property is on. The matches are split into bearish, bullish and neutral text, drawn through the
 * lazily created objPlotObject, and sent to DoAlert. The text is also stored per bar, so a later
 * mouse click on that bar can show it. ScannerText and GetSignalsText read the same signals list
 * from outside.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;


using System.Diagnostics;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    [Description("Belvinix Candle Scanner")]
    public class Candlechart : Indicator, IndicatorHosting.IIndicatorHost
    {
        #region Variables

     

        /// <summary>
        /// Values for the one-shot MasterSwitch property; Choose is the resting value and means no
        /// change.
        /// </summary>
        public enum EMasterSwitch
        {
            Choose = 0,
            SelectAll = 1,
            UnselectAll = 2,
        }

        /// <summary>
        /// Pattern identities attached to each PatternSignal; the output step uses Doji and
        /// HighWave to decide which matches are neutral.
        /// </summary>
        internal enum PatternKind
        {
            None,
            Unused1,
            ShootingStar,
            Doji,
            Reserved4,
            Reserved5,
            Piercing,
            DarkCloudCover,
            BullishEngulfing,
            BearishEngulfing,
            BullHarami,
            BearHarami,
            MorningStar,
            EveningStar,
            RisingWindow,
            FallingWindow,
            InvertedHammer,
            HangingMan,
            TweezersBottom,
            TweezersTop,
            BullCounterAttack,
            BearCounterAttack,
            BullSash,
            BearSash,
            BullSeparatingLine,
            BearSeparatingLine,
            HighWave,
            ThreeSoldiers,
            ThreeCrows,
            RisingThree,
            FallingThree,
        }



        // User defineable variables
        private const bool NinjaAddonMode = true;
        private const bool OldScanMode = false;

        /// <summary>
        /// Drawing and alert container shared by every label, mouse text and alert; it stays null
        /// until the first OnLicensedBarUpdate call and is nulled again in OnTermination.
        /// </summary>
        private PlotObjects objPlotObject;
        /// <summary>
        /// Holds each bar's body size (|Close - Open|) so a 20-bar SMA of it can serve as the
        /// average-body yardstick for the size tests.
        /// </summary>
        private NinjaTrader.Data.DataSeries TrueDiv;
        public bool filter_NorthernDoji;
        public bool filter_SouthernDoji;
        private string productId;
        /// <summary>
        /// Index of the most recent bar seen by OnBarUpdate; ScannerText files the current signals
        /// under this key.
        /// </summary>
        private int lastBar;
        private bool enableAlerts;
        private bool debugLogging;

        /// <summary>
        /// One pattern match: its direction, the short label used when abbreviations are on, the
        /// full name used in alerts and lists, and its kind.
        /// </summary>
        internal class PatternSignal
        {
            internal bool IsBearish;
            internal string Abbreviation;
            internal string Description;
            internal PatternKind Kind;
            internal PatternSignal(bool isBearish, string abbreviation, string description, PatternKind kind)
            {
                IsBearish = isBearish;
                Abbreviation = abbreviation;
                Description = description;
                Kind = kind;
            }
        }
        /// <summary>
        /// Matches for the bar being processed; cleared at the start of every scan and read
        /// afterwards by the output step, ScannerText and GetSignalsText.
        /// </summary>
        internal List<PatternSignal> signals = new List<PatternSignal>();

        /// <summary>
        /// Bar index mapped to the comma-joined descriptions found on that bar (possibly empty);
        /// the mouse handler looks up clicked bars here.
        /// </summary>
        private Dictionary<int, string> ignoredBarMatches = new Dictionary<int, string>();
        private string FileDate = "";

        private string BarSignals = "";

        private Color colorLong = Color.Blue;
        private Color colorShort = Color.Red;
        private string wavFileName = "Alert4.wav";
        /// <summary>
        /// Periods of the short and long SMAs whose crossover, checked per bar, decides the trend
        /// flags used by most pattern rules.
        /// </summary>
        private int shortPeriod = 3;
        private int longPeriod = 12;
        /// <summary>
        /// Shadow limits for hammer-like bars: the short wick may be at most 10% (15% on the other
        /// bar colour) of the long wick, and the long wick must be at least 2 bodies.
        /// </summary>
        private double percWickSingle = 0.1;
        private double shadowWickFactor = 2.0;
        /// <summary>
        /// A bar counts as a doji when its body is below this fraction of the GetAtr(14) value,
        /// e.g. 0.03 × 2.0 = 0.06 price units.
        /// </summary>
        private double dojiFactor = 0.03;
        /// <summary>
        /// Fraction of the GetAtr(14) value by which the short SMA may move against the trend from
        /// one bar to the next and still count as trending.
        /// </summary>
        private const double trendPlusMinus = 0.15;

        /// <summary>
        /// Per-pattern switches behind the filter_ properties; a false value only keeps the pattern
        /// out of signals, while its test still runs.
        /// </summary>
        private bool Hammer = true;
        private bool InvertedHammer = true;
        private bool BullCounterAttack = true;
        private bool BullishEngulfing = true;
        private bool BullHarami = true;
        private bool Piercing = true;
        private bool BullSash = true;
        private bool BullSeperatingLine = true;
        private bool TweezersBottom = true;
        private bool RisingWindow = true;
        private bool MorningStar = true;
        private bool RisingThree = true;
        private bool ThreeWhiteSoldiers = true;
        private bool ShootingStar = true;
        private bool HangingMan = true;
        private bool BearCounterAttack = true;
        private bool BearishEngulfing = true;
        private bool BearHarami = true;
        private bool DarkCloudCover = true;
        private bool BearSash = true;
        private bool BearSeperatingLine = true;
        private bool TweezersTop = true;
        private bool FallingWindow = true;
        private bool EveningStar = true;
        private bool FallingThree = true;
        private bool ThreeBlackCrows = true;
        private bool Doji = true;
        private bool HighWave = true;
        private bool usePatternAbbriviations = true;
        internal bool indicatorMode = true;

        protected override void Initialize()
        {
            Name = " Belvinix Candle Scanner";
            productId = "NCSPROSE";
            // With this off, OnBarUpdate runs on every incoming tick, so the current bar's labels
            // can appear and disappear until the bar closes.
            CalculateOnBarClose = false;
            Overlay = true;
            // The series is bound to this indicator, so TrueDiv.Set writes the value for the bar
            // currently being processed.
            TrueDiv = new NinjaTrader.Data.DataSeries(this);
            // The vendor licence check is registered only when the machine id differs from
            // _devMachineId.
            if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
                VendorLicense("LannoBex", productId, "www.lannobex.com", "ncspermission@lannobex.com");
        }

        protected override void OnTermination()
        {
            // Unhooks the click handler added in OnLicensedBarUpdate and drops the plot object, so
            // a restarted indicator creates and hooks a fresh one.
            if (objPlotObject != null && ChartControl != null)
            {
                ChartControl.ChartPanel.MouseDown -= this.ChartPanel_MouseDown;
                objPlotObject = null;
            }
        }

        public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
        {
            base.GetMinMaxValues(chartControl, ref min, ref max);
            // Pads the scale by 7% of the range on each side so labels above highs and below lows
            // stay visible. For example, a range of 100 to 110 becomes 99.3 to 110.7. Sentinel
            // min/max values are left as they are.
            if (min != double.MinValue && min != double.MaxValue && max != double.MinValue && max != double.MaxValue)
            {
                double range = max - min;
                min = min - range * 0.07;
                max = max + range * 0.07;
            }
        }

        #region Properties

        [Description("Long Signal Marker")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Long Signal Marker")]
        [Gui.Design.VisualizationOnly]
        [XmlIgnore()]
        public Color LongSignalDot
        {
            get { return colorLong; }
            set { colorLong = value; }
        }

        /// <summary>
        /// Color is not XML-serialisable, so this hidden string property carries LongSignalDot
        /// through SerializableColor when settings are saved and loaded.
        /// </summary>
        [Browsable(false)]
        public string LongSignalDotSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(LongSignalDot); }
            set { LongSignalDot = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

        [Description("Short Signal Marker")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Short Signal Marker")]
        [Gui.Design.VisualizationOnly]
        [XmlIgnore()]
        public Color ShortSignalDot
        {
            get { return colorShort; }
            set { colorShort = value; }
        }

        /// <summary>
        /// Hidden string form of ShortSignalDot used for saving and loading, as with
        /// LongSignalDotSerialize.
        /// </summary>
        [Browsable(false)]
        public string ShortSignalDotSerialize
        {
            get { return NinjaTrader.Gui.Design.SerializableColor.ToString(ShortSignalDot); }
            set { ShortSignalDot = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
        }

  
        [Description("Sound Alert File Name")]
        [GridCategory("Alert")]
        [Gui.Design.DisplayName("Sound Alert File Name")]
        public string SoundAlertName
        {
            get { return wavFileName; }
            set { wavFileName = value; }
        }

        [Description("Enable Alert")]
        [GridCategory("Alert")]
        [Gui.Design.DisplayName("Enable Alert")]
        public bool EnableAlerts
        {
            get { return enableAlerts; }
            set { enableAlerts = value; }
        }

        /// <summary>
        /// Routes alert text to one of two places. In indicator mode it is registered as an alert
        /// object on the plot container. Otherwise it raises a platform alert with the configured
        /// sound and a 10 second rearm, but only when EnableAlerts is set. Because scans run per
        /// tick, the same text can be sent repeatedly on one bar.
        /// </summary>
        private void DoAlert(string text)
        {
            if (indicatorMode)
            {
                objPlotObject.RegisterObject(new PlotObjects.AlertObject(text, Color.White, Color.Black, ""));
            }
            else
            {
                if (EnableAlerts)
                    Alert("Candlechart", Cbi.Priority.Medium, text, wavFileName, 10, Color.White, Color.Black);
            }
        }

        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            base.Plot(graphics, bounds, min, max);

            // The plot container draws every label and alert object added during scanning; it is
            // null before the first bar update.
            if (objPlotObject != null)
                objPlotObject.Plot(graphics, bounds, min, max);
        }

        [Gui.Design.DisplayName("Debug Logging")]
        [Description("Debug Logging")]
        [GridCategory("General")]
        public bool DebugLogging
        {
            get { return debugLogging; }
            set { debugLogging = value; }
        }

        #endregion

   
        #region Pattern:Bull

        /// <summary>
        /// The leading tab counts step down one per entry and are part of the display string, so
        /// they affect where each entry is placed in the property grid's ordering.
        /// </summary>
        [Description("Hammer")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\t\tHammer")]
        [GridCategory("Pattern: Bull")]
        public bool filter_Hammer
        {
            get { return Hammer; }
            set { Hammer = value; }
        }


        [Description("Inverted Hammer")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\tInverted Hammer")]
        [GridCategory("Pattern: Bull")]
        public bool filter_InvertedHammer
        {
            get { return InvertedHammer; }
            set { InvertedHammer = value; }
        }




        [Description("Bull Counter Attack")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\tBull Counter Attack")]
        [GridCategory("Pattern: Bull")]
        public bool filter_BullCounterAttack
        {
            get { return BullCounterAttack; }
            set { BullCounterAttack = value; }
        }


        [Description("Bullish Engulfing")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\tBullish Engulfing")]
        [GridCategory("Pattern: Bull")]
        public bool filter_BullishEngulfing
        {
            get { return BullishEngulfing; }
            set { BullishEngulfing = value; }
        }

        [Description("Bull Harami")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\tBull Harami")]
        [GridCategory("Pattern: Bull")]
        public bool filter_BullHarami
        {
            get { return BullHarami; }
            set { BullHarami = value; }
        }



        [Description("Piercing")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\tPiercing")]
        [GridCategory("Pattern: Bull")]
        public bool filter_Piercing
        {
            get { return Piercing; }
            set { Piercing = value; }
        }


        [Description("Bull Sash")]
        [Gui.Design.DisplayName("\t\t\t\t\t\tBull Sash")]
        [GridCategory("Pattern: Bull")]
        public bool filter_BullSash
        {
            get { return BullSash; }
            set { BullSash = value; }
        }

        [Description("Bull Seperating Line")]
        [Gui.Design.DisplayName("\t\t\t\t\tBull Seperating Line")]
        [GridCategory("Pattern: Bull")]
        public bool filter_BullSeperatingLine
        {
            get { return BullSeperatingLine; }
            set { BullSeperatingLine = value; }
        }

        [Description("Tweezers Bottom")]
        [Gui.Design.DisplayName("\t\t\t\tTweezers Bottom")]
        [GridCategory("Pattern: Bull")]
        public bool filter_TweezersBottom
        {
            get { return TweezersBottom; }
            set { TweezersBottom = value; }
        }

        [Description("Rising Window")]
        [Gui.Design.DisplayName("\t\t\tRising Window")]
        [GridCategory("Pattern: Bull")]
        public bool filter_RisingWindow
        {
            get { return RisingWindow; }
            set { RisingWindow = value; }
        }

        [Description("Morning Star")]
        [Gui.Design.DisplayName("\t\tMorning Star")]
        [GridCategory("Pattern: Bull")]
        public bool filter_MorningStar
        {
            get { return MorningStar; }
            set { MorningStar = value; }
        }

        [Description("Rising Three")]
        [Gui.Design.DisplayName("\tRising Three")]
        [GridCategory("Pattern: Bull")]
        public bool filter_RisingThree
        {
            get { return RisingThree; }
            set { RisingThree = value; }
        }

        [Description("Three White Soldiers")]
        [Gui.Design.DisplayName("Three White Soldiers")]
        [GridCategory("Pattern: Bull")]
        public bool filter_ThreeWhiteSoldiers
        {
            get { return ThreeWhiteSoldiers; }
            set { ThreeWhiteSoldiers = value; }
        }
        #endregion


        #region Bear

        [Description("ShootingStar")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\t\tShootingStar")]
        [GridCategory("Pattern: Bear")]
        public bool filter_ShootingStar
        {
            get { return ShootingStar; }
            set { ShootingStar = value; }
        }

        [Description("Hanging Man")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\t\tHanging Man")]
        [GridCategory("Pattern: Bear")]
        public bool filter_HangingMan
        {
            get { return HangingMan; }
            set { HangingMan = value; }
        }

        [Description("Bear Counter Attack")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\t\tBear Counter Attack")]
        [GridCategory("Pattern: Bear")]
        public bool filter_BearCounterAttack
        {
            get { return BearCounterAttack; }
            set { BearCounterAttack = value; }
        }

        [Description("Bearish Engulfing")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\t\tBearish Engulfing")]
        [GridCategory("Pattern: Bear")]
        public bool filter_BearishEngulfing
        {
            get { return BearishEngulfing; }
            set { BearishEngulfing = value; }
        }

        [Description("Bear Harami")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\t\tBear Harami")]
        [GridCategory("Pattern: Bear")]
        public bool filter_BearHarami
        {
            get { return BearHarami; }
            set { BearHarami = value; }
        }

        [Description("Dark Cloud Cover")]
        [Gui.Design.DisplayName("\t\t\t\t\t\t\tDark Cloud Cover")]
        [GridCategory("Pattern: Bear")]
        public bool filter_DarkCloudCover
        {
            get { return DarkCloudCover; }
            set { DarkCloudCover = value; }
        }

        [Description("Bear Sash")]
        [Gui.Design.DisplayName("\t\t\t\t\t\tBear Sash")]
        [GridCategory("Pattern: Bear")]
        public bool filter_BearSash
        {
            get { return BearSash; }
            set { BearSash = value; }
        }

        [Description("Bear Seperating Line")]
        [Gui.Design.DisplayName("\t\t\t\t\tBear Seperating Line")]
        [GridCategory("Pattern: Bear")]
        public bool filter_BearSeperatingLine
        {
            get { return BearSeperatingLine; }
            set { BearSeperatingLine = value; }
        }

        [Description("Tweezers Top")]
        [Gui.Design.DisplayName("\t\t\t\tTweezers Top")]
        [GridCategory("Pattern: Bear")]
        public bool filter_TweezersTop
        {
            get { return TweezersTop; }
            set { TweezersTop = value; }
        }

        [Description("Falling Window")]
        [Gui.Design.DisplayName("\t\t\tFalling Window")]
        [GridCategory("Pattern: Bear")]
        public bool filter_FallingWindow
        {
            get { return FallingWindow; }
            set { FallingWindow = value; }
        }

        [Description("Evening Star")]
        [Gui.Design.DisplayName("\t\tEvening Star")]
        [GridCategory("Pattern: Bear")]
        public bool filter_EveningStar
        {
            get { return EveningStar; }
            set { EveningStar = value; }
        }

        [Description("Falling Three")]
        [Gui.Design.DisplayName("\tFalling Three")]
        [GridCategory("Pattern: Bear")]
        public bool filter_FallingThree
        {
            get { return FallingThree; }
            set { FallingThree = value; }
        }

        [Description("Three Black Crows")]
        [Gui.Design.DisplayName("Three Black Crows")]
        [GridCategory("Pattern: Bear")]
        public bool filter_ThreeBlackCrows
        {
            get { return ThreeBlackCrows; }
            set { ThreeBlackCrows = value; }
        }




        [Description("Doji")]
        [Gui.Design.DisplayName("Doji")]
        [GridCategory("Pattern: Neutral")]
        public bool filter_Doji
        {
            get { return Doji; }
            set { Doji = value; }
        }



        [Description("High Wave")]
        [Gui.Design.DisplayName("High Wave")]
        [GridCategory("Pattern: Neutral")]
        public bool filter_HighWave
        {
            get { return HighWave; }
            set { HighWave = value; }
        }

        #endregion
        [Description("Use Pattern Abbriviations")]
        [Gui.Design.DisplayName("Use Pattern Abbriviations")]
        [GridCategory("Display")]
        public bool UsePatternAbbriviations { get { return usePatternAbbriviations; } set { usePatternAbbriviations = value; } }
        #region Chart
        /// <summary>
        /// Shows the stored pattern text for the clicked bar. Exceptions are logged rather than
        /// thrown, so a bad click cannot escape into the chart's mouse event.
        /// </summary>
        private void ChartPanel_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                DisplayLogText(GetBar(e.X));
            }
            catch (Exception ex)
            {
                LogException("Mouse", ex);
            }
        }



        public int GetBar(int x)
        {
            return GetBarIdxByX(x);
        }


        /// <summary>
        /// Null removes the "msg" text; any other string, empty included, replaces it with a new
        /// aligned text block. The panel is then invalidated so it repaints at once.
        /// </summary>
        private void UpdateLogText(string text)
        {
            if (text == null)
            {
                objPlotObject.RemoveByTag("msg");
                return;
            }

            Font font = new Font("Arial", 10f);
            Debug("DrawTextAbsolute {0}", text);
            objPlotObject.AddAlignedText("msg", text, 2, 2.0, Color.White, font, StringAlignment.Near, StringAlignment.Near, StringAlignment.Far, Color.White, Color.Blue, 10);
            if (ChartControl != null)
                ChartControl.ChartPanel.Invalidate();
        }

        private void DisplayLogText(int barNo)
        {
            // Bars scanned from index 4 onward always have an entry, even if it is empty. Bars
            // never scanned clear the message instead.
            if (ignoredBarMatches.ContainsKey(barNo))
            {
                string matches = ignoredBarMatches[barNo];
                UpdateLogText(matches);
            }
            else
            {
                UpdateLogText(null);
            }
        }

        [Browsable(false)]
        public string BarSignalsText { get { return BarSignals; } }
        #endregion

        #region SelectAll
        [GridCategory("Select All")]
        [Description("Master Switch")]
        [RefreshProperties(RefreshProperties.All)]
        [Gui.Design.DisplayName("Select/Unselect All")]
        [XmlIgnore()]
        [Gui.Design.VisualizationOnly]
        public EMasterSwitch MasterSwitch
        {
            // Always reads back Choose, so the grid resets after each use and the same choice can
            // be made again; XmlIgnore keeps it out of saved settings.
            get
            {
                return EMasterSwitch.Choose;
            }
            set
            {
                if (value != EMasterSwitch.Choose)
                {
                    // SelectAll turns every filter on and UnselectAll turns every filter off;
                    // RefreshProperties.All makes the grid redraw the changed checkboxes.
                    bool all = value == EMasterSwitch.SelectAll;
                    Debug("Master switch {0}", all);
                    filter_BearCounterAttack = all;
                    filter_BearHarami = all;
                    filter_BearishEngulfing = all;
                    filter_BearSash = all;
                    filter_BearSeperatingLine = all;
                    filter_BullCounterAttack = all;
                    filter_BullHarami = all;
                    filter_BullishEngulfing = all;
                    filter_BullSash = all;
                    filter_BullSeperatingLine = all;
                    filter_DarkCloudCover = all;
                    filter_Doji = all;
                    filter_EveningStar = all;
                    filter_FallingThree = all;
                    filter_FallingWindow = all;
                    filter_Hammer = all;
                    filter_HangingMan = all;
                    filter_HighWave = all;
                    filter_InvertedHammer = all;
                    filter_MorningStar = all;
                    filter_NorthernDoji = all;
                    filter_Piercing = all;
                    filter_RisingThree = all;
                    filter_RisingWindow = all;
                    filter_ShootingStar = all;
                    filter_SouthernDoji = all;
                    filter_ThreeBlackCrows = all;
                    filter_ThreeWhiteSoldiers = all;
                    filter_TweezersBottom = all;
                    filter_TweezersTop = all;
                }
            }
        }
        #endregion

   
        #region SOLRARIA INTERFACE
        public void SetSolraRia()
        {
            indicatorMode = true;
        }

        /// <summary>
        /// Exposes the shared plot container; callers get null until OnLicensedBarUpdate has run
        /// once.
        /// </summary>
        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get
            {
                return objPlotObject;
            }
        }

        public void ClearMouseClicks()
        {
        }

        public void SetMouseClick(int barNo, double price)
        {
        }

        public void ButtonOp(string op)
        {
           
        }

        public Color GetPaintBarColor()
        {
            return Color.Blue;
        }
        #endregion

        #region other
        /// <summary>
        /// Period of the ADX whose one-bar change OnBarUpdate stores as the slope.
        /// </summary>
        private int _adxPeriod = 14;

        [Browsable(false)]
        [XmlIgnore()]
        public int ADXLength
        {
            get
            {
                return _adxPeriod;
            }
            set
            {
                _adxPeriod = value;
            }
        }
        private double _adxSlope = 0.0;
        [Browsable(false)]
        [XmlIgnore()]
        public string ADXSlopeValue
        {
            get
            {
                // Formatted to two decimals, e.g. a slope of 0.456 reads "0.46".
                return _adxSlope.ToString("F2");
            }
        }

        private int lookbackBar = 1;
        [Browsable(false)]
        [XmlIgnore()]
        public int Lookback
        {
            get { return lookbackBar; }
            // Clamped so at least one previous bar is kept in scanHistory; 0 or negative input
            // becomes 1.
            set { lookbackBar = Math.Max(1, value); }
        }

        /// <summary>
        /// Bar index mapped to a copy of that bar's matches; ScannerText trims it to the Lookback
        /// window on every read.
        /// </summary>
        private Dictionary<int, List<PatternSignal>> scanHistory = new Dictionary<int, List<PatternSignal>>();

        [Browsable(false)]
        [XmlIgnore()]
        public string ScannerText
        {
            // Snapshots the current signals under lastBar, drops bars older than lastBar -
            // Lookback, and joins the distinct matches that remain. With lastBar 100 and Lookback
            // 1, bars 99 and 100 are kept. Duplicates are removed by Abbreviation, so two patterns
            // sharing a label such as "E", "W", "HR", "CA", "SH" or "SL" appear once, under
            // whichever is met first. Reading the property changes scanHistory.
            get
            {
                List<PatternSignal> barHits = new List<PatternSignal>();
                foreach (PatternSignal item in signals)
                    barHits.Add(item);
                scanHistory[lastBar] = barHits;

                List<int> expired = new List<int>();
                foreach (int barNo in scanHistory.Keys)
                {
                    if (barNo < lastBar - Lookback)
                        expired.Add(barNo);
                }

                foreach (int expiredBarNo in expired)
                {
                    scanHistory.Remove(expiredBarNo);
                }

                Dictionary<string, PatternSignal> ignoredMatches = new Dictionary<string, PatternSignal>();
                foreach (List<PatternSignal> matches in scanHistory.Values)
                {
                    foreach (PatternSignal match in matches)
                    {
                        if (!ignoredMatches.ContainsKey(match.Abbreviation))
                            ignoredMatches.Add(match.Abbreviation, match);
                    }
                }

                string ret = String.Empty;
                foreach (PatternSignal m in ignoredMatches.Values)
                {
                    if (ret != String.Empty)
                        ret += ", ";
                    ret += m.Description;
                }

                return ret;
            }
        }
        #endregion



        public Candlechart()
            : base()
        {

        }
        #endregion

        #region other

        protected override void OnBarUpdate()
        {
            lastBar = CurrentBar;
            // Needs a previous bar for the [1] index. The slope is updated before the licence
            // check, so it changes even when the scan is skipped.
            if (CurrentBar > 1) _adxSlope = ADX(_adxPeriod)[0] - ADX(_adxPeriod)[1];
            // The licence check runs only in indicator mode; if it fails, this bar gets no scan,
            // labels or stored text.
            if (indicatorMode && !CheckLicense("LannoBex", productId, "ncspermission@lannobex.com", "www.lannobex.com", 1.0))
                return;
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The pattern scan and its labels, run once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
            // Created on first use because ChartControl is only needed here; the click handler is
            // hooked only when a chart exists.
            if (objPlotObject == null)
            {
                objPlotObject = new PlotObjects(this, ChartControl);
                objPlotObject.IsTracking = indicatorMode;
                objPlotObject.ClearObjects();
                if (ChartControl != null)
                    ChartControl.ChartPanel.MouseDown += this.ChartPanel_MouseDown;
            }
            // The plot container is told the current bar before the early return, so it tracks
            // every bar, including the first four.
            objPlotObject.SetBar(CurrentBar);
            // Later tests read data up to three bars back (SMA(shortPeriod)[3]), so bars 0 to 3
            // are skipped.
            if (CurrentBar < 4)
                return;

            if (CurrentBar == 174)
                debugTag = 45.0;

            // Clearing first keeps matches from an earlier tick of the same bar from being carried
            // into this tick's result.
            signals.Clear();

            double AtrAvg = GetAtr(14)[0];
            double SmaShortAvg = SMA(shortPeriod)[0];
            double SmaLongAvg = SMA(longPeriod)[0];
            // Bullish when the short SMA is above the long one and has not dropped by more than
            // 0.15 of AtrAvg since the last bar. For example, short 101, long 100, previous short
            // 101.2 and AtrAvg 2 give 101 + 0.3 ≥ 101.2, which is true. The B1 and B2 flags repeat
            // the test one and two bars back but still use today's AtrAvg.
            bool trendBullish = SmaShortAvg > SmaLongAvg && SMA(shortPeriod)[0] + AtrAvg * trendPlusMinus >= SMA(shortPeriod)[1];
            bool trendBearish = SmaShortAvg < SmaLongAvg && SMA(shortPeriod)[0] - AtrAvg * trendPlusMinus <= SMA(shortPeriod)[1];
            bool trendBullishB1 = SMA(shortPeriod)[1] > SMA(longPeriod)[1] && SMA(shortPeriod)[1] + AtrAvg * trendPlusMinus >= SMA(shortPeriod)[2];
            bool trendBearishB1 = SMA(shortPeriod)[1] < SMA(longPeriod)[1] && SMA(shortPeriod)[1] - AtrAvg * trendPlusMinus <= SMA(shortPeriod)[2];

            bool trendBullishB2 = SMA(shortPeriod)[2] > SMA(longPeriod)[2] && SMA(shortPeriod)[2] + AtrAvg * trendPlusMinus >= SMA(shortPeriod)[3];
            bool trendBearishB2 = SMA(shortPeriod)[2] < SMA(longPeriod)[2] && SMA(shortPeriod)[2] - AtrAvg * trendPlusMinus <= SMA(shortPeriod)[3];


            double abc = this.Close[0];
            double open = this.Open[0];
            // This local Doji hides the field of the same name for the rest of the method, while
            // filter_Doji still reads the field.
            bool Doji = Math.Abs(abc - open) < dojiFactor * AtrAvg;
            bool DojiP = Math.Abs(Close[1] - Open[1]) < dojiFactor * this.GetAtr(14)[1];
           
            // Body tops and bottoms for the current bar, the previous bar (A) and the bar before
            // that (B); the rules compare bodies across these three bars.
            double body_max = Math.Max(this.Close[0], this.Open[0]);
            double body_min = Math.Min(this.Close[0], this.Open[0]);
            double body_maxA = Math.Max(this.Close[1], this.Open[1]);
            double body_minA = Math.Min(this.Close[1], this.Open[1]);
            double body_maxB = Math.Max(this.Close[2], this.Open[2]);
            double body_minB = Math.Min(this.Close[2], this.Open[2]);
           
            double shadowUpper = High[0] - body_max;
            double shadowLower = body_min - Low[0];


            // Body sizes: closePerce for the current bar, directionDwnPer for the previous bar and
            // directionDwnPerB for two bars back.
            double closePerce = body_max - body_min;
            double directionDwnPer = body_maxA - body_minA;
            double directionDwnPerB = body_maxB - body_minB;

            bool directionDwn = this.Close[0] < open;
            bool directionDwnP = this.Close[1] < this.Open[1];
            bool directionDwnB = this.Close[2] < this.Open[2];
            bool isClearPatternBullish = false;
            bool isClearPatternBearish = false;

            // MIN(Low,5)[1] is the lowest low of the five bars ending at the previous bar, so Min5
            // means the current bar makes a new 5-bar low; Max5 is the same test for a new high.
            bool Min5 = MIN(Low, 5)[1] > Low[0];
            bool Max5 = MAX(High, 5)[1] < High[0];

            bool isFXMarket = Bars.Instrument.MasterInstrument.InstrumentType == InstrumentType.Currency || Indicator.licenseProductPrefix == "MetaTrader";
            // The conditional has the lowest precedence, so the test is (not currency and daily)
            // or (period id 0 or weekly). Those charts get no tolerance; every other chart gets 3
            // ticks, e.g. 0.75 with a 0.25 tick size.
            double marketGapTolerence = !isFXMarket && Bars.Period.Id == PeriodType.Day || ((int)Bars.Period.Id == 0 || Bars.Period.Id == PeriodType.Week) ? 0 : 3 * TickSize;

            TrueDiv.Set(closePerce);

            // Average body over 20 bars including the current one; most size rules are expressed
            // as fractions of this value.
            double smaTrueDiv = this.SMA((IDataSeries)TrueDiv, 20)[0];

            #region BULLISH BARS
            //Hammer
            if (shadowUpper <= (directionDwn ? percWickSingle : 0.15) * shadowLower && shadowLower >= shadowWickFactor * closePerce && shadowLower >= AtrAvg * 0.2)
            {
                // Hammer shape in a bearish trend. For example, open 10, close 10.2, low 9.4 and
                // high 10.25 give body 0.2, lower shadow 0.6 and upper shadow 0.05 ≤ 0.15 × 0.6,
                // which passes if AtrAvg ≤ 3. The isClearPatternBullish flag is set even when the
                // Hammer filter is off.
                if (trendBearish)
                {
                    isClearPatternBullish = true;
                    DebugSingles("H", "Hammer", PatternKind.Unused1, false, filter_Hammer);
                }
            }

            if (shadowLower <= (!directionDwn ? percWickSingle : 0.15) * shadowUpper && shadowUpper >= shadowWickFactor * closePerce && shadowUpper >= AtrAvg * 0.2)
            {
                if (trendBullish)
                {
                    // Mirror of the hammer shape in a bullish trend; the flag set here is read
                    // later by the Tweezer Top rule, so this test must stay ahead of it.
                    isClearPatternBearish = true;
                    DebugSingles("S", "Shooting Star", PatternKind.ShootingStar, true, filter_ShootingStar);
                }
            }


            if (Doji)
                DebugSingles("D", "Doji", PatternKind.Doji, true, filter_Doji);

            if (trendBearishB1 || trendBearish)
            {
                // Piercing requires a prior down bar with at least 0.9 of the average body, then
                // an up bar that opens at or below the prior close (plus tolerance) and closes at
                // or above the prior body's midpoint but below the prior open.
                if (directionDwnP && !directionDwn && directionDwnPer >= 0.9 * smaTrueDiv)
                {
                    if (Open[0] <= Close[1] + marketGapTolerence && Close[0] >= (Open[1] + Close[1]) / 2 && Close[0] < Open[1])
                        DebugSingles("P", "Piercing", PatternKind.Piercing, false, filter_Piercing);

                }
            }


            #endregion BULLISH PATTERNS

            #region BEARISH BARS
            if (trendBullishB1 || trendBullish)
            {
                if (!directionDwnP)
                {
                    if (directionDwn && directionDwnPer >= 0.9 * smaTrueDiv)
                    {
                        if (Open[0] >= Close[1] - marketGapTolerence && Close[0] <= (Open[1] + Close[1]) / 2 && Close[0] > Open[1])
                        {
                            // Mirror of Piercing: after an up bar, a down bar opens at or above
                            // the prior close and closes in the lower half of the prior body but
                            // above its open.
                            DebugSingles("DC", "Dark Cloud Cover", PatternKind.DarkCloudCover, true, filter_DarkCloudCover);
                        }
                    }
                }
            }
            if (trendBearishB1)
            {
                if (directionDwnP || DojiP)
                {
                    if (!directionDwn)
                    {
                        // The up bar's body must cover the prior down or doji bar's body, opening
                        // at or below the prior close and closing at or above the prior open.
                        if (Open[0] <= Close[1] && Close[0] >= Open[1])
                        {
                            DebugSingles("E", "Bullish Engulfing", PatternKind.BullishEngulfing, false, filter_BullishEngulfing);
                        }
                    }
                }
            }

            if (trendBullishB1)
            {
                if (!directionDwnP || DojiP)
                {
                    if (directionDwn)
                    {
                        if (Open[0] >= Close[1] && Close[0] <= Open[1])
                        {
                            DebugSingles("E", "Bearish Engulfing", PatternKind.BearishEngulfing, true, filter_BearishEngulfing);
                        }
                    }
                }
            }

            if (trendBearishB1)
            {
                if (directionDwnP)
                {
                    // Harami requires a large prior body (over 1.15 of the average) that fully
                    // contains the current body, with the current body at most a quarter of the
                    // prior one.
                    if (directionDwnPer > 1.15 * smaTrueDiv && body_max <= body_maxA && body_min >= body_minA)
                    {
                        if (closePerce <= 0.25 * directionDwnPer)
                            DebugSingles("HR", "Bull Harami", PatternKind.BullHarami, false, filter_BullHarami);
                    }
                }
            }

            if (trendBullishB1)
            {
                if (!directionDwnP && directionDwnPer > 1.15 * smaTrueDiv && body_max <= body_maxA && body_min >= body_minA)
                {
                    if (closePerce <= 0.25 * directionDwnPer)
                        DebugSingles("HR", "Bear Harami", PatternKind.BearHarami, true, filter_BearHarami);
                }
            }

            if (trendBearishB2 || trendBearishB1)
            {
                // Three bars are checked: a large down bar two back, a small body (under 0.6 of
                // the average) one back whose top sits low against both neighbours, then an up bar
                // closing above the first bar's midpoint.
                if (directionDwnB && directionDwnPerB >= 0.9 * smaTrueDiv && directionDwnPer < 0.6 * smaTrueDiv && !directionDwn && body_max > (body_maxB + body_minB) / 2 && body_maxA < body_minB + 0.2 * directionDwnPerB && body_maxA < body_min + 0.2 * closePerce)
                {
                    DebugSingles("MS", "Morning Star", PatternKind.MorningStar, false, filter_MorningStar);
                }
            }
            if (trendBullishB2 || trendBullishB1)
            {
                // Mirror of Morning Star: a large up bar, a small middle body that stays high
                // against both neighbours, then a down bar closing below the first bar's body
                // midpoint.
                if (!directionDwnB && directionDwnPerB >= 0.9 * smaTrueDiv && directionDwnPer < 0.6 * smaTrueDiv)
                {
                    if (directionDwn && body_min < (body_maxB + body_minB) / 2 && body_minA > body_maxB - 0.2 * directionDwnPerB && body_minA > body_max - 0.2 * closePerce)
                    {
                        DebugSingles("ES", "Evening Star", PatternKind.EveningStar, true, filter_EveningStar);

                    }
                }
            }


            // A window is a full gap between ranges: the previous high is below the current low
            // here, and the previous low is above the current high below; no trend is required.
            if (High[1] < Low[0])
            {
                DebugSingles("W", "Rising Window", PatternKind.RisingWindow, false, filter_RisingWindow);
            }
            if (Low[1] > High[0])
            {
                DebugSingles("W", "Falling Window", PatternKind.FallingWindow, true, filter_FallingWindow);

            }

            // Same shape as Shooting Star, but in a bearish trend and only when the bar makes a
            // new 5-bar low.
            if (shadowLower <= (!directionDwn ? percWickSingle : 0.15) * shadowUpper && shadowUpper >= shadowWickFactor * closePerce && shadowUpper >= AtrAvg * 0.2)
            {
                if (trendBearish)
                {
                    if (Min5)
                    {
                        DebugSingles("IH", "Inverted Hammer", PatternKind.InvertedHammer, false, filter_InvertedHammer);
                    }
                }
            }

            // Same shape as Hammer, but in a bullish trend and only when the bar makes a new 5-bar
            // high.
            if (shadowUpper <= (directionDwn ? percWickSingle : 0.15) * shadowLower && shadowLower >= shadowWickFactor * closePerce && shadowLower >= AtrAvg * 0.2)
            {
                if (trendBullish)
                {
                    if (Max5)
                    {
                        DebugSingles("HM", "Hanging Man", PatternKind.HangingMan, true, filter_HangingMan);
                    }
                }
            }

            // After a down bar with a body over 0.4 of the average, the lows must match within the
            // gap tolerance. The current bar must be up, a doji, or a hammer found above.
            if (directionDwnP && directionDwnPer > 0.4 * smaTrueDiv)
            {
                if (Math.Abs(Low[1] - Low[0]) <= marketGapTolerence)
                {
                    if (!directionDwn || Doji || isClearPatternBullish)
                    {
                        DebugSingles("TB", "Tweezer Bottom", PatternKind.TweezersBottom, false, filter_TweezersBottom);
                    }
                }
            }

            if (!directionDwnP && directionDwnPer > 0.4 * smaTrueDiv)
            {
                if (Math.Abs(High[1] - High[0]) <= marketGapTolerence)
                {
                    if (directionDwn || Doji || isClearPatternBearish)
                    {
                        DebugSingles("TT", "Tweezer Top", PatternKind.TweezersTop, true, filter_TweezersTop);
                    }
                }
            }

            // After a down bar, the up bar opens below the prior close and closes back near it:
            // within the gap tolerance, and below the prior body bottom plus 5% of that body.
            if (directionDwnP && !directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] < Close[1] && Close[0] >= Close[1] - marketGapTolerence && Close[0] < body_minA + directionDwnPer * 0.05)
            {
                DebugSingles("CA", "Bull Counter Attack", PatternKind.BullCounterAttack, false, filter_BullCounterAttack);
            }

            if (!directionDwnP)
            {
                if (directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] > Close[1] && Close[0] <= Close[1] + marketGapTolerence && Close[0] > body_maxA - directionDwnPer * 0.05)
                {
                    DebugSingles("CA", "Bear Counter Attack", PatternKind.BearCounterAttack, true, filter_BearCounterAttack);
                }
            }

            // After a down bar, the up bar opens inside the prior body and closes above the prior
            // open.
            if (directionDwnP && !directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] <= body_maxA && Open[0] >= body_minA && Close[0] > Open[1])
            {
                DebugSingles("SH", "Bull Sash", PatternKind.BullSash, false, filter_BullSash);
            }

            if (!directionDwnP)
            {
                if (directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] <= body_maxA && Open[0] >= body_minA && Close[0] < Open[1])
                {
                    DebugSingles("SH", "Bear Sash", PatternKind.BearSash, true, filter_BearSash);
                }
            }


            // After a down bar, the up bar opens at or above the prior open (less tolerance) and
            // closes above it.
            if (directionDwnP && !directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] >= Open[1] - marketGapTolerence && Close[0] > Open[1])
            {
                DebugSingles("SL", "Bull Seperation Line", PatternKind.BullSeparatingLine, false, filter_BullSeperatingLine);
            }

            if (!directionDwnP)
            {
                if (directionDwn && directionDwnPer >= 0.4 * smaTrueDiv && closePerce >= 0.4 * smaTrueDiv && Open[0] <= Open[1] + marketGapTolerence && Close[0] < Open[1])
                {
                    DebugSingles("SL", "Bear Seperation Line", PatternKind.BearSeparatingLine, true, filter_BearSeperatingLine);
                }
            }


            // High wave requires both shadows to be at least 0.35 of the average body while the
            // body stays at or below 0.2 of it, and the bar must not be a doji.
            if (High[0] - body_max >= 0.35 * smaTrueDiv && body_min - Low[0] >= 0.35 * smaTrueDiv && closePerce <= 0.2 * smaTrueDiv && !Doji)
            {
                DebugSingles("HW", "High Wave", PatternKind.HighWave, false, filter_HighWave);
            }


            if (!directionDwnB && !directionDwnP && !directionDwn)
            {
                if (trendBearishB2 && directionDwnPerB >= 0.3 * smaTrueDiv && directionDwnPer >= 0.3 * smaTrueDiv && closePerce >= 0.3 * smaTrueDiv)
                {
                    // Each bar opens at or below the previous body top, closes rise bar by bar,
                    // and each close lies within the top 35% of its range.
                    if (Open[1] <= body_maxB && Open[0] <= body_maxA && Close[2] < Close[1] && Close[1] < Close[0] && High[0] - Close[0] < 0.35 * (High[0] - Low[0]) && High[1] - Close[1] < 0.35 * (High[1] - Low[1]) && High[2] - Close[2] < 0.35 * (High[2] - Low[2]))
                        DebugSingles("3S", "Three Soldiers", PatternKind.ThreeSoldiers, false, filter_ThreeWhiteSoldiers);
                }
            }

            if (directionDwnB && directionDwnP && directionDwn)
            {
                if (trendBullishB2 && directionDwnPerB >= 0.3 * smaTrueDiv && directionDwnPer >= 0.3 * smaTrueDiv && closePerce >= 0.3 * smaTrueDiv)
                {
                    // Mirror of Three Soldiers for three down bars: closes fall bar by bar and
                    // each close lies within the bottom 35% of its range.
                    if (Open[1] <= body_maxB && Open[0] <= body_maxA && Close[2] > Close[1] && Close[1] > Close[0] && Close[0] - Low[0] < 0.35 * (High[0] - Low[0]) && Close[1] - Low[1] < 0.35 * (High[1] - Low[1]) && Close[2] - Low[2] < 0.35 * (High[2] - Low[2]))
                        DebugSingles("3C", "Three Crows", PatternKind.ThreeCrows, true, filter_ThreeBlackCrows);
                }
            }

            #endregion BEARISH PATTERNS

            // Scan back for rising three or falling three with the first bar 4, 5 or 6 bars ago
            if (CurrentBar > 10)
            {
                // Uses its own 20/50 SMAs at the first bar. The first bar must be large with a
                // small wick on its close side, and every bar in between must open and close
                // inside its high-low range. The current bar must close beyond the first bar's
                // close. CurrentBar > 10 guarantees the six bars of history read here.
                for (int b1 = 4; b1 <= 6; b1++)
                {
                    int shortAvg = 20;
                    int longAvg = 50;
                    bool trendBullishD = SMA(shortAvg)[b1 - 1] > SMA(longAvg)[b1 - 1] && SMA(shortAvg)[b1 - 1] + AtrAvg * trendPlusMinus >= SMA(shortAvg)[b1];
                    bool trendBearishD = SMA(shortAvg)[b1 - 1] < SMA(longAvg)[b1 - 1] && SMA(shortAvg)[b1 - 1] - AtrAvg * trendPlusMinus <= SMA(shortAvg)[b1];

                    bool D1lower = Close[b1] < Open[b1];
                    double D1high = Math.Max(Close[b1], Open[b1]);
                    double D1low = Math.Min(Close[b1], Open[b1]);
                    double D1top = High[b1];
                    double D1bot = Low[b1];
                    double D1percent = D1high - D1low;

                    if (!directionDwn && closePerce >= 0.4 * smaTrueDiv && Close[0] > Close[b1])
                    {
                        if (trendBullishD && !(D1lower) && D1percent >= 0.4 * smaTrueDiv && D1top - D1high < 0.2 * (D1top - D1bot))
                        {
                            bool filledIn = true;
                            for (int i = 1; i < b1; i++)
                                filledIn = filledIn && Open[i] <= D1top && Close[i] <= D1top && Open[i] >= D1bot && Close[i] >= D1bot;
                            if (filledIn)
                            {
                                DebugSingles("R3", "Rising Three", PatternKind.RisingThree, false, filter_RisingThree);

                                // Stops at the nearest qualifying first bar, so at most one Rising
                                // Three or Falling Three is recorded per scan.
                                break;
                            }
                        }
                    }

                    if (directionDwn && closePerce >= 0.4 * smaTrueDiv && Close[0] < Close[b1])
                    {
                        if (trendBearishD && D1lower && D1percent >= 0.4 * smaTrueDiv && D1low - D1bot < 0.2 * (D1top - D1bot))
                        {
                            bool filledIn = true;
                            for (int i = 1; i < b1; i++)
                                filledIn = filledIn && Open[i] <= D1top && Close[i] <= D1top && Open[i] >= D1bot && Close[i] >= D1bot;
                            if (filledIn)
                            {
                                DebugSingles("F3", "Falling Three", PatternKind.FallingThree, true, filter_FallingThree);
                                break;
                            }
                        }
                    }
                }
            }


            string bearishSignal = "";
            string bullishSignal = "";
            string neutralSignal = "";
            string bearishAbbriviations = "";
            string bullishAbbriviations = "";
            string neutralAbbriviations = "";
            //PLOT FINAL SCANNER OUTPUTS
            foreach (PatternSignal match in signals)
                if (match.Kind == PatternKind.Doji || match.Kind == PatternKind.HighWave)
                {
                    if (neutralSignal.Length > 0)
                    {
                        neutralSignal += "\r\n";
                        neutralAbbriviations += ", ";
                    }
                    neutralSignal += UsePatternAbbriviations ? match.Abbreviation : match.Description;
                    neutralAbbriviations += match.Description;
                }
                else
                    if (match.IsBearish)
                    {
                        if (bearishSignal.Length > 0)
                        {
                            bearishSignal += "\r\n";
                            bearishAbbriviations += ", ";
                        }
                        bearishSignal += UsePatternAbbriviations ? "-" + match.Abbreviation : match.Description;
                        bearishAbbriviations += match.Description;
                    }
                    else
                    {
                        if (bullishSignal.Length > 0)
                        {
                            bullishSignal += "\r\n";
                            bullishAbbriviations += ", ";
                        }
                        bullishSignal += UsePatternAbbriviations ? "+" + match.Abbreviation : match.Description;
                        bullishAbbriviations += match.Description;
                    }
            string barText = "";

            {
                double AtrValue = GetAtr(34)[0];
                // Label offset from the bar, e.g. AtrAvg 2 puts bearish text 0.6 above the high
                // and bullish text 0.6 below the low.
                double picture2 = 0.3 * AtrAvg;
                {
                    int plotBarNo = 0;
                    string matches;
                    if (bearishSignal.Length > 0)
                    {
                        barText = bearishAbbriviations;
                        // Tags combine a group name with the bar index, so each tick's result
                        // replaces that bar's label, and the else branch removes it once the
                        // pattern no longer holds.
                        if (indicatorMode)
                            objPlotObject.AddText("Long" + CurrentBar, bearishSignal.Replace("\r\n", ","), plotBarNo, High[0] + picture2, colorShort).TextFormat.Alignment = StringAlignment.Far;
                        else
                            objPlotObject.AddEntryMarkerColored("Long" + CurrentBar, bearishSignal, plotBarNo, Double.NaN, false, High[0], Low[0], colorLong, colorShort).ShapeType = 5;
                        matches = string.Format("[{0}] {1}", Bars.Period.ToString(), bearishSignal.Replace("\r\n", ", "));
                        DoAlert(matches);
                    }
                    else
                        objPlotObject.RemoveByTag("Long" + CurrentBar);


                    if (bullishSignal.Length > 0)
                    {
                        if (barText.Length > 0)
                            barText += ", ";
                        barText += bullishAbbriviations;
                        if (indicatorMode)
                            objPlotObject.AddText("Short" + CurrentBar, bullishSignal.Replace("\r\n", ","), plotBarNo, Low[0] - picture2, colorLong).TextFormat.Alignment = StringAlignment.Near;
                        else
                            objPlotObject.AddEntryMarkerColored("Short" + CurrentBar, bullishSignal, plotBarNo, Double.NaN, true, High[0], Low[0], colorLong, colorShort).ShapeType = 5;

                        matches = string.Format("[{0}] {1}", Bars.Period.ToString(), bullishSignal.Replace("\r\n", ", "));
                        DoAlert(matches);
                    }
                    else
                        objPlotObject.RemoveByTag("Short" + CurrentBar);


                    if (neutralSignal.Length > 0)
                    {
                        if (barText.Length > 0)
                            barText += ", ";
                        barText += neutralAbbriviations;

                        // Neutral text goes lower, by a further 0.3 of AtrAvg plus half of
                        // GetAtr(34), when bearish text exists for the bar; otherwise it sits 0.3
                        // of AtrAvg under the low.
                        if (indicatorMode)
                            objPlotObject.AddText("Neutral" + CurrentBar, neutralSignal.Replace("\r\n", ","), plotBarNo, bearishSignal.Length > 0 ? Low[0] - 2 * picture2 - AtrValue * 0.5 : Low[0] - picture2, Color.Gold).TextFormat.Alignment = StringAlignment.Near;
                        else
                        {
                            PlotObjects.ArrowMarkerObject label = objPlotObject.AddEntryMarkerWithTag("Neutral" + CurrentBar, neutralSignal, plotBarNo, Double.NaN, true, High[0], Low[0]);
                            label.PlotColor = Color.Gold;
                            label.ShapeType = 4;
                        }
                        matches = string.Format("[{0}] {1}", Bars.Period.ToString(), neutralSignal.Replace("\r\n", ", "));
                        DoAlert(matches);
                    }
                    else
                        objPlotObject.RemoveByTag("Neutral" + CurrentBar);
                    // Stored even when empty, so clicking this bar later shows this tick's final
                    // list; BarSignals keeps the same text for the BarSignalsText property.
                    ignoredBarMatches[CurrentBar] = barText;

                    BarSignals = barText;

                    if (DebugLogging)
                    {
                        Debug("{0} Trend Up {1} Down {2} Atr {3:F3} shadowUpper {4:F2} Body {5:F2} shadowLower {6:F2} Signal: {7}", Time[0], trendBullish, trendBearish, AtrAvg, shadowUpper, closePerce, shadowLower, barText);
                    }
                    FileDate = Time[0].ToString();


                }
            }
        }
        #endregion



        /// <summary>
        /// Formats once, then sends the same line to log and to the output window through Print.
        /// </summary>
        private void Debug(string text, params object[] dp)
        {
            string final = String.Format(text, dp);
            log(final);
            Print(final);
        }
        /// <summary>
        /// Adds a match only when its filter is on; the caller's trend and shape tests, and any
        /// flags they set, run either way.
        /// </summary>
        private void DebugSingles(string shortName, string fullName, PatternKind signalId, bool bearish, bool show)
        {
            if (show)
                signals.Add(new PatternSignal(bearish, shortName, fullName, signalId));
        }

        /// <summary>
        /// Update() brings OnBarUpdate up to the current bar before the signals list is read, so
        /// the text reflects the latest scan.
        /// </summary>
        internal string GetSignalsText()
        {
            string text = "";
            Update();
            foreach (PatternSignal signal in signals)
            {
                if (text != string.Empty)
                    text += ", ";
                text += signal.Description;
            }
            return text;
        }
    }
}
