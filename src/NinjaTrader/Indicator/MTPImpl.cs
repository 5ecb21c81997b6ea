/*
 * Core engine of a chart indicator: it holds the swing-point lists, the drawing-id lists and the
 * settings, and it runs three click tools driven by chart clicks and toolbar buttons. The host
 * creates it with an IBarSeries to read bars and draw, then must call initialize before anything
 * else, because every list and the levels array are null until then. A button toggle arms one tool
 * by setting the shared clickMode and that tool's step. onLButtonUp advances the step, and
 * onLButtonDown acts on it. In mode 2, ProcessDpTrigger matches the clicked bar against stored
 * DP(c) pivots and then the swing lists, and the first match's label chooses the drawing routine.
 * ShiftLevels draws a profit zone between a matched pivot and the nearest opposite pivot.
 */
using System;
using System.Drawing;

namespace NinjaTrader.Indicator
{
	public partial class MTPImpl
	{
		// The host the engine reads bars from and draws on (MTP or MTPInternal).
		private IBarSeries host;
		/// <summary>
		/// Assigned at the end of initialize from BuildLicense, so it is null until initialize has
		/// run.
		/// </summary>
		private Activation.ActivationGate licenseInfo;

		// Set by the hosts.
		public string indicatorNote = "";
		public bool isReady;
		public bool isInitialized;

		// Published signal, read by MTPInternal.
		public SetupStatus externalSignalStatus = SetupStatus.Invalid;
		public int externalSignalBar;
		public string externalSignalName = "";
		public bool lastFilled;
		/// <summary>
		/// NaN marks a price that has not been set, and any arithmetic on it stays NaN until a real
		/// value is stored.
		/// </summary>
		private double entryPrice = double.NaN;
		private double externalStopPrice = double.NaN;
		private double externalTargetPrice = double.NaN;
		private PriceBand[] externalLevels;

		// Swing lists, index 0 the newest: Mjr (high/low), Int (alt high/low), Mnr (altHighs/altLows).
		private JSList<double> highPrices, lowPrices, altHighPrices, altLowPrices, altHighs, altLows;
		/// <summary>
		/// Each bar list holds absolute bar numbers, which are compared with currentBar plus an
		/// offset. Entry i of a bar list pairs with entry i of the matching price and label list,
		/// so the three must be kept in step when pivots are added or removed.
		/// </summary>
		private JSList<int> highBars, lowBars, altHighBars, altLowBars, altHighBarIndexes, altLowBarIndexes;
		/// <summary>
		/// Labels are matched by substring: a digit 1 to 4 picks the drawing routine and an exact
		/// "DP" picks TryBuildSignal. highLabels and lowLabels serve the major lists, while
		/// alertLabels and sellAlertLabels serve altHighBars and altLowBars.
		/// </summary>
		private JSList<string> highLabels, lowLabels, alertLabels, sellAlertLabels;

		// Drawing ids kept in step with the swing lists.
		private JSList<int> highMarkerIds, lowMarkerIds;
		private JSList<int> highZone1, highZone2, highZone3, highZone4, highZone5, highZone6, highZone7, highZone8, highZone9;
		private JSList<int> lowZone1, lowZone2, lowZone3, lowZone4, lowZone5, lowZone6, lowZone7, lowZone8, lowZone9;
		private JSList<int> highSignalIds, highLineIds, lowSignalIds, lowLineIds;
		private JSList<int> alertIds, sellAlertIds, buyTextIds, buyRemoveIds, sellTextIds, sellRemoveIds;
		private JSList<int> markerIdsA, markerIdsB, markerIdsC, markerIdsD, markerIdsE, markerIdsF, markerIdsG, markerIdsH, markerIdsI;
		private JSList<int> sellMarkerIdsA, sellMarkerIdsB, sellMarkerIdsC, sellMarkerIdsD, sellMarkerIdsE, sellMarkerIdsF, sellMarkerIdsG, sellMarkerIdsH, sellMarkerIdsI;
		private JSList<int> majorMarkerIdsA, majorMarkerIdsB, majorMarkerIdsC, majorMarkerIdsD, majorMarkerIdsE, majorMarkerIdsF, majorMarkerIdsG, majorMarkerIdsH, majorMarkerIdsI;
		private JSList<int> majorSellMarkerIdsA, majorSellMarkerIdsB, majorSellMarkerIdsC, majorSellMarkerIdsD, majorSellMarkerIdsE, majorSellMarkerIdsF, majorSellMarkerIdsG, majorSellMarkerIdsH, majorSellMarkerIdsI;
		private JSList<int> majorBuyRemoveIds, majorSellRemoveIds, majorBuyTextIds, majorSellTextIds, majorSellAlertIds;

		// DP(c) pivots, looked up by FindDpcByBar.
		private System.Collections.Generic.List<DPCObject> dpcObjects;

		// Bar state.
		private int currentBar;
		private DateTime lastUpdate;
		private double bullTrigger, bearTrigger;
		/// <summary>
		/// ShiftLevels reads previousPivotDirection and altDirection, comparing them with 1 and -1,
		/// to decide whether the opposite swing at the same index or the one just newer is paired
		/// with a matched pivot.
		/// </summary>
		private int previousPivotDirection, altDirection, altPendingSide;
		private NinjaTrader.Data.DataSeries primarySeries, secondarySeries;
		private double highestHigh, lowestLow;
		private System.Collections.Generic.List<int> recentBars;
		/// <summary>
		/// Five slots created empty in initialize. ProcessDpTrigger empties slots 1 to 4 on every
		/// call and fills slot 1 only on a DP(c) match, and onLButtonDown reads slots 1 and 4 to
		/// decide what to compute and draw.
		/// </summary>
		private PriceBand[] levels;
		private bool isFirstRun;
		private bool isRecalculating;
		private int pivotStage;

		// Current signal.
		private int lastSignalBar, lastAlertBar, lastAlertBar2, lastDrawnBar, signalOffset;
		private int lastHighAlertBar, lastLowAlertBar, lastBuyAlertBar, lastSellAlertBar;
		private string signalName = "", lastDrawnName = "", signalText = "";
		private SetupStatus currentStatus = SetupStatus.Invalid, lastDrawnStatus = SetupStatus.Invalid;
		private bool isBuySignal, lastDrawnFilled, allowCurrentBar, alertsEnabled;
		private double rangeHigh;

		// Drawing ids; each counter starts in its own range so lines, zones and texts never share a tag.
		private int mjrLineCounter = 0, intLineCounter = 1000000, mnrLineCounter = 2000000, patternTagCounter = 3000000;
		/// <summary>
		/// The start values step by one million, so each range holds a million ids, and tags stay
		/// distinct only while each counter stays inside its own range.
		/// </summary>
		private int volumeLimit = 4000000, markerCounter = 5000000, alertCounter = 6000000;
		private int rectangleCount;
		/// <summary>
		/// GetSignalColor flips this between 1 and -1 on each call. Starting at 1 makes the first
		/// call return downColor.
		/// </summary>
		private int maxPivotBars = 1;
		/// <summary>
		/// Holds ProcessDpTrigger's agenda_flag for the length of that call and is reset to false
		/// when the call ends. Mode 3 of onLButtonDown also clears it before ShiftLevels runs.
		/// </summary>
		private bool suppressDrawing;

		// Click tools: mode (1 R/R, 2 WPT, 3 DP) and the step of each.
		private int clickMode, targetClickStep, wptClickStep, dpClickStep;
		/// <summary>
		/// pivotCountA holds the bar offset of a matched DP(c) pivot's last minor pivot.
		/// pivotCountB holds a direction, either the negated mnrPivotStatus of that pivot or dp_dir
		/// itself when no pivot matched, and onLButtonDown compares it with 1.
		/// </summary>
		private int pivotCountA, pivotCountB;
		// Risk/Reward points: entry band at zoneWidth, stops at stopBar, target at targetBar.
		private double upperBand = double.NaN, lowerBand = double.NaN;
		/// <summary>
		/// Each field stores the bar index clicked for its point, while the prices beside them come
		/// from that bar's high and low.
		/// </summary>
		private int zoneWidth, stopBar, targetBar;
		private double longStopPrice = double.NaN, shortStopPrice = double.NaN;
		private double targetRangeHigh = double.NaN, targetRangeLow = double.NaN, targetPrice = double.NaN;
		private double positionSize;
		private string line1Id = "RR1", line2Id = "RR2", line3Id = "RR3";
		private int markerSize = 10;
		private int markerWidth = 2;
		private int markerStyle = 1;
		private Color markerColor = Color.Blue;

		// Settings from init2.
		private bool showMjrTrend, showIntTrend, showMnrTrend, isEnabled, showTrendSetups, showDoublePivots, useSetup4, alertsEnabled2;
		private bool showLabels2, showABCTargets, filterStopTrailFlip, filterTwoPlusTwo, requireRiskReward;
		private int drawTag, barCount, lastBarIndex, pendingCount, priceTargetPrecision, minPivotBars, runCounter, fillWindowBars;
		private string currencyPrefix, alertSoundFile, trendLabel;
		private Color accentColor;
		/// <summary>
		/// entryBuffer times pivotMultiplier is the distance added above a high or below a low for
		/// entry bands, stops and DP(c) report prices. entryBuffer alone scales the fallback target
		/// in onLButtonDown.
		/// </summary>
		private double accountSize, percentRisk, entryBuffer, pivotMultiplier, pointValue, commissionPerUnit, minRiskReward;

		// Fixed settings.
		private int alertDelay = 5, alertRepeat = 3, lineWidth = 1;
		/// <summary>
		/// With labels shown, a click matches a pivot when currentBar + idx lies strictly between
		/// bar - labelSize and bar + labelOffset. With 3 and 2 that window runs from two bars
		/// before the pivot to one bar after it.
		/// </summary>
		private int labelSize = 3, labelOffset = 2;
		private int plotIndex = 1;
		private Color upColor = Color.Blue, downColor = Color.Red;
		private int enableDebugLog = 2;
		/// <summary>
		/// Both start true. Either one opens the major-pivot search in ProcessDpTrigger. On the
		/// high side, SupportSolraRia gates labels 1 to 4 and SupportDpComSys gates "DP", while the
		/// low-side branches test neither flag.
		/// </summary>
		private bool SupportSolraRia = true, SupportDpComSys = true;
		private bool drawingEnabled = true, showCalculations = true, showPatterns = true;
		private bool hideIntermediateLines, hideIntSwingLines, hideMinorLines, hideMajorLines, hideMjrSwingLines;
		private bool showHighSide = true, showLowSide = true;
		private int enableSetup1 = 1, enableSetup2 = 1, enableSetup3 = 1, enableSetup4 = 1, enableDoublePivot = 1;
		private int setup1Enabled = 1, setup2Enabled = 1, setup3Enabled = 1, setup4Flag = 1, displacementEnabled = 1;
		// Wave ratio (C-D leg over B-C leg) and bars between swing points, per setup.
		private double ts1RatioMin = 0.5, ts1RatioMax = 1.0, ts2RatioMin = 0.5, ts2RatioMax = 1.0, ts3RatioMin = 0.5, ts3RatioMax = 1.0;
		private double minLegRatio = 0.5, maxLegRatio = 1.0;
		private int ts1BcBarsMin = 1, ts1BcBarsMax = 20, ts1CdBarsMin = 1, ts1CdBarsMax = 20, ts1DeBarsMin = 1, ts1DeBarsMax = 20;
		private int ts2BcBarsMin = 1, ts2BcBarsMax = 20, ts2CdBarsMin = 1, ts2CdBarsMax = 20, ts2DeBarsMin = 1, ts2DeBarsMax = 20;
		private int ts3AbBarsMin = 1, ts3AbBarsMax = 20, ts3BcBarsMin = 1, ts3BcBarsMax = 20, ts3BeBarsMin = 1, ts3BeBarsMax = 20;
		private int ts3CdBarsMin = 1, ts3CdBarsMax = 20, ts3DeBarsMin = 1, ts3DeBarsMax = 20;
		private int minBarsAB = 1, maxBarsAB = 20, minBarsBC = 1, maxBarsBC = 20, minBarsBE = 1, maxBarsBE = 20;
		private int minBarsCD = 1, maxBarsCD = 20, minBarsDE = 1, maxBarsDE = 20;

		/// <summary>
		/// Only stores the host. initialize has to follow before any handler runs, since the lists,
		/// dpcObjects and levels stay null until then.
		/// </summary>
		public MTPImpl(IBarSeries host)
		{
			this.host = host;
		}

		/// <summary>
		/// Creates the swing and id lists (200 slots each) and resets the signal state.
		/// </summary>
		public void initialize()
		{
			// Price lists get NaN, bar and id lists get 0 and label lists get the empty string as
			// their constructor argument, which matches the "no value" marker each kind of field
			// uses elsewhere in the class.
			highPrices = new JSList<double>(double.NaN); lowPrices = new JSList<double>(double.NaN);
			altHighPrices = new JSList<double>(double.NaN); altLowPrices = new JSList<double>(double.NaN);
			altHighs = new JSList<double>(double.NaN); altLows = new JSList<double>(double.NaN);
			highBars = new JSList<int>(0); lowBars = new JSList<int>(0); altHighBars = new JSList<int>(0);
			altLowBars = new JSList<int>(0); altHighBarIndexes = new JSList<int>(0); altLowBarIndexes = new JSList<int>(0);
			highLabels = new JSList<string>(""); lowLabels = new JSList<string>("");
			alertLabels = new JSList<string>(""); sellAlertLabels = new JSList<string>("");

			highMarkerIds = new JSList<int>(0); lowMarkerIds = new JSList<int>(0);
			highZone1 = new JSList<int>(0); highZone2 = new JSList<int>(0); highZone3 = new JSList<int>(0);
			highZone4 = new JSList<int>(0); highZone5 = new JSList<int>(0); highZone6 = new JSList<int>(0);
			highZone7 = new JSList<int>(0); highZone8 = new JSList<int>(0); highZone9 = new JSList<int>(0);
			lowZone1 = new JSList<int>(0); lowZone2 = new JSList<int>(0); lowZone3 = new JSList<int>(0);
			lowZone4 = new JSList<int>(0); lowZone5 = new JSList<int>(0); lowZone6 = new JSList<int>(0);
			lowZone7 = new JSList<int>(0); lowZone8 = new JSList<int>(0); lowZone9 = new JSList<int>(0);
			highSignalIds = new JSList<int>(0); highLineIds = new JSList<int>(0);
			lowSignalIds = new JSList<int>(0); lowLineIds = new JSList<int>(0);
			alertIds = new JSList<int>(0); sellAlertIds = new JSList<int>(0);
			buyTextIds = new JSList<int>(0); buyRemoveIds = new JSList<int>(0);
			sellTextIds = new JSList<int>(0); sellRemoveIds = new JSList<int>(0);
			markerIdsA = new JSList<int>(0); markerIdsB = new JSList<int>(0); markerIdsC = new JSList<int>(0);
			markerIdsD = new JSList<int>(0); markerIdsE = new JSList<int>(0); markerIdsF = new JSList<int>(0);
			markerIdsG = new JSList<int>(0); markerIdsH = new JSList<int>(0); markerIdsI = new JSList<int>(0);
			sellMarkerIdsA = new JSList<int>(0); sellMarkerIdsB = new JSList<int>(0); sellMarkerIdsC = new JSList<int>(0);
			sellMarkerIdsD = new JSList<int>(0); sellMarkerIdsE = new JSList<int>(0); sellMarkerIdsF = new JSList<int>(0);
			sellMarkerIdsG = new JSList<int>(0); sellMarkerIdsH = new JSList<int>(0); sellMarkerIdsI = new JSList<int>(0);
			majorMarkerIdsA = new JSList<int>(0); majorMarkerIdsB = new JSList<int>(0); majorMarkerIdsC = new JSList<int>(0);
			majorMarkerIdsD = new JSList<int>(0); majorMarkerIdsE = new JSList<int>(0); majorMarkerIdsF = new JSList<int>(0);
			majorMarkerIdsG = new JSList<int>(0); majorMarkerIdsH = new JSList<int>(0); majorMarkerIdsI = new JSList<int>(0);
			majorSellMarkerIdsA = new JSList<int>(0); majorSellMarkerIdsB = new JSList<int>(0); majorSellMarkerIdsC = new JSList<int>(0);
			majorSellMarkerIdsD = new JSList<int>(0); majorSellMarkerIdsE = new JSList<int>(0); majorSellMarkerIdsF = new JSList<int>(0);
			majorSellMarkerIdsG = new JSList<int>(0); majorSellMarkerIdsH = new JSList<int>(0); majorSellMarkerIdsI = new JSList<int>(0);
			majorBuyRemoveIds = new JSList<int>(0); majorSellRemoveIds = new JSList<int>(0);
			majorBuyTextIds = new JSList<int>(0); majorSellTextIds = new JSList<int>(0); majorSellAlertIds = new JSList<int>(0);

			// Both start empty, so FindDpcByBar returns null until pivots are added.
			dpcObjects = new System.Collections.Generic.List<DPCObject>();
			recentBars = new System.Collections.Generic.List<int>();
			// ProcessDpTrigger and onLButtonDown index slots 1 to 4 directly, so the array must
			// keep at least five slots.
			levels = new PriceBand[5];
			isFirstRun = true;
			lastSignalBar = -1;
			lastDrawnBar = -1;
			lastHighAlertBar = lastLowAlertBar = lastBuyAlertBar = lastSellAlertBar = -1;
			// The licence gate is fetched last, after every list exists.
			licenseInfo = BuildLicense();
		}

		/// <summary>
		/// The licence gate of the BraraRen product (one per process).
		/// </summary>
		internal static Activation.ActivationGate BuildLicense()
		{
			return Activation.ActivationGate.GetOrCreate("MTP", "BraraRen", "BraraRen", "", "", "");
		}

		/// <summary>
		/// The stored DP(c) pivot whose last minor pivot sits offset bars from currentBar, or null.
		/// </summary>
		private DPCObject FindDpcByBar(int offset)
		{
			// Linear scan: the target bar is currentBar + offset, so with currentBar 500 and
			// offset -3, the pivot whose minorLast.bar is 497 is returned. Entries with a null
			// minorLast are skipped instead of being dereferenced.
			foreach (DPCObject dpc in dpcObjects)
			{
				if (dpc.minorLast != null && dpc.minorLast.bar == currentBar + offset)
					return dpc;
			}
			// A null result sends ProcessDpTrigger to its fallback search of the swing lists.
			return null;
		}


                /// <summary>
                /// Handles a trigger at offset idx from currentBar. A stored DP(c) pivot at that
                /// bar is preferred: it draws a zone and adds a trade report. Otherwise the major
                /// high or low lists are searched, then the intermediate ones, and the first
                /// matching pivot's label chooses the routine. dp_dir -1 selects the high lists and
                /// 1 the low lists. agenda_flag true suppresses the closing sound and the WPT
                /// toggle.
                /// </summary>
                private void ProcessDpTrigger(int idx, double yVal, bool agenda_flag, int dp_dir )
                {

                  	//Alert
	                bool alerted = false;
			// Held for the whole call and reset to false at the end, so it does not carry over to
			// the next trigger.
			suppressDrawing = agenda_flag;
			
			// Slots are emptied first so that afterwards slot 1 is filled only when this call
			// matched a DP(c) pivot, which is the condition onLButtonDown tests.
			levels[1] = null; // clear
			levels[2] = null; // clear
			levels[3] = null; // clear
			levels[4] = null; // clear
			
			// send debug prints to our log file
                    WriteLog(1, "wpt");

                  	// idx is passed as an offset, so a pivot matches when its minorLast bar equals
                  	// currentBar + idx.
                  	MTPImpl.DPCObject dp = FindDpcByBar(idx);
			if (dp != null)
	                {
                    			// ShiftLevels takes an offset from currentBar, so the pivot's
                    			// absolute bar is turned back into one. For example, mjrA.bar 480
                    			// with currentBar 500 gives -20.
                    			ShiftLevels(dp.mjrA.bar - currentBar, 0);
                		// onLButtonDown later passes this offset to GetHigh and GetLow as the bar
                		// for the stop prices.
                		pivotCountA = dp.minorLast.bar - currentBar;
                    
                    			// A non-null slot 1 tells onLButtonDown that a DP(c) pivot matched
                    			// and that bands should be computed.
                    			levels[1] = new PriceBand();
                    			levels[4] = null;
                    
                                        // The direction is the negated pivot status. onLButtonDown
                                        // treats 1 as one case and any other value as the other
                                        // when it places the target.
                                        pivotCountB = (dp.mnrPivotStatus * (-1));
                                        
                    			// Marks the trigger as handled, so no label search runs and the
                    			// fallback sound is not played.
                    			alerted = true;
    
					// The two report prices sit one scaled buffer inside the two minor pivots, on
					// sides set by direction. For example, pivotCountB 1, entryBuffer 0.25,
					// pivotMultiplier 2, minorPrev 100 and minorLast 105 give 100.50 and 104.50
					// before tick rounding. The last four arguments are NaN.
					AddTradeReport(idx, "DP(c)", pivotCountB,
						RoundToTick( dp.minorPrev.price + (pivotCountB * entryBuffer * pivotMultiplier) ),
						RoundToTick( dp.minorLast.price - (pivotCountB * entryBuffer * pivotMultiplier) ),
						Double.NaN, Double.NaN, Double.NaN, Double.NaN
					);

                		}	
			else
			{
				// force (for fractals)
				pivotCountB = dp_dir;

				// Logs the direction that was forced into pivotCountB, which is used when no DP(c)
				// pivot matched.
				WriteLog(2, "wpt: " + dp_dir.ToString());

				// Inside this block, the labelled searches check direction: highs run only for
				// dp_dir -1 and lows only for 1. The exact-match branches test no direction, so
				// with labels off both major sides can be searched.
				if(SupportSolraRia || SupportDpComSys)
				{


					// Nothing has matched on this path yet. Each search block below runs only
					// while alerted is still false, so the first block to dispatch ends the
					// search.
					if(!alerted)
					{
						// With labels shown, the match is the window set by labelSize and
						// labelOffset. Without labels, only the pivot's exact bar matches.
						if( showLabels2 )
						{
							if (dp_dir == -1)
							{
								// Scans newest first, stopping before index Count-1. The first
								// pivot whose window contains the clicked bar is taken.
								for(int i=0; i < highBars.Count-1; i++)
								{
									if(currentBar + idx > highBars[i] - labelSize && currentBar + idx < highBars[i] + labelOffset)
									{
										// The markers of pivot i are cleared before any branch is
										// tried, whether or not a label branch then fires.
										ClearHighMarkersAt(i);
										// orgidx keeps the clicked offset, so each drawing routine
										// gets both the snapped pivot offset and the offset that
										// was clicked.
										int orgidx = idx;
										// Moves idx onto the pivot bar itself, which equals
										// highBars[i] - currentBar. For example, with currentBar
										// 500, idx 3 and a pivot at 501, idx becomes 1.
										idx = idx - (currentBar + idx - highBars[i]);
										
										// Labels are tested in the order 1, 2, 3, 4, then "DP". A
										// label holding several digits takes the first in that
										// order, so "12" goes to DrawFibonacciLevels.
										if(SupportSolraRia && highLabels[i].ToString().IndexOf("1") != -1)
										{
										       // A false return plays alertSoundFile. Either way
										       // alerted is set, so no later search block runs.
										       if(!DrawFibonacciLevels("Mjr",-1, i ,idx, orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										} 
										else if(SupportSolraRia && highLabels[i].ToString().IndexOf("2") != -1)
										{
										       if(!DrawHarmonicPattern("Mjr",-1, i ,idx, orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										}
                                                                                else if(SupportSolraRia && highLabels[i].ToString().IndexOf("3") != -1)
                                                                                {
                                                                                       if(!DrawFibonacciPattern("Mjr",-1, i ,idx, orgidx ))
                                                                                       {
                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                       }
                                                                                        alerted = true;
                                                                                        break;
                                                                                }
                                                                                else if(SupportSolraRia && useSetup4 && highLabels[i].ToString().IndexOf("4") != -1)
                                                                                {
                                                                                       // Setup 4 is also gated by the useSetup4 setting, so
                                                                                       // a "4" label is ignored while it is off.
                                                                                       if(!DrawSwingLevels("Mjr",-1, i ,idx, orgidx ))
                                                                                       {
                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                       }
                                                                                        alerted = true;
                                                                                        break;
                                                                                }
                                                                        
											else if(SupportDpComSys && highLabels[i] == "DP")
											{
											       // "DP" must equal the whole label; a label that
											       // merely contains it does not match here.
											       if(!TryBuildSignal("Mjr",-1,i,idx, orgidx))
											       {
													host.Alert_playSound (alertSoundFile);
											       }
												alerted = true;
												break;
											}
										// A pivot in the window whose label fits no branch still
										// ends the scan, but alerted stays false, so the low and
										// intermediate searches can still run.
										break;
	
									}
								}
							}
						}
						else // simple bar match
						{
							// Without labels, only an exact bar match counts, so idx is already the
							// pivot's offset and is passed on unchanged as the original offset too.
							for(int i=0; i < highBars.Count-1; i++)
							{

								// Exact match only: the clicked bar must be the pivot's own bar.
								if(currentBar + idx == highBars[i])
								{
									ClearHighMarkersAt(i);
									if(SupportSolraRia && highLabels[i].ToString().IndexOf("1") != -1)
									{
									       if(!DrawFibonacciLevels("Mjr",-1, i ,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									} 
									else if(SupportSolraRia && highLabels[i].ToString().IndexOf("2") != -1)
									{
									       if(!DrawHarmonicPattern("Mjr",-1, i ,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									}
                                                                        else if(SupportSolraRia && highLabels[i].ToString().IndexOf("3") != -1)
                                                                        {
                                                                               if(!DrawFibonacciPattern("Mjr",-1, i ,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }
                                                                                alerted = true;
                                                                                break;
                                                                        }
                                                                        else if(SupportSolraRia && useSetup4 && highLabels[i].ToString().IndexOf("4") != -1)
                                                                        {
                                                                               if(!DrawSwingLevels("Mjr",-1, i ,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }
                                                                                alerted = true;
                                                                                break;
                                                                        }

									else if(SupportDpComSys && highLabels[i] == "DP")
									{
									       if(!TryBuildSignal("Mjr",-1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									}
									// Same rule as the labelled path: the first exact match ends
									// the scan even if no label branch fired.
									break;
								}
							}
						}
					}
					

					// Runs only when the high search dispatched nothing.
					if(!alerted)
					{

						if( showLabels2 )
						{
							if (dp_dir == 1)
							{
								// Low-side scan, newest first, stopping before index Count-1.
								for(int i=0; i < lowBars.Count-1; i++)
								{
									if(currentBar + idx > lowBars[i] - labelSize && currentBar + idx < lowBars[i] + labelOffset)
									{
										ClearLowMarkersAt(i);
										int orgidx = idx;
										// Same snap as the high side. For example, currentBar 500,
										// idx -2 and a low at 497 give idx -3, which is the low's
										// offset.
										idx = idx - (currentBar + idx - lowBars[i]);
										
										// The low-side tests use lowLabels and do not
										// require SupportSolraRia.
										if(lowLabels[i].ToString().IndexOf("1") != -1)
										{
										       if(!DrawFibonacciLevels("Mjr",1,i,idx, orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										} 
										else if(lowLabels[i].ToString().IndexOf("2") != -1)
										{
										       if(!DrawHarmonicPattern("Mjr",1,i,idx, orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										}
                                                                                                                                                else if(lowLabels[i].ToString().IndexOf("3") != -1)
                                                                                                                                                {
                                                                                                                                                       if(!DrawFibonacciPattern("Mjr",1,i,idx, orgidx ))
                                                                                                                                                       {
                                                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                                                       }
                                                                                                                                                        alerted = true;
                                                                                                                                                        break;
                                                                                                                                                }

                                                                                                                else if(useSetup4 && lowLabels[i].ToString().IndexOf("4") != -1)
                                                                                                                {
                                                                                                                       if(!DrawSwingLevels("Mjr",1,i,idx, orgidx ))
                                                                                                                       {
                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                       }
                                                                                                                        alerted = true;
                                                                                                                        break;
                                                                                                                }
										else if(lowLabels[i] == "DP")
										{
										       if(!TryBuildSignal("Mjr",1,i,idx, orgidx))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										}
										// A low in the window with an unmatched label stops this
										// loop and leaves alerted false.
										break;
									}
								}
							}
						}
						else // simple bar match
						{
							// Exact-match low search, which runs without a direction test.
							for(int i=0; i < lowBars.Count-1; i++)
							{
								if(currentBar + idx == lowBars[i])
								{
									ClearLowMarkersAt(i);
									if(lowLabels[i].ToString().IndexOf("1") != -1)
									{
									       if(!DrawFibonacciLevels("Mjr",1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }	
										alerted = true;
										break;
									} 
									else if(lowLabels[i].ToString().IndexOf("2") != -1)
									{
									       if(!DrawHarmonicPattern("Mjr",1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }	
										alerted = true;
										break;
									}
                                                                        else if(lowLabels[i].ToString().IndexOf("3") != -1)
                                                                        {
                                                                               if(!DrawFibonacciPattern("Mjr",1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }       
                                                                                alerted = true;
                                                                                break;
                                                                        }
                                                                        else if(useSetup4 && lowLabels[i].ToString().IndexOf("4") != -1)
                                                                        {
                                                                               if(!DrawSwingLevels("Mjr",1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }       
                                                                                alerted = true;
                                                                                break;
                                                                        }

									else if(lowLabels[i] == "DP")
									{
									       if(!TryBuildSignal("Mjr",1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									}
									break;
								}
							}
						}
					}	
				}//if(SupportSolraRia)
	
				// The intermediate search is gated by isEnabled and comes after the major
				// searches, so a major match takes precedence.
				if(isEnabled)
				{
					// INTERMEDAIATE
					if(!alerted)
					{
						if( showLabels2 )
						{
                            WriteLog(3, "wpt: ");

							if (dp_dir == -1)
							{
                                WriteLog(4, "wpt: ");
								// This labelled loop runs through the last index of altHighBars,
								// while the other scans stop before Count-1.
								for(int i=0; i < altHighBars.Count; i++)
								{
									if(currentBar + idx > altHighBars[i] - labelSize && currentBar + idx < altHighBars[i] + labelOffset)
									{
									
										// Alt-high pivots clear through ClearBuyMarkersAt and
										// alt-low ones through ClearSellMarkersAt, indexed like
										// altHighBars and altLowBars.
										ClearBuyMarkersAt(i);
										int orgidx = idx;
										idx = idx = idx - (currentBar + idx - altHighBars[i]);
										// alertLabels is indexed with the alt-high index, so it
										// has to stay in step with altHighBars.
										if(alertLabels[i].IndexOf("1") != -1)
										{
										       if(!DrawFibonacciLevels("Int",-1,i,idx,  orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										} 
										else if(alertLabels[i].IndexOf("2") != -1)
										{
										       if(!DrawHarmonicPattern("Int",-1,i,idx,  orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
										}
                                                                                                                                                else if(alertLabels[i].IndexOf("3") != -1)
                                                                                                                                                {
                                                                                                                                                       // Log entries 6 and 7 bracket this call, so a log
                                                                                                                                                       // shows whether DrawFibonacciPattern returned.
                                                                                                                                                       WriteLog(6, "wpt: " + i.ToString());
                                                                                                                                                       if(!DrawFibonacciPattern("Int",-1,i,idx,  orgidx ))
                                                                                                                                                       {
                                                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                                                       }
                                                                                                                                                        WriteLog(7, "wpt: " + i.ToString());
                                                                                                                                                        
                                                                                                                                                        alerted = true;
                                                                                                                                                        break;
                                                                                                                                                }
                                                                                                                else if(useSetup4 && alertLabels[i].IndexOf("4") != -1)
                                                                                                                {
                                                                                                                       if(!DrawSwingLevels("Int",-1,i,idx,  orgidx ))
                                                                                                                       {
                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                       }
                                                                                                                        alerted = true;
                                                                                                                        break;
                                                                                                                }

                                                                                                                else if(alertLabels[i] == "DP")
										{
										       if(!TryBuildSignal("Int",-1,i,idx,  orgidx))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
                                        }
										// An alt high in the window with an unmatched label stops
										// the loop and leaves alerted false.
										break;
									}
								}
							}
						}
						else // simple bar match
						{
							// Exact-match alt-high search, stopping before Count-1 and testing no
							// direction.
							for(int i=0; i < altHighBars.Count-1; i++)
							{
								if(currentBar + idx == altHighBars[i])
								{
									ClearBuyMarkersAt(i);
									if(alertLabels[i].IndexOf("1") != -1)
									{
									       if(!DrawFibonacciLevels("Int",-1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									} 
									else if(alertLabels[i].IndexOf("2") != -1)
									{
									       if(!DrawHarmonicPattern("Int",-1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
									}
                                                                        else if(alertLabels[i].IndexOf("3") != -1)
                                                                        {
                                                                               if(!DrawFibonacciPattern("Int",-1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }
                                                                                alerted = true;
                                                                                break;
                                                                        }
                                                                        else if(useSetup4 && alertLabels[i].IndexOf("4") != -1)
                                                                        {
                                                                               if(!DrawSwingLevels("Int",-1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }
                                                                                alerted = true;
                                                                                break;
                                                                        }

                                                                        else if(alertLabels[i] == "DP")
									{
									       if(!TryBuildSignal("Int",-1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
                                    }
									break;
								}
							}
						}
					}
					

					if(!alerted)
					{
						if( showLabels2 )
						{
							if (dp_dir == 1)
							{
								// Labelled alt-low search, taken only for dp_dir 1.
								for(int i=0; i < altLowBars.Count-1; i++)
								{
									if(currentBar + idx > altLowBars[i] - labelSize && currentBar + idx < altLowBars[i] + labelOffset)
									{
									
										ClearSellMarkersAt(i);
										int orgidx = idx;
										// Moves idx onto the alt low's own bar, as on the other
										// sides.
										idx = idx - (currentBar + idx - altLowBars[i]);
										if(sellAlertLabels[i].ToString().IndexOf("1") != -1)
										{
										       if(!DrawFibonacciLevels("Int",1,i,idx,  orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }												
											alerted = true;
											break;
										} 
										else if(sellAlertLabels[i].ToString().IndexOf("2") != -1)
										{
										       if(!DrawHarmonicPattern("Int",1,i,idx,  orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }												
											alerted = true;
											break;
										}
                                                                                                                                                else if(sellAlertLabels[i].ToString().IndexOf("3") != -1)
                                                                                                                                                {
                                                                                                                                                       if(!DrawFibonacciPattern("Int",1,i,idx,  orgidx ))
                                                                                                                                                       {
                                                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                                                       }                                                                                                                    
                                                                                                                                                        alerted = true;
                                                                                                                                                        break;
                                                                                                                                                }

                                                                                                                else if(useSetup4 && sellAlertLabels[i].ToString().IndexOf("4") != -1)
                                                                                                                {
                                                                                                                       if(!DrawSwingLevels("Int",1,i,idx,  orgidx ))
                                                                                                                       {
                                                                                                                               host.Alert_playSound (alertSoundFile);
                                                                                                                       }                                                                                            
                                                                                                                        alerted = true;
                                                                                                                        break;
                                                                                                                }

                                                                                                                else if(sellAlertLabels[i] == "DP")
										{
										       if(!TryBuildSignal("Int",1,i,idx, orgidx ))
										       {
												host.Alert_playSound (alertSoundFile);
										       }
											alerted = true;
											break;
                                        }
										break;
									}
								}
							}
						}
						else // simple bar match
						{
							// Exact-match alt-low search, the last chance to dispatch before the
							// closing step.
							for(int i=0; i < altLowBars.Count-1; i++)
							{
								if(currentBar + idx == altLowBars[i])
								{
									ClearSellMarkersAt(i);
									if(sellAlertLabels[i].ToString().IndexOf("1") != -1)
									{
									       if(!DrawFibonacciLevels("Int",1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }											
										alerted = true;
										break;
									} 
									else if(sellAlertLabels[i].ToString().IndexOf("2") != -1)
									{
									       if(!DrawHarmonicPattern("Int",1,i,idx,  idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }											
										alerted = true;
										break;
									}
                                                                        else if(sellAlertLabels[i].ToString().IndexOf("3") != -1)
                                                                        {
                                                                               if(!DrawFibonacciPattern("Int",1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }                                                                               
                                                                                alerted = true;
                                                                                break;
                                                                        }

                                                                        else if(useSetup4 && sellAlertLabels[i].ToString().IndexOf("4") != -1)
                                                                        {
                                                                               if(!DrawSwingLevels("Int",1,i,idx,  idx))
                                                                               {
                                                                                       host.Alert_playSound (alertSoundFile);
                                                                               }                                                                    
                                                                                alerted = true;
                                                                                break;
                                                                        }

                                                                        else if(sellAlertLabels[i] == "DP")
									{
									       if(!TryBuildSignal("Int",1,i,idx, idx))
									       {
											host.Alert_playSound (alertSoundFile);
									       }
										alerted = true;
										break;
                                    }
									break;
								}
							}
						}
					}	
				}

			}

			// Skipped when agenda_flag was true: no fallback sound is played and the WPT mode is
			// left as it is.
			if(!suppressDrawing)
			{
				if(!alerted)
				{
					// Played only when no branch dispatched; trendLabel is what is passed to
					// Alert_playSound.
					host.Alert_playSound (trendLabel);
				}
                        
                                        // When called from onLButtonDown at wptClickStep 2, this
                                        // toggle sees a positive step and disarms WPT mode,
                                        // setting clickMode to 0.
                                        ToggleWptMode(); 
			}
                        
                        // Resetting here means the next trigger starts with drawing allowed unless
                        // its own agenda_flag says otherwise.
                        suppressDrawing = false;
        }
  



                /// <summary>
                /// setting the offsets for animation boxes
                /// </summary>
                private void ShiftLevels(int idx, int visflag)
                {
                        // Four searches run in turn (major highs, major lows, alt highs, alt
                        // lows), each only if the earlier ones found nothing. A match pairs the
                        // pivot at currentBar + idx with an opposite pivot and calls
                        // DrawProfitZone with side -1 for a high or 1 for a low. The opposite
                        // pivot's offset and price come first, then the matched pivot's.
                        bool done = false;

                        if(!done)
                        {
                             for(int i=0; i < highBars.Count-1; i++)
                             {
                                 if(currentBar + idx == highBars[i])
                                 {
                                        int k = 0;
                                         // With previousPivotDirection 1 the low one slot newer
                                         // (i-1) is paired, otherwise the low at the same index.
                                         // For example, i 3 with direction 1 pairs lowBars[2].
                                         if(previousPivotDirection == 1) k = 1;

                                        // Skips the pair when i-k would be -1, which is the newest
                                        // high with k 1; the loop then keeps looking.
                                        if((i-k) >= 0)
                                        {
											// Offsets are currentBar minus the bar, so they are
											// positive for past bars and are negated for
											// DrawProfitZone. For example, currentBar 500 and a
											// high at 490 give 10, passed as -10.
											int xofftmp  =   currentBar - highBars[i];
                                            int mxofftmp =   currentBar - lowBars[i-k];

                                            double mpricetmp = lowPrices[i-k];
                                            double pricetmp  = highPrices[i];
                                            
                                            DrawProfitZone(-1, -mxofftmp, mpricetmp, -xofftmp, pricetmp, visflag );

                                            // done is set, but the loop goes on to the remaining
                                            // indexes; it only keeps the later searches from
                                            // running.
                                            done = true;
                                    }
                                }
                            }
                        }

                        if(!done)
                        {
                             for(int i=0; i < lowBars.Count-1; i++)
                             {
                                 if(currentBar + idx == lowBars[i])
                                 {
                                    
                                        int k = 0;
                                         // Mirror of the high side: with previousPivotDirection -1
                                         // the high one slot newer is paired.
                                         if(previousPivotDirection == -1) k = 1;

                                        if((i-k) >= 0)
                                        {

                                            int xofftmp  =   currentBar - lowBars[i];
                                            int mxofftmp =   currentBar - highBars[i-k];
                                            
                                            double mpricetmp = lowPrices[i];
                                            double pricetmp  = highPrices[i-k];
                                            
                                            // pricetmp here is the paired high and mpricetmp the
                                            // matched low, so the opposite pivot's price still
                                            // comes first.
                                            DrawProfitZone(1, -mxofftmp, pricetmp, -xofftmp, mpricetmp, visflag );

                                            done = true;
                                      }
                                      
                                  }
                              }
                              
                        }


                        if(!done)
                        {
                             // The alt searches start at index 1, so the newest alt pivot does not
                             // match in ShiftLevels.
                             for(int i=1; i < altHighBars.Count-1; i++)
                             {
                                 if(currentBar + idx == altHighBars[i])
                                 {
                                        int k = 0;
                                         // altDirection plays the role previousPivotDirection
                                         // plays for the major lists.
                                         if(altDirection == 1) k = 1;

                                        if((i-k) >= 0)
                                        {

                                            int xofftmp  =   currentBar - altHighBars[i];
                                            int mxofftmp =   currentBar - altLowBars[i-k];
                                            
                                            double mpricetmp = altHighPrices[i];
                                            double pricetmp  = altLowPrices[i-k];
                                            
                                            // mpricetmp here is the alt high and pricetmp the
                                            // paired alt low, keeping the order opposite pivot
                                            // first, matched pivot second.
                                            DrawProfitZone(-1, -mxofftmp, pricetmp, -xofftmp, mpricetmp, visflag );
                                            done = true;
                                    }
                                    
                                }
                            }
                        }

                        if(!done)
                        {
                            for(int i=1; i < altLowBars.Count-1; i++)
                            {
                                if(currentBar + idx == altLowBars[i])
                                {
                                    int k = 0;
                                    // With altDirection -1 the alt high one slot newer is paired
                                    // with the matched alt low.
                                    if(altDirection == -1) k = 1;

                                    if((i-k) >= 0)
                                    {
                                        int xofftmp =    currentBar - altLowBars[i];
                                        int mxofftmp =   currentBar - altHighBars[i-k];
                                        
                                        double mpricetmp = altHighPrices[i-k];
                                        double pricetmp =  altLowPrices[i];
                                        
                                        DrawProfitZone(1, -mxofftmp, mpricetmp, -xofftmp, pricetmp, visflag );

                                        done = true;
                                    }
                                }
                            }
                        }
                }
                
                        /// <summary>
                        /// NinjaTrader Chart Window mouse event
                        /// </summary>
                        /// <param name="barIndex"></param>
                        /// <param name="yValue"></param>
                        public void onLButtonDown(int barIndex, double yValue)
                        {

                                // clickMode selects the click mode: 1 places entry, stop and
                                // target; 2 triggers on a pivot; 3 draws a zone. Any other value
                                // ignores clicks.
                                WriteLog(0,"onLButtonDown: " + barIndex.ToString() + " " + yValue.ToString() );

                                // Mode 1 acts on the step left by the previous release. Step 1
                                // does nothing on press, step 2 sets the entry band, step 3 the
                                // stops and step 4 the target.
                                if (clickMode == 1)
                                {
                                        if(targetClickStep == 2)
                                        {
                                                // Bands sit one scaled buffer beyond the bar's
                                                // range. For example, high 100, low 99, entryBuffer
                                                // 0.25 and pivotMultiplier 1 give 100.25 and 98.75.
                                                upperBand = RoundToTick(host.GetHigh(barIndex)+((entryBuffer)*pivotMultiplier));
                                                lowerBand = RoundToTick(host.GetLow(barIndex)-((entryBuffer)*pivotMultiplier));
                                                zoneWidth = barIndex;
                                        }
                                        else
                                        if(targetClickStep == 3)
                                        {
                                                // Stops use the same offset on the stop bar: the
                                                // short stop above its high and the long stop below
                                                // its low.
                                                shortStopPrice = RoundToTick(host.GetHigh(barIndex) + ((entryBuffer) * pivotMultiplier));
                                                longStopPrice = RoundToTick(host.GetLow(barIndex) - ((entryBuffer) * pivotMultiplier));
                                                stopBar = barIndex;
                                        }
                                        else
                                        if(targetClickStep == 4)
                                        {
                                                // The target bar's high and low are stored as they
                                                // are, while the target price comes from the click
                                                // height rounded to the tick.
                                                targetRangeHigh = host.GetHigh(barIndex);
                                                targetRangeLow = host.GetLow(barIndex);
                                                targetBar = barIndex;
                                                targetPrice = RoundToTick(yValue);

                                                // All three line sets are drawn only while
                                                // runCounter is below 1.
                                                if(runCounter < 1)
                                                {
                                                        DrawEntryLines();

                                                        DrawStopLines();

                                                        DrawTargetLines();
                                                }

                                                // targetClickStep is 4 here, so the toggle disarms
                                                // mode 1 and sets clickMode to 0.
                                                ToggleMainMode();
                                        }
                                }
                                else
                                if (clickMode == 2)
                                {
                                        // Set again below only when slot 1 is filled.
                                        bool shdTrig = true;
                                        // Mode 2 acts only at step 2, that is, after the first
                                        // chart click in this mode has been released.
                                        if (wptClickStep == 2)
                                        {

                                                // GetCandleSignal supplies the direction that
                                                // selects high or low pivots. agenda_flag false lets
                                                // ProcessDpTrigger toggle WPT mode off before
                                                // control returns here.
                                                ProcessDpTrigger(barIndex, yValue, false, GetCandleSignal(barIndex));

                                                // Only a DP(c) match fills slot 1, so bands, stops
                                                // and target are computed only in that case.
                                                if (levels[1] != null)
                                                {
                                                        int aXBarIdx = barIndex;
                                                        // Stops are read from the bar at pivotCountA, the
                                                        // offset ProcessDpTrigger stored, while stopBar and
                                                        // targetBar record the clicked bar.
                                                        int aYBarIdx = pivotCountA;

                                                        upperBand = RoundToTick(host.GetHigh(aXBarIdx) + ((entryBuffer) * pivotMultiplier));
                                                        lowerBand = RoundToTick(host.GetLow(aXBarIdx) - ((entryBuffer) * pivotMultiplier));
                                                        zoneWidth = aXBarIdx;

                                                        shortStopPrice = RoundToTick(host.GetHigh(aYBarIdx) + ((entryBuffer) * pivotMultiplier));
                                                        longStopPrice = RoundToTick(host.GetLow(aYBarIdx) - ((entryBuffer) * pivotMultiplier));
                                                        stopBar = aXBarIdx;

                                                        targetRangeHigh = host.GetHigh(barIndex);
                                                        targetRangeLow = host.GetLow(barIndex);
                                                        targetBar = aXBarIdx;

                                                        // pivotCountB 1 picks the upper side for the
                                                        // fallback target; any other value picks the lower
                                                        // side.
                                                        if (pivotCountB == 1)
                                                        {
                                                                shdTrig = true;
                                                        }
                                                        else
                                                        {
                                                                shdTrig = false;
                                                        }

                                                        // When slot 4 holds a band, the target is its lower
                                                        // edge for direction 1 and its upper edge otherwise,
                                                        // rounded to the tick.
                                                        if (levels[4] != null)
                                                        {
                                                                double rlp_trigger;
                                                                if (shdTrig)
                                                                {
                                                                        rlp_trigger = levels[4].lower;
                                                                }
                                                                else
                                                                {
                                                                        rlp_trigger = levels[4].upper;
                                                                }
                                                                targetPrice = RoundToTick(rlp_trigger);

                                                        }
                                                        else
                                                        {
                                                                // Without slot 4, the target sits 10 buffers beyond
                                                                // the outer band. For example, upperBand 100.25,
                                                                // shortStopPrice 100.50 and entryBuffer 0.25 give
                                                                // 103.00. No tick rounding is applied here.
                                                                if (shdTrig)
                                                                {
                                                                        targetPrice = Math.Max(upperBand, shortStopPrice) + (10 * entryBuffer);
                                                                }
                                                                else
                                                                {
                                                                        targetPrice = Math.Min(lowerBand, longStopPrice) - (10 * entryBuffer);
                                                                }

                                                        }

                                                        DrawEntryLines();

                                                        DrawStopLines();

                                                        // Target lines are drawn only when slot 4 holds a
                                                        // band, even though a fallback target price has been
                                                        // stored.
                                                        if (levels[4] != null)
                                                        {
                                                                DrawTargetLines();
                                                        }

                                                }

                                        }

                                }
                                else if (clickMode == 3)
                                {
                                        // Mode 3 acts only at step 2, after the first click has
                                        // been released.
                                        if (dpClickStep == 2)
                                        {
                                                suppressDrawing = false;
                                                // barIndex is used as an offset here, so a pivot
                                                // matches when currentBar + barIndex equals its bar.
                                                ShiftLevels(barIndex, 0);

                                                // dpClickStep is 2 here, so the toggle disarms mode
                                                // 3.
                                                ToggleDpMode();
                                        }
                                }
                        } 
        /// <summary>
        /// NinjaTrader Chart Window mouse event
        /// </summary>
        /// <param name="barIndex"></param>
        /// <param name="yValue"></param>
        public void onLButtonUp(int barIndex, double yValue)
        {

                // Release advances the active mode's step: mode 1 goes from 1 to 2, 3 and 4, while
                // modes 2 and 3 go from 1 to 2. Because presses act on the step left by the
                // previous release, the first chart click after arming only advances the step.
                if (clickMode == 1)
                {
                        if(targetClickStep == 1)
                        {
                                targetClickStep = 2;
                        } else
                        if(targetClickStep == 2)
                        {
                                targetClickStep = 3;
                        } else
                        if(targetClickStep == 3)
                        {
                                // Step 4 is not advanced further; ToggleMainMode resets it after
                                // the target press.
                                targetClickStep = 4;
                        }
                }
                else
                if (clickMode == 2)
                {
                        if(wptClickStep == 1)
                        {
                                wptClickStep = 2;
                        }
                }
                else
                if (clickMode == 3)
                {
                        if(dpClickStep == 1)
                        {
                                dpClickStep = 2;
                        }
                }
        }


                   
                // BUTTONS (EYES UI SWITCH)
                // ====================================================================
                // ====================================================================
 
        /// <summary>
        /// Ny animation switch
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_RRsw( int nButtonPressed )
        {
            // Only the value 100 is acted on; any other value leaves the mode as it is.
            if(nButtonPressed == 100)
            {
                ToggleMainMode();
            }
        }
        
        // ///////////////////////////////////////////////
        private void ToggleMainMode()
        {
            // Each toggle alternates between armed and off. clickMode is shared, so arming one
            // mode replaces the others without resetting their steps.
            if(targetClickStep <= 0)
            {
                    // Arming sets the step to 1, so the next chart release moves it to 2, ready
                    // for the entry press.
                    targetClickStep = 1;
                    clickMode = 1;
            }
            else
            {
                    targetClickStep = 0;
                    clickMode = 0;
            }
        }
        // ///////////////////////////////////////////////

        /// <summary>
        /// Ny animation clear
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_RRclr( int nButtonPressed )
        {
            // Sets clickMode to 0 but leaves targetClickStep as it was, so if the step is
            // positive, the next BN_RRsw turns it to 0 instead of arming.
            if(nButtonPressed == 100)
            {
                        // clear all
                        clickMode = 0;
                        RemoveLines();
            }
        }
 
        /// <summary>
        /// Chevron animation switch
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_WPTsw( int nButtonPressed )
        {

            // Logged before the button code is checked, so every press is recorded.
            WriteLog(0,"BN_WPTsw");
            
            if(nButtonPressed == 100)
            {
                ToggleWptMode();
            }
        }
        // ///////////////////////////////////////////////
        private void ToggleWptMode()
        {

            WriteLog(0,"BN_WPTtogsw");

            // A step of 0 or below means disarmed, so the toggle arms mode 2. Any positive step,
            // including 2 after a press, disarms it.
            if(wptClickStep <= 0)
            {
                    wptClickStep = 1;
                    clickMode = 2;
            }
            else
            {
                    wptClickStep = 0;
                    clickMode = 0;
            }
        }
        // ///////////////////////////////////////////////
 
        /// <summary>
        /// Chevron animation clear
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_WPTclr( int nButtonPressed )
        {
            // Sets clickMode to 0 but leaves wptClickStep as it was, so a positive step makes the
            // next BN_WPTsw disarm instead of arm.
            if(nButtonPressed == 100)
            {
                        // clear all
                        clickMode = 0;
                        ResetIndicators();
            }
        }


 
        /// <summary>
        /// General animatino switch
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_DPsw( int nButtonPressed )
        {
            // Only the value 100 toggles mode 3.
            if(nButtonPressed == 100)
            {
                ToggleDpMode();
            }
        }
        // ///////////////////////////////////////////////
        private void ToggleDpMode()
        {
            // Same toggle rule as the other modes: a step of 0 or below arms mode 3, any positive
            // step disarms it.
            if(dpClickStep <= 0)
            {
                    dpClickStep = 1;
                    clickMode = 3;
            }
            else
            {
                    dpClickStep = 0;
                    clickMode = 0;
            }
        }
        // ///////////////////////////////////////////////
 
        /// <summary>
        /// General animation clear
        /// </summary>
        /// <param name="nButtonPressed"></param>
        public void BN_DPclr( int nButtonPressed )
        {
            // Unlike the other clear buttons, this one also resets dpClickStep, so the next
            // BN_DPsw arms mode 3 straight away.
            if(nButtonPressed == 100)
            {
                        // clear all
                        clickMode = 0;
                        RemoveRectangles();
                        dpClickStep = 0;
                        clickMode = 0;
            }
        }


		/// <summary>
		/// Hands the value straight to RoundToTick, so both give the same result.
		/// </summary>
		private double NormalizeToTick(double pd)
		{
			// snap to increments
			return RoundToTick(pd);
		}

        // ///////////////////////////////////////////////
        private System.Drawing.Color GetSignalColor()
        {
	       	// rocker
            	maxPivotBars *= -1;

            	// Each call flips maxPivotBars before testing it, so from the starting value 1
            	// successive calls return downColor, upColor, downColor and so on.
            	if( maxPivotBars == 1)
                	return upColor;
                else
                	return downColor;
        }

        // ///////////////////////////////////////////////
        private string GetTradingDisclaimer()
        {
            // Fixed disclaimer text, built by concatenation and returned unchanged on every call.
            string tmp  =  "Trade at your own risk. The information provided here is of the nature of a general comment only and neither ";
                    tmp += "purports nor intends to be, specific trading advice. It has been prepared without regard to any particular person's ";
                    tmp += "investment objectives, financial situation and particular needs. Information should not be considered as an offer or ";
                    tmp += "enticement to buy, sell or trade. You should seek appropriate advice from your broker, or licensed investment advisor, ";
                    tmp += "before taking any action. Past performance does not guarantee future results. Simulated performance results contain ";
                    tmp += "inherent limitations.";
                    
                    return tmp;
        }
        
        // ///////////////////////////////////////////////
        private string GetPerformanceDisclaimer()
        {
            // Second fixed disclaimer, built the same way; no field is read.
            string tmp  = "Unlike actual performance records the results may under or over compensate for such factors such ";
                    tmp += "as lack of liquidity. No representation is being made that any account will or is likely to achieve profits or losses ";
                    tmp += "to those shown. By purchasing the brararen program, you acknowledge and accept that all trading decisions are your own ";
                    tmp += "sole responsibility, and brararen Ltd, brararen.com or anybody associated with brararen Ltd including ";
                    tmp += "J. R. Doe and M. K. Roe cannot be held responsible for any losses that are incurred as a result. ";
                    
                    return tmp;
        }

        // ///////////////////////////////////////////////
        private string GetRegulatoryDisclaimer()
        {
            // Third fixed disclaimer, returned as a single string built from constant pieces.
            string tmp  = "U.S. Government Required Disclaimer - Commodity Futures Trading Commission Futures and Options trading has large potential "; 
                    tmp += "rewards, but also large potential risk. You must be aware of the risks and be willing to accept them in order to invest in ";
                    tmp += "the futures and options markets. Don't trade with money you can't afford to lose. This is neither a solicitation nor an offer ";
                    tmp += "to Buy/Sell futures, stocks or options on the same. No representation is being made that any account will or is likely to ";
                    tmp += "achieve profits or losses similar to those discussed on this web site. The past performance of any trading system or methodology ";
                    tmp += "is not necessarily indicative of future results.";
                    
                    return tmp;
        }
        // ///////////////////////////////////////////////
	}

}
