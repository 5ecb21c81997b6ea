/*
 * Hosts a pattern-detection engine inside a NinjaTrader indicator that refuses to run on a chart,
 * so it works only when driven by other code. On each bar update, after a licence check, it lazily
 * builds an ARTPyramidsRTImpl engine and a PlotObjects store, then hands the engine the current
 * bar and every display setting. The engine calls back into the drawing, alert and price helpers
 * here, which turn relative bar offsets into absolute bar numbers and tagged plot objects.
 * Detected patterns are kept twice, by absolute bar in patternsByBar and by tag in barsByTag, so
 * that removing a line also drops its pattern.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Gui.Design;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace NinjaTrader.Indicator
{
	[Description("Internal")]
    public class ARTInternalP : Indicator, IndicatorHosting.IIndicatorHost
    {
        private const bool finalOutput = true;
        private const bool finalSupport = false;

        public ARTInternalP()
        {
        }

        #region NewPyramidCode
        /// <summary>
        /// Patterns by bar
        /// </summary>
        internal SortedDictionary<int, PatternEntry> patternsByBar = new SortedDictionary<int, PatternEntry>();
        /// <summary>
        /// Reverse lookup from a pattern tag to the bar it was last stored under; removeLine uses
        /// it to find the entry in patternsByBar.
        /// </summary>
        internal Dictionary<string, int> barsByTag = new Dictionary<string, int>();
        /// <summary>
        /// Alert
        /// </summary>
        private bool alert = true;
        /// <summary>
        /// Triangle confirmation min score number.
        /// </summary>
        private int minScore = 5;
        private bool showPivots = false;
        private VSound soundType = VSound.All;
        private VVoice voiceType = VVoice.Male;
        private Color candidateColor = Color.Yellow;
        private Color bullColor = Color.Green;
        private Color bearColor = Color.Red;
        private Color textColor = Color.Black;
        private Color textBGColor = Color.White;
        private Color barColor = Color.Black;
        private bool fBarColor = true;
        private int fontSize = 9;
        internal bool useIndicatorAlerts = true;
        #endregion NewPyramidCode


        [XmlIgnore]
        [Browsable(false)]
        public string Version
        {
            get
            {
                return "3.2";
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public string LicenseStatus
        {
            get
            {
                string str3 = "Check license status {0}";
                object[] oArr3 = new object[1];
                oArr3[0] = NinjaTrader.Indicator.ARTColorBar.licenseValid2;
                // Logs the shared licence flag each time the status is read, then reports it as
                // the string "valid" or "invalid".
                log(str3, oArr3);

                if (!NinjaTrader.Indicator.ARTColorBar.licenseValid2)
                    return "invalid";

                return "valid";
            }
        }

        int offSetPxl = 5;
        [XmlIgnore]
        PlotObjects plotObject;
        [XmlIgnore]
        public ARTPyramidsRTImpl impl;


        /// <summary>
        /// Negates an offset. Engine callbacks pass past bars as negative numbers, so plotAgo(-2)
        /// gives 2, which the series indexers read as two bars ago.
        /// </summary>
        private int plotAgo(int iVal)
        {
            return -iVal;
        }

        protected override void Initialize()
        {
            Name = "Internal2";
            Overlay = true;
            CalculateOnBarClose = false;


            // Reset here so that the first OnLicensedBarUpdate call rebuilds the engine and the
            // plot store.
            plotObject = null;
        }

                    protected override void OnBarUpdate()
            {
                // Every bar update is skipped entirely until the licence check passes.
                if (!NinjaTrader.Indicator.ARTColorBar.IsLicensed())
                    return;
                OnLicensedBarUpdate();
            }

            /// <summary>
            /// The rest of OnBarUpdate, run once the licence check has passed.
            /// </summary>
            internal void OnLicensedBarUpdate()
            {

                // Running with a ChartControl present always throws, so this indicator only works
                // when another indicator or strategy drives it.
                if (ChartControl != null)
                    throw new Exception("This indicator is for internal use only");

                debugTag = 1;
                try
                {
                    int iCurrentBar = CurrentBar;

                    if (DebugLogging)
                        WriteDataLogEntry();

                    debugTag = 2;

                    // Lazy setup on the first licensed update. IsTracking copies
                    // useIndicatorAlerts only here, so changing that flag later does not change
                    // tracking.
                    if (plotObject == null)
                    {
                        impl = new ARTPyramidsRTImpl(this);

                        plotObject = new PlotObjects(this, ChartControl);
                        plotObject.IsTracking = useIndicatorAlerts;
                        plotObject.ClearObjects();
                    }

                    // Must run before ProcessBars so that objects the engine adds during this
                    // update belong to the current bar.
                    plotObject.SetBar(CurrentBar);

                    debugTag = 3;

                    // The engine needs some history: at least 21 bars, index 0 through 20, must
                    // exist before it runs, so its first call comes on bar index 21.
                    if (CurrentBar > 20)
                    {
                        impl.ProcessBars(CurrentBar, GraphicOffsetLength, ShowIcons, ShowPivots, MinScore, vSound, vVoice, PotentialPTPColor, BullPTPColor, BearPTPColor, TextColor, TextBGColor, PTPColorBars, DefBarColor, FontSize);

                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and then rethrown, so the platform still sees the
                    // failure.
                    LogException("ART", ex);
                    throw ex;
                }
            }

        int iLastBar = 0;
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {            
            // Draws the base plots first, then the objects the engine registered, so engine
            // graphics sit on top.
            base.Plot(graphics, bounds, min, max);

            if (plotObject != null)
                plotObject.Plot(graphics, bounds, min, max);
        }


        public void Alert_playSound(string strFileName)
        {
            log("Alert_playSound {0} {1} {2} {3} {4}", strFileName, Historical, CurrentBar, iLastBar, useIndicatorAlerts);

            // Allows at most one sound per bar. iLastBar advances even when useIndicatorAlerts is
            // false, so a later call on the same bar stays silent in either mode.
            if (CurrentBar != iLastBar)
            {
                if (useIndicatorAlerts)
                {
                    plotObject.RegisterObject(new PlotObjects.PlayObject(strFileName));
                }
                iLastBar = CurrentBar;
            }
        }

        public void Alert_addToList(string msg)
        {
            // Appends instrument and period, for example "msg ES 12-09 5 Min." depending on the
            // series.
            msg = string.Format("{0} {1} {2}.", msg, Instrument.FullName, Bars.Period.ToString());
            Color backColor = System.Drawing.Color.White;
            Color fontColor = System.Drawing.Color.Black;

            // Alerts go either into the plot store for the hosting code to pick up, or to the
            // platform Alert list with an id built from type and instrument and a 2-second rearm.
            if (this.useIndicatorAlerts)
            {
                this.plotObject.RegisterObject(new PlotObjects.AlertObject(msg, fontColor, backColor, ""));
            }
            else
            {
                Alert(this.GetType().Name + Instrument.FullName, NinjaTrader.Cbi.Priority.High, msg, "", 2, backColor, fontColor); // alert
            }

            log("{0} Alert: {1}", Time[0], msg);
        }


        /// <summary>
        /// Reads the low iVal bars in the engine's negative-offset convention: low(-3) returns
        /// Low[3].
        /// </summary>
        public double low(int iVal)
        {
            return Low[plotAgo(iVal)];
        }

        public double high(int iVal)
        {
            return High[plotAgo(iVal)];
        }


        public double low()
        {
            return Low[0];
        }

        public double high()
        {
            return High[0];
        }
        public void SetPattern(int barAgo, ArtSignalType signal, string tag, double price)
        {
            // Converts the engine offset to an absolute bar index: with CurrentBar 100 and barAgo
            // -2, iValue is 100 + (-2) = 98.
            int iValue = CurrentBar - plotAgo(barAgo);
            if (iValue == 257)
                debugTag = 45;

            // A new pattern on a bar that already has one replaces it.
            if (patternsByBar.ContainsKey(iValue))
                patternsByBar[iValue] = new PatternEntry(signal, iValue, tag, price);
            else
                patternsByBar.Add(iValue, new PatternEntry(signal, iValue, tag, price));

            // The tag now points at this bar, overwriting any earlier bar it was mapped to.
            barsByTag[tag] = iValue;
        }




        #region IndicatorMethods

        public void drawLineRelative(int barIndex1, double eprice, int barIndex2, double dprice, int iPS_SOLID, int width, Color clr, string Ctag)
        {
            // Line tags get a "LINE:" prefix so removeLine can find them without colliding with
            // text or marker tags.
            this.plotObject.AddStyledLine("LINE:" + Ctag, plotAgo(barIndex1), eprice, plotAgo(barIndex2), dprice, clr, DashStyle.Solid, width);
        }

        public void removeLine(string str)
        {
            // Removes the drawn line and, if the tag is known, the pattern recorded at its bar,
            // keeping both dictionaries consistent.
            plotObject.RemoveByTag("LINE:" + str);

            int value;
            if (barsByTag.TryGetValue(str, out value))
            {
                patternsByBar.Remove(value);
                barsByTag.Remove(str);
            }
        }
        public void drawShapeRelative(int iVal1, double iVal2, int eShape1, string strUrl, Color strColor, int eShape2, string strVal2)
        {
            // Absolute bar index used as the marker key, so each bar has one square key and one
            // triangle key whatever tag the engine uses.
            int iLast = CurrentBar - plotAgo(iVal1);

            // SV_Square takes precedence over the up and down flags when several bits are set.
            if ((eShape1 & (int)ARTtoInd.SV_Square) > 0)
            {
                PlotObjects.MarkerObject shp = this.plotObject.AddSquare("SQUARE:" + iLast.ToString(), plotAgo(iVal1), iVal2, strColor);
                shp.IsHollow = false;
                shp.HasOutline = false;
                shp.MarkerSize = 5;
            }
            else
            {
                bool shapeUpRow = true;

                // SV_ShapeUp gives shapeUpRow false; SV_ShapeDown, or neither flag, leaves it
                // true.
                if ((eShape1 & (int)ARTtoInd.SV_ShapeUp) > 0)
                    shapeUpRow = false;
                else if ((eShape1 & (int)ARTtoInd.SV_ShapeDown) > 0)
                    shapeUpRow = true;

                
                PlotObjects.MarkerObject shp = this.plotObject.AddTriangle("TRIANGLE:" + iLast.ToString(), plotAgo(iVal1), iVal2, strColor, null, shapeUpRow);
                shp.IsHollow = false;
                shp.HasOutline = false;
                shp.MarkerSize = 4;
            }
        }

        public void drawTextRelative(int barIndex, double dprice, string strB, Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag)
        {
            int last = CurrentBar - plotAgo(barIndex);

            Btag = "TEXT:" + Btag;

            Font fnt = new Font(strFontName, iFontSize);

            // Text is centred on the bar unless SV_Left is set, in which case it is far-aligned.
            StringAlignment sa = StringAlignment.Center;
            if ((iButtonVal & (int)ARTtoInd.SV_Left) > 0)
                sa = StringAlignment.Far;

            // The passed colour clr1 is always replaced: bear colour when SV_BackArrow is set,
            // bull colour otherwise.
            if ((iButtonVal & (int)ARTtoInd.SV_BackArrow) > 0)
                clr1 = bearColor;
            else
                clr1 = bullColor;

            PlotObjects.TextObject tr = this.plotObject.AddText(Btag, strB, plotAgo(barIndex), dprice, clr1, fnt, sa, Color.Empty, Color.Empty, 1);
            tr.LabelVerticalAlign = StringAlignment.Near;

            // SD_Top keeps the label near-aligned with a bear fill; otherwise SV_BackArrow gives a
            // far-aligned label with a bull fill. With neither flag the label stays near-aligned
            // and no fill is set here.
            if ((iButtonVal & (int)ARTtoInd.SD_Top) > 0)
            {
                tr.LabelVerticalAlign = StringAlignment.Near;
                tr.FillColor = bearColor;
            }
            else if ((iButtonVal & (int)ARTtoInd.SV_BackArrow) > 0)
            {
                tr.LabelVerticalAlign = StringAlignment.Far;
                tr.FillColor = bullColor;
            }
        }
        #region IndicatorMethods

        public string formatPriceNumber(double iVal)
        {
            // Formats using the master instrument's tick and decimal conventions.
            return Bars.Instrument.MasterInstrument.FormatPrice(iVal);
        }

        public void setPriceBarColor(Color color)
        {
            // Bar colouring from the engine only takes effect when UsePyramidBarsColor is true;
            // otherwise the call does nothing.
            if (UsePyramidBarsColor == true)
                this.BarColor = color;
        }
        #endregion IndicatorMethods

        #region ABC_Properties
        [Description("Graphic Offset Length")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Graphic Offset Length")]
        public int GraphicOffsetLength
        {
            get { return offSetPxl; }
            // Clamped to at least 1: setting 0 or -5 stores 1.
            set { offSetPxl = Math.Max(1, value); }
        }

        [Description("Show Icons")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Show Icons")]
        public bool ShowIcons
        {
            get { return alert; }
            set { alert = value; }
        }

        [Description("Min Score")]
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Min Score")]
        public int MinScore
        {
            get { return minScore; }
            // Clamped to at least 1, so a score threshold of 0 becomes 1.
            set { minScore = Math.Max(1, value); }
        }

        [Description("Show Pivots")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Show Pivots")]
        public bool ShowPivots
        {
            get { return showPivots; }
            set { showPivots = value; }
        }

        [Description("Sound")]
        [Gui.Design.DisplayName("Sound")]
        [GridCategory("Misc")]
        public VSound vSound
        {
            get { return soundType; }
            set { soundType = value; }
        }

        [Description("Voice")]
        [GridCategory("Misc")]
        [Gui.Design.DisplayName("Voice")]
        public VVoice vVoice
        {
            get { return voiceType; }
            set { voiceType = value; }
        }

        [Description("Potential PTP Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Potential PTP Color")]
        public Color PotentialPTPColor
        {
            get { return candidateColor; }
            set { candidateColor = value; }
        }

        /// <summary>
        /// String twin of PotentialPTPColor, converted with SerializableColor so the colour can be
        /// saved as text; the other *Serialize properties below work the same way.
        /// </summary>
        [Browsable(false)]
        public string PotentialPTPColorSerialize
        {
            get { return SerializableColor.ToString(PotentialPTPColor); }
            set { PotentialPTPColor = SerializableColor.FromString(value); }
        }


        [Description("Bull PTP Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Bull PTP Color")]
        public Color BullPTPColor
        {
            get { return bullColor; }
            set { bullColor = value; }
        }

        [Browsable(false)]
        public string BullPTPColorSerialize
        {
            get { return SerializableColor.ToString(BullPTPColor); }
            set { BullPTPColor = SerializableColor.FromString(value); }
        }

        [Description("Bear PTP Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Bear PTP Color")]
        public Color BearPTPColor
        {
            get { return bearColor; }
            set { bearColor = value; }
        }

        [Browsable(false)]
        public string BearPTPColorSerialize
        {
            get { return SerializableColor.ToString(BearPTPColor); }
            set { BearPTPColor = SerializableColor.FromString(value); }
        }

        [Description("Text Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Text Color")]
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }

        [Browsable(false)]
        public string TextColorSerialize
        {
            get { return SerializableColor.ToString(TextColor); }
            set { TextColor = SerializableColor.FromString(value); }
        }

        [Description("Text Background Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Text Background Color")]
        public Color TextBGColor
        {
            get { return textBGColor; }
            set { textBGColor = value; }
        }

        [Browsable(false)]
        public string TextBGColorSerialize
        {
            get { return SerializableColor.ToString(TextBGColor); }
            set { TextBGColor = SerializableColor.FromString(value); }
        }

        [Description("PTP Color Bars")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("PTP Color Bars")]
        public bool PTPColorBars
        {
            get { return fBarColor; }
            set { fBarColor = value; }
        }

        [Description("Default Bar Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Default Bar Color")]
        public Color DefBarColor
        {
            get { return barColor; }
            set { barColor = value; }
        }

        [Browsable(false)]
        public string DefBarColorSerialize
        {
            get { return SerializableColor.ToString(DefBarColor); }
            set { DefBarColor = SerializableColor.FromString(value); }
        }


        [GridCategory("Display")]
        [Gui.Design.DisplayName("Font Size")]
        [Description("Font Size")]
        public int FontSize
        {
            get { return fontSize; }
            // Clamped to at least 1 so a font of size 0 is never requested.
            set { fontSize = Math.Max(1, value); }
        }

        bool dbg = false;
        [GridCategory("Misc")]
        [Gui.Design.DisplayName("Debug Logging")]
        [Description("Debug Logging")]
        public bool DebugLogging
        {
            get { return dbg; }
            set { dbg = value; }
        }
        #endregion ABC_Properties
        #endregion IndicatorMethods

        bool _usePyramidColors = false;

        /// <summary>
        /// Read by setPriceBarColor to decide whether engine colours are applied to price bars.
        /// </summary>
        [Description("Use Pyramid Bars Color, false will use the ART color bar indicator fo the colors, select true will use the Pyramid study colors")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Use Pyramid Bars Color")]
        public bool UsePyramidBarsColor
        {
            get { return _usePyramidColors; }
            set { _usePyramidColors = value; }
        }

        #region OSSolraRiaImpl

        [XmlIgnore]
        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return plotObject; }
        }

        /// <summary>
        /// ClearMouseClicks, SetMouseClick and ButtonOp have empty bodies in this class, so host
        /// calls to them have no effect.
        /// </summary>
        public void ClearMouseClicks()
        {
        }

        public void SetMouseClick(int barNo, double price)
        {
        }

        public void ButtonOp(string op)
        {
        }

        public void SetSolraRia()
        {
            // Only affects plot-store tracking if called before the first bar update, since
            // IsTracking is copied once at creation.
            useIndicatorAlerts = true;
        }

        public Color GetPaintBarColor()
        {

            // Always returns blue, whatever the current bar or settings.
            return System.Drawing.Color.Blue;
        }

        [Browsable(false)]
        public string SoundFilePath
        {
            get
            {
                // Resolves to a "sounds" folder beside the assembly's own folder: for an assembly
                // at A\B\x.dll the result is A\sounds\. An assembly in a root directory has no
                // parent, which gives a NullReferenceException.
                string assemblyPath = this.GetType().Assembly.Location;
                System.IO.FileInfo assemblyFile = new System.IO.FileInfo(assemblyPath);
                System.IO.DirectoryInfo parentDir = assemblyFile.Directory.Parent;
                string soundDir = parentDir.FullName + @"\sounds\";
                log("Sound file path: [{0}] [{1}] [{2}]", this.GetType().Name, this.GetType().Assembly.Location, soundDir);

                return soundDir;
            }
        }

        #endregion OSSolraRiaImpl

        /// <summary>
        /// One detected pattern: its signal type, the absolute bar it sits on, its tag and its
        /// price.
        /// </summary>
        internal class PatternEntry
        {
            internal ArtSignalType Signal;
            internal int BarIndex;
            internal string Tag;
            internal double Price;

            internal PatternEntry(ArtSignalType signal, int barIndex, string tag, double price)
            {
                Signal = signal;
                BarIndex = barIndex;
                Tag = tag;
                Price = price;
            }
        }
    }
}
