/*
 * Plots a buy dot below the bar after a dip of the MACD-minus-signal difference ends, with
 * smoothed RSI of the bar midpoint at or below 30 and a rising 248-bar EMA. It can also draw a
 * target line above the dot that erases the dot if price fails to reach it in time. OnBarUpdate
 * builds its helper objects lazily on the first bar. It then keeps two rotating validation slots,
 * a bar counter for the dip and a signal latch across bars, resetting them when the difference
 * rises above its value five bars back. The nested helper classes supply smoothing,
 * directional-movement and counting calculations through IndicatorAccessor, reading the host's bar
 * series. Alerts go through the inherited plot-object list or the platform's Alert and SendMail.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using IndicatorHosting;
using IndicatorSupport;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Values[0] holds the buy dots, and Values[1] and Values[2] hold the two validation target
	/// lines.
	/// </summary>
	[Description("MACDValley SDot")]

	public class MACDValleySDot : TelnenixStopTargetLines, IIndicatorHost
	{
		#region Variables
		/// <summary>
		/// Carries the final notNoisy state from one bar into the next; starting true lets the
		/// first bars after warm-up signal without a measured dip.
		/// </summary>
		private bool			_confirmEntry = true;
		/// <summary>
		/// Each of these five arrays has two slots, one per pending validation target; the slot
		/// index alternates with every new dot.
		/// </summary>
		private int[]			_validationCount = new int[2];
		private double[]		_validationPrice = new double[2];
		private double[]		_validationStop = new double[2];
		private double[]		_validationTarget = new double[2];
		/// <summary>
		/// Number of bars back whose validation line is erased on the next bar, set when a slot
		/// closes.
		/// </summary>
		private int[]			_validationShadowBars = new int[2];
		/// <summary>
		/// Measured in ticks; converted to price by multiplying by TickSize on every bar.
		/// </summary>
		private double			_macdNoise_ = -1d;
		/// <summary>
		/// In ticks, exposed as DeltaTripVal; with the default -0.9 and a 0.25 tick size the trip
		/// distance is -0.225.
		/// </summary>
		private double			_rsiNoise_ = -0.9;
		/// <summary>
		/// Ticks below the bar low where the dot is drawn.
		/// </summary>
		private int				_dotLoc_ = 15;
		private bool			_blockAlarmTimes_ = true;
		/// <summary>
		/// Together with noAlarmsEnd bounds a daily time-of-day window in which alarms are
		/// suppressed.
		/// </summary>
		private TimeSpan		noAlarmsStart = new TimeSpan(0, 0, 0);
		private TimeSpan		noAlarmsEnd = new TimeSpan(6, 0, 0);
		/// <summary>
		/// Bars allowed for price to reach the target before the dot is removed.
		/// </summary>
		private int				_validateBars_ = 5;
		/// <summary>
		/// Ticks above the signal bar's high used as the validation target.
		/// </summary>
		private int				_validatePips_ = 1;
		private bool			_validationDots_ = true;
		private bool			_backtest_;
		private string			_emailAddress_ = "";
		private DataSeries		_macdColor_;
		/// <summary>
		/// Per bar, the greatest number of bars back whose plot values were reset on that bar, or
		/// 0.
		/// </summary>
		private DataSeries		_reset_;
		#endregion

		#region Properties
		/// <summary>
		/// MACDValley 1
		/// </summary>
		[GridCategory("Parameters")]
		[Description("MACDNoise")]
		[Gui.Design.DisplayName("1) MACD Noise")]
		public double MACDNoise
		{
			get { return _macdNoise_; }
			set { _macdNoise_ = value; }
		}

		/// <summary>
		/// MACDDeltaTrip 2
		/// </summary>
		[GridCategory("Parameters")]
		[Description("DeltaTripVal")]
		[Gui.Design.DisplayName("2) Delta Trip Val")]
		public double DeltaTripVal
		{	
            get { return _rsiNoise_; }
			set { _rsiNoise_ = value; }
		}

		/// <summary>
		/// MACDLoc 3
		/// </summary>
		[GridCategory("Parameters")]
		[Description("DotLoc")]
		[Gui.Design.DisplayName("3) Dot Location")]
		public int DotLoc
		{	
			get { return _dotLoc_; }
			set { _dotLoc_ = value; }
		}

		/// <summary>
		/// BlockAlarmTimes 1
		/// </summary>
		[GridCategory("Alarm")]
		[Description("BlockAlarmTimes")]
		[Gui.Design.DisplayName("1) Block Alarm Times")]
		public bool BlockAlarmTimes
		{
			get { return _blockAlarmTimes_; }
			set {_blockAlarmTimes_ = value; }
		}
		[GridCategory("Alarm")]
		[Description("noAlarmsStart")]
		[Gui.Design.DisplayName("2) No Alarms Start")]
		public string NoAlarmsStart
		{
			get { return noAlarmsStart.ToString(); }
			// TimeSpan.Parse expects text such as "06:00:00" and throws on text it cannot parse.
			set { noAlarmsStart = System.TimeSpan.Parse(value); }
		}
		[GridCategory("Alarm")]
		[Description("noAlarmsEnd")]
		[Gui.Design.DisplayName("3) No Alarms End")]
		public string NoAlarmsEnd
		{
			get { return noAlarmsEnd.ToString(); }
			set { noAlarmsEnd = System.TimeSpan.Parse(value); }
		}

		/// <summary>
		/// The four Dot Removal settings control the validation target logic in OnBarUpdate.
		/// </summary>
		[GridCategory("Dot Removal")]
		[Description("ValidateBars")]
		[Gui.Design.DisplayName("1) ValidateBars")]
		public int ValidateBars
		{
			get { return _validateBars_; }
			set { _validateBars_ = value; }
		}
		[GridCategory("Dot Removal")]
		[Description("ValidatePips")]
		[Gui.Design.DisplayName("2) Validate Pips")]
		public int ValidatePips
		{
			get { return _validatePips_; }
			set { _validatePips_ = value; }
		}
		[GridCategory("Dot Removal")]
		[Description("ValidationDots")]
		[Gui.Design.DisplayName("3) Validation Dots")]
		public bool ValidationDots
		{
			get { return _validationDots_; }
			set { _validationDots_ = value; }
		}
		[GridCategory("Dot Removal")]
		[Description("Backtest")]
		[Gui.Design.DisplayName("4) Backtest")]
		public bool Backtest
		{
			// When true, validation lines are kept on the chart after their slot closes; dot
			// removal still happens.
			get { return _backtest_; }
			set { _backtest_ = value; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDDots
		{
			// The only public view of the dot plot; Validation1 and Validation2 map to Values[1]
			// and Values[2].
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
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries MACDColor
		{
			get { return _macdColor_; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ResetBack
		{
			// Exposes the per-bar reset depth so a consumer can tell how far back values changed.
			get { return _reset_; }
		}
		#endregion

		#region Filter Variables
		/// <summary>
		/// Holds the bar midpoint (High+Low)/2, which feeds a 7-period RSI.
		/// </summary>
		private DataSeries		_macdHLC3;
		private DataSeries		_macdRSI;
		private MACD			_macdBase;
		private EMA				_macdBaseMA;
		private DataSeries		_macdDelta;
		/// <summary>
		/// Lowest MACD difference over the current dip, taken over _macdNoiseBarCount bars.
		/// </summary>
		private double			_macdNoiseLargest;
		private int				_macdNoiseBarCount;
		private int				_macdSignals;
		/// <summary>
		/// Latch: a dot can only be placed while this is 0, and it is cleared by the five-bar rise
		/// reset.
		/// </summary>
		private int				_signalBarCount;
		private DataSeries		_rsiRS;
		private DataSeries		_rsiSection;
		private double			_rsiSmoothed;
		private int				_validationDotIndex;
		private double 			_rightHigh;
		private double			_mt4point;
		/// <summary>
		/// Smoothed RSI level at or below which the setup counts as oversold.
		/// </summary>
		private double			_rsiSectionLevel_ = 30d;
		/// <summary>
		/// Upper wick size in ticks up to which the target is raised to at least 3 ticks above the
		/// high.
		/// </summary>
		private int				_rightWickMax = 3;

		/// <summary>
		/// These thresholds are passed to DotValleyDetector when it is created.
		/// </summary>
		private bool  candleFilter = true;
		private double buyAdxMin = 20d;
		private double buyDiSpread = 15d;
		private double buyDiMin = 20d;
		private double sellAdxMin = 20d;
		private double sellDiSpread = 15d;
		private double sellDiMin = 20d;

		private double			_deltaTripVal;
		private double			_dotLoc;
		private double			_macdNoise;
		private double			_wickTargetDots;

		private bool			_alarms = true;
		private Color			_goodColor = Color.Black;
		private Color			_goodBGColor = Color.Gray;

		#endregion

		#region SDot Variables
		private int				_macdPeriod1 = 12;
		private int				_macdPeriod2 = 26;
		private int				_macdPeriod3 = 9;
		/// <summary>
		/// Created in OnBarUpdate; the only other calls in OnBarUpdate go to _rsRS and
		/// _sectionCounter.
		/// </summary>
		private DotValleyDetector	_clusterDot;
		private Smoother		_rsRS;
		private ActiveBarCounter	_sectionCounter;
		private string			_alertMessage = "";
		private string			_soundAlertName = "Alert4.wav";
		internal bool plotObjectsEnabled = true;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			// Registers the three dot plots in the order that Values[0..2] later relies on.
			Name		= " MACDValley SDot";

			_macdColor_ = new DataSeries(this);
			_reset_ = new DataSeries(this);

			Add(new Plot(new Pen(Color.Gold, 7), PlotStyle.Dot, "MACDValley"));
			Add(new Plot(new Pen(Color.Gold, 1), PlotStyle.Dot, "Validation1"));
			Add(new Plot(new Pen(Color.Gold, 1), PlotStyle.Dot, "Validation2"));

			CalculateOnBarClose	= true;
			Overlay				= true;
			// Calls VendorLicense unless the machine id matches _devMachineId.
			if(NinjaTrader.Cbi.License.MachineId != _devMachineId)
			{
				base.VendorLicense("Telnenix","","www.vendor.example","support@vendor.example");
			}
		}

		/// <summary>
		/// Called on each bar update event (incoming tick).
		/// </summary>
		protected override void OnBarUpdate()
		{
				// Tracks the deepest bar-back reset on this bar and ends up in _reset_.
				int resetVars = 0;

				// The inherited po field doubles as a first-run flag: helpers are built only once,
				// on the first bar update.
				if (po == null)
				{
					_clusterDot = new DotValleyDetector(this,
						false, true, 1,
						buyAdxMin,
						buyDiSpread,
						buyDiMin,
						sellAdxMin,
						sellDiSpread,
						sellDiMin);

					_macdHLC3 =				new DataSeries(this);
					_macdRSI =				new DataSeries(this);
					// Smooths the RSI series with three chained stages of period 5 and factor 0.8.
					_rsRS =					new Smoother(this, _macdRSI, 5, 0.8);
					_rsiRS =				new DataSeries(this);
					_rsiSection =			new DataSeries(this);
					_sectionCounter = new ActiveBarCounter(this, _rsiSection, 5);
					_macdDelta =			new DataSeries(this);
					po = new PlotObjects(this, ChartControl);
					po.IsTracking = plotObjectsEnabled;
					po.ClearObjects();
				}
				// po.SetBar runs before the warm-up return so objects registered later on this bar
				// attach to the current bar.
				po.SetBar(CurrentBar);
				_mt4point = TickSize;

				// The first 21 bars (CurrentBar 0 to 20) only set up state; later look-backs such
				// as [5] need history.
				if (CurrentBar <= 20)
					return;

				// Set notNoisy to true if the current bar is a trendingBar (ie this indicates a trending environment)
				bool notNoisy = _confirmEntry;

				/******* Validate dots code ********/
				for (int resetIdx = 0; resetIdx <= (2 - 1); resetIdx++)
				{
					// First erases the line of a slot closed on an earlier bar, from the given
					// number of bars back down to 1 bar back.
					if (ValidationDots && !Backtest && _validationShadowBars[resetIdx] > 0)
					{
						for (int validationIdx = _validationShadowBars[resetIdx]; validationIdx >= 1; validationIdx--)
						{
							if (resetIdx == 0)
							{
								Values[1].Reset(validationIdx);
								resetVars = Math.Max(resetVars, validationIdx);
							}
							else
							{
								Values[2].Reset(validationIdx);
								resetVars = Math.Max(resetVars, validationIdx);
							}
						}
						_validationShadowBars[resetIdx] = 0;
					}
					// An active slot redraws its target on the current bar, then either extends
					// its count or closes because the high reached the target.
					if (_validationCount[resetIdx] > 0)
					{
						if (ValidationDots)
						{
							if (resetIdx == 0)
								Values[1].Set(_validationPrice[resetIdx]);
							else
								Values[2].Set(_validationPrice[resetIdx]);
						}
						// Any new high?? - No reset
						if (High[0] < _validationPrice[resetIdx])
						{
							// Count is 1 on the signal bar, so after k further bars below target
							// it is k+1 and the signal bar sits count-1 bars back.
							_validationCount[resetIdx] = _validationCount[resetIdx] + 1;
						}
						else
						{
							// Target reached: the line, from the signal bar through this bar, is
							// erased on the next bar by the shadow-bar step above.
							_validationTarget[resetIdx] = _validationPrice[resetIdx];
							_validationShadowBars[resetIdx] = _validationCount[resetIdx] + 1;
							_validationCount[resetIdx] = 0;
							_validationPrice[resetIdx] = 0;
						}
						// Example with ValidateBars 5: on the fifth bar after the signal the count
						// becomes 6, and if the high is still under the target, the dot 5 bars
						// back is removed.
						if ((_validationCount[resetIdx] > ValidateBars) && (High[0] < _validationPrice[resetIdx]))
						{
							Values[0].Reset(_validationCount[resetIdx] - 1);
							STReset(0, _validationCount[resetIdx] - 1);
							resetVars = Math.Max(resetVars, _validationCount[resetIdx] - 1);
							_validationTarget[resetIdx] = _validationPrice[resetIdx];
							_validationShadowBars[resetIdx] = _validationCount[resetIdx];
							_validationCount[resetIdx] = 0;
						}
					}
				}
				/******* Validate dots code ********/
				_macdBase =		MACD(Close, _macdPeriod1, _macdPeriod2, 9);
				// The difference between the MACD line and its 9-period EMA; its dips below zero
				// are the valleys tracked below.
				_macdBaseMA =	EMA(_macdBase, _macdPeriod3);
				_macdDelta.Set(_macdBase[0] - _macdBaseMA[0]);
				_macdHLC3.Set((High[0] + Low[0]) / 2);
				// RSI(series, 7, 3)[0] is the RSI value of the bar midpoint.
				_macdRSI.Set(RSI(_macdHLC3, 7, 3)[0]);
				// Smooth must be called exactly once per bar because it writes the current value
				// of its internal stage series.
				_rsiSmoothed = _rsRS.Smooth();
				_rsiRS.Set(_rsiSmoothed);

				// Tick-based settings become price distances here, so they follow the instrument's
				// TickSize.
				_deltaTripVal =		_rsiNoise_ * _mt4point;
				_dotLoc =			_dotLoc_ * _mt4point;
				_macdNoise =		_macdNoise_ * _mt4point;
				_wickTargetDots =	_validatePips_ * _mt4point;
				_alarms = true;

				/*************************************************
				The following is for trading filters
				**************************************************/
				if (_blockAlarmTimes_)
				{
					// Alarms stay on when start equals end or when TimeGT(end)/TimeLE(start) place
					// the bar outside the window; with defaults 0:00 to 6:00, alarms stay on only
					// where TimeGT(6:00) or TimeLE(0:00) holds, and when start is after end the
					// window wraps past midnight.
					if (!((noAlarmsStart == noAlarmsEnd) ||
						((noAlarmsStart > noAlarmsEnd) && (TimeGT(noAlarmsEnd)) && (TimeLE(noAlarmsStart))) ||
						((noAlarmsStart < noAlarmsEnd) && (TimeGT(noAlarmsEnd) || TimeLE(noAlarmsStart)))))
					{
						_alarms = false;
					}
				}

				_goodBGColor = Color.DarkGray;
				// Counts non-zero values of _rsiSection over the current and previous four bars.
				_macdSignals = _sectionCounter.CountActive();

				////////////////////////////////
				if (candleFilter == true)
				{
					// With the candle filter on, the color also requires smoothed RSI below 30 on
					// this or the previous bar.
					if (_rsiRS[0] < _rsiSectionLevel_ || _rsiRS[1] < _rsiSectionLevel_)
					{
						if (_macdSignals > 0)
							_goodBGColor = _goodColor;
					}
				}
				////////////////////////////////
				if ((candleFilter == false) && (_macdSignals > 0))
				{
					_goodBGColor = _goodColor;
				}
				//If we have MACD noise, start counting bars until we pass the noisy area.
				if (_macdDelta[0] < 0)
				{
					 // A delta below zero extends the dip count; a delta above the noise level
					 // (default one tick below zero) resets it, so values between the two end at
					 // 0.
					 _macdNoiseBarCount ++;
				}

				if (_macdDelta[0] > _macdNoise)
				{
					_macdNoiseBarCount = 0;
				}

				// Lowest difference across the dip so far.
				_macdNoiseLargest = MIN(_macdDelta, _macdNoiseBarCount)[0];

				// With tick 0.25 the trip value is -0.225: a dip bottom of -2.0 and a current -1.7
				// give -0.3, which is at most -0.225, so the dip counts as turned; the bottom must
				// also lie below the noise level.
				if (CurrentBar > 2 && (_macdNoiseLargest - _macdDelta[0]) <= _deltaTripVal && _macdNoiseLargest < _macdNoise)
					notNoisy = true;

				// notNoisy may also be true from the previous bar, since it is carried in
				// _confirmEntry.
				if (notNoisy && _signalBarCount <= 0)
				{
					// This check and the EMA(248) trend test that follows must both pass before a
					// dot is placed.
					if (_rsiRS[0] <= _rsiSectionLevel_ || _rsiRS[1] <= _rsiSectionLevel_)
					{
					// Trend detection
						if (EMA(Close, 248)[0] >= EMA(Close, 248)[4])
						{
							// Validation targets are only created when both ValidateBars and
							// ValidatePips are positive; the dot itself is placed either way.
							if (ValidateBars > 0 && ValidatePips > 0)
							{
								// Rotating between two slots lets two targets run at once; a third
								// dot overwrites the older slot.
								_validationDotIndex = (_validationDotIndex + 1) % 2;
								_validationCount[_validationDotIndex] = 1;
								// Upper wick in ticks: High 100.00, body top 99.50, tick 0.25
								// gives 2.
								_rightHigh = (High[0] - Math.Max(Open[0], Close[0])) / _mt4point;
								if (_rightHigh <= _rightWickMax)
								{
									// For that 2-tick wick and ValidatePips 1, the target is
									// max(100.25, 100.75) = 100.75.
									_validationPrice[_validationDotIndex] = Math.Max(High[0] + _wickTargetDots, High[0] + 3 * _mt4point);
								}
								else
								{
									_validationPrice[_validationDotIndex] = High[0] + _wickTargetDots;
								}
								_validationStop[_validationDotIndex] = Low[0] - _dotLoc;
								if (ValidationDots)
								{
									if (_validationDotIndex == 0)
									Values[1].Set(_validationPrice[_validationDotIndex]);
									else
									Values[2].Set(_validationPrice[_validationDotIndex]);
								}
							}

							// The dot is placed at the bar low minus the dot distance; STSet
							// passes the same price to the base stop/target lines.
							Values[0].Set(Low[0] - _dotLoc);
							STSet(0, 0,  Low[0] - _dotLoc);
							// Makes _signalBarCount positive, which blocks further dots until the
							// reset below.
							_signalBarCount ++;
						// _rightHigh may hold a previous dot's value when validation is off.
						if (_alarms)
						{
							_alertMessage = "";
							_alertMessage = Bars.Period.ToString() + " - SuperDot Buy. High: " + FormatPrice(High[0]) + string.Format(" Wick: {0:F0}", _rightHigh);
							displayAlert(_alertMessage);
						}
						}
					}
				}

				//If MACD moves upward 5 bars after the valley began -- then reset
				if (_macdDelta[0] > _macdDelta[5])
				{
					// Runs after dot placement, so a signal bar where the difference already tops
					// its value five bars back also clears the latch at once.
					_macdNoiseBarCount = 0;
					_signalBarCount = 0;
					notNoisy = false;
				}

				// Saved for the next bar, where it seeds notNoisy.
				_confirmEntry = notNoisy;

				// Written on every bar after the warm-up, so the value is 0 when nothing was
				// reset.
				_reset_.Set(resetVars);
		}

		#region test
		/// <summary>
		/// Sends one alert through the plot-object list or the platform Alert, and, on live bars
		/// only, by email.
		/// </summary>
		private void displayAlert(string message)
		{
			string	alertSubject = string.Format("Alert {0} {1} {2}", Time[0], Bars.Instrument.FullName, Bars.Period.ToString());
			if (plotObjectsEnabled)
			{
				po.RegisterObject(new PlotObjects.AlertObject(message, Color.White, Color.Blue, alertSubject));
				po.RegisterObject(new PlotObjects.PlayObject(_soundAlertName));
			}
			else
			{
				// Platform alert with the id, medium priority, sound file and a 10-second rearm.
				Alert("MACDValleySDot", Priority.Medium, message, _soundAlertName, 10, Color.White, Color.Blue);		
			}

			// An empty address turns email off; historical bars never send mail.
			if (_emailAddress_.Length > 0)
			{				
				if (!Historical)
			  		SendMail(_emailAddress_, _emailAddress_, alertSubject, message);
			}
		}
		#endregion

		#region Alarm and Email Properties
		/// <summary>
		/// Alert Name
		/// </summary>
		[GridCategory("Alarm")]
		[Description("Sound Alert File Name")]
		[Gui.Design.DisplayName("4) Sound Alert File Name")]
		public string SoundAlertName
		{	
			get { return _soundAlertName; }
			set { _soundAlertName = value; }
		}

		/// <summary>
		/// Email Address
		/// </summary>
		[Description("Email Address")]
		[Gui.Design.DisplayName("5) Email Address")]
		[GridCategory("Alarm")]
		public string EmailAdress
		{	get { return _emailAddress_; }
			set { _emailAddress_ = value; }
		}
		#endregion

		/// <summary>
		/// Overrides the default Plot method to also draw extra chart information
		/// </summary>
		/// <param name="graphics">The Graphics object used to draw with</param>
		/// <param name="bounds">The dimensions to constrain drawing to</param>
		/// <param name="min">Lowest value of the chart</param>
		/// <param name="max">Highest value of the chart</param>
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			// Draws the standard plots first, then the registered plot objects on top.
			base.Plot(graphics, bounds, min, max);
			po.Plot(graphics, bounds, min, max);
		}

		/// <summary>
		/// Draws filled circles for the series, each colored by the ARGB integer at the same bar of
		/// colorSeries.
		/// </summary>
		public void plot2colorDots(Graphics graphics, Rectangle bounds, double min, double max, DataSeries series, DataSeries colorSeries)
		{
			int	manageException = 0;

			// Calculate range where we will plot
			#region Prepare

			if (Bars == null)
			{
				return;
			}

			// Bars are taken from right to left, with x measured back from the right canvas edge
			// by BarSpace per bar.
			int barWidth = ChartControl.ChartStyle.GetBarPaintWidth(ChartControl.BarWidth);

			// When drawing on every bar, we only plot until the last LOADED bar (not the last visible)
			// reason for this is that we don't draw on real time ticks
			int endIdx = CalculateOnBarClose ? ChartControl.BarsPainted - 2 : ChartControl.BarsPainted - 1;

			// Brush and pen are rebuilt only when the color changes from the previous circle.
			Pen	currentPen = new Pen(Color.Empty);
			Brush brush = null;
			// Circle size comes from the width of the first plot's pen: width 7 gives radius 9 and
			// a 17-pixel diameter.
			Pen pen = (Pen) Plots[0].Pen.Clone();

			// manageException records the last step reached, and it is written to the log if a bar
			// throws.
			for (int idx = endIdx; idx >= 0; idx--)
			{
				try
				{
					manageException = 1;
					// Converts the painted-bar position to an absolute bar index.
					int barIdx = ChartControl.LastBarPainted - ChartControl.BarsPainted + 1 + idx;
					if (!ChartControl.ShowBarsRequired && barIdx - Displacement < BarsRequired)
						continue;
					manageException = 2;
					double plotPrice = series.Get(barIdx);
					manageException = 3;
					// Bars with no value or not marked valid in the series are skipped.
					if (double.IsNaN(plotPrice) || !series.IsValidPlot(barIdx))
					{
						continue;
					}
					manageException = 4;
					// The x coordinate where we draw the bar (centered under the bar, the
					// division by two is because the coords are the UL corner of the square we draw)
					int x = ChartControl.CanvasRight - ChartControl.BarMarginRight - barWidth / 2 - ((ChartControl.BarsPainted - 1) * ChartControl.BarSpace) + (idx * ChartControl.BarSpace);
					// The y coordinate where we draw the series value
					int y = (int)(bounds.Y + bounds.Height - (plotPrice - min) / ChartControl.MaxMinusMin(max, min) * bounds.Height);
				
					Color	currentColor = Color.Empty;
					manageException = 5;
					// The stored double is cast back to an int and read as an ARGB color.
					currentColor = Color.FromArgb((int) colorSeries.Get(barIdx));

					manageException = 6;
					if (currentColor != currentPen.Color)
					{
						brush = new SolidBrush(currentColor);
						currentPen = new Pen(brush, pen.Width );
							
					}
					// Centered on (x, y) with radius pen width plus 2.
					graphics.FillEllipse(brush, x - (currentPen.Width + 2), y - (currentPen.Width + 2), 2 * (currentPen.Width + 2) - 1, 2 * (currentPen.Width + 2) - 1);
					manageException = 7;
				}
				catch (Exception error)
				{
					// A failing bar is logged and skipped so the remaining bars still draw.
					string debugMsg = "Plot Dot idx:{0} debugVal {1} count:{2} last{3}";
					LogException(string.Format(debugMsg, idx, manageException, series.Count, 0), error);
					continue;
				}
			}
			#endregion
		}
		/// <summary>
		/// Makes displayAlert and the first-bar setup use plot objects.
		/// </summary>
		public void SetSolraRia()
		{
			plotObjectsEnabled = true;
		}
		/// <summary>
		/// Exposes the plot-object list created on the first bar update; it is null before then.
		/// </summary>
		[Browsable(false)]
		public PlotObjects PlotObject
		{get{return po;}
		}
		/// <summary>
		/// These IIndicatorHost members do nothing in this indicator.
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
		/// <summary>
		/// Always blue for this indicator.
		/// </summary>
		public Color GetPaintBarColor()
		{
			return Color.Blue;
		}
		#region FindKldCode
		/// <summary>
		/// Combines 14-period directional movement with the 2-bar percent change of ADX into a
		/// single buy or sell test.
		/// </summary>
		internal class DotValleyDetector : IndicatorAccessor
		{
			private DirectionalIndex directionalIndex;
			private bool checkBuy;
			private bool checkSell;
			private double rateOfChange;
			private double buyAdxMin;
			private double buyDiSpread;
			private double buyDiMin;
			private double sellAdxMin;
			private double sellDiSpread;
			private double sellDiMin;
			private double momentum;
			private double plusDi;
			private double minusDi;
			private double dmi;
			private double adx;
			private double adxr;
			private double trueRange;
			private DataSeries plusDiSet;
			private DataSeries minusDiSet;
			private DataSeries adxSet;
			private DataSeries trueRangeSet;
			private Momentum2 adxMomentum;

			/// <summary>
			/// rateOfChange_ is stored but not read by IsValleySignal.
			/// </summary>
			internal DotValleyDetector(Indicator cs, bool buySignal, bool sellSignal, double rateOfChange_,
				double buyAdxMin_, double buyDiSpread_, double buyDiMin_, double sellAdxMin_, double sellDiSpread_, double sellDiMin_)
				: base(cs)
			{
				checkBuy = buySignal;
				checkSell = sellSignal;
				rateOfChange = rateOfChange_;
				buyAdxMin = buyAdxMin_;
				buyDiSpread = buyDiSpread_;
				buyDiMin = buyDiMin_;
				sellAdxMin = sellAdxMin_;
				sellDiSpread = sellDiSpread_;
				sellDiMin = sellDiMin_;

				// The DirectionalIndex is fed the host bar series through HighSeries, LowSeries
				// and CloseSeries.
				directionalIndex = new DirectionalIndex(cs, HighSeries, LowSeries, CloseSeries, 14);
				plusDiSet = new DataSeries(cs);
				minusDiSet = new DataSeries(cs);
				adxSet = new DataSeries(cs);
				trueRangeSet = new DataSeries(cs);
				// Compares ADX with its value two bars back.
				adxMomentum = new Momentum2(cs, adxSet, 2);
			}

			/// <summary>
			/// Must be called once per bar, because the update writes the current value of its
			/// series.
			/// </summary>
			internal bool IsValleySignal()
			{
				directionalIndex.UpdateDirectionalIndex();
				plusDi = directionalIndex.plusDi;
				minusDi = directionalIndex.minusDi;
				dmi = directionalIndex.directionalMovementIndex;
				adx = directionalIndex.adx;
				adxr = directionalIndex.adxr;
				trueRange = directionalIndex.trueRange;
				plusDiSet.Set(plusDi);
				minusDiSet.Set(minusDi);
				adxSet.Set(adx);
				trueRangeSet.Set(trueRange);

				bool signal = false;
				// Percent change of ADX over 2 bars: 25 now against 20 then gives 25, and it must
				// be positive.
				momentum = adxMomentum.ComputeMomentum();
				// Buy needs rising ADX above its minimum, +DI above its minimum and +DI exceeding
				// -DI by the spread; sell mirrors this with -DI.
				bool buyCondition = momentum > 0 && adx > buyAdxMin && plusDi - minusDi > buyDiSpread && plusDi > buyDiMin;
				bool sellCondition = momentum > 0 && adx > sellAdxMin && minusDi - plusDi > sellDiSpread && minusDi > sellDiMin;
				if (checkBuy)
				{
					if (buyCondition)
						signal = true;
					else
						signal = false;
				}
				// The sell test runs last, so with both flags set its result wins; the constructor
				// call above enables sell only.
				if (checkSell)
				{
					if (sellCondition)
						signal = true;
					else
						signal = false;
				}
				if (!buyCondition && !sellCondition)
					signal = false;
				return signal;
			}
		}
		/// <summary>
		/// Computes +DI, -DI, DX, ADX and ADXR with Wilder smoothing, carrying the smoothed values
		/// between bars in its own series.
		/// </summary>
		internal class DirectionalIndex : IndicatorAccessor
		{
			private IDataSeries srcHigh;
			private IDataSeries srcLow;
			private IDataSeries srcClose;
			private int _period;
			private double upMove;
			private double downMove;
			private double highDiff;
			private double lowDiff;
			private double sumUp;
			private double sumDown;
			private double sumTrueRange;
			private double avgUp;
			private double avgDown;
			private double _wilderFactor;
			private double diSum;
			internal double plusDi;
			internal double minusDi;
			internal double directionalMovementIndex;
			internal double adx;
			internal double adxr;
			internal double trueRange;
			private DataSeries avgUpSet;
			private DataSeries avgDownSet;
			private DataSeries adxSet;
			private DataSeries avgTrueRangeSet;
			private DataSeries trueRangeSet;
			private DataSeries dxSumSet;

			internal DirectionalIndex(Indicator cs, IDataSeries high, IDataSeries low, IDataSeries close, int period)
				: base(cs)
			{
				srcHigh = high;
				srcLow = low;
				srcClose = close;
				_period = period;
				// Wilder smoothing factor: 1/14 (about 0.0714) for period 14.
				_wilderFactor = 1d / period;

				avgUpSet = new DataSeries(cs);
				avgDownSet = new DataSeries(cs);
				adxSet = new DataSeries(cs);
				avgTrueRangeSet = new DataSeries(cs);
				trueRangeSet = new DataSeries(cs);
				dxSumSet = new DataSeries(cs);
			}
			/// <summary>
			/// Returns 0 and leaves every output unchanged on the first bar, and returns 1 after
			/// updating them on later bars.
			/// </summary>
			internal Int32 UpdateDirectionalIndex()
			{
				if (BarIndex == 0)
					return 0;

				double rangeLow;
				// True range stretches the bar to the previous close when it lies outside, for
				// example a low of 10, high of 12 and previous close 9 give 3.
				if (srcClose[1] < srcLow[0])
					rangeLow = srcClose[1];
				else
					rangeLow = srcLow[0];

				double rangeHigh;
				if (srcClose[1] > srcHigh[0])
					rangeHigh = srcClose[1];
				else
					rangeHigh = srcHigh[0];

				// Stored so the current true range can be smoothed against the previous average.
				trueRangeSet.Set(rangeHigh - rangeLow);

				if (BarIndex == 0)
				{
					for (Int32 index = 0; index <= _period - 1; index++)
					{
						upMove = 0;
						downMove = 0;

						highDiff = srcHigh[index] - srcHigh[index + 1];
						lowDiff = srcLow[index + 1] - srcLow[index];

						if (highDiff > lowDiff && highDiff > 0)
							upMove = highDiff;
						else if (lowDiff > highDiff && lowDiff > 0)
							downMove = lowDiff;

						sumUp += upMove;
						sumDown += downMove;
						sumTrueRange += trueRangeSet[index];
					}
					avgUp = (Double)sumUp / _period;
					avgDown = (Double)sumDown / _period;
					trueRange = (Double)sumTrueRange / _period;
				}
				else
				{
					upMove = 0;
					downMove = 0;

					highDiff = srcHigh[0] - srcHigh[1];
					lowDiff = srcLow[1] - srcLow[0];

					if (highDiff > lowDiff && highDiff > 0)
						upMove = highDiff;
					else if (lowDiff > highDiff && lowDiff > 0)
						downMove = lowDiff;

					// Only the larger of the up and down move counts; each average is moved
					// 1/period of the way toward the new value.
					avgUp = avgUpSet[1] + _wilderFactor * (upMove - avgUpSet[1]);
					avgDown = avgDownSet[1] + _wilderFactor * (downMove - avgDownSet[1]);
					trueRange = avgTrueRangeSet[1] + _wilderFactor * (trueRangeSet[0] - avgTrueRangeSet[1]);
				}

				// Zero range gives both DI values 0 instead of dividing by zero.
				if (trueRange > 0)
				{
					plusDi = 100 * avgUp / trueRange;
					minusDi = 100 * avgDown / trueRange;
				}
				else
				{
					plusDi = 0;
					minusDi = 0;
				}

				// DX is 0 when both DI values are 0.
				diSum = plusDi + minusDi;

				if (diSum > 0)
					directionalMovementIndex = 100 * Math.Abs(plusDi - minusDi) / diSum;
				else
					directionalMovementIndex = 0;

				// Through the first period bars ADX is the running mean of DX, built from the
				// cumulative sum in dxSumSet, then it switches to Wilder smoothing.
				if (BarIndex <= _period)
				{
					dxSumSet.Set(dxSumSet[1] + directionalMovementIndex);
					adx = (Double)dxSumSet[0] / BarIndex;
					adxr = (adx + adxSet[BarIndex - 1]) * 0.5;
				}
				else
				{
					// ADXR averages the new ADX with the ADX stored period-1 bars back, because
					// adxSet[0] is only written below.
					adx = adxSet[1] + _wilderFactor * (directionalMovementIndex - adxSet[1]);
					adxr = (adx + adxSet[_period - 1]) * 0.5;
				}

				avgUpSet.Set(avgUp);
				avgDownSet.Set(avgDown);
				adxSet.Set(adx);
				avgTrueRangeSet.Set(trueRange);

				return 1;
			}
		}
		/// <summary>
		/// Returns the percent change of a series over a given number of bars, or 0 when there are
		/// not enough bars or the older value is 0.
		/// </summary>
		internal class Momentum2 : IndicatorAccessor
		{
			private IDataSeries _ref;
			private int _period;
			internal Momentum2(Indicator cs, IDataSeries src, int period)
				: base(cs)
			{
				_ref = src;					// reference time series
				_period = period;				// determine period length
			}
			/// <summary>
			/// Calculates the current momentum in percent
			/// </summary>
			/// <returns>
			/// the current momentum in percent
			/// </returns>
			internal double ComputeMomentum()
			{
				// always check the range of our signal
				if (_period < BarIndex && _ref[_period] != 0) // avoid division by '0'
					return ((Double)_ref[0] / _ref[_period] - 1) * 100;
				else
					return 0;
			}
		}
		/// <summary>
		/// Computes EMA*(1+f) minus EMA(EMA)*f; with f = 0.8 that is 1.8*EMA - 0.8*EMA(EMA).
		/// </summary>
		internal class VolumeFactorEma : IndicatorAccessor
		{
			private DataSeries Price;
			private int Period;
			private double Factor;
			private double emaValue;
			private double doubleEmaValue;
			internal VolumeFactorEma(Indicator cs, DataSeries Closes, int period_, double factor_)
				: base(cs)
			{
				Price = Closes;
				Period = period_;
				Factor = factor_;
			}
			internal double ComputeValue()
			{
				// Uses the host's cached EMA calls, so the same price series and period return the
				// same EMA object on each bar.
				emaValue = host.EMA(Price, Period)[0] * (1 + Factor);
				doubleEmaValue = host.EMA(host.EMA(Price, Period), Period)[0] * Factor;
				return emaValue - doubleEmaValue;
			}
		}
		/// <summary>
		/// Chains three EMA-blend stages, storing each output in a series that becomes the next
		/// stage's input.
		/// </summary>
		internal class Smoother : IndicatorAccessor
		{
			private DataSeries Price;
			private int Period;
			private double Param;
			private VolumeFactorEma stage1;
			private VolumeFactorEma stage2;
			private VolumeFactorEma stage3;
			private DataSeries stage1Set;
			private DataSeries stage2Set;
			internal Smoother(Indicator cs, DataSeries Closes, int period_, double params_)
				: base(cs)
			{
				Price = Closes;
				Period = period_;
				Param = params_;
				stage1Set = new DataSeries(cs);
				stage2Set = new DataSeries(cs);
				stage1 = new VolumeFactorEma(cs, Closes, period_, params_);
				stage2 = new VolumeFactorEma(cs, stage1Set, period_, params_);
				stage3 = new VolumeFactorEma(cs, stage2Set, period_, params_);
			}
			/// <summary>
			/// Stage order matters: stage2 reads the value of stage1Set on the current bar, so
			/// stage1Set has to be set first.
			/// </summary>
			internal double Smooth()
			{
				stage1Set.Set(stage1.ComputeValue());
				stage2Set.Set(stage2.ComputeValue());
				return stage3.ComputeValue();
			}
		}
		/// <summary>
		/// Counts how many of the most recent bars of a series hold a non-zero value.
		/// </summary>
		internal class ActiveBarCounter : IndicatorAccessor
		{
			private DataSeries source;
			private int period;
			private int count;
			internal ActiveBarCounter(Indicator cs, DataSeries src, int period_)
			: base(cs)
			{
				source = src;				// reference time series
				period = period_;				// determine period length
			}
			/// <summary>
			/// Counts the bars of the period with a non-zero value
			/// </summary>
			/// <returns>
			/// the number of non-zero bars
			/// </returns>
			internal int CountActive()
			{
				count = 0;
				// Looks at offsets 0 to period-1; with period 5 that is the current bar and four
				// bars back.
				for (Int32 index = 0; index <= period - 1; index++)
				{
					if (source[index] != 0)
            			count++;
				}
				return count;
			}
		}
		#endregion
	}
}
