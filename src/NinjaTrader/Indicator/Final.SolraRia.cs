/*
 * Evaluates trading setups for a partial indicator class. SetSignal records the latest signal's
 * bar, name, direction and status. While that signal is less than 10 bars old, EvaluateSignal
 * looks for a reversal bar and a fill, tests the price levels through EvaluateLongLevel or
 * EvaluateShortLevel, applies an optional risk/reward filter and publishes entry, stop and target
 * in the external fields. UpdateDrawnSignal redraws or removes the chart signal when that state
 * changes, and the drawing wrappers skip host calls while suppressDrawing is set. UpdateStochastic
 * keeps running extremes and feeds two data series. Nested types hold points, setups and price
 * zones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NinjaTrader.Data;
using System.Xml.Serialization;
using System.Management;



namespace NinjaTrader.Indicator
{
	public partial class MTPImpl
	{
		/// <summary>
		/// Returns Invalid for a null level or when two consecutive closes between idxDP and
		/// barSignal sit below the band. Otherwise the signal bar's low decides the result. A low
		/// inside the band gives Valid. A low below the band with the close back inside or above
		/// also gives Valid. A low below with the close still below gives Potential unless
		/// confirmNextBar is set; then the bar at idxDPC must carry a buy signal and close inside
		/// or above. A low above the band stays Invalid.
		/// </summary>
		private SetupStatus EvaluateLongLevel(PriceBand level, int barSignal, int idxDP, int idxDPC, bool confirmNextBar, bool isDPC)
		{
			SetupStatus al = SetupStatus.Invalid;
			if (level != null)
			{
				for (int i = idxDP;
							i < barSignal;
							i++)
				{
					if (level.IsBelowZone(host.GetClose(i), true) && level.IsBelowZone(host.GetClose(i + 1), true))
					{
						al = SetupStatus.Invalid;
						return al;
					}
				}

				// isDPC only controls the tolerance of this inside test. Example with lower 100
				// and upper 102: when isDPC is false the band widens to 99..103, so a low of 102.8
				// gives Valid, but the strict below test still rejects a low of 99.5. When isDPC
				// is true, a low of 102.8 matches no branch and the result is Invalid.
				if (level.IsWithinZone(host.GetLow(barSignal), isDPC) && !level.IsBelowZone(host.GetLow(barSignal), true))
				{
					al = SetupStatus.Valid;
				}
				else if (level.IsBelowZone(host.GetLow(barSignal), true))
				{
					if (level.IsWithinZone(host.GetClose(barSignal), true) || level.IsAboveZone(host.GetClose(barSignal), true))
					{
						al = SetupStatus.Valid;
					}
					else
					{
						if (confirmNextBar)
						{
							if (HasSignalAt(true, BarCount + idxDPC, 0))
							{
								if (level.IsWithinZone(host.GetClose(idxDPC), true) || level.IsAboveZone(host.GetClose(idxDPC), true))
								{
									al = SetupStatus.Valid;
								}
								else
									al = SetupStatus.Invalid;
							}
							else
								al = SetupStatus.Invalid;
						}
						else
							al = SetupStatus.Potential;
					}
				}
			}
			return al;
		}

		/// <summary>
		/// Mirror of EvaluateLongLevel for sells: highs and closes above the band take the place of
		/// lows and closes below it, and a sell signal is required on the confirming bar.
		/// </summary>
		private SetupStatus EvaluateShortLevel(PriceBand level, int barSignal, int idxDP, int idxDPC, bool confirmNextBar, bool isDPC)
		{
			SetupStatus al = SetupStatus.Invalid;
			if (level != null)
			{
				for (int i = idxDP;
							i < barSignal;
							i++)
				{
					if (level.IsAboveZone(host.GetClose(i), true) && level.IsAboveZone(host.GetClose(i + 1), true))
					{
						al = SetupStatus.Invalid;
						return al;
					}
				}

				if (level.IsWithinZone(host.GetHigh(barSignal), isDPC) && !level.IsAboveZone(host.GetHigh(barSignal), true))
				{
					al = SetupStatus.Valid;
				}
				else if (level.IsAboveZone(host.GetHigh(barSignal), true))
				{
					if (level.IsWithinZone(host.GetClose(barSignal), true) || level.IsBelowZone(host.GetClose(barSignal), true))
					{
						al = SetupStatus.Valid;
					}
					else
					{
						if (confirmNextBar)
						{
							if (HasSignalAt(false, BarCount + idxDPC, 0))
							{
								if (level.IsWithinZone(host.GetClose(idxDPC), true) || level.IsBelowZone(host.GetClose(idxDPC), true))
								{
									al = SetupStatus.Valid;
								}
								else
									al = SetupStatus.Invalid;
							}
							else
								al = SetupStatus.Invalid;
						}
						else
							al = SetupStatus.Potential;
					}
				}
			}
			return al;
		}

		/// <summary>
		/// True only when b0 equals idxDP and the bar at barentry goes past the bar at idxDP: a
		/// higher high for a long, a lower low for a short. EvaluateSignal uses it to keep an
		/// earlier reversal candidate instead of a later one.
		/// </summary>
		private bool IsBarExtreme(bool isLong, int b0, int idxDP, int barentry)
		{
			if (b0 == idxDP)
			{
				if (isLong)
				{
					return host.GetHigh(idxDP) < host.GetHigh(barentry);
				}
				else
					return host.GetLow(idxDP) > host.GetLow(barentry);
			}
			return false;
		}

		/// <summary>
		/// Re-evaluates the latest signal for up to 10 bars after it fired and publishes entry,
		/// stop and target through the external fields. signalName equal to "DP(c)" takes a separate path.
		/// </summary>
		private void EvaluateSignal()
		{
			if (BarCount == 1068)
			{
				this.pivotStage = 23;
			}

			// The published signal is cleared to bar 0 as soon as a different signal bar becomes
			// the current one.
			if (lastSignalBar != externalSignalBar)
				externalSignalBar = 0;


			bool bDP = signalName == "DP(c)";

			lastFilled = false;
			// Runs only for a recorded signal younger than 10 bars; a signal at bar 100 is
			// re-evaluated while BarCount is 101 to 109.
			if (lastSignalBar >= 0 && BarCount < (lastSignalBar + 10))
			{
				if (!bDP)
				{
					// Starts as Valid unless the signal sits on the newest bar and allowCurrentBar
					// is off, in which case it starts as Potential.
					if (lastSignalBar != BarCount - 1 || allowCurrentBar)
						currentStatus = SetupStatus.Valid;
					else
						currentStatus = SetupStatus.Potential;

					bool CheckReversal = HasSignalAt(isBuySignal, lastSignalBar, 0);
					bool CheckReversalUpper2 = HasSignalAt(isBuySignal, lastSignalBar, 1);
					bool CheckReversalUpper3 = HasSignalAt(isBuySignal, lastSignalBar, 2);

					// These values are bar offsets relative to BarCount. Example: lastSignalBar
					// 100 and BarCount 103 give ReversalDist -3, CheckReversalUpper2VarI -2 and
					// CheckReversalUpper3VarI -1.
					int ReversalDist = lastSignalBar - BarCount;

					int iFilled = lastAlertBar - BarCount;

					int CheckReversalVarI = lastSignalBar - BarCount;
					int CheckReversalUpper2VarI = lastSignalBar - BarCount + 1;
					int CheckReversalUpper3VarI = lastSignalBar - BarCount + 2;

					// A candidate counts only when its offset is below -1, or exactly -1 with
					// allowCurrentBar set. In the example above, the third candidate at -1 counts
					// only when allowCurrentBar is true.
					bool bIncludePartial = (CheckReversalVarI < -1 || (CheckReversalVarI == -1 && allowCurrentBar));
					bool bIncludePartial2 = (CheckReversalUpper2VarI < -1 || (CheckReversalUpper2VarI == -1 && allowCurrentBar));
					bool bIncludePartial3 = (CheckReversalUpper3VarI < -1 || (CheckReversalUpper3VarI == -1 && allowCurrentBar));

					CheckReversal = CheckReversal && bIncludePartial;

					CheckReversalUpper2 = CheckReversalUpper2 && bIncludePartial2;

					CheckReversalUpper3 = CheckReversalUpper3 && bIncludePartial3;

					// With no counted reversal the setup is Potential. With filterTwoPlusTwo it
					// becomes Invalid once the third candidate bar is eligible but no reversal was
					// found on it.
					if (!(CheckReversal || CheckReversalUpper2 || CheckReversalUpper3))
					{
						currentStatus = SetupStatus.Potential;
						if (filterTwoPlusTwo)
							if (bIncludePartial3)
							{
								currentStatus = SetupStatus.Invalid;
							}
					}

					if (currentStatus != SetupStatus.Invalid)
					{


						// int.MinValue means that no reversal bar has been found. The candidates
						// are tried in order, and a later one replaces the earlier one unless
						// IsBarExtreme keeps it.
						int reversalVar = int.MinValue;

						if (CheckReversal)
						{
							reversalVar = lastSignalBar - BarCount;
						}
						if (CheckReversalUpper2 && !IsBarExtreme(isBuySignal, reversalVar, CheckReversalVarI, CheckReversalUpper2VarI))
						{
							reversalVar = lastSignalBar - BarCount + 1;
						}
						if (CheckReversalUpper3 && !IsBarExtreme(isBuySignal, reversalVar, CheckReversalVarI, CheckReversalUpper2VarI) &&
							!IsBarExtreme(isBuySignal, reversalVar, CheckReversalVarI, CheckReversalUpper3VarI) &&
							!IsBarExtreme(isBuySignal, reversalVar, CheckReversalUpper2VarI, CheckReversalUpper3VarI))
						{
							reversalVar = lastSignalBar - BarCount + 2;
						}

						// Get reversal bar price 
						int entryBar = 0;
						// Without a reversal bar, offset -1 is used and the entry bar falls back
						// to the signalOffset stored by SetSignal.
						if (reversalVar == int.MinValue)
						{
							reversalVar = -1;
							entryBar = signalOffset;
						}
						else
							entryBar = GetCandleSignal(reversalVar);

						// Check Fill 
						for (int i = 1; i <= fillWindowBars; i++)
						{
							if (reversalVar + i > -1)
								break;
							if ((isBuySignal && host.GetHigh(reversalVar) < host.GetHigh(reversalVar + i)) ||
								(!isBuySignal && host.GetLow(reversalVar) > host.GetLow(reversalVar + i)))
							{
								currentStatus = SetupStatus.Valid;
								lastFilled = true;
							}
						}

						// With filterTwoPlusTwo, a setup that is still unfilled is dropped once
						// its whole fill window lies in closed bars.
						if (!lastFilled)
						{
							if (filterTwoPlusTwo)
								if (reversalVar + fillWindowBars <= -1)
								{
									currentStatus = SetupStatus.Invalid;
								}
						}

						if (currentStatus != SetupStatus.Invalid)
						{
							ProcessDpTrigger(reversalVar,
								host.GetClose(lastSignalBar - BarCount),
								true,
								entryBar);

							// True when levels[1] exists and levels[2] does not. It is passed as
							// isDPC, which makes the signal-bar band test use the exact band
							// instead of one widened by half its height.
							bool DoublePosition = levels[1] != null && levels[2] == null;
							if (levels[1] != null)
							{
								SetupStatus dpWPTStatus;
								SetupStatus val1WPTStatus;
								SetupStatus val2WPTStatus;

								//Buy signal
								if (isBuySignal)
								{
									// Each level is tested with the signal bar as the bar to
									// judge, the alert offset as the start of the close scan, the
									// second candidate as the confirming bar, and that candidate's
									// eligibility as confirmNextBar.
									dpWPTStatus = EvaluateLongLevel(levels[1], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
									val1WPTStatus = EvaluateLongLevel(levels[2], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
									val2WPTStatus = EvaluateLongLevel(levels[3], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
								}
								else // Sell signal
								{
									dpWPTStatus = EvaluateShortLevel(levels[1], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
									val1WPTStatus = EvaluateShortLevel(levels[2], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
									val2WPTStatus = EvaluateShortLevel(levels[3], ReversalDist, iFilled, CheckReversalUpper2VarI, bIncludePartial2, DoublePosition);
								}

								if (levels[1] != null)
									levels[1].levelStatus = dpWPTStatus;
								if (levels[2] != null)
									levels[2].levelStatus = val1WPTStatus;
								if (levels[3] != null)
									levels[3].levelStatus = val2WPTStatus;

								// With filterTwoPlusTwo, a Valid level keeps the status as it is.
								// Failing that, a Potential level turns Valid into Potential. No
								// Valid or Potential level gives Invalid.
								if (filterTwoPlusTwo)
								{
									// Check WPT Status 
									if (dpWPTStatus == SetupStatus.Valid ||
										val1WPTStatus == SetupStatus.Valid ||
										val2WPTStatus == SetupStatus.Valid)
									{
										if (currentStatus == SetupStatus.Valid)
											currentStatus = SetupStatus.Valid;
									}
									else if (dpWPTStatus == SetupStatus.Potential ||
										val1WPTStatus == SetupStatus.Potential ||
										val2WPTStatus == SetupStatus.Potential)
									{

										if (currentStatus == SetupStatus.Valid)
											currentStatus = SetupStatus.Potential;
									}
									else
									{
										currentStatus = SetupStatus.Invalid;
									}
								}

								double breakoutPrice;
								double entryPriceWP;
								double lossPrice;
								double lossPriceWP;



								// Entry is one buffer (entryBuffer * pivotMultiplier) past the
								// reversal bar's extreme, and the stop is one buffer past the
								// signal bar's opposite extreme. Example for a buy: high 105.00,
								// low 100.00, entryBuffer 2 and pivotMultiplier 0.25 give entry
								// 105.50 and stop 99.50.
								if (isBuySignal)
								{
									breakoutPrice = host.GetHigh(reversalVar);
									lossPrice = host.GetLow(lastSignalBar - BarCount);
									entryPriceWP = breakoutPrice + entryBuffer * pivotMultiplier;
									lossPriceWP = lossPrice - entryBuffer * pivotMultiplier;
								}
								else
								{
									breakoutPrice = host.GetLow(reversalVar);
									lossPrice = host.GetHigh(lastSignalBar - BarCount);
									entryPriceWP = breakoutPrice - entryBuffer * pivotMultiplier;
									lossPriceWP = lossPrice + entryBuffer * pivotMultiplier;
								}

								// levels[4] supplies the target, its lower edge for buys and its
								// upper edge for sells, rounded to the tick.
								if (levels[4] != null)
								{
									if (currentStatus == SetupStatus.Valid)
									{
										double targetPrice;
										if (isBuySignal)
											targetPrice = RoundToTick(levels[4].lower);
										else
											targetPrice = RoundToTick(levels[4].upper);

										double fRR;
										// A stop at or below zero invalidates the setup. With
										// requireRiskReward, the ratio from CalculateRewardRatio
										// must reach minRiskReward.
										if (lossPriceWP > 0.0)
										{
											fRR = CalculateRewardRatio(targetPrice, entryPriceWP, lossPriceWP);

											if (requireRiskReward)
											{
												if (fRR >= minRiskReward)
													currentStatus = SetupStatus.Valid;
												else
													currentStatus = SetupStatus.Invalid;
											}
										}
										else
											currentStatus = SetupStatus.Invalid;

										// Only a Valid result is published. Array.Clone copies the
										// slots but shares the PriceBand objects, so later changes
										// to a band's fields still show through externalLevels.
										if (currentStatus == SetupStatus.Valid)
										{
											entryPrice = entryPriceWP;
											externalStopPrice = lossPriceWP;
											externalTargetPrice = targetPrice;
											externalSignalBar = lastSignalBar;
											externalSignalName = signalName;
											externalSignalStatus = SetupStatus.Valid;
											externalLevels = (PriceBand[])levels.Clone();
										}
									}
								}
								else
								{
									// Without a target level the setup is published with a NaN
									// target and skips the risk/reward check.
									if (currentStatus == SetupStatus.Valid)
									{
										entryPrice = entryPriceWP;
										externalStopPrice = lossPriceWP;
										externalTargetPrice = double.NaN;
										externalSignalBar = lastSignalBar;
										externalSignalName = signalName;
										externalSignalStatus = SetupStatus.Valid;
										externalLevels = (PriceBand[])levels.Clone();
									}
								}
							}
							else
							{
								externalSignalStatus = SetupStatus.Invalid;
							}
						}
					}
				}
				else
				{
					if (BarCount == 224)
					{
						this.pivotStage = 56;
					}

					// DP(c) path: looks up the setup object for the signal's offset and publishes
					// it only when it is Valid and not yet filled.
					DPCObject dpObject = FindDpcByBar(lastSignalBar - currentBar);
					if (dpObject != null && dpObject.Status == SetupStatus.Valid && !dpObject.Filled)
					{
						// The direction is the negated minor pivot status. Example: mnrPivotStatus
						// -1 gives +1, so a minorPrev of 110 with a 0.5 buffer gives entry 110.5,
						// and a minorLast of 105 gives stop 104.5, before rounding.
						int DPDirection = dpObject.mnrPivotStatus * -1;
						double doubleBarPrice = RoundToTick(dpObject.minorPrev.price + DPDirection * entryBuffer * pivotMultiplier);
						double doubleBarPriceStop = RoundToTick(dpObject.minorLast.price - DPDirection * entryBuffer * pivotMultiplier);

						entryPrice = doubleBarPrice;
						externalStopPrice = doubleBarPriceStop;
						externalTargetPrice = double.NaN;
						externalSignalBar = lastSignalBar;
						externalSignalName = "DP(c)";
						externalSignalStatus = SetupStatus.Valid;
						externalLevels = null;

						// Always false here, because the branch requires an unfilled object.
						lastFilled = dpObject.Filled;

						LogMessage("*DPC : set external signal, {0}", externalSignalBar);
					}
					else
					{
						if (lastSignalBar == 222)
						{
							this.pivotStage = 45;
						}

						// Marking the signal as filled while invalidating the publication leaves
						// nothing pending for the drawing step.
						lastFilled = true;
						externalSignalStatus = SetupStatus.Invalid;
						LogMessage("*DPC : Invalidate external signal, {0}", lastSignalBar);
					}
				}

				if (BarCount == 893)
				{
					this.pivotStage = 4;
				}
			}
		}

		/// <summary>
		/// This wrapper and the two below forward to the host only while suppressDrawing is false;
		/// while it is set, the calls do nothing.
		/// </summary>
		private void DrawLineIfVisible(int barNum, double price, int daysBack, double lineLength, int width, int fontNumber, System.Drawing.Color line_color, string plotName)
		{
			if (!suppressDrawing)
			{
				host.DrawLine(barNum, price, daysBack, lineLength, width, fontNumber, line_color, plotName);
			}
		}

		public void DrawText(int barIndex, double dprice, string strB, System.Drawing.Color clr1, object oNull, int iButtonVal, string strFontName, int iFontSize, string Btag)
		{
			if (!suppressDrawing)
			{
				host.DrawText(barIndex, dprice, strB, clr1, oNull, iButtonVal, strFontName, iFontSize, Btag);
			}
		}

		public void RemoveLine(string str)
		{
			if (!suppressDrawing)
			{
				host.RemoveLine(str);
			}
		}

		/// <summary>
		/// Redraws when the bar, status, fill state or name has changed since the last draw, or
		/// when the last drawn bar lies within 20 bars of BarCount, so recent signals are redrawn
		/// on every call. An alert goes out at most once per BarCount, with 1 for a buy and -1 for
		/// a sell. An Invalid status removes the text and its "A" and "B" variants and sets
		/// lastSignalBar to -1, which stops further redraws until SetSignal runs again.
		/// </summary>
		private void UpdateDrawnSignal()
		{
			if (lastSignalBar >= 0)
			{
				if (currentStatus != SetupStatus.Invalid)
				{
					if (lastDrawnBar != lastSignalBar ||
						lastDrawnStatus != currentStatus ||
						lastDrawnFilled != lastFilled ||
						lastDrawnName != signalName ||
						lastDrawnBar > BarCount - 20)
					{
						if (BarCount >= 2243)
						{
							this.pivotStage = 45;
						}

						host.RemoveText(signalText);

						host.DrawSignal(
							lastSignalBar,
							rangeHigh,
							signalName,
							isBuySignal,
							signalText,
							currentStatus,
							lastFilled
						);

						lastDrawnBar = lastSignalBar;
						lastDrawnStatus = currentStatus;
						lastDrawnFilled = lastFilled;

						lastDrawnName = signalName;

						if (lastAlertBar2 != BarCount && alertsEnabled)
						{
							SendAlert(signalName + (isBuySignal ? " buy" : " sell") + " ", isBuySignal ? 1 : -1);
							lastAlertBar2 = BarCount;
						}
					}
				}
				else
				{
					string textB = signalText + "B";
					string textA = signalText + "A";

					host.RemoveText(signalText);

					host.RemoveText(textB);
					host.RemoveText(textA);

					lastSignalBar = -1;
					currentStatus = SetupStatus.Invalid;
				}

			}
		}

		/// <summary>
		/// Removing the current signal's tag also resets the signal state. While suppressDrawing is
		/// set nothing happens, and the reset is skipped too.
		/// </summary>
		private void ClearSignalText(string tag)
		{
			if (!suppressDrawing)
			{
				if (tag == signalText)
				{
					lastSignalBar = -1;
					currentStatus = SetupStatus.Invalid;
				}
				host.RemoveText(tag);
			}
		}

		/// <summary>
		/// Stores lastSignalBar as the absolute index BarCount + barsAhead. If the previous signal
		/// is on that same bar, its "A" and "B" texts are removed first. The direction is a buy
		/// only when color equals Blue; any other color counts as a sell.
		/// </summary>
		private void SetSignal(int signalBar, int barsAhead, int alertBarsAhead, double price, string text, System.Drawing.Color color, object font, int buttonValue, string fontName, int fontSize, string tag, SetupStatus status)
		{
			int endIndex = BarCount;
			if (lastSignalBar == endIndex + barsAhead)
			{
				string textB = signalText + "B";
				string textA = signalText + "A";

				host.RemoveText(textB);
				host.RemoveText(textA);
				lastSignalBar = -1;
				currentStatus = SetupStatus.Invalid;
			}

			signalOffset = signalBar;
			lastSignalBar = barsAhead + endIndex;
			lastAlertBar = endIndex + alertBarsAhead;
			rangeHigh = price;
			signalName = text;
			isBuySignal = color == System.Drawing.Color.Blue;
			signalText = tag;
			currentStatus = status;
		}

		/// <summary>
		/// Sets the extremes to sentinels so that the first real comparison replaces them. The host
		/// must be an Indicator, or the cast throws.
		/// </summary>
		private void InitializeSeries()
		{
			primarySeries = new DataSeries((Indicator)host);
			secondarySeries = new DataSeries((Indicator)host);

			highestHigh = double.MinValue;
			lowestLow = double.MaxValue;
		}

		/// <summary>
		/// Calculates the market thrust: the range from the lowest low to the
		/// last close as a percentage of the range over the last bars,
		/// and the difference between the 5 and 34 bar moving averages.
		/// </summary>
		private void UpdateStochastic()
		{
			// The stored high rolls forward. When it equals the high 15 bars back, that bar is
			// leaving the window and offsets -1 to -14 are rescanned; otherwise it is the larger
			// of the stored high and bearTrigger. The low is handled the same way with
			// bullTrigger. When BarCount is 1 the trigger values are taken directly.
			Double cHigh = highestHigh;
			Double pHigh = highestHigh;
			Double pHighIndex = bearTrigger;
			Double pLow = lowestLow;
			Double cLow = lowestLow;
			Double cLowIndex = bullTrigger;

			int lastPs = BarCount - 1;
			if (lastPs == 0)
				cHigh = pHighIndex;
			else
				if (lastPs >= 14)
				{
					if (pHigh == host.GetHigh(-15))
					{
						cHigh = Double.MinValue;
						int lasts = Math.Min(lastPs, 13);
						for (int i = lasts; i >= 0; i--)
						{
							cHigh = Math.Max(cHigh, host.GetHigh(-i - 1));
						}
					}
					else
						cHigh = Math.Max(pHigh, pHighIndex);
				}
				else
					cHigh = Math.Max(pHigh, pHighIndex);

			highestHigh = cHigh;

			if (lastPs == 0)
				cLow = cLowIndex;
			else
				if (lastPs >= 14)
				{
					if (cLow == host.GetLow(-15))
					{
						cLow = Double.MaxValue;
						int lasts = Math.Min(lastPs, 13);
						for (int i = lasts; i >= 0; i--)
						{
							cLow = Math.Min(cLow, host.GetLow(-i - 1));
						}
					}
					else
						cLow = Math.Min(pLow, cLowIndex);
				}
				else
					cLow = Math.Min(pLow, cLowIndex);

			lowestLow = cLow;

			// Example: high 110, low 100 and last close 104 give a thrust of 40. A zero range
			// divides by 1 instead of 0.
			double TRMAX = highestHigh - lowestLow;
			double TR = host.GetClose(-1) - lowestLow;
			double MarketThrust = 100.0 * TR / ((TRMAX == 0) ? 1 : TRMAX);	// a percentage of TRMax
			primarySeries.Set(MarketThrust);

			secondarySeries.Set(host.GetSMA(5, 0) - host.GetSMA(34, 0));



		}


		private void LogMessage(string str, params object[] args)
		{
			Indicator.msglog("MTP", BarCount + " " + str, args);
		}

		public void trace(string msg, params object[] args)
		{
			// The first call overwrites the file and starts it with an XML dump of the host; every
			// later call appends. The file is opened and closed on each call.
			using (StreamWriter stream = new StreamWriter(indicatorNote, !isFirstRun))
			{
				if (isFirstRun)
				{
					XmlSerializer serializer = null;
					serializer = new XmlSerializer(host.GetType());
					serializer.Serialize(stream, host);
					isFirstRun = false;

				}
				stream.WriteLine("TRACE: " + String.Format(msg, args));
			}
		}

		/// <summary>
		/// A bar index and price pair whose text form shows the price with four decimals.
		/// </summary>
		public class BPoint
		{
			public BPoint(int bar, double price)
			{
				this.bar = bar;
				this.price = price;
			}

			public double price;
			public int bar;

			override public string ToString()
			{
				return String.Format("{0} {1:F4}", bar, price);
			}
		}

		/// <summary>
		/// A DP(c) setup built from two minor points and three major points, with its status and
		/// range. EvaluateSignal publishes it only while Status is Valid and Filled is false.
		/// </summary>
		public class DPCObject
		{
			private bool filled;

			public bool Filled
			{
				get { return filled; }
				set
				{
					filled = value;
					if (filled)
					{
						int forfilling = minorLast.bar;
					}
				}
			}

			public SetupStatus Status;
			public int mnrPivotStatus;
			public BPoint minorLast;
			public BPoint minorPrev;
			public BPoint mjrA;
			public BPoint mjrB;
			public BPoint mjrC;
			public double dpBottom;
			public double dpTop;

			override public string ToString()
			{
				return String.Format("{0} mnr, {1} {2}, mjr {3} {4} {5} DP: {6} {7} Status {8}",
					mnrPivotStatus, minorLast, minorPrev, mjrA, mjrB, mjrC, dpBottom, dpTop, Status);
			}
		}

		/// <summary>
		/// Holds an upper and a lower set of points A to E, each with its bar. Status starts at 1
		/// and isActive starts as true.
		/// </summary>
		public class TSObject
		{
			//Members
			private int status = 1;

			public int Status
			{
				get { return status; }
				set { status = value; }
			}
			public BPoint mjrA;
			public BPoint mjrB;
			public BPoint mjrC;

			private double beforeAValue;
			private double aValue;
			private double bValue;
			private double cValue;
			private double dValue;
			private double eValue;

			/// <summary>
			/// Lower WPT Level
			/// </summary>
			private double lowerAValue;
			private double lowerBValue;
			private double lowerCValue;
			private double lowerDValue;
			private double lowerEValue;
			private int beforeABar;
			private int aBar;
			private int bBar;
			private int cBar;
			private int dBar;
			private int eBar;

			private int lowerABar;
			private int lowerBBar;
			private int lowerCBar;
			private int lowerDBar;
			private int lowerEBar;

			public double PointA
			{
				get { return aValue; }
				set { aValue = value; }
			}
			public double PointB
			{
				get { return bValue; }
				set { bValue = value; }
			}
			public double PointC
			{
				get { return cValue; }
				set { cValue = value; }
			}
			public double PointD
			{
				get { return dValue; }
				set { dValue = value; }
			}
			public double PointE
			{
				get { return eValue; }
				set { eValue = value; }
			}
			public double BeforeA
			{
				get { return beforeAValue; }
				set { beforeAValue = value; }
			}
			public double lower_a
			{
				get { return lowerAValue; }
				set { lowerAValue = value; }
			}
			public double lower_b
			{
				get { return lowerBValue; }
				set { lowerBValue = value; }
			}
			public double lower_c
			{
				get { return lowerCValue; }
				set { lowerCValue = value; }
			}
			public double lower_d
			{
				get { return lowerDValue; }
				set { lowerDValue = value; }
			}
			public double lower_e
			{
				get { return lowerEValue; }
				set { lowerEValue = value; }
			}

			public int BeforeAbar
			{
				get { return beforeABar; }
				set { beforeABar = value; }
			}
			public int Abar
			{
				get { return aBar; }
				set { aBar = value; }
			}
			public int Bbar
			{
				get { return bBar; }
				set { bBar = value; }
			}
			public int Cbar
			{
				get { return cBar; }
				set { cBar = value; }
			}
			public int Dbar
			{
				get { return dBar; }
				set { dBar = value; }
			}
			public int Ebar
			{
				get { return eBar; }
				set { eBar = value; }
			}


			public int lower_abar
			{
				get { return lowerABar; }
				set { lowerABar = value; }
			}
			public int lower_bbar
			{
				get { return lowerBBar; }
				set { lowerBBar = value; }
			}
			public int lower_cbar
			{
				get { return lowerCBar; }
				set { lowerCBar = value; }
			}
			public int lower_dbar
			{
				get { return lowerDBar; }
				set { lowerDBar = value; }
			}
			public int lower_ebar
			{
				get { return lowerEBar; }
				set { lowerEBar = value; }
			}

			internal bool isActive = true;
		}

		/// <summary>
		/// The values are distinct powers of two, so several can be OR-combined into one value.
		/// </summary>
		public enum TextProperties
		{
			ONTOP = 1,
			RELATIVETOLEFT = 2,
			RELATIVETOBOTTOM = 4,
			BUTTON = 8,
			CENTER = 16,
			TOP = 32,
			BOTTOM = 64,
			RIGHT = 128,
			FRAME = 256,
		};

		/// <summary>
		/// Starts with 200 copies of defVal. Pop and Shift throw on an empty list, and Push and
		/// Unshift return the new count. Shift and Unshift move every element, so they cost time in
		/// proportion to the length.
		/// </summary>
		private class JSList<T> : List<T>
		{
			public JSList(T defVal)
			{
				for (int i = 0; i < 200; i++)
					Add(defVal);
			}

			public T Pop()
			{
				T val = this[Count - 1];
				RemoveAt(Count - 1);
				return val;
			}

			public int Push(T val)
			{
				Add(val);
				return Count;
			}

			public T Shift()
			{
				T val = this[0];
				RemoveAt(0);
				return val;
			}

			public int Unshift(T val)
			{
				Insert(0, val);
				return Count;
			}
		}
		internal class PriceBand
		{
			internal double upper;
			internal double lower;
			internal bool isMarked;
			/// <summary>
			/// isDPC true tests the exact band; false widens it by half its height on each side.
			/// Example: lower 100 and upper 102 give 99..103 when widened.
			/// </summary>
			internal bool IsWithinZone(double val, bool isDPC)
			{
				double tolerance = (upper - lower) * (isDPC ? 0.0 : 0.5);
				return (val <= (upper + tolerance) && val >= (lower - tolerance));
			}

			internal bool IsAboveZone(double val, bool isDPC)
			{
				double tolerance = (upper - lower) * (isDPC ? 0.0 : 0.5);
				return val > (upper + tolerance);
			}
			internal bool IsBelowZone(double val, bool isDPC)
			{
				double tolerance = (upper - lower) * (isDPC ? 0.0 : 0.5);
				return (val < (lower - tolerance));
			}
			/// <summary>
			/// Written by EvaluateSignal for each level it tests; starts as Invalid.
			/// </summary>
			internal SetupStatus levelStatus = SetupStatus.Invalid;
		}
	}
}
