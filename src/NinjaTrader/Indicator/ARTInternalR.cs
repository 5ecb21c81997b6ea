/*
 * Runs a reversal-signal engine without a chart and records what it produces. OnBarUpdate checks
 * the licence and, on the first licensed tick, creates ARTReversalsRTImpl and a PlotObjects store.
 * From bar 21 onward it passes all current settings to ProcessBar on every tick. The
 * IIndicatorHost members turn negative bar offsets into markers, text, sounds and alerts in that
 * shared store. drawTextRelative also records each signal in patternsByBar and barsByTag and
 * writes its price and color into the two exposed series, which is how other code reads the
 * results.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
    /// <summary>
    /// ARTInternalR runs the reversal logic without a chart and records its signals
    /// </summary>
    [Description("Internal")]
    public class ARTInternalR : Indicator, IndicatorHosting.IIndicatorHost
    {
        /// <summary>
        /// Clamped to at least 1 by GraphicOffsetLength and passed to ProcessBar on every tick.
        /// </summary>
        private int m_nGraphicOffsetLength = 5;
        private VBarType m_v2BRevType = VBarType.Aggressive;
        private bool m_vSound = true;
        private VVoice m_vVoice = VVoice.Female;
        private VRunMode m_vRunMode;
        private bool m_bShowText = true;
        private Color m_BullRevColor = Color.Green;
        private Color m_BearRevColor = Color.Red;
        private Color m_VoidRevColor = Color.Gray;
        private Color m_DefTextBGColor = Color.White;
        private int m_iFontSize = 9;
        /// <summary>
        /// Bar index of the last queued sound. It starts at 0, so a sound requested on bar 0 counts
        /// as a repeat.
        /// </summary>
        private int m_iLastAlertBar;

        // For local usage only
		private const bool FlagOn = true;
		private const bool FlagOff	= false;

		/// <summary>
		/// Filled only by drawTextRelative: the label price of each signal bar, exposed as
		/// ReversalSignal.
		/// </summary>
		internal DataSeries signalSeries;
		/// <summary>
		/// Holds the label color of each signal bar as an ARGB integer stored as a double;
		/// Color.FromArgb((int)value) turns it back into a color.
		/// </summary>
		internal DataSeries colorSeries;

		/// <summary>
		/// Kept out of XML so saved settings carry only the property values; it is recreated on the
		/// first licensed update.
		/// </summary>
		[XmlIgnore]
		public ARTReversalsRTImpl impl;

		/// <summary>
		/// One entry per absolute bar index, kept sorted by index, so a later signal on the same
		/// bar replaces the earlier one.
		/// </summary>
		internal SortedDictionary<int, ReversalSignalEntry> patternsByBar = new SortedDictionary<int, ReversalSignalEntry>();
		/// <summary>
		/// Maps a "TEXT:"-prefixed tag to its bar index, so clearText can find and drop the
		/// matching patternsByBar entry.
		/// </summary>
		internal Dictionary<string, int> barsByTag	= new Dictionary<string, int>();
		/// <summary>
		/// Chooses where sounds and alerts go: into PlotObjects when true, or a direct platform
		/// Alert when false. It is copied into IsTracking only once, when the plot object is
		/// created.
		/// </summary>
		internal bool	isSolraRiaEnabled = true;

        #region " Internal ReversalSignalEntry "
        /// <summary>
        /// A single recorded signal. Signal is 1 for "1B" text and 2 for any other text; Direction
        /// is 1 for bull color, -1 for bear color and 0 otherwise.
        /// </summary>
        internal class ReversalSignalEntry
        {
			internal int Signal;
			internal int BarIndex	= 0;
			internal string Tag;
			internal int Direction	= 0;

			internal ReversalSignalEntry(int signal, int direction, int barIndex, string tag)
            {
                this.Signal = signal;
				this.Direction = direction;
				this.BarIndex = barIndex;
				this.Tag = tag;
            }
        }
        #endregion

		
		/// <summary>
		/// Negates the offset. Host callers pass past bars as negative numbers, so -3 becomes 3
		/// bars ago.
		/// </summary>
		private int ToBarsAgo(int barAgos)
        {
            return -barAgos;
        }

        protected override void Initialize()
        {
            Overlay		= true;

            // With this off, OnBarUpdate runs on every tick. That is why Alert_playSound guards
            // against repeated ticks on one bar.
            this.CalculateOnBarClose = FlagOff;
			
			// 畫線數據    
			signalSeries 		= new DataSeries(this);
			colorSeries	= new DataSeries(this);
			
			// 設定初始畫線物件
			m_PlotObject		= null;
        }

        #region Properties

        [Browsable(false)]
        [XmlIgnore]
        public string LicenseStatus
        {
            get 
            {
                log("Query license status {0}", NinjaTrader.Indicator.ARTColorBar.licenseValid2);
                if (!NinjaTrader.Indicator.ARTColorBar.licenseValid2) 
                {
                    return "invalid";
                }
                else
                {
                    return "valid";
                }
            }
        }

        #endregion
        
		/// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
            // If the licence check fails, nothing is created or processed, and PlotObject stays
            // null.
            if ((!NinjaTrader.Indicator.ARTColorBar.IsLicensed()))
                return;
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The rest of OnBarUpdate, run once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {

            // Only usable without a chart; any chart attachment fails on the first licensed tick.
            if (ChartControl != null) 
            {
                throw new Exception("This indicator is for internal use only");
            }

			//////////////////////////////////////////////////
			// Init plot object
			if ( m_PlotObject == null)
			{
				// The implementation and the plot store are built together on the first licensed
				// tick. The host methods below dereference m_PlotObject, so they need this step to
				// have run.
				impl = new ARTReversalsRTImpl(this);
	            
                m_PlotObject = new PlotObjects(this, ChartControl);
                m_PlotObject.IsTracking		= isSolraRiaEnabled;
				m_PlotObject.ClearObjects();	
			}
			// Tells the store which bar is current before processing. ProcessBar is skipped until
			// CurrentBar exceeds 20, so bars 0 to 20 produce no signals.
			m_PlotObject.SetBar( CurrentBar);
			//////////////////////////////////////////////////
	
			if (CurrentBar > 20)
	            impl.ProcessBar(CurrentBar, Time[0], GraphicOffsetLength, v2BRevType, vSound, vVoice, RunMode, ShowText, BullRevColor, BearRevColor, VoidRevColor, DefTextBGColor, FontSize);
        }
            
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			// Draws the framework plots first, then the stored objects on top.
			base.Plot(graphics, bounds, min, max);

			// 畫線物件存在，去畫之
			if ( m_PlotObject != null)
			{
				m_PlotObject.Plot(graphics, bounds, min, max);
			}
		}		
		
		// interface for indicator
        public void Alert_playSound(string strFileName)
        {
			log( "Alert_playSound {0}", strFileName);
			
            // Later ticks of the same bar are dropped. The bar is marked even when isSolraRiaEnabled
            // is false, so nothing is queued for that bar.
            if (CurrentBar != m_iLastAlertBar) 
            {
                // Only queued when isSolraRiaEnabled is true. If it is false, this method produces
                // no sound at all.
                if ( isSolraRiaEnabled)
                	m_PlotObject.RegisterObject( new PlotObjects.PlayObject(strFileName));
				m_iLastAlertBar = CurrentBar;
            }
        }
        
        public void Alert_addToList(string msg)
        {
            // For example, the message "Bull" becomes "Bull", then a space, the instrument's full
            // name, a space, the bar period and a period.
            msg = msg + " " + Instrument.FullName + " " + Bars.Period + ".";
            Color foreColor = Color.White;
            Color backColor = Color.Black;

            // If disabled, the alert is raised directly instead. Its id combines the type name and
            // the instrument, so repeats on one instrument share that id.
            if ( isSolraRiaEnabled)
				m_PlotObject.RegisterObject( new PlotObjects.AlertObject(msg, backColor, foreColor, ""));
            else
				Alert(this.GetType().Name + this.Instrument.FullName, Priority.High, msg, "", 2, foreColor, backColor);
            log("{0} Alert: {1}", Time[0], msg);
        }

        #region " drawShapeRelative "

		public void drawShapeRelative(int iVal1, double iVal2, int eShape1, string strUrl, Color strColor, int eShape2, string strVal2)
        {
			// This gives an absolute index for the tag. With CurrentBar 100 and iVal1 -3, it
			// yields 97 and the tag "SQUARE:97", while the marker is placed 3 bars ago.
			int iBarAgo = CurrentBar - ToBarsAgo( iVal1);
			
            // Flags are tested in priority order: 1 square, 32 dot, 4 diamond. Anything else is a
            // triangle, so a value with both 1 and 32 set draws a square.
            if ((eShape1 & 1) > 0) 
            {
                PlotObjects.MarkerObject cl = m_PlotObject.AddSquare( "SQUARE:" +  iBarAgo, ToBarsAgo( iVal1), iVal2, strColor);
				cl.IsHollow	= FlagOff;
				cl.HasOutline	= FlagOff;
				cl.MarkerSize	= 5;
            } 
            else if ((eShape1 & 32) > 0) 
            {
                PlotObjects.MarkerObject cl = m_PlotObject.AddDot( "DOT:" + iBarAgo, ToBarsAgo( iVal1), iVal2, strColor);
				cl.IsHollow	= FlagOff;
				cl.HasOutline	= FlagOff;
				cl.MarkerSize	= 5;
            } 
            else if ((eShape1 & 4) > 0) 
            {
                PlotObjects.MarkerObject cl = m_PlotObject.AddDiamond( "DIAMOND:" + iBarAgo, ToBarsAgo( iVal1), iVal2, strColor);
				cl.IsHollow	= FlagOff;
				cl.HasOutline	= FlagOff;
				cl.MarkerSize	= 3;
            }
            else
            {
                // A triangle points down only with bit 64, and bit 64 wins over bit 8. Without
                // either bit it points up.
                bool direction = true;// up

                if ((eShape1 & 64) > 0) 
                {
                    direction = false;
                }
                else if ((eShape1 & 8) > 0) 
                {
                    direction = true;
                }

                PlotObjects.MarkerObject cl = m_PlotObject.AddTriangle( "TRIANGLE:" + iBarAgo, ToBarsAgo( iVal1), iVal2, strColor, null, direction);
				cl.IsHollow	= FlagOff;
				cl.HasOutline	= FlagOff;
				cl.MarkerSize	= 4;
            }
        }

        #endregion
        
        #region " SetPattern "

		public void SetPattern(int barAgo, int signal, int direction, string tag)
        {
			// Converts the negative offset to an absolute bar index. With CurrentBar 50 and barAgo
			// -2, the key is 48.
			int iBarIdx = CurrentBar - ToBarsAgo( barAgo);

			if (patternsByBar.ContainsKey(iBarIdx))
			{
				patternsByBar[iBarIdx] = new ReversalSignalEntry(signal, direction, iBarIdx, tag);
			}
			else
			{
				patternsByBar.Add(iBarIdx, new ReversalSignalEntry( signal, direction, iBarIdx, tag));
			}

			// The tag is pointed at the newest bar even if it was used for another bar before.
			barsByTag[tag] = iBarIdx;
		}

        #endregion

        [Browsable(false)]
        public DataSeries ReversalSignal
        {
            // Price of the text label on each signal bar, as written by drawTextRelative.
            get { return signalSeries; }
        }
        [Browsable(false)]
        public DataSeries ReversalSignalColor
        {
            // Label color as ARGB on the same bars as ReversalSignal.
            get { return colorSeries; }
        }
        
        #region " drawTextRelative "
		public void drawTextRelative(int barIndex, double dprice, string strB, Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag)
        {
			// barIndex arrives negative, so this is a bars-ago value for indexing Low, High and
			// the series. The original negative barIndex is what goes to SetPattern.
			int iBarIdx = ToBarsAgo( barIndex);
			Btag = "TEXT:" + Btag;

			Font fontText = new Font( strFontName, (float)iFontSize);
			StringAlignment alignFont = StringAlignment.Center;
			// Bit 2 right-aligns the text; otherwise it is centered.
			if ((iButtonVal & 2) > 0) 
			{
				alignFont = StringAlignment.Far;
			}
			PlotObjects.TextObject text1 = m_PlotObject.AddText( Btag, strB, iBarIdx, dprice, clr1, fontText, alignFont, Color.Empty, Color.Empty, 1);

            double dlabelPrice = dprice;
            // Bit 256 moves the label to the midpoint of dprice and the bar's Low. With dprice 100
            // and Low 98, that is 99. Bit 64 uses the midpoint with High instead; 256 wins if both
            // are set.
            if ((iButtonVal & 256) > 0) 
            {
                dlabelPrice = (dprice + Low[iBarIdx]) / 2.0;
                text1.LabelVerticalAlign = StringAlignment.Near;
            } 
            else if ((iButtonVal & 64) > 0) 
            {
                dlabelPrice = (High[iBarIdx] + dprice) / 2.0;
                text1.LabelVerticalAlign = StringAlignment.Far;
            }

            // Bit 1 additionally applies the text color as the object's PlotColor.
            if ((iButtonVal & 1) > 0) 
            {
                text1.PlotColor = clr1;
            }

			// Direction comes from equality with the configured bull and bear colors, so a color
			// passed as a different Color value gives 0.
			SetPattern( barIndex, (strB == "1B") ? 1 : 2, (clr1 == m_BullRevColor) ? 1 : ((clr1 == m_BearRevColor) ? -1 : 0), Btag);

            // Both series are written on the signal bar, not the current bar.
            signalSeries.Set( iBarIdx, dlabelPrice);
            colorSeries.Set( iBarIdx, clr1.ToArgb());
        }
        #endregion

        public void clearText( string strText)
        {
			// PlotObuject
            m_PlotObject.RemoveByTag( "TEXT:" + strText);
            int iVal;
            // The tag is prefixed the same way drawTextRelative stored it. An unknown tag leaves
            // both dictionaries unchanged.
            if (barsByTag.TryGetValue("TEXT:" + strText,out iVal)) 
            {
                patternsByBar.Remove(iVal);
                barsByTag.Remove("TEXT:" + strText);
            }
        }
        
        public bool IsIntraday()
        {
            // Minute, second, tick and volume bars count as intraday; every other period type
            // returns false.
            return (Bars.Period.Id == PeriodType.Minute || Bars.Period.Id == PeriodType.Second || Bars.Period.Id == PeriodType.Tick || Bars.Period.Id == PeriodType.Volume);
        }

        public string formatPriceNumber(double iVal)
        {
            // Formatting follows the master instrument, for example its tick-size decimals.
            return Bars.Instrument.MasterInstrument.FormatPrice(iVal);
        }

        #region " barAgo Bar Function "
        public double low(int iVal)
        {
            // As with the other accessors taking an offset, callers pass a negative number:
            // low(-2) reads Low[2].
            return Low[ToBarsAgo(iVal)];
        }

        public double high(int iVal)
        {
            return High[ToBarsAgo(iVal)];
        }
        public double low()
        {
            return Low[0];
        }

        public double high()
        {
            return High[0];
        }
        public double close(int iVal)
        {
            return Close[ToBarsAgo(iVal)];
        }

        public double open(int iVal)
        {
            return Open[ToBarsAgo(iVal)];
        }
        public double close()
        {
            return Close[0];
        }

        public double open()
        {
            return Open[0];
        }
        public double volume(int iVal)
        {
            return Volume[ToBarsAgo(iVal)];
        }
        #endregion

        #region Properties

        /// Display
        [Description("Graphic Offset Length")]
        [GridCategory("Display")]
        [Gui.Design.DisplayName("Graphic Offset Length")]
        public int GraphicOffsetLength
        {
            get { return m_nGraphicOffsetLength; }
            // Values below 1 are raised to 1.
            set { m_nGraphicOffsetLength = Math.Max(1, value); }
        }

        // Parameters
        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Bar Type")]
        [Description("Bar Type")]
        public VBarType v2BRevType
        {
            get { return m_v2BRevType; }
            set { m_v2BRevType = value; }
        }

        // Misc
        [GridCategory("Misc")]
        [Gui.Design.DisplayName("Sound")]
        [Description("Sound")]
        public bool vSound
        {
            get { return m_vSound; }
            set { m_vSound = value; }
        }

        [GridCategory("Misc")]
        [Gui.Design.DisplayName("Voice")]
        [Description("Voice")]
        public VVoice vVoice
        {
            get { return m_vVoice; }
            set { m_vVoice = value; }
        }

        [GridCategory("Parameters")]
        [Gui.Design.DisplayName("Run Mode")]
        [Description("Run Mode")]
        public VRunMode RunMode
        {
            get { return m_vRunMode; }
            set { m_vRunMode = value; }
        }

        [Gui.Design.DisplayName("Show Text")]
        [Description("Show Text")]
        [GridCategory("Display")]
        public bool ShowText
        {
            get { return m_bShowText; }
            set { m_bShowText = value; }
        }

        [Description("Bull Reversal Bar Color")]
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Bull Reversal Bar Color")]
        public Color BullRevColor
        {
            get { return m_BullRevColor; }
            set { m_BullRevColor = value; }
        }
        [Browsable(false)]
        public string BullRevColorSerialize
        {
            // Hidden string twin of the color, used so the setting survives XML persistence.
            get { return Gui.Design.SerializableColor.ToString(BullRevColor); }
            set { BullRevColor = Gui.Design.SerializableColor.FromString(value); }
        }
        [Gui.Design.DisplayName("Bear Reversal Color")]
        [Description("Bear Reversal Color")]
        [GridCategory("Colors")]
        public Color BearRevColor
        {
            get { return m_BearRevColor; }
            set { m_BearRevColor = value; }
        }
        [Browsable(false)]
        public string BearRevColorSerialize
        {
            get { return Gui.Design.SerializableColor.ToString(BearRevColor); }
            set { BearRevColor = Gui.Design.SerializableColor.FromString(value); }
        }
        
        [GridCategory("Colors")]
        [Gui.Design.DisplayName("Void Reversal Color")]
        [Description("Void Reversal Color")]
        public Color VoidRevColor
        {
            get { return m_VoidRevColor; }
            set { m_VoidRevColor = value; }
        }
        
        [Browsable(false)]
        public string VoidRevColorSerialize
        {
            get { return Gui.Design.SerializableColor.ToString(VoidRevColor); }
            set { VoidRevColor = Gui.Design.SerializableColor.FromString(value); }
        }
        
        [GridCategory("Colors")]
        [Description("Default Text Background Color")]
        [Gui.Design.DisplayName("Default Text Background Color")]
        public Color DefTextBGColor
        {
            get { return m_DefTextBGColor; }
            set { m_DefTextBGColor = value; }
        }

        [Browsable(false)]
        public string DefTextBGColorSerialize
        {
            get { return Gui.Design.SerializableColor.ToString(DefTextBGColor); }
            set { DefTextBGColor = Gui.Design.SerializableColor.FromString(value); }
        }

        [Description("Font Size")]
        [Gui.Design.DisplayName("Font Size")]
        [GridCategory("Display")]
        public int FontSize
        {
            get
            {
                return m_iFontSize;
            }
            set
            {
                // Values below 1 are raised to 1 before the font is built.
                m_iFontSize = Math.Max(1, value);
            }
        }

        [Browsable( false)]
        public string	SoundFilePath	
		{ 
			get 
			{
				// Resolved from the folder that holds this assembly, not from the working
				// directory.
				FileInfo fileInfo	= new FileInfo( this.GetType().Assembly.Location);
				// For an assembly in folder D\bin, this yields D\sounds\ with a trailing
				// backslash.
				string soundFilePath	= fileInfo.Directory.Parent.FullName + @"\sounds\";
				log( "Sound file path: [{0}] [{1}] [{2}]", GetType().Name, GetType().Assembly.Location, soundFilePath);
				return soundFilePath;
			}
		}
        #endregion

		public void SetSolraRia()
        {
            // Only sets the flag. If it runs after the first licensed tick, IsTracking on the
            // existing plot object keeps its old value.
            isSolraRiaEnabled = FlagOn;
        }

		/// <summary>
		/// Null until the first licensed OnBarUpdate, and also after a failed licence check.
		/// </summary>
		PlotObjects m_PlotObject = null;

		[Browsable( false)]
		public PlotObjects PlotObject
		{
			// Exposes the shared store, so other code can read the queued markers, text and
			// alerts.
			get { return m_PlotObject; }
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
            // Always returns the same color, whatever the bar or signal state.
            return Color.Blue;
        }
    }
}
