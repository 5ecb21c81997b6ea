/*
 * Marks bullish MACD turning points on a price chart and raises alerts for them. On each closed
 * bar, OnBarUpdate first ages two alternating validation slots, then derives the MACD-minus-signal
 * spread, a short-side ADX trend test and a triple-smoothed RSI oscillator, and places a dot below
 * the low when the spread turns up from a trough. Dots are blue when two EMAs rise and gray or the
 * white-dot colour otherwise, with the colour kept per bar in MACDColor. A dot whose price never
 * rises through its validation level within ValidateBars bars is removed later. Plot draws these
 * coloured dots itself and hands alerts and sounds to the shared plot-object helper.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;
using IndicatorHosting;
using IndicatorSupport;
#endregion


// This namespace holds Indicators in this folder and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	[Description("MACDValley")]
	public class MACDValley : TelnenixStopTargetLines, IIndicatorHost
	{
		#region Variables
		/// <summary>
		/// Final forceMACDLow of the previous bar, carried into the next bar so a trough signal
		/// persists until the spread rises above its value five bars earlier.
		/// </summary>
		bool globalCond = true;
		/// <summary>
		/// Per slot, how many bars back the drawn validation levels reach; a positive value makes
		/// the next bar erase Values[1] or Values[2] from that many bars ago down to one bar ago.
		/// </summary>
		int[] validatePotential = new int[2];
		/// <summary>
		/// Per slot, bars since the signal bar (1 on the signal bar itself); zero means the slot is
		/// idle.
		/// </summary>
		int[] validateBarCount = new int[2];
		/// <summary>
		/// Per slot, the price High must rise through; set to 0 once the High reaches it.
		/// </summary>
		double[] validationDotY = new double[2];
		double[] validationDotStopY= new double[2];
		double[] saveDotPotential= new double[2];
		
		/// <summary>
		/// Parameters below counted in ticks are multiplied by TickSize on every bar, even where
		/// they are compared with MACD values rather than prices.
		/// </summary>
		double v_MACDNoise = -1;
		double v_DeltaTripVal = -0.9;
		/// <summary>
		/// Example: 15 ticks with a 0.25 tick size places the dot 3.75 below the bar's Low.
		/// </summary>
		int v_DotLoc=15;
		bool v_AlarmGrayDots = true;		
		bool v_BlockAlarmTimes=true;
		TimeSpan v_NoAlarmsStart = new TimeSpan(0,0,0);
		TimeSpan v_NoAlarmsEnd = new TimeSpan(6,0,0);
		/// <summary>
		/// A dot is removed when High stays below its validation level for more than this many bars
		/// after the signal bar.
		/// </summary>
		int v_ValidateBars = 5;
		int v_ValidatePips= 1;
		bool v_ValidationDots=true;
		Color v_WhiteDotColor = Color.Black;

		int m_FastLength = 12;
		int m_SlowLength = 26;
		int m_SignalLength = 9;
		/// <summary>
		/// Upper-wick limit in ticks; at or below it the validation level is raised to at least
		/// three ticks above the High.
		/// </summary>
		int wickSize =3;
		/// <summary>
		/// Compared with the oscillator output, not with a wick measure: the dot turns white only
		/// when the oscillator is below this value on the current or previous bar.
		/// </summary>
		double validWickSize=30;
		bool limitWickSize=true;

		// Trend signal thresholds
		double miscPips1 = 20;
		/// <summary>
		/// Passed as the last five constructor arguments of TrendSignalCalculator; since it only
		/// checks the short side, just the last three decide its result.
		/// </summary>
		double miscPips2 = 15;
		double miscPips3 = 20;
		double miscPips4 = 20;
		double miscPips5 = 15;
		double miscPips6 = 20;

		#region AlarmVariables
		bool alarmTimesOk = true;
		string alertMessage = "";
		Color colorNow = Color.Gray;
		#endregion
		
		// Delta Trip Variables
		double deltaTripValuePips;
		/// <summary>
		/// Distances derived from the tick-based parameters, recomputed at the start of every
		/// evaluated bar.
		/// </summary>
		double grayDotLocation;
		double macdNoisePips;
		double validatePipsPips;
		/// <summary>
		/// Number of bars counted while the spread was negative, cleared once it rises above the
		/// noise level; it sets the look-back of the MIN call.
		/// </summary>
		int deltaTripCount;
		/// <summary>
		/// Count of dots placed in the current trough episode; dots are only placed while it is
		/// zero, so at most one dot per episode.
		/// </summary>
		int closeBelowRed;
		double lowestReset;
		
		[Description("MACDNoise")]
		[GridCategory("Parameters")]
		[Gui.Design.DisplayName("1) MACD Noise")]
		public double MACDNoise
		{
			get { return v_MACDNoise; }
			set { v_MACDNoise = value; }
		}

		[GridCategory("Parameters")]
		[Description("DeltaTripVal")]
		[Gui.Design.DisplayName("2) Delta Trip Val")]
		public double DeltaTripVal
		{
			get { return v_DeltaTripVal; }
			set { v_DeltaTripVal = value; }
		}

		[GridCategory("Parameters")]
		[Description("DotLoc")]
		[Gui.Design.DisplayName("3) Dot Location")]
		public int DotLoc
		{
			get { return v_DotLoc; }
			set { v_DotLoc = value; }
		}
		
		[GridCategory("Alarm")]
		[Description("AlarmGrayDots")]
		[Gui.Design.DisplayName("1) Alarm Gray Dots")]		
		public bool  AlarmGrayDots
		{
			get { return v_AlarmGrayDots; }
			set { v_AlarmGrayDots = value; }
		}

		[GridCategory("Alarm")]
		[Description("BlockAlarmTimes")]
		[Gui.Design.DisplayName("2) Block Alarm Times")]		
		public bool  BlockAlarmTimes
		{
			get { return v_BlockAlarmTimes; }
			set { v_BlockAlarmTimes = value; }
		}
		
		[GridCategory("Alarm")]
		[Description("noAlarmsStart")]
		[Gui.Design.DisplayName("3) No Alarms Start")]
		public string NoAlarmsStart
		{
			get { return v_NoAlarmsStart.ToString(); }
			// TimeSpan.Parse throws on text it cannot read, so an invalid entry in the property
			// grid is rejected here.
			set { v_NoAlarmsStart = TimeSpan.Parse(value); }
		}
		
		[GridCategory("Alarm")]
		[Description("noAlarmsEnd")]
		[Gui.Design.DisplayName("4) No Alarms End")]
		public string NoAlarmsEnd
		{
			get { return v_NoAlarmsEnd.ToString(); }
			set { v_NoAlarmsEnd = TimeSpan.Parse(value); }
		}

		[GridCategory("Dot Removal")]
		[Description("ValidateBars")]
		[Gui.Design.DisplayName("1) ValidateBars")]
		public int ValidateBars
		{
			get { return v_ValidateBars; }
			set { v_ValidateBars = value; }
		}

		[GridCategory("Dot Removal")]
		[Description("ValidatePips")]
		[Gui.Design.DisplayName("2) Validate Pips")]
		public int ValidatePips
		{
			get { return v_ValidatePips; }
			set { v_ValidatePips = value; }
		}
		
		[GridCategory("Dot Removal")]
		[Description("ValidationDots")]
		[Gui.Design.DisplayName("3) Validation Dots")]
		public bool  ValidationDots
		{
			get { return v_ValidationDots; }
			set { v_ValidationDots = value; }
		}

		bool v_Backtest = false;
		[Description("Backtest")]
		[Gui.Design.DisplayName("4) Backtest")]
		[GridCategory("Dot Removal")]
		public bool  Backtest
		{
			get { return v_Backtest; }
			set { v_Backtest = value; }
		}

		[Browsable(false)]
		public string WhiteDotColorSerialize
		{
			// String form of the dot colour, used for saving because the Color property itself is
			// excluded from XML.
			get { return SerializableColor.ToString(WhiteDotColor); }
			set { WhiteDotColor = SerializableColor.FromString(value); }
		}

		[Description("WhiteDotColor")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("7) White Dot Color")]
		[VisualizationOnly]
		[XmlIgnore()]
		public Color WhiteDotColor
		{
			get { return v_WhiteDotColor; }
			set { v_WhiteDotColor = value; }
		}
		
		string v_EmailAdress = "";		
		[Description("Email Address")]
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("8) Email Address")]
		public string  EmailAdress
		{
			get { return v_EmailAdress; }
			set { v_EmailAdress = value; }
		}
		#endregion
	
		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDDots
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Validation1
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Validation2
		{
			get { return Values[2]; }
		}

		/// <summary>
		/// Holds Color.ToArgb() values per bar, read back by plot2colorDots to colour each dot.
		/// </summary>
		DataSeries  macdColor;
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries  MACDColor
		{
			get { return  macdColor; }
		}

		/// <summary>
		/// Per bar, the largest bars-ago index whose plot values were reset on that bar, or 0 if
		/// none.
		/// </summary>
		DataSeries  resetBack;
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ResetBack
		{
			get { return resetBack; }
		}
		#endregion

		EMA slow1Line;
		
		protected override void Initialize()
		{
			Name = " MACDValley";
			macdColor = new DataSeries(this);
			resetBack = new DataSeries(this);
			Add(new Plot(new Pen(Color.Blue, 4), PlotStyle.Dot, "MACDValley"));
			Add(new Plot(new Pen(Color.Blue, 1), PlotStyle.Dot, "Validation1"));
			Add(new Plot(new Pen(Color.Blue, 1), PlotStyle.Dot, "Validation2"));

			CalculateOnBarClose = true;
			Overlay = true;

			#region License
			if (NinjaTrader.Cbi.License.MachineId != _devMachineId)
			{
				VendorLicense("Telnenix", "", "www.telnenix.example", "support@telnenix.example");
			}
			
			#endregion
			
		}
	
		double wickSizeMeasured;
		double tickSizeX;
		int globalIdx=0;
		int globalResetLimit = 0;
		MACD MacdX ;
		TrendSignalCalculator trendSignal;
		DemaBandOscillator demaOscillator;
		NonZeroCounter signalCounter;
		DataSeries medianPrice;
		DataSeries rsiSeries;
		DataSeries oscillatorSeries;
		DataSeries signalSeries;
		DataSeries macdDelta;
		double oscillatorValue;
		#region OnBarUpdate
		protected override void OnBarUpdate()
		{
			int maxResetValues = 0;
			
			#region Initialize POs
			// Every helper is built in this one block on the first update, so all of them exist
			// before any is used.
			if (this.po == null) 
			{
				trendSignal = new TrendSignalCalculator(this, false, true, 1,
				                                     miscPips1,
				                                     miscPips2,
				                                     miscPips3,
				                                     miscPips4,
				                                     miscPips5,
				                                     miscPips6);
				medianPrice = new DataSeries(this);
				rsiSeries = new DataSeries(this);
				demaOscillator = new DemaBandOscillator(this, rsiSeries, 5, 0.8);

				oscillatorSeries = new DataSeries(this);
				signalSeries = new DataSeries(this);
				signalCounter = new NonZeroCounter(this, signalSeries, 5);

				macdDelta = new DataSeries(this);
				po =new PlotObjects(this, base.ChartControl);
				po.IsTracking = indicatorComEnabled;

				po.ClearObjects();
			}
			// Tells the plot-object helper which bar is being processed before any alert object is
			// registered.
			po.SetBar(CurrentBar);

			#endregion


			tickSizeX=TickSize;
			InstrumentType instrumentType = Bars.Instrument.MasterInstrument.InstrumentType;
			
			// The first 21 bars only run the setup above; no signals, dots or validation are
			// computed for them.
			if (CurrentBar<=20)
				return;
			
			// Starts from the previous bar's result, so once a trough is found the signal holds
			// across bars until the reset at the end.
			bool forceMACDLow =globalCond;

			bool deltaTrue = trendSignal.EvaluateSignal();
			
			// Stores 1 when the trend test fails, so the counter below counts recent bars without
			// a short trend.
			signalSeries.Set(deltaTrue?0:1);
			
			// Ages both validation slots before this bar's signal test, so a slot started on this
			// bar is first checked on the next bar.
			for (globalIdx=0;globalIdx<=1; globalIdx++)
			{
				// Validation dots go above these checks
				if (ValidationDots && ! Backtest)
				{
					// Erases the validation levels drawn for a slot that finished on an earlier
					// bar; maxResetValues keeps the deepest bars-ago index touched.
					if (validatePotential[globalIdx]>0) // zero or less means no other potential
					{
						int debugIdx = validatePotential[globalIdx];
						while (debugIdx >= 1)
						{
							if (globalIdx==0)
							{
								Values[1].Reset(debugIdx);
								maxResetValues = Math.Max(maxResetValues, debugIdx);
							}
							else
							{
								Values[2].Reset(debugIdx);
								maxResetValues = Math.Max(maxResetValues, debugIdx);
							}
							debugIdx--;
						}
						validatePotential[globalIdx] = 0;
					}
				}

				// Keeps redrawing an active slot's level and counts bars while High stays below
				// it; once High reaches it, the slot is closed and its drawn levels (count + 1
				// bars) are queued for erasure.
				if (validateBarCount[globalIdx] > 0)
				{
					if (ValidationDots)
					{
						if (globalIdx==0)
						{
							Values[1].Set(validationDotY[globalIdx]);
						}
						else
						{
							Values[2].Set(validationDotY[globalIdx]);
						}
					}
					if (High[0] < validationDotY[globalIdx])
					{
						validateBarCount[globalIdx] = validateBarCount[globalIdx] + 1;
					}
					else
					{
						saveDotPotential[globalIdx] = validationDotY[globalIdx];
						validatePotential[globalIdx] = validateBarCount[globalIdx] + 1;
						validateBarCount[globalIdx] =0;
						validationDotY[globalIdx] = 0;
					}

					// Example with ValidateBars 5: the signal bar sets the count to 1 and five
					// later bars below the level raise it to 6, which exceeds 5, so the dot 5 bars
					// ago, the signal bar, is reset.
					if ((validateBarCount[globalIdx] > ValidateBars) && (High[0] < validationDotY[globalIdx]))
					{
						Values[0].Reset(validateBarCount[globalIdx]-1);
						STReset(0,validateBarCount[globalIdx]-1);
						maxResetValues = Math.Max(maxResetValues, validateBarCount[globalIdx]-1);
						saveDotPotential[globalIdx]= validationDotY[globalIdx];
						validatePotential[globalIdx]= validateBarCount[globalIdx];
						validateBarCount[globalIdx]= 0;
					}
				}
			}
			
			MacdX = MACD(Close, m_FastLength, m_SlowLength, m_SignalLength);
			slow1Line = EMA(MacdX, m_SignalLength);
			// The spread between MACD and a fresh EMA of it; later tests compare this spread with
			// tick-based thresholds.
			macdDelta.Set(MacdX[0] - slow1Line[0]);
			medianPrice.Set((High[0]+Low[0])/2);
			
			// The oscillator chain reads rsiSeries, so the RSI must be set before
			// ComputeOscillator runs.
			rsiSeries.Set(RSI(medianPrice, 7,3)[0]);
			oscillatorValue = demaOscillator.ComputeOscillator();
			oscillatorSeries.Set(oscillatorValue);
			deltaTripValuePips = v_DeltaTripVal * tickSizeX;			
			grayDotLocation= v_DotLoc * tickSizeX;
			
			macdNoisePips =v_MACDNoise * tickSizeX;
			validatePipsPips = ValidatePips*tickSizeX;
			// Alarms are allowed by default and only switched off when the blocking window
			// applies.
			alarmTimesOk = true;
			
			// NoAlarms
			if (v_BlockAlarmTimes)
			{
				// Do not alert if inside blocked times
				if  ((v_NoAlarmsStart == v_NoAlarmsEnd) ||
				    // start > end => overnight block
				    ((v_NoAlarmsStart > v_NoAlarmsEnd) && TimeGT(v_NoAlarmsEnd) && TimeLE(v_NoAlarmsStart)) ||
				    // start < end => intraday block
				    ((v_NoAlarmsStart < v_NoAlarmsEnd) && (TimeGT(v_NoAlarmsEnd) || TimeLE(v_NoAlarmsStart))))
				{
				}
				else
					alarmTimesOk = false;
			}
			
			// Gray is the default dot colour; it becomes the white-dot colour only when recent
			// bars lack a short trend and the oscillator gate passes.
			colorNow = Color.DarkGray;
				
			int stillBodyCount =  signalCounter.CountNonZero();

			if (limitWickSize)
			{
				if (oscillatorSeries[0] < validWickSize || oscillatorSeries[1] < validWickSize)
				{
					if (stillBodyCount > 0)
						colorNow = v_WhiteDotColor;				
				}
			}

			if (!limitWickSize && stillBodyCount > 0) colorNow = v_WhiteDotColor;
			
			// Adds one to the trough bar count on each negative spread; a spread above the noise
			// level clears it again.
			if (macdDelta[0] < 0)
				deltaTripCount= deltaTripCount+1;
			
			if (macdDelta[0] > macdNoisePips)
				deltaTripCount=0;

			// Lowest spread over the counted trough bars. With noise -1 and trip -0.9 ticks, the
			// dot needs that low below -1 tick and the current spread at least 0.9 ticks above it.
			lowestReset = MIN(macdDelta, deltaTripCount)[0];
			if ((CurrentBar > 2) && 
			    ( lowestReset - macdDelta[0] <= deltaTripValuePips) && 
			    (lowestReset < macdNoisePips))
			{
				forceMACDLow=true;
			}

			// Blue dot: trough found, none placed yet in this episode, the 248-bar EMA higher than
			// 16 bars ago and the 62-bar EMA higher than one bar ago.
			if (forceMACDLow && (closeBelowRed <1 ) && EMA(Close, 248)[0] >= EMA(Close, 248)[16] &&
					EMA(Close, 62)[0] >= EMA(Close, 62)[1])
			{				
				macdColor.Set(Color.Blue.ToArgb());
				// Validation dot section
				if (ValidateBars > 0 && ValidatePips > 0)
				{
					// Alternates between slots 0 and 1, so a second signal can start while the
					// previous level is still being tracked.
					globalResetLimit= (globalResetLimit + 1) % 2;
					validateBarCount[globalResetLimit]=1;
					// Upper wick in ticks, from the High down to the higher of Open and Close.
					wickSizeMeasured = (High[0]-Math.Max(Open[0],Close[0]))/tickSizeX;
					if (wickSizeMeasured <= wickSize)
					{
						// Example: High 100, tick 0.25, ValidatePips 1, wick within limit gives
						// Math.Max(100.25, 100.75) = 100.75.
						validationDotY[globalResetLimit] = Math.Max(High[0] + validatePipsPips, High[0] + 3 * tickSizeX) ;
					}
					else
					{
						validationDotY[globalResetLimit] = High[0] + validatePipsPips;
					}
					
					validationDotStopY[globalResetLimit] = Low[0] - grayDotLocation;
					if (ValidationDots)
					{
						if (globalResetLimit==0)
						{
							Values[1].Set(validationDotY[globalResetLimit]);
						}
						else
						{
							Values[2].Set(validationDotY[globalResetLimit]);
						}
					}
				}
				Values[0].Set(Low[0]-grayDotLocation);
				STSet(0,0,Low[0]-grayDotLocation);
				// Placing a dot raises this count, which also keeps the next block from adding a
				// second dot on the same bar.
				closeBelowRed = closeBelowRed+1;
				if (alarmTimesOk)
				{
					alertMessage="";
					// Buy with Trend
					alertMessage = Bars.Period.ToString()+" - Buy WITH Trend. High: " + 
						FormatPrice(High[0])
						+ String.Format(" Wick: {0:F0}",wickSizeMeasured);
					SendAlert(alertMessage);
				}
			}
			
			// Non-trend dot: same trough test without the EMA conditions, coloured with colorNow;
			// it only runs when the blue block did not place a dot.
			if (forceMACDLow && closeBelowRed < 1 )
			{
				macdColor.Set(colorNow.ToArgb());
				
				// Validation dot section
				if (ValidateBars > 0 && ValidatePips > 0)
				{
					globalResetLimit= (globalResetLimit + 1) % 2;
					validateBarCount[globalResetLimit]=1;
					wickSizeMeasured = (High[0]-Math.Max(Open[0],Close[0]))/tickSizeX;
					if (wickSizeMeasured <= wickSize)
					{
						validationDotY[globalResetLimit] = Math.Max(High[0] + validatePipsPips, High[0] + 3 * tickSizeX) ;
					}
					else
					{
						validationDotY[globalResetLimit] = High[0] + validatePipsPips;
					}
					
					validationDotStopY[globalResetLimit] = Low[0] - grayDotLocation;
					if (ValidationDots)
					{
						if (globalResetLimit==0)
						{
							Values[1].Set(validationDotY[globalResetLimit]);
						}
						else
						{
							Values[2].Set(validationDotY[globalResetLimit]);
						}
					}
				}
				
				Values[0].Set(Low[0]-grayDotLocation);
				STSet(0,0,Low[0]-grayDotLocation);
				closeBelowRed = closeBelowRed+1;
				
				// And NOT in the no alarm zone
				if (AlarmWhiteDots && alarmTimesOk)
				{
					if (colorNow == v_WhiteDotColor)
					{
						alertMessage="";
						alertMessage = Bars.Period.ToString()+" WHITE - "+
							String.Format("Buy NO Trend. High: {0} Wick: {1:F0}",FormatPrice(High[0]),wickSizeMeasured);
						
						SendAlert(alertMessage);
					}
				}				
				if (AlarmWhiteDots && AlarmGrayDots && alarmTimesOk)	// Alarm GRAY DOTS
				{
					if (colorNow == Color.DarkGray)
					{
						alertMessage="";
						alertMessage = Bars.Period.ToString()+" - GRAY "+
							String.Format("Buy NO Trend. High: {0} Wick: {1:F0}",FormatPrice(High[0]),wickSizeMeasured);
						
						SendAlert(alertMessage);
					}
				}
			}
			

			// A spread above its value five bars earlier ends the episode: the trough count, dot
			// count and carried signal are all cleared.
			if ( macdDelta[0] > macdDelta[5])
				{
					deltaTripCount=0;
					closeBelowRed=0;
					forceMACDLow=false;
				}
			globalCond = forceMACDLow;
			// Stored every bar, including 0 when nothing was reset, so the series always has a
			// value.
			resetBack.Set(maxResetValues);
			
		}
		#endregion
		
		void SendAlert(string alertMessage)
		{
			// Mail subject includes bar time, instrument name and period.
			string subjectString = 
				String.Format("Alert {0} {1} {2}",Time[0],Bars.Instrument.FullName, Bars.Period.ToString());

		// Either queues an alert and a sound on the plot-object helper, or uses the platform alert
		// with a 10-second re-arm.
		if (indicatorComEnabled) {
	        po.RegisterObject(new  PlotObjects.AlertObject(alertMessage, Color.White, Color.Blue, subjectString));
	        po.RegisterObject(new  PlotObjects.PlayObject(SoundAlertName));
		}
		else {
		base.Alert("MACDValley", Priority.Medium, alertMessage, SoundAlertName, 10, Color.White, Color.Blue);
		}
			
			
			// Mail is only sent on live bars with a non-empty address; historical bars never send
			// mail.
			if ((v_EmailAdress.Length > 0) && ! Historical)
			{
				SendMail(v_EmailAdress, v_EmailAdress,
				         subjectString, alertMessage);				
			}
		}	
		
		string _soundAlertName = "Alert4.wav";		
		[GridCategory("Alarm")]
		[Gui.Design.DisplayName("6) Sound Alert File Name")]
		[Description("Sound Alert File Name")]
		public string SoundAlertName 
		{
			get { return _soundAlertName; }
			set { _soundAlertName = value; }
		}

		bool v_AlarmWhiteDots =true;
		[Description("AlarmWhiteDots")]
		[Gui.Design.DisplayName("5) Alarm Dots")]
		[GridCategory("Alarm")]
		public bool AlarmWhiteDots
		{
			get { return v_AlarmWhiteDots; }
			set { v_AlarmWhiteDots = value; }
		}

        /// <summary>
        /// Chooses between the plot-object helper and the platform Alert call in SendAlert, and
        /// sets whether the helper tracks objects when it is created.
        /// </summary>
        internal bool indicatorComEnabled = true;


		#region Plot
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{

            try
            {
                #region antialiasing
                
                SmoothingMode tempSmooth = graphics.SmoothingMode;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.SmoothingMode = tempSmooth;
                #endregion


                // The first plot is drawn with an empty pen colour by the base method and its pen
                // is restored afterwards; its dots are then painted here with per-bar colours.
                Pen savePen = this.Plots[0].Pen;

                this.Plots[0].Pen = new Pen( Color.Empty);
                base.Plot(graphics, bounds, min, max);
                this.Plots[0].Pen = savePen;
				
                plot2colorDots(graphics, bounds, min, max, this.Values[0], this.MACDColor);
				// Update PlotObject draw
                po.Plot(graphics, bounds, min, max);
            }
            catch (Exception ex)
            {
                LogException(String.Format("Plot:"), ex);
            }
		}
		
		/// <summary>
		/// Walks painted bars from newest to oldest and draws a filled circle for every valid value
		/// in series, using the colour from colorSeries for the same bar.
		/// </summary>
		public void plot2colorDots(Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries)
		{
			int debugVal = 0;
			
			if (this.Bars == null)
				return;

			int barPaintWidth = base.ChartControl.ChartStyle.GetBarPaintWidth(base.ChartControl.BarWidth);
			// With CalculateOnBarClose set, the newest painted bar (still forming) is skipped.
			int imax =
			    this.CalculateOnBarClose ? base.ChartControl.BarsPainted - 2 :
				base.ChartControl.BarsPainted - 1;

			Color transparentPinkWarning;

			transparentPinkWarning = Color.NavajoWhite;
			

			Pen pen = new System.Drawing.Pen(System.Drawing.Color.Empty);
			Brush brush = null;
			
			Pen plotPen = (Pen)this.Plots[0].Pen.Clone();

			for (int index = imax; index >= 0; index--)
			{
				try
				{
					debugVal = 1;
                #region price
                // Converts the paint index into bars ago, index imax being the newest painted bar.
                int barsAgo =
                    base.ChartControl.LastBarPainted -
                    base.ChartControl.BarsPainted + 1 + index;

                // don't render if there isn't enough data to calculate
                if (!base.ChartControl.ShowBarsRequired && barsAgo - this.Displacement < this.BarsRequired)
                    continue;
                //
				debugVal = 2;
                // get its value
                double price = series.Get(barsAgo);
                #endregion
                debugVal = 3;

                if (double.IsNaN(price) || !series.IsValidPlot(barsAgo))
                    continue;

				debugVal = 4;
                // X is measured back from the right canvas edge by bar spacing; Y maps the price
                // linearly between min and max onto the panel height.
                int x = 
					base.ChartControl.CanvasRight -
					base.ChartControl.BarMarginRight - barPaintWidth / 2 -
					(base.ChartControl.BarsPainted - 1) * 
					base.ChartControl.BarSpace + index * 
					base.ChartControl.BarSpace;
					// = distance from right edge (minus margin space)
	
				
                int y = ((int)(bounds.Y + bounds.Height - (price - min) / NinjaTrader.Gui.Chart.ChartControl.MaxMinusMin(max, min) * ((double)bounds.Height)));
				Color color = Color.Empty;

				debugVal = 5;
				color = Color.FromArgb((int)colorSeries.Get(barsAgo));
				
					debugVal = 6;
                // A new brush is only made when the colour differs from the previous dot's colour.
                if (color != pen.Color)
					{
                        brush = new SolidBrush(color);
                        pen = new Pen(brush, plotPen.Width);
                }
                    // Circle radius is pen width plus 2; with the width-4 first plot that gives
                    // radius 6 and diameter 11 pixels.
                    graphics.FillEllipse(brush, x - (pen.Width + 2), y - (pen.Width + 2), (2 * (pen.Width + 2)) - 1, (2 * (pen.Width + 2)) - 1);
				// debugVal records the last step reached, so a logged exception shows where in the
				// loop it failed.
				debugVal = 7; // for debug to output which index was throwing an exception
				}
				catch(Exception ex)
				{
					string debugException = "Plot Dot idx:{0} debugVal {1} count:{2} last{3}";
					LogException(String.Format(debugException, index, debugVal, series.Count, 0), ex);
				}
			}
		}
		#endregion

		public void SetSolraRia() {
			this.indicatorComEnabled =true;
		}

		[Browsable(false)]
        public PlotObjects PlotObject
        {
            get
            {
                return this.po;
            }
        }

		/// <summary>
		/// Required by IIndicatorHost; these members have no effect here, and the paint-bar colour
		/// is always blue.
		/// </summary>
		public void ClearMouseClicks() { return; }
        public void SetMouseClick(int barNo, double price) { return; }
        public void ButtonOp(String op) { return; }
        public Color GetPaintBarColor() { return Color.Blue; }

		// Combines directional-movement strength with the rate of change of the ADX
		internal class TrendSignalCalculator : IndicatorAccessor
		{
			private AdxCalculator adxCalculator;
			private bool checkLong;
			private bool checkShort;
			private double target;
			private double longAdxMin;
			private double longDiSpread;
			private double longDiMin;
			private double shortAdxMin;
			private double shortDiSpread;
			private double shortDiMin;
			private double rateOfChange;
			private double plusDi;
			private double minusDi;
			private double dx;
			private double adx;
			private double adxr;
			private double averageRange;
			private DataSeries plusDiSeries;
			private DataSeries minusDiSeries;
			private DataSeries adxSeries;
			private DataSeries averageRangeSeries;
			private RateOfChangeCalculator rocCalculator;

			internal TrendSignalCalculator(Indicator indicator, bool checkLong, bool checkShort, double target,
			                               double longAdxMin, double longDiSpread, double longDiMin,
			                               double shortAdxMin, double shortDiSpread, double shortDiMin) : base(indicator)
			{
				this.checkLong = checkLong;
				this.checkShort = checkShort;
				this.target = target;
				this.longAdxMin = longAdxMin;
				this.longDiSpread = longDiSpread;
				this.longDiMin = longDiMin;
				this.shortAdxMin = shortAdxMin;
				this.shortDiSpread = shortDiSpread;
				this.shortDiMin = shortDiMin;
				adxCalculator = new AdxCalculator(indicator, HighSeries, LowSeries, CloseSeries, 14);
				plusDiSeries = new DataSeries(indicator);
				minusDiSeries = new DataSeries(indicator);
				adxSeries = new DataSeries(indicator);
				averageRangeSeries = new DataSeries(indicator);
				rocCalculator = new RateOfChangeCalculator(indicator, adxSeries, 2);
			}

			/// <summary>
			/// Updates the ADX values for this bar, stores them in series, then tests the ADX rate
			/// of change and DI spread for the side(s) selected.
			/// </summary>
			internal bool EvaluateSignal()
			{
				adxCalculator.UpdateAdx();
				plusDi = adxCalculator.plusDi;
				minusDi = adxCalculator.minusDi;
				dx = adxCalculator.dxValue;
				adx = adxCalculator.adxValue;
				adxr = adxCalculator.adxrValue;
				averageRange = adxCalculator.averageRange;
				plusDiSeries.Set(plusDi);
				minusDiSeries.Set(minusDi);
				adxSeries.Set(adx);
				averageRangeSeries.Set(averageRange);

				bool signal = false;
				rateOfChange = rocCalculator.ComputeRateOfChange();

				bool longSignal = rateOfChange > 0 && adx > longAdxMin && plusDi - minusDi > longDiSpread && plusDi > longDiMin;
				bool shortSignal = rateOfChange > 0 && adx > shortAdxMin && minusDi - plusDi > shortDiSpread && minusDi > shortDiMin;

				// The short check is applied after the long check, so with both flags set the
				// short result wins; a bar with neither side true always returns false.
				if (checkLong)
					signal = longSignal;
				if (checkShort)
					signal = shortSignal;
				if (!longSignal && !shortSignal)
					signal = false;

				return signal;
			}
		}

		// Wilder style directional movement, DI, DX, ADX and ADXR
		internal class AdxCalculator : IndicatorAccessor
		{
			private IDataSeries highs;
			private IDataSeries lows;
			private IDataSeries closes;
			private int period;
			private double plusDm;
			private double minusDm;
			private double upMove;
			private double downMove;
			private double smoothedPlusDm;
			private double smoothedMinusDm;
			private double smoothing;
			private double diSum;
			internal double plusDi;
			internal double minusDi;
			internal double dxValue;
			internal double adxValue;
			internal double adxrValue;
			internal double averageRange;
			private DataSeries smoothedPlusDmSeries;
			private DataSeries smoothedMinusDmSeries;
			private DataSeries adxSeries;
			private DataSeries averageRangeSeries;
			private DataSeries trueRangeSeries;
			private DataSeries dxSumSeries;

			internal AdxCalculator(Indicator indicator, IDataSeries highs, IDataSeries lows, IDataSeries closes, int period) : base(indicator)
			{
				this.highs = highs;
				this.lows = lows;
				this.closes = closes;
				this.period = period;
				smoothing = 1.0 / period;
				smoothedPlusDmSeries = new DataSeries(indicator);
				smoothedMinusDmSeries = new DataSeries(indicator);
				adxSeries = new DataSeries(indicator);
				averageRangeSeries = new DataSeries(indicator);
				trueRangeSeries = new DataSeries(indicator);
				dxSumSeries = new DataSeries(indicator);
			}

			/// <summary>
			/// Returns 0 and leaves all values unchanged on the first bar, since it needs the
			/// previous bar's high, low and close.
			/// </summary>
			internal int UpdateAdx()
			{
				if (BarIndex == 0)
					return 0;

				// True range uses the previous close, so a gap widens the range beyond the bar's
				// own high-low span.
				double trueLow = closes[1] < lows[0] ? closes[1] : lows[0];
				double trueHigh = closes[1] > highs[0] ? closes[1] : highs[0];
				trueRangeSeries.Set(trueHigh - trueLow);

				plusDm = 0;
				minusDm = 0;
				upMove = highs[0] - highs[1];
				downMove = lows[1] - lows[0];
				// Only the larger directional move is kept, and only if positive; equal up and
				// down moves give zero for both.
				if (upMove > downMove && upMove > 0)
					plusDm = upMove;
				else if (downMove > upMove && downMove > 0)
					minusDm = downMove;

				// Wilder smoothing with factor 1/period: for period 14, new = old + (value - old)
				// / 14.
				smoothedPlusDm = smoothedPlusDmSeries[1] + smoothing * (plusDm - smoothedPlusDmSeries[1]);
				smoothedMinusDm = smoothedMinusDmSeries[1] + smoothing * (minusDm - smoothedMinusDmSeries[1]);
				averageRange = averageRangeSeries[1] + smoothing * (trueRangeSeries[0] - averageRangeSeries[1]);

				if (averageRange > 0)
				{
					plusDi = 100 * smoothedPlusDm / averageRange;
					minusDi = 100 * smoothedMinusDm / averageRange;
				}
				else
				{
					plusDi = 0;
					minusDi = 0;
				}

				diSum = plusDi + minusDi;
				if (diSum > 0)
					dxValue = 100 * Math.Abs(plusDi - minusDi) / diSum;
				else
					dxValue = 0;

				// During the first period bars the ADX is the running mean of DX; after that it is
				// smoothed the same way as the DM values.
				if (BarIndex <= period)
				{
					dxSumSeries.Set(dxSumSeries[1] + dxValue);
					adxValue = dxSumSeries[0] / BarIndex;
					adxrValue = (adxValue + adxSeries[BarIndex - 1]) * 0.5;
				}
				else
				{
					adxValue = adxSeries[1] + smoothing * (dxValue - adxSeries[1]);
					adxrValue = (adxValue + adxSeries[period - 1]) * 0.5;
				}

				// The smoothed values are stored last, so during this call index 1 of each series
				// still holds the previous bar.
				smoothedPlusDmSeries.Set(smoothedPlusDm);
				smoothedMinusDmSeries.Set(smoothedMinusDm);
				adxSeries.Set(adxValue);
				averageRangeSeries.Set(averageRange);
				return 1;
			}
		}

		// Percentage change of a series over a number of bars
		internal class RateOfChangeCalculator : IndicatorAccessor
		{
			private IDataSeries source;
			private int period;

			internal RateOfChangeCalculator(Indicator indicator, IDataSeries source, int period) : base(indicator)
			{
				this.source = source;
				this.period = period;
			}

			internal double ComputeRateOfChange()
			{
				// Stays 0 until more than period bars exist, and when the earlier value is zero.
				// Example: ADX 22 now against 20 two bars back gives 10.
				if (period < BarIndex && source[period] != 0)
					return (source[0] / source[period] - 1) * 100;
				return 0;
			}
		}

		// EMA weighted against the double smoothed EMA by a volume factor
		internal class DemaBandCalculator : IndicatorAccessor
		{
			private DataSeries source;
			private int period;
			private double factor;
			private double emaPart;
			private double doubleEmaPart;

			internal DemaBandCalculator(Indicator indicator, DataSeries source, int period, double factor) : base(indicator)
			{
				this.source = source;
				this.period = period;
				this.factor = factor;
			}

			/// <summary>
			/// Generalized DEMA: with factor 0.8 the result is 1.8 times the EMA minus 0.8 times
			/// the EMA of that EMA.
			/// </summary>
			internal double ComputeDemaBand()
			{
				emaPart = host.EMA(source, period)[0] * (1 + factor);
				doubleEmaPart = host.EMA(host.EMA(source, period), period)[0] * factor;
				return emaPart - doubleEmaPart;
			}
		}

		// Three chained band calculations over a source series
		internal class DemaBandOscillator : IndicatorAccessor
		{
			private DataSeries source;
			private int period;
			private double factor;
			private DemaBandCalculator firstStage;
			private DemaBandCalculator secondStage;
			private DemaBandCalculator thirdStage;
			private DataSeries firstStageSeries;
			private DataSeries secondStageSeries;

			internal DemaBandOscillator(Indicator indicator, DataSeries source, int period, double factor) : base(indicator)
			{
				this.source = source;
				this.period = period;
				this.factor = factor;
				firstStageSeries = new DataSeries(indicator);
				secondStageSeries = new DataSeries(indicator);
				firstStage = new DemaBandCalculator(indicator, source, period, factor);
				secondStage = new DemaBandCalculator(indicator, firstStageSeries, period, factor);
				thirdStage = new DemaBandCalculator(indicator, secondStageSeries, period, factor);
			}

			/// <summary>
			/// Each stage reads the series the previous stage just set, so the three calls must
			/// stay in this order on every bar.
			/// </summary>
			internal double ComputeOscillator()
			{
				firstStageSeries.Set(firstStage.ComputeDemaBand());
				secondStageSeries.Set(secondStage.ComputeDemaBand());
				return thirdStage.ComputeDemaBand();
			}
		}

		// Counts the bars in a look back window whose value is not zero
		internal class NonZeroCounter : IndicatorAccessor
		{
			private DataSeries source;
			private int length;
			private int count;

			internal NonZeroCounter(Indicator indicator, DataSeries source, int length) : base(indicator)
			{
				this.source = source;
				this.length = length;
			}

			/// <summary>
			/// Counts over barsAgo 0 to length - 1; for length 5 that is the current bar and four
			/// before it, and a length of zero or less gives 0.
			/// </summary>
			internal int CountNonZero()
			{
				count = 0;
				for (int barsAgo = 0; barsAgo <= length - 1; barsAgo++)
				{
					if (source[barsAgo] != 0)
						count++;
				}
				return count;
			}
		}
	} // Indicator
}
