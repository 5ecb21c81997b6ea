/*
 * Computes a MACD line, an EMA of it and their difference on each closed bar, colours each
 * difference bar by its sign and slope (with a noise band around zero), and marks bars where
 * either of two MacdSignal evaluators fires. OnBarUpdate fills the four plot series and two
 * parallel colour series that hold Color.ToArgb values stored as doubles. Plot lets the base class
 * draw the two MACD lines, then redraws the histogram and dots itself, reading each bar's colour
 * back from those series. Zero crossings of the difference raise alerts through PlotObjects or the
 * platform alert, with an optional email on live bars.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;
using MACDPeak=NinjaTrader.Indicator.MACDPeak;
using IndicatorHosting;
#endregion

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Modified MACD indicator with a colored histogram and trend signal dots
	/// </summary>
	[Description("MACD Color")]
	public class MACDColorCS : Indicator, IIndicatorHost
	{
		#region Variables

		/// <summary>
		/// Stays null until the first OnBarUpdate, so its null check doubles as the one-time setup
		/// flag for the signal evaluators and this object.
		/// </summary>
		private PlotObjects plotObject=null;
        internal bool indicatorComMode = true;

		private int    	mf_FastLength				= 12;
		private int    	mf_SlowLength				= 26;
		private int    	mf_MACDLength				= 9;
		private double 	mf_Noise	                = 1.0;
		private Color	mf_NoiseColor               = Color.Black;
		private bool   	mf_ShowMACDLines			= true;
		private bool   	mf_ShowADXLines		        = true;
		private bool	mf_EnableAlarm				= true;
		private string	mf_SoundAlertName			= "Alert4.wav";
		private string	mf_EmailAdress				= "";

		/// <summary>
		/// Each bar's histogram colour as an ARGB int stored in a double; the int fits a double
		/// exactly, so Color.FromArgb((int)value) restores it.
		/// </summary>
		private DataSeries	_Series_Colors;
		/// <summary>
		/// Each bar's dot colour, stored the same way; Transparent on bars with no signal.
		/// </summary>
		private DataSeries	_Series_ADX;
		
		private  IDataSeries CustomMacdSeries;
		private  double t_CustomMacdAverage;
		private  double t_MACDDif;
		private  double t_NoiseScaled;
		private  Color c;

		private MACDPeak.MacdSignal     longadxPT;
		private MACDPeak.MacdSignal     shortadxPT;

		#endregion

		#region Input parameters
		[GridCategory("Parameters")]
		[Description("FastLength")]
		[Gui.Design.DisplayName("FastLength")]
		public int FastLength
		{
			get { return mf_FastLength; }
			set { mf_FastLength = value; }
		}
		
		[GridCategory("Parameters")]
		[Description("SlowLength")]
		[Gui.Design.DisplayName("SlowLength")]
		public int SlowLength
		{
			get { return mf_SlowLength; }
			set { mf_SlowLength = value; }
		}

		[GridCategory("Parameters")]
		[Description("MACDLength")]
		[Gui.Design.DisplayName("MACDLength")]
		public int MACDLength
		{
			get { return mf_MACDLength; }
			set { mf_MACDLength = value; }
		}
		
		[GridCategory("Parameters")]
		[Description("Noise")]
		[Gui.Design.DisplayName("Noise")]
		public double Noise
		{
			get { return mf_Noise; }
			set	{ mf_Noise = value; }
		}

		/// <summary>
		/// String form of NoiseColor that is saved with the settings, since the Color property
		/// itself is excluded from XML.
		/// </summary>
		[Browsable(false)]
		public string NoiseColorSerialize
	    {
    		get { return SerializableColor.ToString( NoiseColor ); }
    		set { NoiseColor = SerializableColor.FromString( value ); }
		}
		
		[XmlIgnore()]
		[Description("NoiseColor")]
		[Gui.Design.DisplayName("NoiseColor")]
		[VisualizationOnly] 
		public Color NoiseColor
		{
			get { return mf_NoiseColor; }
			set { mf_NoiseColor = value; }
		}
		
		[GridCategory("Parameters")]
		[Description("ShowMACDLines")]
		[Gui.Design.DisplayName("ShowMACDLines")]
		public bool ShowMACDLines
		{
			get { return mf_ShowMACDLines; }
			set { mf_ShowMACDLines = value; }
		}

		[GridCategory("Parameters")]
		[Description("ShowADXLines")]
		[Gui.Design.DisplayName("ShowADXLines")]
		public bool ShowADXLines
		{
			get { return mf_ShowADXLines; }
			set { mf_ShowADXLines = value; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDSeries
		{
			// Index order follows the Add calls in Initialize: 0 MACD, 1 MACDAvg, 2 MACDDiff, 3
			// ADXDMI.
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDAvg
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDDiff
		{
			get { return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ADXDMI
		{
			get { return Values[3]; }
		}

		#endregion

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ColorSeries1
		{
			get { return _Series_Colors; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ColorSeries2
		{
			get { return _Series_ADX; }
		}
		
		
		#region OnStartUp
		protected override void Initialize()
		{
			Name							= " MACD Color";
			CalculateOnBarClose				= true;
			Overlay							= false;
			
			Add(new Plot(new Pen(Color.Blue,	1), PlotStyle.Line,	"MACD"));
			Add(new Plot(new Pen(Color.Red,		1), PlotStyle.Line,	"MACDAvg"));
			Add(new Plot(new Pen(Color.Blue,	4), PlotStyle.Bar,	"MACDDiff"));
			Add(new Plot(new Pen(Color.Transparent, 4), PlotStyle.Dot, "ADXDMI"));

			_Series_Colors	= new DataSeries(this);
			_Series_ADX			= new DataSeries(this);
			
			if (NinjaTrader.Cbi.License.MachineId != _devMachineId) 
			{
				VendorLicense("Telnenix","","www.indicator-vendor.example", "support@indicator-vendor.example");
				
			}
				
			
		}
		#endregion

		#region OnBarUpdate
		protected override void OnBarUpdate()
		{
		    if (plotObject == null)
		    {
                // Built on the first bar rather than in Initialize; the two evaluators differ only
                // in their two bool flags, which are swapped between long and short.
                longadxPT = new MACDPeak.MacdSignal(this, true, false, 1.0, 20.0, 15.0, 20.0, 20.0, 15.0, 20.0);
                shortadxPT = new MACDPeak.MacdSignal(this, false, true, 1.0, 20.0, 15.0, 20.0, 20.0, 15.0, 20.0);
                plotObject = new PlotObjects(this, ChartControl);
		        plotObject.IsTracking = indicatorComMode;
		        plotObject.ClearObjects();
		    }
		    // Runs before the early return, so bar 0 is also passed to plotObject.
		    plotObject.SetBar(CurrentBar);
			// Later steps read index [1] of Values[2] and _Series_Colors, which needs at least one
			// earlier bar.
			if (CurrentBar < 1)
			{
				return;
			}

			DragSeries(_Series_Colors);

			CustomMacdSeries = MACD(Close, mf_FastLength, mf_SlowLength, 9);
			
			t_CustomMacdAverage 	= EMA(CustomMacdSeries, mf_MACDLength)[0];
			
			
			
			t_MACDDif				= CustomMacdSeries[0] - t_CustomMacdAverage;
			
			t_NoiseScaled				= mf_Noise * TickSize;
			
			CheckTsDebug(1.1, CustomMacdSeries[0]);
			CheckTsDebug(1.2, t_CustomMacdAverage);
			CheckTsDebug(1.3, t_MACDDif) ;
			CheckTsDebug(1.4, t_NoiseScaled);
			
			// With ShowMACDLines off, Values[0] and Values[1] are never set, so those two lines
			// have no values to draw.
			if (mf_ShowMACDLines)
			{
				Values[0].Set(CustomMacdSeries[0]);
				Values[1].Set(t_CustomMacdAverage);
			}

			Values[2].Set(t_MACDDif);


			// Compares the previous and current difference against zero; the else-if limits each
			// bar to at most one alert.
			if( CrossAbove( Values[2],0,1 ) ) {
				if( EnableAlarm ) Alert_Custom( Bars.Period.ToString( )  + "MACD Crossover - Long", true );
			} 
			else if( CrossBelow( Values[2],0,1 ) ) {
				if( EnableAlarm ) Alert_Custom( Bars.Period.ToString( )  + "MACD Crossover - Short", false );
		} 


			// Starts from the previous bar's colour, which survives only when the difference is
			// exactly zero, because the four tests below need a strict sign.
			c =  Color.FromArgb((int)_Series_Colors[1]);

			// Above zero and rising is LightGreen, above zero and falling is DarkGreen; below
			// zero, rising is DarkRed and falling is Red.
			if( Values[2][0] >= Values[2][1] && Values[2][0] > 0 )
				c = Color.LightGreen;

			if( Values[2][0] < Values[2][1] && Values[2][0] > 0 )
				c = Color.DarkGreen;

			if( Values[2][0] >= Values[2][1] && Values[2][0] < 0 )
				c = Color.DarkRed;

			if( Values[2][0] < Values[2][1]  && Values[2][0] < 0 )
				c = Color.Red;
				
			// The noise band overrides the slope colours, e.g. Noise 2 with TickSize 0.25 gives
			// NoiseColor to any difference strictly between -0.5 and 0.5.
			if( Values[2][0] < t_NoiseScaled && Values[2][0] > -t_NoiseScaled )
				c = mf_NoiseColor;

				
			// Stored before c is reused below for the dot colour.
			_Series_Colors.Set((double)c.ToArgb());
			
			bool isLongOpportunity = longadxPT.EvaluateSignal();
			bool isShortOpportunity = shortadxPT.EvaluateSignal();
			CheckTsDebug(2.1, isLongOpportunity?1:0);
			CheckTsDebug(2.2, isShortOpportunity?1:0);

            if (isLongOpportunity)
				c = Color.Green; // Ok color for long

            // Tested after the long signal, so Red wins when both fire on the same bar.
            if (isShortOpportunity)
				c = Color.Red; // Ok color for short


            if (!isLongOpportunity && !isShortOpportunity)
				c = Color.Transparent; // Disable the current trending indication

			// Dots sit on the zero line; bars without a signal never set Values[3].
			if( c!=Color.Transparent )
				Values[3].Set(0); // Show ADX Value

			_Series_ADX.Set((double)c.ToArgb());
		}

		#endregion
		/// <summary>
		/// Draws one vertical line per visible bar, from the zero line to the bar's value, in the
		/// colour stored in colorSeries for that bar.
		/// </summary>
		public void plot2colorHistogram( Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries, Pen pen )
		{
			if (Bars == null) return;
			int barPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);

			// use CalculateOnBarClose to determine end of the for loop 
			var numBars = CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1;
			// A clone is used so that changing its colour per bar leaves the plot's own pen
			// untouched; it is disposed after the loop.
			Pen pen_ = (Pen)pen.Clone( );

			for( int idx = numBars; idx >= ChartControl.BarsPainted - ChartControl.BarsPainted; idx-- ) {
				try {
					// Maps a slot to a bar number, e.g. LastBarPainted 500 and BarsPainted 100
					// give bar 500 at idx 99 and bar 401 at idx 0.
					int barIndex = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + idx;
					// stop when not enought bars
					if( !ChartControl.ShowBarsRequired && barIndex - Displacement < BarsRequired )
						continue;

					// stop x out of range
					if( barIndex < 0 || barIndex >= series.Count ) continue;

					// get series value (check for NANs)
					double valueY = series.Get(barIndex);
					if (double.IsNaN(valueY) || !series.IsValidPlot(barIndex)) continue;

					// find graphics coordinates for x and y 
					int x = ChartControl.CanvasRight - ChartControl.BarMarginRight - barPaintWidth / 2 - (ChartControl.BarsPainted - 1) * ChartControl.BarSpace + idx * ChartControl.BarSpace;

					// Linear price-to-pixel map, e.g. min -1, max 1, bounds.Y 0, Height 200 and a
					// value of 0.5 give 200 - 1.5/2*200 = 50.
					int y = (int)(bounds.Y + bounds.Height - ((valueY-min) / ChartControl.MaxMinusMin(max, min) * bounds.Height)); // Convert Price to Y coordinates
					int Y0 = (int)(bounds.Y + bounds.Height - ((0.0-min) / ChartControl.MaxMinusMin(max, min) * bounds.Height)); // Y coordinate of zero line

					Color cc = Color.FromArgb((int)colorSeries.Get(barIndex));
					pen_.Color = cc; // Update pen color
					graphics.DrawLine( pen_, x, y, x, Y0);

				}
				catch( Exception exception ) {
					// Caught per bar, so one failing bar is logged and the rest are still drawn.
					LogException(string.Format("plot2colorHistogram:{0}",idx), exception);
				}
			}
			pen_.Dispose( );

		}

		#region Plot
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			try
			{
				// Plot 2's pen is blanked and plot 3's made transparent so base.Plot draws only
				// the two MACD lines; both colours are then restored so the custom drawing below
				// and the user's settings keep them.
				Color ColorBakup = Plots[2].Pen.Color;
				Plots[2].Pen.Color = Color.Empty;
				Color ColorBakup2 = Plots[3].Pen.Color;
				Plots[3].Pen.Color = Color.Transparent;
				base.Plot(graphics, bounds, min, max);

				Plots[2].Pen.Color = ColorBakup;
				Plots[3].Pen.Color = ColorBakup2;
				
				// Switched to HighQuality for the custom drawing and restored afterwards.
				SmoothingMode smoothingModeSave = graphics.SmoothingMode;
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				
				plot2colorHistogram(graphics, bounds, min, max, Values[2], _Series_Colors, Plots[2].Pen); 
				
				plot2colorDots(graphics, bounds, min, max, Values[3], _Series_ADX);
				graphics.SmoothingMode = smoothingModeSave;
			}
			catch(Exception exception) {
				LogException(string.Format("Plot:"), exception);
			}
		}
		#endregion
		/// <summary>
		/// Draws a filled circle for each visible bar that has a valid value, coloured from
		/// colorSeries.
		/// </summary>
		public void plot2colorDots( Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries)
		{
			int debugval=0;
			if (Bars == null) return;
			int barPaintWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);
			// use CalculateOnBarClose to determine end of the for loop 
			var numBars = CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1;
			// A new brush is made only when the colour differs from the last one, so runs of
			// same-coloured dots share one brush.
			Pen pen_ = new Pen( Color.Empty);
			SolidBrush brush = null;
			// Only the width of this pen is used, and it sets the dot size.
			Pen pen = (Pen)Plots[0].Pen.Clone( );

			for( int idx = numBars; idx >= 0; idx-- )
			{
				try {

				debugval=1;
					int barIndex = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + idx;
					// stop when not enought bars
					if( !ChartControl.ShowBarsRequired && barIndex - Displacement < BarsRequired )
						continue;

				debugval=2;
					// get series value (check for NANs)
					double valueY = series.Get(barIndex);
				debugval=3;
					if (double.IsNaN(valueY) || !series.IsValidPlot(barIndex)) continue;

				debugval=4;
					// find graphics coordinates for x and y 
					int x = ChartControl.CanvasRight - ChartControl.BarMarginRight - barPaintWidth / 2 - (ChartControl.BarsPainted - 1) * ChartControl.BarSpace + idx * ChartControl.BarSpace;

					int y = (int)(bounds.Y + bounds.Height - ((valueY-min) / ChartControl.MaxMinusMin(max, min) * bounds.Height)); // Convert Price to Y coordinates

					var cc = Color.Empty;
				debugval=5;
					cc = Color.FromArgb((int)colorSeries.Get(barIndex));

				debugval=6;
					if( cc != pen_.Color ) {
						if( brush != null ) brush.Dispose( );
						pen_.Dispose( );
						brush = new SolidBrush( cc );
						pen_ = new Pen( brush, pen.Width );
					}
					
					// The radius is pen width plus 2, e.g. width 1 gives a 5-by-5 box starting 3
					// pixels left of and above the centre.
					graphics.FillEllipse( brush, x - (pen_.Width + 2), y - (pen_.Width + 2), 2 * (pen_.Width + 2) - 1, 2 * ( pen_.Width + 2) - 1 );
				debugval=7;
					}
				catch( Exception exception ) {
					// debugval shows the last step reached before the exception.
					LogException(string.Format("Plot Dot idx:{0} debugVal {1} count:{2} last{3}",idx, debugval, series.Count, 0), exception);
				}
			}
			if( brush != null ) brush.Dispose( );
			pen_.Dispose( );
			pen.Dispose( );
		}

		private void Alert_Custom( string alarmMsgFinal, bool theLong )
		{
			log("{0} alert {1} {2}", Time[0], alarmMsgFinal, theLong);
		  
			// Built from bar time, instrument and period; used as the alert object's name and as
			// the email subject.
			string sAlertName	= string.Format("Alert {0} {1} {2}", Time[0], Bars.Instrument.FullName, Bars.Period );

			// In this mode the alert and its sound go through plotObject; otherwise the platform
			// Alert gets an id per bar and a 10-second rearm.
			if (indicatorComMode)
			{
				plotObject.RegisterObject(new PlotObjects.AlertObject(alarmMsgFinal, Color.White, theLong ? Color.Blue : Color.Red, sAlertName));
				plotObject.RegisterObject(new PlotObjects.PlayObject(SoundAlertName));
			}
			else
			{
				Alert("MACD"+CurrentBar.ToString(), Priority.Medium, alarmMsgFinal ,  SoundAlertName , 10, Color.White, theLong ? Color.Blue : Color.Red);
			}
			// Email is sent only when an address is set and the bar is live, not historical.
			if( EmailAdress.Length > 0 && !Historical )
				SendMail (EmailAdress, EmailAdress,sAlertName,alarmMsgFinal );
		}
		#region Properties

		[Description("Enable Alarm Crossover")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("Enable Alarm Crossover")]
		public bool EnableAlarm
		{
			get { return mf_EnableAlarm; }
			set { mf_EnableAlarm = value; }
		}

		[Description("Sound Alert File Name")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("Sound Alert File Name")]
		public string SoundAlertName
		{
			get { return mf_SoundAlertName; }
			set { mf_SoundAlertName = value; }
		}
		
		[Description("Email Address")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("Email Address")]
		public string EmailAdress
		{
			get { return mf_EmailAdress; }		
			set { mf_EmailAdress = value; }		
		}
        /// <summary>
        /// Used to set Solraria functionality from another class (SetSolraRia) 
        /// </summary>
        public void SetSolraRia()
        {
            // Only ever sets true, which is also the field's default.
            indicatorComMode = true;
        }

        [Browsable(false)]
        public PlotObjects PlotObject
        {
            get { return plotObject; }
        }

        public void ClearMouseClicks()
        {
            ;
        }

        public void SetMouseClick(int barNo, double price)
        {
            ;
        }

        public void ButtonOp(string op)
        {
          
        }



        public Color GetPaintBarColor()
        {
            // Returns the same colour whatever the bar.
            return Color.Blue;
        }

        #endregion
	}
}
