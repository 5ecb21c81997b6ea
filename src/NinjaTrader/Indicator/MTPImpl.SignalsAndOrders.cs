/*
 * Turns stored pivot history into chart zones, trend lines, alerts, entry decisions and verdicts
 * on five-point setups for the MTPImpl indicator. TryBuildSignal reads pivot prices and bars for
 * the "Int" or "Mjr" level, draws a profit zone and rotates the shared levels array, while
 * DrawZone records each drawn band into that same array. EvaluateEntry compares bullTrigger and
 * bearTrigger against recent bar highs and lows, then acts through OpenOrder, CloseOrder,
 * ReduceOrder and ExitPartial, which only route by level name to pivot-array updaters, and through
 * DispatchSignal, which runs pattern checks and draws the level's trend line. ValidatePatternOne,
 * Two and Three test a TSObject's price ordering, leg ratio and bar spacing, then finish with
 * ValidateSetup's moving-average trend filter; ValidateMomentum tests the setup against
 * secondarySeries instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace NinjaTrader.Indicator
{
	public partial class MTPImpl
	{
		/// <summary>
		/// Returns false for a direction other than 1 or -1, or when any of the four pivot prices
		/// it reads is NaN. Otherwise it draws a zone from the pivot to its opposing swing, moves
		/// levels[1] into levels[4], and shifts the remaining levels to the next pivot's bar. A
		/// level other than "Int" or "Mjr" reads nothing, so the prices and bars stay 0 and the
		/// method still draws and shifts.
		/// </summary>
		private bool TryBuildSignal(string level, int direction, int index, int zoneId, int bar)
		{
			// Zero defaults only last when the level name matches neither branch; every matched
			// branch overwrites all of them.
			double nextOpposingPrice = 0, nextPivotPrice = 0, opposingPrice = 0, pivotPrice = 0;
			int nextPivotBar = 0, opposingBar = 0, pivotBar = 0;
			int shift;

			// A long signal uses a low as the pivot, pairs it with a high as the opposing swing,
			// and takes the next low and high one slot further along the arrays.
			if (direction == 1) {
				if (level == "Int") {
					// When the intermediate trend already points up, the opposing high is read one
					// slot further along. For example, with index 0 and altDirection 1 the code
					// reads altHighPrices[1] and altHighPrices[2], so the arrays must hold at
					// least index + 3 entries.
					shift = 0;
					if (altDirection == 1)
						shift = 1;
					pivotPrice = altLowPrices[index];
					pivotBar = altLowBars[index];
					opposingPrice = altHighPrices[index + shift];
					opposingBar = altHighBars[index + shift];
					nextPivotPrice = altLowPrices[index + 1];
					nextPivotBar = altLowBars[index + 1];
					nextOpposingPrice = altHighPrices[index + shift + 1];
					// Only the prices are NaN-checked; the bar values are used as they are.
					if (double.IsNaN(pivotPrice) || double.IsNaN(opposingPrice) || double.IsNaN(nextPivotPrice) || double.IsNaN(nextOpposingPrice))
						return false;
				}
				else if (level == "Mjr") {
					shift = 0;
					// The major level picks its shift from previousPivotDirection rather than
					// altDirection, but otherwise repeats the intermediate logic on the major
					// arrays.
					if (previousPivotDirection == 1)
						shift = 1;
					pivotPrice = lowPrices[index];
					pivotBar = lowBars[index];
					opposingPrice = highPrices[index + shift];
					opposingBar = highBars[index + shift];
					nextPivotPrice = lowPrices[index + 1];
					nextPivotBar = lowBars[index + 1];
					nextOpposingPrice = highPrices[index + shift + 1];
					if (double.IsNaN(pivotPrice) || double.IsNaN(opposingPrice) || double.IsNaN(nextPivotPrice) || double.IsNaN(nextOpposingPrice))
						return false;
				}
			}
			else if (direction == -1) {
				// A short signal mirrors the long case: a high is the pivot and lows are the
				// opposing swings, with the shift applied when the trend already points down.
				if (level == "Int") {
					shift = 0;
					if (altDirection == -1)
						shift = 1;
					pivotPrice = altHighPrices[index];
					pivotBar = altHighBars[index];
					opposingPrice = altLowPrices[index + shift];
					opposingBar = altLowBars[index + shift];
					nextPivotPrice = altHighPrices[index + 1];
					nextPivotBar = altHighBars[index + 1];
					nextOpposingPrice = altLowPrices[index + shift + 1];
					if (double.IsNaN(pivotPrice) || double.IsNaN(opposingPrice) || double.IsNaN(nextPivotPrice) || double.IsNaN(nextOpposingPrice))
						return false;
				}
				else if (level == "Mjr") {
					shift = 0;
					if (previousPivotDirection == -1)
						shift = 1;
					pivotPrice = highPrices[index];
					pivotBar = highBars[index];
					opposingPrice = lowPrices[index + shift];
					opposingBar = lowBars[index + shift];
					nextPivotPrice = highPrices[index + 1];
					nextPivotBar = highBars[index + 1];
					nextOpposingPrice = lowPrices[index + shift + 1];
					if (double.IsNaN(pivotPrice) || double.IsNaN(opposingPrice) || double.IsNaN(nextPivotPrice) || double.IsNaN(nextOpposingPrice))
						return false;
				}
			}
			else
				return false;
			// The zone takes the opposite sign of the signal direction, and bar numbers become
			// offsets relative to BarCount. For example, pivotBar 95 with BarCount 100 gives -5.
			DrawProfitZone(-1 * direction, pivotBar - BarCount, pivotPrice, opposingBar - BarCount, opposingPrice, zoneId);

			// The band in slot 1 is kept in slot 4 before slot 1 is cleared, because the debug
			// block below reads levels[4] for the stop price.
			levels[4] = levels[1];
			levels[1] = null;

			ShiftLevels(nextPivotBar - BarCount, zoneId);

			// Only debug level 2 builds a trade report; level 1 is used for the text logs in the
			// pattern validators.
			if (enableDebugLog == 2) {
				double stopLossPrice = double.NaN;
				double targetProfitPrice;
				if (direction > 0) {
					// For a long, the target is the bar high plus entryBuffer times
					// pivotMultiplier, rounded to tick. For example, a high of 100.00 with buffer
					// 2 and multiplier 0.25 gives 100.50.
					targetProfitPrice = RoundToTick(host.GetHigh(bar)
						+ entryBuffer * pivotMultiplier);
					// The stop price stays NaN when no band was saved in slot 4.
					if (levels[4] != null)
						stopLossPrice = RoundToTick(levels[4].lower);
				}
				else {
					targetProfitPrice = RoundToTick(host.GetLow(bar)
						- entryBuffer * pivotMultiplier);
					if (levels[4] != null)
						stopLossPrice = RoundToTick(levels[4].upper);
				}
				double cutlossPrice, pricePoint;
				if (direction > 0) {
					// For a long, the price point sits below whichever is lower, the pivot or the
					// bar low. For example, pivot 98 and low 99 with a 0.5 buffer give 97.5.
					cutlossPrice = Math.Min(pivotPrice, host.GetLow(bar));
					pricePoint = RoundToTick(cutlossPrice
						- entryBuffer * pivotMultiplier);
				}
				else {
					double highestPrice = Math.Max(pivotPrice, host.GetHigh(bar));
					pricePoint = RoundToTick(highestPrice
						+ entryBuffer * pivotMultiplier);
				}

				AddTradeReport(bar, "DP", direction, targetProfitPrice, pricePoint, 
					stopLossPrice, double.NaN, double.NaN, double.NaN);
			}

			return true;
		}


		/// <summary>
		/// Returns the candidate nearest to target, scanning left to right. A later candidate
		/// replaces the current one only when it is not NaN and strictly closer, so ties keep the
		/// earlier value; for example, target 10 with 8 and 12 returns 8. The first candidate is
		/// never NaN-checked: if it is NaN, its distance is NaN, every later comparison is false,
		/// and NaN is returned.
		/// </summary>
		private double NearestValue(double target, double first, double second, double third, double fourth, double fifth, double sixth, double seventh)
		{
			double[] candidates = new double[] {
				first,
				second,
				third,
				fourth,
				fifth,
				sixth,
				seventh
			};
			double[] distances = new double[] {
				Math.Abs(target - first),
				Math.Abs(target - second),
				Math.Abs(target - third),
				Math.Abs(target - fourth),
				Math.Abs(target - fifth),
				Math.Abs(target - sixth),
				Math.Abs(target - seventh)
			};
			double nearest = candidates[0];
			double smallestDistance = distances[0];
			for (int i = 1; i < 7; i++) {
				if (!double.IsNaN(candidates[i]) && distances[i] < smallestDistance) {
					smallestDistance = distances[i];
					nearest = candidates[i];
				}
			}
			return nearest;
		}

		/// <summary>
		/// Draws the rectangle unless drawing is suppressed. Separately, it stores the band in
		/// levels[slot] for slots 1 through levels.Length - 1; slot 0 and out-of-range slots are
		/// drawn but never stored.
		/// </summary>
		private void DrawZone(int slot, int startBar, double startPrice, int endBar, double endPrice, Color color, int width,
			int pivotCount)
		{
			if (!suppressDrawing)
			{
				// The counter is incremented before use, so each rectangle gets a new numeric tag
				// string. RemoveZone deletes rectangles by a tag made the same way, from a
				// number's ToString.
				volumeLimit++;
				host.DrawRectangle(startBar, startPrice, endBar, endPrice, color, width, volumeLimit
					.ToString());
			}

			if (slot > 0 && slot < levels.Length)
			{
				MTPImpl.PriceBand band = new MTPImpl.PriceBand();
				// Upper and lower are sorted here, so callers may pass the start and end prices in
				// either order.
				band.upper = Math.Max(startPrice, endPrice);
				band.lower = Math.Min(startPrice, endPrice);

				// A band is marked only when it is drawn in exactly downColor.
				band.isMarked = color == downColor;
				levels[slot] = band;
				pivotCountA = pivotCount;
			}
		}

		/// <summary>
		/// Buy and sell markers are cleared only while isEnabled is set, and high and low markers
		/// only when at least one side is shown.
		/// </summary>
		private void ResetIndicators()
		{
			if (isEnabled)
			{
				ClearBuyMarkers();
				ClearSellMarkers();
			}

			if (showHighSide || showLowSide)
			{
				ClearHighMarkers();
				ClearLowMarkers();
			}
		}

		/// <summary>
		/// A zoneId of zero or below is ignored, as are all removals while drawing is suppressed.
		/// </summary>
		private void RemoveZone(int zoneId)
		{
			if (zoneId > 0 && !suppressDrawing)
			{
				host.RemoveRectangle(zoneId.ToString()
					);
			}
		}

		/// <summary>
		/// The chart interval is appended to the text. Direction 1 gets a light-blue background and
		/// -1 orange-red; any other direction adds no alert.
		/// </summary>
		private void SendAlert(string text, int direction)
		{
			String message = text + " intv:" + host.GetInterval();
			if (direction == 1)
				host.Alert_addToList(host.GetSymbol(), message, System.Drawing
					.Color.Black, System.Drawing.Color.LightBlue);
			if (direction == -1)
				host.Alert_addToList(host.GetSymbol(), message, System.Drawing
					.Color.Black, System.Drawing.Color.OrangeRed);
			return;
		}


		/// <summary>
		/// Shows the box at most once, because it sets isRecalculating. Later calls stay silent for
		/// as long as that flag remains true.
		/// </summary>
		private void ShowWarning(string text)
		{
			if (!isRecalculating)
			{
				MessageBox.Show(text, "BraraRen");
				isRecalculating = true;
			}
		}

		/// <summary>
		/// Returns 1 when bearTrigger is at or above the high of every bar at offsets -2 through
		/// -(barsBack + 1), and returns 0 at the first higher bar. For example, barsBack 3 checks
		/// offsets -2, -3 and -4. A barsBack of zero or below checks nothing and returns 1.
		/// </summary>
		private int CheckHighsBelowLimit(int barsBack)
		{
			for (int i = 2; i < barsBack + 2; i++)
			{
				if (bearTrigger < host.GetHigh(-i))
					return 0;
			}
			return 1;
		}

		/// <summary>
		/// Mirror of CheckHighsBelowLimit. It returns 1 only when bullTrigger is at or below the
		/// low of every bar at offsets -2 through -(barsBack + 1).
		/// </summary>
		private int CheckLowsAboveLimit(int barsBack)
		{
			for (int i = 2; i < barsBack + 2; i++) {
				if (bullTrigger > host.GetLow(-i))
					return 0;
			}
			return 1;
		}

		/// <summary>
		/// Draws a red width-1 line across the latest minor swing, from low to high when
		/// altPendingSide is 1 and from high to low when it is -1. The start offset is the bar gap
		/// between the two swing points plus offset. For example, high index 105, low index 100 and
		/// offset 1 give start -6 and end -1.
		/// </summary>
		private void DrawMnrMarker(int offset)
		{
			if (showMnrTrend)
			{
				if (altPendingSide == 1 && !double.IsNaN(altLows[0]))
					DrawLineIfVisible(-(altHighBarIndexes[0] - altLowBarIndexes[0]) - offset,
						altLows[0], -offset, altHighs[0], 100, 1, System.Drawing.Color
						.Red
						, mnrLineCounter.ToString())
						;
				else if (altPendingSide == -1 && !double.IsNaN(altHighs[0]))
					DrawLineIfVisible(-(altLowBarIndexes[0] - altHighBarIndexes[0]) - offset,
						altHighs[0], -offset, altLows[0], 100, 1, System.Drawing.Color
						.Red
						, mnrLineCounter.ToString())
						;
			}
		}

		/// <summary>
		/// Same construction as the minor marker, but in blue, driven by altDirection and the
		/// intermediate price and bar arrays.
		/// </summary>
		private void DrawIntMarker(int offset)
		{
			if (showIntTrend)
			{
				if (altDirection == 1 && !double.IsNaN(altLowPrices[0]))
					DrawLineIfVisible(-(altHighBars[0] - altLowBars[0]) - offset,
						altLowPrices[0], -offset, altHighPrices[0], 100, 1, Color.Blue
						, intLineCounter.ToString())
						;
				else if (altDirection == -1 && !double.IsNaN(altHighPrices[0]))
					DrawLineIfVisible(-(altLowBars[0] - altHighBars[0]) - offset,
						altHighPrices[0], -offset, altLowPrices[0], 100, 1, Color.Blue
						, intLineCounter.ToString())
						;
			}
		}

		/// <summary>
		/// Same construction again for the major level: black, width 2, driven by
		/// previousPivotDirection and the major arrays.
		/// </summary>
		private void DrawMjrMarker(int offset)
		{
			if (showMjrTrend)
			{
				if (previousPivotDirection == 1 && !double.IsNaN(lowPrices[0]))
					DrawLineIfVisible(-(highBars[0] - lowBars[0]) - offset,
						lowPrices[0], -offset, highPrices[0], 100, 2
						, Color.Black
						, mjrLineCounter.ToString())
						;
				else if (previousPivotDirection == -1 && !double.IsNaN(highPrices[0]))
					DrawLineIfVisible(-(lowBars[0] - highBars[0]) - offset,
						highPrices[0], -offset, lowPrices[0], 100, 2
						, Color.Black
						, mjrLineCounter.ToString())
						;
			}
		}

		private int DefaultResult()
		{
			return 0;
		}

		/// <summary>
		/// The marker offset is the absolute direction, so 1 and -1 both draw at offset 1, while
		/// the pattern checks still receive the signed direction. "Mnr" runs no pattern check, and
		/// an unknown level does nothing.
		/// </summary>
		private void DispatchSignal(string level, int direction)
		{
			if (level == "Mnr")
			{
				DrawMnrMarker(System.Math.Abs(direction));
			}
			else if (level == "Int")
			{
				CheckIntPatterns(direction);
				DrawIntMarker(System.Math.Abs(direction));
			}
			else if (level == "Mjr")
			{
				CheckPatterns(direction);
				DrawMjrMarker(System.Math.Abs(direction));
			}
		}

		/// <summary>
		/// Returns -1, 0 or 1 after calling the order helpers in level-specific sequences. Side 1
		/// and side -1 first check whether the larger-level pivot is more recent than this level's
		/// pivot. Failing that, they scan recent bars against the triggers and compare the opposite
		/// trigger with the stored entry price. Any other side value runs the breakout checks,
		/// which only call CloseOrder or OpenOrder and always return 0.
		/// </summary>
		private int EvaluateEntry(string level, int side, int barsBack, int buyBar, double buyPrice, int sellBar,
			double sellPrice)
		{
			if (side == 1)
			{
				// The intermediate long is overridden when the major trend points up and the
				// latest major low is on a later bar than the latest intermediate low.
				if (level == "Int" && previousPivotDirection == 1 && lowBars[0] > altLowBars[0])
				{
					OpenOrder(level, 1);
					DispatchSignal(level, -1);
					CloseOrder(level, 1);
					return -1;
				}
				else if (level == "Mnr" && altDirection == 1 && altLowBars[0] > altLowBarIndexes[0])
				{
					OpenOrder(level, 1);
					DispatchSignal(level, -1);
					CloseOrder(level, 1);
					return -1;
				}
				else
				{
					bool noNewLow = true;
					// This scan starts at offset -1 and covers barsBack + 1 bars, one more recent
					// bar than CheckLowsAboveLimit examines.
					for (int i = 1; i < (barsBack + 2); i++)
					{
						if (bullTrigger > host.GetLow(-i))
						{
							noNewLow = false;
						}
					}

					if (noNewLow)
					{
						if (bearTrigger >= buyPrice)
						{
							// The branch depends on how long the buy has been held. For example,
							// with currentBar 50, buyBar 45 and barsBack 3, 49 > 48, so the
							// held-long sequence runs and returns 1.
							if (currentBar - 1 > buyBar + barsBack)
							{
								OpenOrder(level, 1);
								DispatchSignal(level, -1);
								CloseOrder(level, 1);
								return 1;
							}
							else
							{
								ReduceOrder(level, 1);
								DispatchSignal(level, 1);
								OpenOrder(level, 1);
								return -1;
							}
						}
						else
						{
							OpenOrder(level, 1);
							return -1;
						}
					}
					else
					{
						// When a recent low broke bullTrigger and bearTrigger is below buyPrice,
						// nothing is called and the method falls through to return 0.
						if (bearTrigger >= buyPrice)
						{
							ReduceOrder(level, 1);
							return 1;
						}
					}
				}
			}
			else if (side == -1)
			{
				if (level == "Int" && previousPivotDirection == -1 && highBars[0] > altHighBars[0])
				{
					CloseOrder(level, 1);
					DispatchSignal(level, 1);
					OpenOrder(level, 1);
					return -1;
				}
				else if (level == "Mnr" && altDirection == -1 && altHighBars[0] > altHighBarIndexes[0])
				{
					CloseOrder(level, 1);
					DispatchSignal(level, 1);
					OpenOrder(level, 1);
					return -1;
				}
				else
				{
					// Mirror of the long scan: it looks for any of the last barsBack + 1 highs
					// above bearTrigger.
					bool noNewHigh = true;
					for (int i = 1; i < (barsBack + 2); i++)
					{
						if (bearTrigger < host.GetHigh(-i))
						{
							noNewHigh = false;
						}
					}

					if (noNewHigh)
					{
						if (bullTrigger <= sellPrice)
						{
							// Uses the same held-too-long test as the long side, measured from
							// sellBar.
							if (currentBar - 1 > sellBar + barsBack)
							{
								CloseOrder(level, 1);
								DispatchSignal(level, 1);
								OpenOrder(level, 1);
								return -1;
							}
							else
							{
								ExitPartial(level, 1);
								DispatchSignal(level, -1);
								CloseOrder(level, 1);
								return 1;
							}
						}
						else
						{
							CloseOrder(level, 1);
							return 1;
						}
					}
					else
					{
						if (bullTrigger <= sellPrice)
						{
							if (BarCount == 1069)
							{
								pivotStage = 67;
							}
							ExitPartial(level, 1);
							return -1;
						}
					}
				}
			}
			else
			{
				// Needs at least 2 * barsBack + 2 bars; for example, barsBack 3 requires
				// currentBar 8.
				if ((currentBar) < 2 * barsBack + 2)
					return 0;
				// The high check runs first, so when both checks hold, only CloseOrder runs.
				if (CheckHighsBelowLimit(barsBack) > 0)
				{
					CloseOrder(level, 1);
					return 0;
				}
				if (CheckLowsAboveLimit(barsBack) > 0)
				{
					OpenOrder(level, 1);
					return 0;
				}
			}

			return 0;
		}

		/// <summary>
		/// CloseOrder and OpenOrder push a new high or low entry for the level, while ReduceOrder
		/// and ExitPartial update the existing one. Unknown level names are ignored by all four.
		/// </summary>
		private void CloseOrder(string level, int count)
		{
			if (level == "Mnr")
				PushAltHighEntry(count);
			else if (level == "Int")
				PushHighEntry(count);
			else if (level == "Mjr")
				ShiftHighSide(count);
		}

		/// <summary>
		/// Updates the high side for the level: alternate high entry, high entry, or high bar for
		/// "Mjr".
		/// </summary>
		private void ReduceOrder(string level, int count)
		{
			if (level == "Mnr")
				UpdateAltHighEntry(count);
			else if (level == "Int")
				UpdateHighEntry(count);
			else if (level == "Mjr")
				SetHighBar(count);
		}

		/// <summary>
		/// Pushes onto the low side: alternate low entry for "Mnr", low entry for "Int", and a
		/// low-side shift for "Mjr".
		/// </summary>
		private void OpenOrder(string level, int count)
		{
			if (level == "Mnr")
				PushAltLowEntry(count);
			else if (level == "Int")
				PushLowEntry(count);
			else if (level == "Mjr")
				ShiftLowSide(count);
		}

		/// <summary>
		/// Updates the low side, mirroring ReduceOrder.
		/// </summary>
		private void ExitPartial(string level, int count)
		{
			if (level == "Mnr")
				UpdateAltLowEntry(count);
			else if (level == "Int")
				UpdateLowEntry(count);
			else if (level == "Mjr")
				SetLowBar(count);
		}

		/// <summary>
		/// Stays Valid unless filterStopTrailFlip is set. In that case the 25-period average above
		/// the 105-period one, with the 170-period average above its value at offset 1, rejects
		/// setups with Status 1. The opposite alignment rejects Status -1. Mixed readings leave
		/// every setup Valid.
		/// </summary>
		private SetupStatus ValidateSetup(MTPImpl.TSObject setup)
		{
			SetupStatus result = SetupStatus.Valid;
			if (filterStopTrailFlip)
			{
				double fastAverage = 0, slowAverage = 0, previousSlowAverage = 0, midAverage = 0;
				fastAverage = host.GetSMA(25, 0);
				slowAverage = host.GetSMA(170, 0);
				previousSlowAverage = host.GetSMA(170, 1);
				midAverage = host.GetSMA(105, 0);
				if (fastAverage > midAverage && slowAverage > previousSlowAverage)
				{
					// up trend
					if (setup.Status == 1)
						result = SetupStatus.Invalid;
				}
				else if (fastAverage < midAverage && slowAverage < previousSlowAverage)
				{
					// down trend
					if (setup.Status == -1)
						result = SetupStatus.Invalid;
				}
			}

			return result;
		}

		/// <summary>
		/// Each of the three optional filters is switched on only when its flag (barCount,
		/// lastBarIndex, pendingCount) equals exactly 1. The price-shape test always runs, and a
		/// match is then passed through ValidateSetup.
		/// </summary>
		private SetupStatus ValidatePatternOne(MTPImpl.TSObject setup)
		{
			if (barCount == 1)
			{
				// Ratio of the c-d leg to the b-c leg. For example, b 10, c 12 and d 11 give 1 / 2
				// = 0.5, which must lie between ts1RatioMin and ts1RatioMax. Equal b and c give
				// infinity, or NaN when d also equals c, and NaN fails both comparisons.
				double ratio = (Math.Abs(setup.lower_d - setup.lower_c)
					/ Math.Abs(setup.lower_b - setup.lower_c));
				if (ratio > ts1RatioMax)
				{
					return SetupStatus.Invalid;
				}
				else if (ratio < ts1RatioMin)
				{
					return SetupStatus.Invalid;
				}
			}
			if (lastBarIndex == 1)
			{
				// Bar Movement Measurements
				int bars = 0;
				// Counts the bars strictly between two points. For example, bars 10 and 14 give 3.
				bars = Math.Abs(setup.lower_bbar - setup.lower_cbar) - 1;
				if (bars < ts1BcBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts1BcBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.lower_cbar - setup.lower_dbar)
					- 1;
				if (bars < ts1CdBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts1CdBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.lower_dbar - setup.lower_ebar)
					- 1;
				if (bars < ts1DeBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts1DeBarsMax)
					return SetupStatus.Invalid;
			}

			if (pendingCount == 1)
			{
				// The c-d and d-e spans must each be 0.2 to 3 times the b-c span, and the b-c span
				// must be 1 to 20 bars. For example, a b-c span of 10 allows 2 to 30.
				if (Math.Abs(setup.lower_dbar - setup.lower_cbar) < 0.2
					* Math.Abs(setup.lower_bbar - setup.lower_cbar)
					|| Math.Abs(setup.lower_dbar - setup.lower_cbar) > 3
					* Math.Abs(setup.lower_bbar - setup.lower_cbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.lower_ebar - setup.lower_dbar) < 0.2
					* Math.Abs(setup.lower_bbar - setup.lower_cbar)
					|| Math.Abs(setup.lower_ebar - setup.lower_dbar) > 3
					* Math.Abs(setup.lower_bbar - setup.lower_cbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.lower_bbar - setup.lower_cbar) < 1
					|| Math.Abs(setup.lower_bbar - setup.lower_cbar) > 20)
					return SetupStatus.Invalid;
			}

			if (setup.Status == 1)
			{
				// The bullish shape requires E above the C-D midpoint but not above C. For
				// example, with C 100 and D 90, E must fall in (95, 100]. It also requires C above
				// A, D below C, lower_c and lower_d above lower_b, and lower_e above lower_c.
				if (setup.PointE > setup.PointD - (setup.PointD - setup.PointC)
					* 0.5 && setup.PointE <= setup.PointC && setup.PointC > setup.PointA && setup.lower_c > setup.lower_b && setup.PointD < setup.PointC && setup.lower_d > setup.lower_b
					&& setup.lower_e > setup.lower_c) {
					if (enableDebugLog == 1)
					{
						String message = "TS1 ";
						message += "A=" + setup.PointA;
						message += "," + "C=" + setup.PointC;
						message += "," + "D=" + setup.PointD;
						message += "," + "E=" + setup.PointE;

						message += "," + "b=" + setup.lower_b;
						message += "," + "c=" + setup.lower_c;

						message += "," + "d=" + setup.lower_d;
						message += "," + "e=" + setup.lower_e;

						LogMessage(message);
					}

					// A shape match can still be rejected by the trend filter.
					return ValidateSetup(setup);
				}
			}
			else if (setup.Status == -1)
			{
				// The bearish shape mirrors the bullish one: E below the C-D midpoint but not
				// below C, C below A, and the lower points ordered the opposite way.
				if (setup.PointE < setup.PointD - (setup.PointD - setup.PointC) * 0.5
					&& setup.PointE >= setup.PointC && setup.PointC < setup.PointA && setup.lower_c < setup.lower_b
					&& setup.lower_d > setup.lower_c && setup.lower_d < setup.lower_b
					&& setup.lower_e < setup.lower_c)
				{

					if (enableDebugLog == 1)
					{
						String message = "TS1 ";
						message += "A=" + setup.PointA;
						message += "," + "C=" + setup.PointC;
						message += "," + "D=" + setup.PointD;
						message += "," + "E=" + setup.PointE;

						message += "," + "b=" + setup.lower_b;
						message += "," + "c=" + setup.lower_c;
						message += "," + "d=" + setup.lower_d;
						message += "," + "e=" + setup.lower_e;

						LogMessage(message);

					}

					return ValidateSetup(setup);
				}
			}

			// Reached by any other Status value or any failed shape test.
			return SetupStatus.Invalid;
		}
		/// <summary>
		/// Uses the same three flag-gated filters with ts2 limits. The shape test then requires A
		/// &gt; C &gt; B &gt; D, E between D and C, a C-D leg longer than the A-B leg, and E below
		/// the B-C midpoint.
		/// </summary>
		private SetupStatus ValidatePatternTwo(MTPImpl.TSObject setup)
		{
			if (barCount == 1)
			{
				double ratio = (Math.Abs(setup.lower_d - setup.lower_c) / Math.Abs(setup.lower_b - setup.lower_c));
				if (ratio > ts2RatioMax)
				{
					return SetupStatus.Invalid;
				}
				else if (ratio < ts2RatioMin)
				{
					return SetupStatus.Invalid;
				}
			}

			if (lastBarIndex == 1)
			{
				// Bar Movement Measurements
				int bars = 0;
				bars = Math.Abs(setup.lower_bbar - setup.lower_cbar) - 1;
				if (bars < ts2BcBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts2BcBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.lower_cbar - setup.lower_dbar) - 1;
				if (bars < ts2CdBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts2CdBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.lower_dbar - setup.lower_ebar) - 1;

				if (bars < ts2DeBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts2DeBarsMax)
					return SetupStatus.Invalid;
			}

			if (pendingCount == 1)
			{
				if (Math.Abs(setup.lower_dbar - setup.lower_cbar) < 0.2	* Math.Abs(setup.lower_bbar - setup.lower_cbar)
					|| Math.Abs(setup.lower_dbar - setup.lower_cbar) > 3 * Math.Abs(setup.lower_bbar - setup.lower_cbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.lower_ebar - setup.lower_dbar) < 0.2	* Math.Abs(setup.lower_bbar - setup.lower_cbar)
					|| Math.Abs(setup.lower_ebar - setup.lower_dbar) > 3	* Math.Abs(setup.lower_bbar - setup.lower_cbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.lower_bbar - setup.lower_cbar) < 1 || Math.Abs(setup.lower_bbar - setup.lower_cbar) > 20)
					return SetupStatus.Invalid;
			}

			if (setup.Status == 1)
			{
				// Example: A 110, B 100, C 105 and D 92 give a C-D leg of 13, longer than A-B at
				// 10. The B-C midpoint is 102.5, so E must lie in (92, 102.5).
				if (setup.PointB < setup.PointA && setup.PointC < setup.PointA
					&& setup.PointC > setup.PointB && setup.PointD < setup.PointC && setup.PointD < setup.PointB
					&& setup.PointE > setup.PointD && setup.PointE < setup.PointC
					&& setup.PointC - setup.PointD > setup.PointA - setup.PointB && setup.PointE < (setup.PointB + setup.PointC) / 2)
				{
					// Overwrites lower_a, lower_b and lower_e with C, D and E before the second
					// check. lower_b < lower_a then follows from D < C, leaving lower_c and
					// lower_d to be tested against the new bounds.
					setup.lower_a = setup.PointC;
					setup.lower_b = setup.PointD;
					setup.lower_e = setup.PointE;
					if (setup.lower_b < setup.lower_a && setup.lower_c > setup.lower_b
						&& setup.lower_c < setup.lower_a && setup.lower_d < setup.lower_c && setup.lower_d > setup.lower_b
						&& setup.lower_e > setup.lower_c)
					{
						if (enableDebugLog == 1)
						{
							String message = "TS2 ";
							message += "A=" + setup.PointA;
							message += "," + "B=" + setup.PointB;
							message += "," + "C=" + setup.PointC;
							message += "," + "D=" + setup.PointD;
							message += "," + "E=" + setup.PointE;

							message += "," + "a=" + setup.lower_a;
							message += "," + "b=" + setup.lower_b;
							message += "," + "c=" + setup.lower_c;
							message += "," + "d=" + setup.lower_d;
							message += "," + "e=" + setup.lower_e;

							LogMessage(message);
						}

						return ValidateSetup(setup);
					}
				}
			}
			else if (setup.Status == -1)
			{
				// Bearish mirror: A < C < B < D, E between C and D, a D-C leg longer than B-A, and
				// E above the B-C midpoint.
				if (setup.PointB > setup.PointA && setup.PointC > setup.PointA
					&& setup.PointC < setup.PointB && setup.PointD > setup.PointC && setup.PointD > setup.PointB
					&& setup.PointE < setup.PointD && setup.PointE > setup.PointC
					&& setup.PointD - setup.PointC > setup.PointB - setup.PointA && setup.PointE > (setup.PointB + setup.PointC) / 2)
				{
					setup.lower_a = setup.PointC;
					setup.lower_b = setup.PointD;
					setup.lower_e = setup.PointE;
					if (setup.lower_b > setup.lower_a && setup.lower_c < setup.lower_b
						&& setup.lower_c > setup.lower_a && setup.lower_d > setup.lower_c
						&& setup.lower_d < setup.lower_b && setup.lower_e < setup.lower_c)
					{
						if (
							enableDebugLog == 1)
						{

							String message = "TS2 ";
							message += "A=" + setup.PointA;
							message += "," + "B=" + setup.PointB;
							message += "," + "C=" + setup.PointC;
							message += "," + "D=" + setup.PointD;
							message += "," + "E=" + setup.PointE;

							message += "," + "a=" + setup.lower_a;
							message += "," + "b=" + setup.lower_b;
							message += "," + "c=" + setup.lower_c;
							message += "," + "d=" + setup.lower_d;
							message += "," + "e=" + setup.lower_e;

							LogMessage(message);
						}

						return ValidateSetup(setup);
					}
				}
			}

			return SetupStatus.Invalid;
		}
		/// <summary>
		/// Unlike the first two patterns, the ratio and spacings here use the main points and their
		/// bars, not the lower_ fields.
		/// </summary>
		private SetupStatus ValidatePatternThree(MTPImpl.TSObject setup)
		{
			if (barCount == 1)
			{
				double ratio = Math.Abs(setup.PointD - setup.PointC) / Math.Abs(setup.PointB - setup.PointC);
				if (ratio > ts3RatioMax)
				{
					return SetupStatus.Invalid;
				}
				else if (ratio < ts3RatioMin)
				{
					return SetupStatus.Invalid;
				}
			}

			if (lastBarIndex == 1)
			{
				// Bar Movement Measurements
				int bars = 0;
				bars = Math.Abs(setup.Abar - setup.Bbar) - 1;
				if (bars < ts3AbBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts3AbBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.Bbar - setup.Cbar) - 1;
				if (bars < ts3BcBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts3BcBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.Bbar - setup.Ebar) - 1;
				if (bars < ts3BeBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts3BeBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.Cbar - setup.Dbar) - 1;
				if (bars < ts3CdBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts3CdBarsMax)
					return SetupStatus.Invalid;
				bars = Math.Abs(setup.Dbar - setup.Ebar) - 1;
				if (bars < ts3DeBarsMin)
					return SetupStatus.Invalid;
				else if (bars > ts3DeBarsMax)
					return SetupStatus.Invalid;
			}

			if (pendingCount == 1)
			{
				// The B-E span must be 0.25 to 10 times the A-B span, and the C-D and D-E spans
				// 0.25 to 3 times the B-C span. No fixed 20-bar cap applies here.
				if (Math.Abs(setup.Bbar - setup.Ebar) < 0.25 * Math.Abs(setup.Abar - setup.Bbar)
					|| Math.Abs(setup.Bbar - setup.Ebar) > 10 * Math.Abs(setup.Abar - setup.Bbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.Dbar - setup.Cbar) < 0.25
					* Math.Abs(setup.Bbar - setup.Cbar)
					|| Math.Abs(setup.Dbar - setup.Cbar) > 3
					* Math.Abs(setup.Bbar - setup.Cbar))
					return SetupStatus.Invalid;
				if (Math.Abs(setup.Ebar - setup.Dbar) < 0.25
					* Math.Abs(setup.Bbar - setup.Cbar) || Math.Abs(setup.Ebar - setup.Dbar) > 3
					* Math.Abs(setup.Bbar - setup.Cbar))
					return SetupStatus.Invalid;
			}

			if (setup.Status == 1)
			{
				// The bullish shape requires A > C > B, D in [B, C), E in [C, A), and a D-to-E
				// rise smaller than 1.4 times the B-to-C rise. For example, B 100 and C 110 need E
				// - D < 14.
				if (setup.PointB < setup.PointA && setup.PointC > setup.PointB && setup.PointC < setup.PointA && setup.PointD < setup.PointC && setup.PointD >= setup.PointB
					&& setup.PointE >= setup.PointC && setup.PointE < setup.PointA && setup.PointE - setup.PointD < (setup.PointC - setup.PointB) * 1.4)
				{

					if (
						enableDebugLog == 1)
					{

						String message = "TS3 ";
						message += "A=" + setup.PointA;
						message += "," + "B=" + setup.PointB;
						message += "," + "C=" + setup.PointC;
						message += "," + "D=" + setup.PointD;
						message += "," + "E=" + setup.PointE;

						LogMessage(message);
					}

					return ValidateSetup(setup);
				}
			}
			else if (setup.Status == -1)
			{
				// Bearish mirror: A < C < B, D in (C, B], E in (A, C], and a D-to-E drop under 1.4
				// times the C-to-B drop.
				if (setup.PointB > setup.PointA && setup.PointC < setup.PointB && setup.PointC > setup.PointA
					&& setup.PointD > setup.PointC && setup.PointD <= setup.PointB && setup.PointE <= setup.PointC && setup.PointE > setup.PointA
					&& setup.PointD - setup.PointE < (setup.PointB - setup.PointC) * 1.4)
				{

					if (
						enableDebugLog == 1)
					{

						String message = "TS3 ";
						message += "A=" + setup.PointA;
						message += "," + "B=" + setup.PointB;
						message += "," + "C=" + setup.PointC;
						message += "," + "D=" + setup.PointD;
						message += "," + "E=" + setup.PointE;

						LogMessage(message);
					}

					return ValidateSetup(setup);
				}
			}

			return SetupStatus.Invalid;
		}

		/// <summary>
		/// A setup whose D and E are fewer than alertRepeat bars apart is rejected. Otherwise the
		/// secondarySeries value at E is compared with the extreme value around C, against the
		/// direction of the price move from C to E.
		/// </summary>
		private SetupStatus ValidateMomentum(MTPImpl.TSObject setup)
		{
			bool isValid = false;
			if (BarCount == 1940)
				pivotStage = 4;

			int barDistance = Math.Abs(setup.Dbar - setup.Ebar);
			if (barDistance < alertRepeat)
				return SetupStatus.Invalid;

			// A bar number b is read at series position BarCount - 1 - b. For example, BarCount
			// 200 and Cbar 150 read position 49.
			double pivotValue = secondarySeries[BarCount - 1 - setup.Cbar];
			double lastValue = secondarySeries[BarCount - 1 - setup.Ebar];
			if (setup.Status == 1)
			{
				// The bullish reference is the maximum over positions BarCount - Cbar down to
				// BarCount - 3 - Cbar, which is 50 through 47 in the example above.
				pivotValue = Math.Max(pivotValue, secondarySeries[BarCount - setup.Cbar]);
				pivotValue = Math.Max(pivotValue, secondarySeries[BarCount - 1 - setup.Cbar]);
				pivotValue = Math.Max(pivotValue, secondarySeries[BarCount - 2 - setup.Cbar]);
				pivotValue = Math.Max(pivotValue, secondarySeries[BarCount - 3 - setup.Cbar]);
				// Valid when price makes a higher E than C while the series at E sits below that
				// peak, with both values non-negative, and D is also above B. Both isActive
				// branches apply the same D and E test, so isActive does not change the result.
				if (setup.PointE > setup.PointC && lastValue < pivotValue && lastValue >= 0 && pivotValue >= 0)
				{
					isValid = true;
					if (setup.isActive)
					{
						if (!(setup.PointD > setup.PointB) || !(setup.PointE > setup.PointC))
							isValid = false;
					}
					else if (!(setup.PointD > setup.PointB) || !(setup.PointE > setup.PointC))
						isValid = false;
				}
			}
			else if (setup.Status == -1)
			{
				// The bearish reference is the minimum over the same four positions. It is valid
				// when E is below C in price, the series at E is above that trough, both values
				// are non-positive, and D is below B.
				pivotValue = Math.Min(pivotValue, secondarySeries[BarCount - setup.Cbar]);
				pivotValue = Math.Min(pivotValue, secondarySeries[BarCount - 1 - setup.Cbar]);
				pivotValue = Math.Min(pivotValue, secondarySeries[BarCount - 2 - setup.Cbar]);
				pivotValue = Math.Min(pivotValue, secondarySeries[BarCount - 3 - setup.Cbar]);
				if (setup.PointE < setup.PointC && lastValue > pivotValue && lastValue <= 0 && pivotValue <= 0)
				{
					isValid = true;
					if (setup.isActive)
					{
						if (!(setup.PointD < setup.PointB) || !(setup.PointE < setup.PointC))
							isValid = false;
					}
					else if (!(setup.PointD < setup.PointB) || !(setup.PointE < setup.PointC))
						isValid = false;
				}
			}

			if (isValid)
				return SetupStatus.Valid;
			return SetupStatus.Invalid;
		}

	}
}
