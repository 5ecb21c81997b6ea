/*
 * Builds two stepped decision levels from bar highs and lows and marks signals against them on the
 * chart. On each bar, the bar's high and low (or its body top and bottom) feed simple moving
 * averages. A close below the average of the lows moves the upper level to the highest high since
 * the lower level last moved. A close above the average of the highs moves the lower level the
 * opposite way, and the two moves must alternate. Breakout, exhaustion, failure and reversal
 * markers, optional alerts and, on the newest bars, up to three dashed price lines above and below
 * are drawn through a PlotObjects instance created on the first update.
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

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Tracks upper and lower decision levels and marks breakout, exhaustion, failure and reversal signals.
	/// </summary>
	[Description("Decision Bar Pivots")]
	[Gui.Design.DisplayName(" Decision Bar Pivots")]
	public class DecisionBarPivots : Indicator, IndicatorHosting.IIndicatorHost
	{
		#region Variables
		// Wizard generated variables
		private int			lowSensitivity		= 15; // Default setting for LowSensitivity
		private int			highSensitivity		= 15; // Default setting for HighSensitivity
		/// <summary>
		/// Number of LowPivots slots shifted on each level move; the array holds 8 entries, so a
		/// value above 8 indexes past its end.
		/// </summary>
		private int			pivotLength			= 4; // Default setting for PivotLength
		private bool		showReversal		= true;
		private bool		tradersPivots		= true; // Default setting for TradersPivots
		/// <summary>
		/// Upper bound on how many bars back the pivot-line scans look; the scans also stop at
		/// CurrentBar.
		/// </summary>
		private int			lookbackPeriod		= 150; // Default setting for LookbackPeriod
		/// <summary>
		/// When true, the body top and bottom (max and min of open and close) replace high and low
		/// in hiV and lowV, which changes both averages, both levels and every signal test.
		/// </summary>
		private bool		useBody				= false; // Default setting for UseBody
		// User defined variables (add any user defined variables below)
[XmlIgnore()]
PlotObjects plotObject;
/// <summary>
/// Per-bar low input (or body bottom), written on every bar, even before the early return.
/// </summary>
private DataSeries lowV;
private DataSeries hiV;
/// <summary>
/// Lower decision level, plotted as Lower; it changes only when a level move fires.
/// </summary>
private DataSeries lowD;
/// <summary>
/// Upper decision level, plotted as Upper; it changes only when a level move fires.
/// </summary>
private DataSeries hiD;
/// <summary>
/// Scratch series: during the pivot-line scan lowTmp[0] and hiTmp[0] hold the last level value
/// already counted.
/// </summary>
private DataSeries lowTmp;
private DataSeries hiTmp;
/// <summary>
/// Bars since the lower level last moved (reset in the close-above branch); it sizes the
/// highest-high window, e.g. 3 gives Highest over 4 bars.
/// </summary>
private int barsSinceHigh = 0;
/// <summary>
/// Bars since the upper level last moved (reset in the close-below branch); it sizes the lowest-low
/// window the same way.
/// </summary>
private int barsSinceLow = 0;
private int sensitivityLowerBars;
private int sensitivityHigherBars;
/// <summary>
/// Arming flags for the two level moves; each move disarms itself and arms the other, so they
/// alternate, and both start true so whichever condition comes first can fire.
/// </summary>
private bool canBreaksHighsTrig = true;
private bool canBreaksLowsTrig = true;
private int showPivotFor = 100;
private int barSinceLHighReset;
private int barSinceLLowReset;
/// <summary>
/// Each signal kind fires once, then stays off until another signal re-arms it.
/// </summary>
private bool breaksHighsTrig = true;
private bool breaksLowsTrig = true;
private bool breaksHighsFail = true;
private bool breaksLowsFail = true;
private bool breaksHighsExhaustion = true;
private bool breaksLowsExhaustion = true;
/// <summary>
/// Set when a bar's low dips below the lower level (or its high rises above the upper level); the
/// matching failure signal needs this since the last signal.
/// </summary>
private bool showLowTimes = false;
private bool showHighTimes = false;
private int pivotS;
/// <summary>
/// resetLast* records which side the last breakout, exhaustion or failure was on; resetFirst* lets
/// the matching pivot-reversal check fire and is cleared once it does.
/// </summary>
private bool resetFirstLongRun = false;
private bool resetLastLongRun = false;
private bool resetFirstShortRun = false;
private bool resetLastShortRun = false;
/// <summary>
/// Bar index of the last long-side or short-side signal, the point the pivot-reversal scan looks
/// back to; it stays 0 until the first such signal, so that scan then reaches back to the first
/// bar.
/// </summary>
private int barsSinceArrowHighReset;
private int barsSinceArrowLowReset;
/// <summary>
/// Levels replaced by recent moves, newest at index 0; pivot reversals test crossings of these
/// prices, and unfilled slots stay 0.
/// </summary>
double[] LowPivots = new double[8];
/// <summary>
/// Armed by a level move so the matching 2P warning shows once per move.
/// </summary>
private bool showReversalDown = false;
private bool showReversalUp = false;
/// <summary>
/// Up to three earlier levels above (High) and below (Low) the current ones, nearest first; 0 means
/// an empty slot, and each non-zero value becomes a price line.
/// </summary>
private double prevHigh2H, prev2High2H, prev3High2H;
private double prevLow2H, prev2Low2H, prev3Low2H;
private bool prevHighRun = true;
private bool prevLowRun = true;
private bool showBreakOut = true;
// Last price drawn for each pivot line label; NaN once the line is removed.
internal Dictionary<string, double> pivotLevelsByLabel = new Dictionary<string, double>();
private string soundAlertName = "Alert4.wav";
private Pen upPen = new Pen(Color.Blue, 2); // Default setting for UpPen
/// <summary>
/// Copied into plotObject.IsTracking only when plotObject is first created, so later changes do not
/// reach an existing instance.
/// </summary>
internal bool objectsVisible = true;
		#endregion

        public DecisionBarPivots()
			: base() {
			// The pen is replaced here to give it a dashed style; it draws the pivot price lines.
			upPen = new Pen(Color.Blue, 2);
			upPen.DashStyle = DashStyle.Dash;
		}

		#region Properties
		/// <summary>
		/// Period of the lows average that a close must fall below to move the upper level.
		/// </summary>
		[Description("Low Sensitivity")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("\tLow Sensitivity")]
		public int LowSensitivity
		{
			get { return lowSensitivity; }
			set { lowSensitivity = value; }
		}
		/// <summary>
		/// Period of the highs average that a close must rise above to move the lower level.
		/// </summary>
		[Description("High Sensitivity")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("\t\tHigh Sensitivity")]
		public int HighSensitivity
		{
			get { return highSensitivity; }
			set { highSensitivity = value; }
		}
		[Description("Pivot Length")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Pivot Length")]
		public int PivotLength
		{
			get { return pivotLength; }
			set { pivotLength = value; }
		}
		/// <summary>
		/// Turns on the scan that builds the six pivot price lines on the newest bars.
		/// </summary>
		[Description("Traders Pivots")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Traders Pivots")]
		public bool TradersPivots
		{
			get { return tradersPivots; }
			set { tradersPivots = value; }
		}
		[Description("Lookback Period")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("\t\t\tLookback Period")]
		public int LookbackPeriod
		{
			get { return lookbackPeriod; }
			set { lookbackPeriod = value; }
		}
		[Description("Use Body")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Use Body")]
		public bool UseBody
		{
			get { return useBody; }
			set { useBody = value; }
		}
		#endregion

        ///<summary>
        ///This method is used to configure the indicator and is called once before any bar data is loaded.
        ///</summary>
        protected override void Initialize()
        {
            // Values[0] receives hiD and Values[1] receives lowD at the end of each update.
            Add(new Plot(new Pen(Color.Lime, 2), "Upper"));
            Add(new Plot(new Pen(Color.Red, 2), "Lower"));
            CalculateOnBarClose = true;
            Overlay = true;
hiV = new DataSeries(this);
lowV = new DataSeries(this);
hiD = new DataSeries(this);
lowD = new DataSeries(this);
hiTmp = new DataSeries(this);
lowTmp = new DataSeries(this);
        }

[Browsable(false)]
[XmlIgnore()]
public DataSeries ValueLMA
{
    // Exposes the averages used by the level-move tests; the period fields are copied from the
    // parameters on each update, so these read the values of the last update.
    get { return SMA(lowV, sensitivityLowerBars).Value; }
}
[Browsable(false)]
[XmlIgnore()]
public DataSeries ValueHMA
{
    get { return SMA(hiV, sensitivityHigherBars).Value; }
}

        ///<summary>
        ///Called on each bar update event (incoming tick)
        ///</summary>
        protected override void OnBarUpdate()
        {
            // True only for the last three bars of the loaded series, e.g. bars 497 to 499 when
            // Bars.Count is 500; the look-back scans and the price lines run just there.
            bool firstBarProcessing = CurrentBar >= (Bars.Count - 3);
			// The plot objects are created lazily on the first update.
			if (plotObject == null)
			{
				// Takes ChartControl; until it exists GetMinMaxValues reports a 0 to 1 range and
				// Plot skips the objects.
				plotObject = new PlotObjects(this, ChartControl);
				plotObject.IsTracking = objectsVisible;
				plotObject.ClearObjects();
			}
			// Every marker and line added below belongs to the current bar.
			plotObject.SetBar(CurrentBar);
			// Applied to the four derived series on every bar before any of them is read or set.
			DragSeries(hiD);
			DragSeries(lowD);
			DragSeries(hiTmp);
			DragSeries(lowTmp);

                        // Re-read every bar, so ValueLMA and ValueHMA follow the current
                        // parameters.
                        sensitivityLowerBars = lowSensitivity;
                        sensitivityHigherBars = highSensitivity;
			if (useBody)
			{
				hiV.Set(Math.Max(Close[0], Open[0]));
				lowV.Set(Math.Min(Close[0], Open[0]));
			}
			else
			{
				hiV.Set(	High[0]);
				lowV.Set(	Low[0]);
			}
            // The first ten bars only store inputs; later tests read previous bars ([1]) and
            // averages over these series.
            if (CurrentBar < 10) return;
if (CurrentBar == 814)
	debugTag = 45.0;

            // A close below the average of the lows moves the upper level; e.g. with the 15-bar
            // mean of lowV at 100.0, a close of 99.8 fires if this side is armed.
            if (Close[0] < SMA(lowV, sensitivityLowerBars)[0] && canBreaksLowsTrig)
            {
                    // Shift stored levels one slot older: with PivotLength 4, slot 3 takes 2, 2
                    // takes 1, 1 takes 0, then slot 0 gets the upper level being replaced.
                    pivotS = pivotLength -1;
                    while (pivotS >= 1)
                    {
                        LowPivots[pivotS] = LowPivots[pivotS - 1];
                        pivotS = pivotS - 1;
                    }
					LowPivots[0] = hiD[0];

					// New upper level: the highest hiV since the lower level last moved, current
					// bar included.
					hiD.Set(HighestValue.Highest(hiV, barsSinceHigh + 1));
                    barsSinceLow = 0;
                    canBreaksHighsTrig = true;
                    canBreaksLowsTrig = false;
                    showReversalDown = true;
                    resetFirstShortRun = true;
                    resetFirstLongRun = true;
// On the newest bars only, collect up to three earlier level values above the new upper level,
// nearest first.
if (firstBarProcessing)
{
                    prevHigh2H = 0;
                    prev2High2H = 0;
                    prev3High2H = 0;
                    pivotS = 1;
                    while (pivotS <= Math.Min(CurrentBar, lookbackPeriod))
                    {
                        // A change between adjacent bars marks a bar where the upper level moved.
                        if (hiD[pivotS] != hiD[pivotS - 1]) //new high
                        {
                            if (hiD[pivotS] > hiD[0])
                            {
                                if (prevHigh2H == 0)
                                    prevHigh2H = hiD[pivotS];
                                else if (prev2High2H == 0)
                                    prev2High2H = hiD[pivotS];
                                else if (prev3High2H == 0)
                                    prev3High2H = hiD[pivotS];
                            }
                        }
                        else if (lowD[pivotS] != lowTmp[pivotS - 1]) //new low
                        {
                            if (lowD[pivotS] > hiD[0])
                            {
                                if (prevHigh2H == 0)
                                    prevHigh2H = lowD[pivotS];
                                else if (prev2High2H == 0)
                                    prev2High2H = lowD[pivotS];
                                else if (prev3High2H == 0)
                                    prev3High2H = lowD[pivotS];
                            }
                        }
                        pivotS += 1;
                    }
                    prevHighRun = true;
}
                }


            // Mirror of the move above: a close above the average of the highs sets the lower
            // level to the lowest lowV since the upper level last moved and stores the replaced
            // lower level in slot 0.
            if (Close[0] > SMA(hiV, sensitivityHigherBars)[0] && canBreaksHighsTrig)
            {
					pivotS = pivotLength - 1;
                    while (pivotS >= 1)
                    {
                        LowPivots[pivotS] = LowPivots[pivotS - 1];
                        pivotS = pivotS - 1;
                    }
					LowPivots[0] = lowD[0];

					lowD.Set(LowestValue.Lowest(lowV, barsSinceLow + 1));
                    barsSinceHigh = 0;
                    canBreaksHighsTrig = false;
                    canBreaksLowsTrig = true;
                    showReversalUp = true;
                    resetFirstShortRun = true;
                    resetFirstLongRun = true;
// Same scan, collecting earlier levels below the new lower level.
if (firstBarProcessing)
{
                    prevLow2H = 0;
                    prev2Low2H = 0;
                    prev3Low2H = 0;
                    pivotS = 1;
                    while (pivotS <= Math.Min(CurrentBar, lookbackPeriod))
                    {
                        if (hiD[pivotS] != hiD[pivotS - 1]) //new high
                        {
                            if (hiD[pivotS] < lowD[0])
                            {
                                if (prevLow2H == 0)
                                    prevLow2H = hiD[pivotS];
                                else if (prev2Low2H == 0)
                                    prev2Low2H = hiD[pivotS];
                                else if (prev3Low2H == 0)
                                    prev3Low2H = hiD[pivotS];
                            }
                        }
                        else if (lowD[pivotS] != lowTmp[pivotS - 1]) // new low
                        {
                            if (lowD[pivotS] < lowD[0])
                            {
                                if (prevLow2H == 0)
                                    prevLow2H = lowD[pivotS];
                                else if (prev2Low2H == 0)
                                    prev2Low2H = lowD[pivotS];
                                else if (prev3Low2H == 0)
                                    prev3Low2H = lowD[pivotS];
                            }
                        }
                        pivotS += 1;
                    }
                    prevLowRun = true;
}
                }


            // Both counters advance after the moves, so a move on this bar leaves its counter at
            // 1.
            barsSinceHigh = barsSinceHigh + 1;
            barsSinceLow = barsSinceLow + 1;
			// All signal tests and the plotted values are set inside this block.
			if (FirstTickOfBar)
			{
			// Remember that a low broke below the lower level; a later long failure needs it.
			if (lowV[0] < lowD[0])
				showLowTimes = true;

			// Long breakout: the whole bar is above the upper level; it disarms itself, re-arms
			// every other signal, clears both dip flags and records this bar for the
			// pivot-reversal scan.
			if (lowV[0] > hiD[0] && breaksHighsTrig == true) // Breakouts Long
			{
				DrawArrow(false, Color.Green, "B");
				TriggerCustomAlert("Long Breakout");
				breaksHighsTrig = false;
				showLowTimes = false;
				showHighTimes = false;
					breaksLowsTrig = true;
					breaksHighsFail = true;
					breaksLowsFail = true;
					breaksHighsExhaustion = true;
					breaksLowsExhaustion = true;
					resetLastShortRun = false;
					resetLastLongRun = true;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
					barsSinceArrowHighReset = CurrentBar;
			}
			// Long exhaustion: the lower level changed this bar, having been above the previous
			// low and now sitting below the current low.
			if (lowD[1] > lowV[1] && lowD[0] < lowV[0] && breaksHighsExhaustion == true && lowD[1] != lowD[0]) // Exhaustion Long
			{
				DrawArrow(false, Color.Green, "E");
				TriggerCustomAlert("Long Exhaustion");
				breaksHighsExhaustion = false;
				showLowTimes = false;
				showHighTimes = false;
				breaksHighsTrig = true;
					breaksLowsTrig = true;
					breaksHighsFail = true;
					breaksLowsFail = true;
					breaksLowsExhaustion = true;
					resetLastShortRun = false;
					resetLastLongRun = true;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
					barsSinceArrowHighReset = CurrentBar;
			}
			// Long failure: after a dip below the lower level, the low is back at or above it.
			if (lowV[0] >= lowD[0] && breaksHighsFail == true && showLowTimes == true)
			{
				DrawArrow(false, Color.Green, "F");
				TriggerCustomAlert("Long Failure");
				breaksHighsFail = false;
				showHighTimes = false;
				breaksLowsFail = true;
				breaksHighsTrig = true;
					breaksLowsTrig = true;
					breaksHighsExhaustion = true;
					breaksLowsExhaustion = true;
					resetLastShortRun = false;
					resetLastLongRun = true;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
					barsSinceArrowHighReset = CurrentBar;
			}
			if (hiV[0] > hiD[0])
				showHighTimes = true;

			// Short breakdown: the whole bar is below the lower level; the rest mirrors the long
			// breakout.
			if (hiV[0] < lowD[0] && breaksLowsTrig == true) // Breakdowns Short
			{
				DrawArrow(true, Color.Red, "B");
				TriggerCustomAlert("Short Breakdown");
				breaksLowsTrig = false;
				showLowTimes = false;
				showHighTimes = false;
				breaksHighsTrig = true;
					breaksHighsFail = true;
					breaksLowsFail = true;
					breaksHighsExhaustion = true;
					breaksLowsExhaustion = true;
					resetLastShortRun = true;
					resetLastLongRun = false;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
					barsSinceArrowLowReset = CurrentBar;
			}
			// Short exhaustion: the upper level changed this bar, having been below the previous
			// high and now above the current high.
			if (hiD[1] < hiV[1] && hiD[0] > hiV[0] && breaksLowsExhaustion == true && hiD[1] != hiD[0]) // Exhaustion Short
			{
				DrawArrow(true, Color.Red, "E");
				TriggerCustomAlert("Short Exhaustion");
				breaksLowsExhaustion = false;
				showLowTimes = false;
				showHighTimes = false;
				breaksLowsTrig = true;
					breaksHighsTrig = true;
					breaksHighsFail = true;
					breaksLowsFail = true;
					breaksHighsExhaustion = true;
					resetLastShortRun = true;
					resetLastLongRun = false;
					barsSinceArrowLowReset = CurrentBar;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
			}
			// Short failure: after a push above the upper level, the high is back at or below it.
			if (hiV[0] <= hiD[0] && breaksLowsFail == true && showHighTimes == true)
			{
				DrawArrow(true, Color.Red, "F");
				TriggerCustomAlert("Short Failure");
				breaksLowsFail = false;
				showLowTimes = false;
				breaksHighsTrig = true;
				breaksLowsTrig = true;
					breaksHighsFail = true;
					breaksHighsExhaustion = true;
					breaksLowsExhaustion = true;
					resetLastShortRun = true;
					resetLastLongRun = false;
					barsSinceArrowLowReset = CurrentBar;
					resetFirstShortRun = true;
					resetFirstLongRun = true;
			}

			// With the bar inside both levels, a raised lower level gives a green 2P and a lowered
			// upper level a red 2P, each once per level move of the matching side.
			if (lowV[0] > lowD[0] && hiV[0] < hiD[0] && showReversal) // Reversal Warning
			{
					if (lowD[0] > lowD[1] && showReversalUp == true)
					{
						showReversalUp = false;
						DrawArrow(false, Color.Green, "2P");
						TriggerCustomAlert("Reversal Warning");
					}
					if (hiD[0] < hiD[1] && showReversalDown == true)
					{
						showReversalDown = false;
						DrawArrow(true, Color.Red, "2P");
						TriggerCustomAlert("Reversal Warning");
					}
			}
			if (lowV[0] > lowD[0] && hiV[0] < hiD[0]) // pivot reversals
			{
					// Runs only after a short-side signal, and only until this check first fires.
					if (resetLastShortRun && resetFirstShortRun)
					{
                    	pivotS = 0;
                    	while (pivotS <= pivotLength - 1)
                    	{
		                        // The low crossed up through a stored level on this bar.
		                        if (lowV[0] > LowPivots[pivotS] && lowV[1] < LowPivots[pivotS])
		                        {
					                bool checkFlippedShort = false;
		                            int flipAgoShort = 0;
		                            // Scan from this bar back to the last short-side signal for
		                            // any low below that level; lowV[1] already is, so this holds
		                            // whenever that signal lies at least one bar back.
		                            while (flipAgoShort <= CurrentBar - barsSinceArrowLowReset)
                                    {
						                if (lowV[flipAgoShort] < LowPivots[pivotS])
						                {
						                    checkFlippedShort = true;
											// Cleared so no further 2R fires on this side until a
											// new signal sets it again, though the remaining slots
											// in this loop are still tested.
											resetFirstShortRun = false;
						                }
		                         		flipAgoShort += 1;
		                            }
		                            if (checkFlippedShort == true)
		                            {
                                        	DrawArrow(false, Color.Green, "2R");
                                        	TriggerCustomAlert("Reversal Warning");
		                            }
		                        }
                          	pivotS = pivotS + 1;
                    	}
					}
					// Mirror for the long side: the high crossed down through a stored level after
					// a long-side signal.
					if (resetLastLongRun && resetFirstLongRun)
					{
                    	pivotS = 0;
                    	while (pivotS <= pivotLength - 1)
                    	{
		                        if (hiV[0] < LowPivots[pivotS] && hiV[1] > LowPivots[pivotS])
		                        {
					                bool checkFlippedLong = false;
		                            int flipAgoLong = 0;
		                            while (flipAgoLong <= CurrentBar - barsSinceArrowHighReset)
                                    {
						                if (hiV[flipAgoLong] > LowPivots[pivotS])
						                {
						                    checkFlippedLong = true;
											resetFirstLongRun = false;
						                }
		                         		flipAgoLong += 1;
		                            }
		                            if (checkFlippedLong == true)
		                            {
                                        	DrawArrow(true, Color.Red, "2R");
                                        	TriggerCustomAlert("Reversal Warning");
		                            }
		                        }
                          	pivotS = pivotS + 1;
                    	}
					}
			}

			// Rebuild the pivot price lines only on the newest bars and only when TradersPivots is
			// on.
			if (firstBarProcessing && tradersPivots == true)
			{
				// Seed the scratch values with the previous bar's levels, since the scan below
				// starts two bars back.
				hiTmp.Set(hiD[1]);
				lowTmp.Set(lowD[1]);
                prevHigh2H		= 0;
                prev2High2H		= 0;
                prev3High2H		= 0;
                prevLow2H		= 0;
                prev2Low2H		= 0;
                prev3Low2H		= 0;
                pivotS				= 2;
                while (pivotS <= Math.Min(CurrentBar, lookbackPeriod))
                {
		                // A bar whose level differs from the last one counted marks a level
		                // change; levels above the previous upper level fill the High slots and
		                // those below the previous lower level fill the Low slots, nearest first.
		                if (hiD[pivotS] != hiTmp[0] ||
                        lowD[pivotS] != lowTmp[0])
					    {
                        	if (hiD[pivotS] != hiTmp[0]) 						//new high
                        	{
                            	if (hiD[pivotS] > hiD[1])
                            	{
                                	if (prevHigh2H == 0)
									{
                                    	prevHigh2H = hiD[pivotS];
										SetLTL("p1", pivotS, hiD[pivotS], true);
									}
                                	else if (prev2High2H == 0){
                                    	prev2High2H = hiD[pivotS];
										SetLTL("p2", pivotS, hiD[pivotS], true);
									}
                                	else if (prev3High2H == 0)
									{
										prev3High2H = hiD[pivotS];
										SetLTL("p3", pivotS, hiD[pivotS], true);
									}
                                	// Record the counted level so following bars with the same
                                	// value are skipped.
                                	hiTmp.Set(hiD[pivotS]);
                            	}
                            	else if (hiD[pivotS] < lowD[1])
                            	{
                                	if (prevLow2H == 0){
                                    	prevLow2H = hiD[pivotS];
										SetLTL("l1", pivotS, hiD[pivotS], true);
									}
                                	else if (prev2Low2H == 0){
                                    	prev2Low2H = hiD[pivotS];
										SetLTL("l2", pivotS, hiD[pivotS], true);
									}
                                	else if (prev3Low2H == 0){
                                    	prev3Low2H = hiD[pivotS];
										SetLTL("l3", pivotS, hiD[pivotS], true);
									}

                                	hiTmp.Set(hiD[pivotS]);
                            	}
                        	}
                        	if (lowD[pivotS] != lowTmp[0])							//new low
                        	{
                            	if (lowD[pivotS] < lowD[1])
                            	{
                                	if (prevLow2H == 0){
                                    	prevLow2H = lowD[pivotS];
										SetLTL("l1", pivotS, hiD[pivotS], true);
									}
                                	else if (prev2Low2H == 0){
                                    	prev2Low2H = lowD[pivotS];
										SetLTL("l2", pivotS, hiD[pivotS], true);
									}
                                	else if (prev3Low2H == 0){
                                    	prev3Low2H = lowD[pivotS];
										SetLTL("l3", pivotS, hiD[pivotS], true);
									}
                                	lowTmp.Set(lowD[pivotS]);
                            	}
                            	else if (lowD[pivotS] > hiD[1])
                            	{
if (CurrentBar == 813)
	debugTag = 45.0;
                                	if (prevHigh2H == 0)
									{
                                    	prevHigh2H = lowD[pivotS];
										SetLTL("p1", pivotS, hiD[pivotS], true);
									}
                                	else if (prev2High2H == 0){
                                    	prev2High2H = lowD[pivotS];
										SetLTL("p2", pivotS, hiD[pivotS], true);
									}
                                	else if (prev3High2H == 0)
									{
										prev3High2H = lowD[pivotS];
										SetLTL("p3", pivotS, hiD[pivotS], true);
									}
                                	lowTmp.Set(lowD[pivotS]);
                            	}
                        	}
                            // Stop once the third slot on both sides is filled.
                            if (prev3High2H != 0 && prev3Low2H != 0)
                                break;
                        }
                        pivotS += 1;
                }
if(CurrentBar == 96)
	debugTag = 45.0;
// A filled slot draws its line and an empty one removes it; tags 1 to 3 are the levels above and
// -1 to -3 those below.
if (prevHigh2H != 0)
	DrawPriceLine("1", prevHigh2H);
else
	DeletePriceLine("1");
if (prev2High2H != 0)
	DrawPriceLine("2", prev2High2H);
else
	DeletePriceLine("2");
if (prev3High2H != 0)
	DrawPriceLine("3", prev3High2H);
else
	DeletePriceLine("3");
if (prevLow2H != 0)
	DrawPriceLine("-1", prevLow2H);
else
	DeletePriceLine("-1");
if (prev2Low2H != 0)
	DrawPriceLine("-2", prev2Low2H);
else
	DeletePriceLine("-2");
if (prev3Low2H != 0)
	DrawPriceLine("-3", prev3Low2H);
else
	DeletePriceLine("-3");
			}
			// Plots take the current levels on every update.
			Values[0].Set(hiD[0]);
			Values[1].Set(lowD[0]);
			}
		}

		/// <summary>
		/// Current SMA value of a series.
		/// </summary>
		///  <param name="i_series">series to average</param>
		///  <param name="i_nPeriod">number of bars</param>
        ///<returns>double</returns>
        private double SMA_Value(IDataSeries i_series, int i_nPeriod)
        {
            return (SMA(i_series, i_nPeriod)[0]);
        }
        private double SMA_At_Index(IDataSeries i_series, int i_nPeriod, int bar)
        {
            return (SMA(i_series, i_nPeriod)[bar]);
        }

		/// <summary> Give the filename of your audio file. Default is file supposed to be present in &lt;NT directory&gt;\Sounds\, Default is Alert4.wav</summary>
		[Description("Sound Alert File Name")]
		[Category("Alert")]
		[Gui.Design.DisplayName("Sound Alert File Name")]

		public string SoundAlertName
		{
			get	{return soundAlertName;}
			set	{soundAlertName = value;}
		}

		bool enableAlerts;
		/// <summary> Plays the sound alert on each signal </summary>
		[Description("Enable Alert")]
		[Category("Alert")]
		[Gui.Design.DisplayName("Enable Alert")]
		public bool EnableAlerts
		{
			get	{return enableAlerts;}
			set	{enableAlerts = value;}
		}
		private void TriggerCustomAlert(string message)
		{
			if (this.EnableAlerts) 
			{
				// All signals share one alert id and a 10-second re-arm with white-on-black
				// colors; the sound comes from SoundAlertName.
				Alert("MACD",Priority.Medium, message, soundAlertName, 10, Color.White, Color.Black);
			}
		}
		private void DrawArrow(bool colorRed, Color colorDrawn, string textDrawn)
		{
			// Red (short) signals point down from above the high, the others point up from below the low.
			plotObject.AddEntryMarkerColored(textDrawn + (colorRed ? "S" : "L") + CurrentBar, textDrawn, 0, Double.NaN, !colorRed, High[0], Low[0], colorDrawn, colorDrawn);
		}

		public override void GetMinMaxValues(NinjaTrader.Gui.Chart.ChartControl chartControl, ref double min, ref double max)
		{
			if (plotObject == null)
			{
				// No plot objects exist before the first update, so a fixed 0 to 1 range is
				// reported.
				min = 0;
				max = 1;
				return;
			}
			plotObject.GetMinMaxValues(chartControl, ref min, ref max);
		}
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
		    // Base plots are drawn first, then the markers and lines on top.
		    base.Plot(graphics, bounds, min, max);
			if (plotObject != null)
				plotObject.Plot(graphics, bounds, min, max);
			}

        /// <summary>
        /// Delete a price line
        /// </summary>
        /// <param name="tag">unique tag assigned to price line</param>
        private void DeletePriceLine(string tag)
        {
			// NaN marks a removed line in pivotLevelsByLabel, so readers can tell it from a price.
			pivotLevelsByLabel[tag] = Double.NaN;
			plotObject.RemoveByTag(tag);
        }

        /// <summary>
        /// Draw a horizontal price line at a specific price
        /// </summary>
        /// <param name="tag">unique tag assigned to price line</param>
        /// <param name="price">price of horizontal price line</param>
        private void DrawPriceLine(string tag, double price)
        {
			// Store the level before drawing, so the dictionary matches the line with this tag.
			pivotLevelsByLabel[tag] = price;
			// The line takes the color, dash style and width of UpPen.
			PlotObjects.LineObject priceLine =
				plotObject.AddStyledLine(tag, CurrentBar, price, -300, price, UpPen.Color, UpPen.DashStyle, UpPen.Width);
			priceLine.IncludeInScale = false; // price lines stay out of the chart scale.
        }

		[Description("Pivot Lines")]
		[Category("Display")]
		[Gui.Design.DisplayName("Pivot Lines")]
		[Editor(typeof(NinjaTrader.Gui.Design.PenEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(NinjaTrader.Gui.Design.PenConverter))]
		[XmlIgnore()]
		[Gui.Design.VisualizationOnly()]
		public Pen UpPen
		{
			get { return upPen; }
			set { upPen = value; }
		}

		[Browsable(false)]
		public NinjaTrader.Gui.Design.SerializablePen UpPenSerializable
		{
			// UpPen itself is excluded from XML, so the pen is saved and restored through this
			// converted form.
			get { return NinjaTrader.Gui.Design.SerializablePen.FromPen(UpPen); }

			set { UpPen = NinjaTrader.Gui.Design.SerializablePen.ToPen(value); }
		}

        private void SetLTL(string valueType, int CurrentBar, double Y, bool isNewLow)
        {
        }



		public void SetSolraRia()
		{
			// Takes effect only for a plot object created after this call, since the flag is
			// copied once.
			objectsVisible = true;
		}

		[Browsable(false)]
		public PlotObjects PlotObject
		{
			get { return plotObject; }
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

		internal class HighestValue
		{
			internal static double Highest(IDataSeries i_series, int i_nPeriod)
			{
				// Direction 1 selects the highest value.
				return ExtremaCalculator.Extreme(i_series, i_nPeriod, 1);
			}
		}

		internal class ExtremaCalculator
		{
			/// <summary>
			/// Highest (direction 1) or lowest (direction -1) value of the last i_nPeriod bars.
			/// </summary>
			internal static double Extreme(IDataSeries i_series, int i_nPeriod, int direction)
			{
				// Starts from the current value, so a period of 1 or less returns i_series[0].
				double bstVal = i_series[0];
				// Covers bars 0 to period - 1, capped by the bars available; e.g. period 4 on a
				// 3-bar series checks barsAgo 1 and 2.
				for (int barsAgo = 1; barsAgo <= Math.Min(i_series.Count - 1, i_nPeriod - 1); barsAgo++)
				{
					// && binds tighter than ||, so each direction tests its own comparison; ties
					// keep the newer value.
					if (direction == 1 && i_series[barsAgo] > bstVal || direction == -1 && i_series[barsAgo] < bstVal)
					{
						bstVal = i_series[barsAgo];
					}
				}
				return bstVal;
			}
		}

		internal class LowestValue
		{
			internal static double Lowest(IDataSeries i_series, int i_nPeriod)
			{
				// Direction -1 selects the lowest value.
				return ExtremaCalculator.Extreme(i_series, i_nPeriod, -1);
			}
		}
    }
}
