/*
 * Tracks two alternating swing-high and swing-low series for a chart indicator, and draws, erases
 * and redraws the setup labels tied to them. The Push methods open a new swing at a bar offset,
 * and the Update methods move the newest swing to another bar. The Roll methods undo the newest
 * swing and flip the side, keeping a line counter in step with the lines tagged by it.
 * CheckIntPatterns tries the setup scanners in a fixed order and hands a label to DrawBuyAlert or
 * DrawSellAlert, which place C, B and A texts using bar indexes from both series.
 * FlushPendingIntLabels and the Clear methods remove those texts, zones and lines by the numeric
 * ids the draw calls stored.
 */
#region Using declarations
using System;
using System.Drawing;
#endregion

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl
	{
        /// <summary>
        /// Starts a new swing high at barsAgo and makes the high side current. Every buy array gets
        /// the same Pop and Unshift, so one index refers to the same swing in all of them. The new
        /// front slot holds this bar's high and bar index, zero ids and an empty label.
        /// </summary>
        private void PushHighEntry(int barsAgo)
		{
			this.altDirection = 1;
			// The line counter advances only when the low side already holds a price (not NaN),
			// since a connecting line needs both ends; RollBars steps it back under the same test.
			if (!double.IsNaN(this.altLowPrices[0]))
			{
				this.intLineCounter++;
			}
			this.altHighPrices.Pop();
			this.altHighPrices.Unshift(this.host.GetHigh(-barsAgo));
			this.altHighBars.Pop();
			// Stored as an absolute bar index: currentBar 200 and barsAgo 3 give 197. The draw
			// methods turn it back into an offset by subtracting it from currentBar.
			this.altHighBars.Unshift(this.currentBar - barsAgo);
			this.alertIds.Pop();
			this.alertIds.Unshift(0);
			this.alertLabels.Pop();
			this.alertLabels.Unshift("");
			this.markerIdsA.Pop();
			this.markerIdsA.Unshift(0);
			this.markerIdsB.Pop();
			this.markerIdsB.Unshift(0);
			this.markerIdsC.Pop();
			this.markerIdsC.Unshift(0);
			this.markerIdsD.Pop();
			this.markerIdsD.Unshift(0);
			this.markerIdsE.Pop();
			this.markerIdsE.Unshift(0);
			this.markerIdsF.Pop();
			this.markerIdsF.Unshift(0);
			this.markerIdsG.Pop();
			this.markerIdsG.Unshift(0);
			this.markerIdsH.Pop();
			this.markerIdsH.Unshift(0);
			this.markerIdsI.Pop();
			this.markerIdsI.Unshift(0);
			this.buyTextIds.Pop();
			this.buyTextIds.Unshift(0);
			this.buyRemoveIds.Pop();
			this.buyRemoveIds.Unshift(0);
			// Runs after altDirection is set to 1, so the flush acts on the buy arrays' front
			// slot.
			this.FlushPendingIntLabels();
		}

		
		/// <summary>
		/// Moves the newest swing high to the bar at barsAgo without adding a slot;
		/// FlushPendingIntLabels then erases the label drawn for the old position. altDirection is
		/// not changed, so the flush acts on whichever side is current.
		/// </summary>
		private void UpdateHighEntry(int barsAgo)
		{
			// The host takes a negative offset for bars back, so barsAgo is read as -barsAgo.
			this.altHighPrices[0] = this.host.GetHigh(-barsAgo);
			this.altHighBars[0] = this.currentBar - barsAgo;
			this.FlushPendingIntLabels();
		}


		/// <summary>
		/// Mirror of PushHighEntry for a new swing low: sets altDirection to -1 and applies the
		/// same Pop and Unshift to every sell array.
		/// </summary>
		private void PushLowEntry(int barsAgo)
		{
			this.altDirection = -1;
			if (!double.IsNaN(this.altHighPrices[0]))
			{
				this.intLineCounter++;
			}
			this.altLowPrices.Pop();
			this.altLowPrices.Unshift(this.host.GetLow(-barsAgo));
			this.altLowBars.Pop();
			this.altLowBars.Unshift(this.currentBar - barsAgo);
			this.sellAlertIds.Pop();
			this.sellAlertIds.Unshift(0);
			this.sellAlertLabels.Pop();
			this.sellAlertLabels.Unshift("");
			this.sellMarkerIdsA.Pop();
			this.sellMarkerIdsA.Unshift(0);
			this.sellMarkerIdsB.Pop();
			this.sellMarkerIdsB.Unshift(0);
			this.sellMarkerIdsC.Pop();
			this.sellMarkerIdsC.Unshift(0);
			this.sellMarkerIdsD.Pop();
			this.sellMarkerIdsD.Unshift(0);
			this.sellMarkerIdsE.Pop();
			this.sellMarkerIdsE.Unshift(0);
            this.sellMarkerIdsF.Pop();
            this.sellMarkerIdsF.Unshift(0);
			this.sellMarkerIdsG.Pop();
			this.sellMarkerIdsG.Unshift(0);
			this.sellMarkerIdsH.Pop();
			this.sellMarkerIdsH.Unshift(0);
			this.sellMarkerIdsI.Pop();
			this.sellMarkerIdsI.Unshift(0);
			this.sellTextIds.Pop();
			this.sellTextIds.Unshift(0);
			this.sellRemoveIds.Pop();
			this.sellRemoveIds.Unshift(0);
			this.FlushPendingIntLabels();
		}


		/// <summary>
		/// Mirror of UpdateHighEntry for the newest swing low.
		/// </summary>
		private void UpdateLowEntry(int barsAgo)
		{
			this.altLowPrices[0] = this.host.GetLow(-barsAgo);
			this.altLowBars[0] = this.currentBar - barsAgo;
			this.FlushPendingIntLabels();
		}

		
		/// <summary>
		/// Picks the first setup that is both found and enabled, in the order 3, 2, 1, 4,
		/// displacement. The label grows from "TS" to, for example, "TS2"; only a displacement
		/// replaces it with "DP". A negative barsAgo means a sell at bar |barsAgo|.
		/// </summary>
		private void CheckIntPatterns(int barsAgo)
		{
			if (this.isEnabled)
			{
				if (this.BarCount == 1969)
				{
                    this.pivotStage = 67;
				}

				// Clearing first means a recheck on the same swing replaces the earlier label
				// instead of stacking a second one.
				this.FlushPendingIntLabels();

                string label = "TS";
                
                // Each scanner runs before its enable flag is tested, so a disabled setup is still
                // scanned. setupStatus ends up holding the result of the last scanner run, and
                // that is the status the draw call receives.
                SetupStatus setupStatus = this.ScanAltSetupUnfiltered();
				if (this.setup3Enabled == 1 && setupStatus != SetupStatus.Invalid)
				{
					label += "3";
				}
				else
				{
					setupStatus = this.BuildSetup(2);
					if (this.setup2Enabled == 1 && setupStatus != SetupStatus.Invalid)
					{
						label += "2";
					}
					else
					{
						setupStatus = 
                            this.BuildSetup(1);
						if (this.setup1Enabled == 1 && setupStatus != SetupStatus.Invalid)
						{
							label += "1";
						}
						else
						{
							setupStatus = 
                                this.ScanAltSetup();
							// Setup 4 needs both useSetup4 and setup4Flag to be set.
							if (this.useSetup4 && this.setup4Flag == 1 && setupStatus != SetupStatus.Invalid)
							{
								label += "4";
							}
							else
							{
								setupStatus = 
                                    this.ScanAltSetupFiltered();
								if (this.displacementEnabled == 1 && setupStatus != SetupStatus.Invalid)
								{
									label = "DP";
								}
							}
						}
					}
				}

				// A digit is appended only when some setup matched, so a length above 2 means a
				// hit. "DP" has two characters and needs its own test. With no match, label stays
				// "TS" and nothing is drawn.
				if (label.Length > 2 || label == "DP")
				{
					if (barsAgo < 0)
					{
						// The sign only carries the side; the draw and alert code below work with
						// the positive offset.
						barsAgo *= -1;
						this.DrawSellAlert(label,barsAgo, setupStatus);
						// Sound plays only for barsAgo 1. lastSellAlertBar guards only the setting
						// of alertsEnabled and the stored bar; the sound plays on every such call.
						if (this.alertsEnabled2 && barsAgo == 1)
						{
							if (this.currentBar - barsAgo > this.lastSellAlertBar)
							{
								this.alertsEnabled = true;
								this.lastSellAlertBar = this.currentBar - barsAgo;
							}
							this.host.Alert_playSound(this.alertSoundFile);
							if (enableDebugLog == 1)
							{
								LogMessage("Sound Alert");
                            }

						}
					}
					else
					{
						// Buy path: the same steps as the sell path, guarded by lastBuyAlertBar.
						this.DrawBuyAlert(label, barsAgo, setupStatus);
						if (this.alertsEnabled2 && barsAgo == 1)
						{
							if (this.currentBar - barsAgo > this.lastBuyAlertBar)
							{
								this.alertsEnabled = true;
								this.lastBuyAlertBar = this.currentBar - barsAgo;
							}
							this.host.Alert_playSound(this.alertSoundFile);
							if (this.enableDebugLog == 1)
							{
                                this.LogMessage("Sound Alert");
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes a fresh alert id from the shared counter and stores it with its label at index 0,
		/// so FlushPendingIntLabels and ClearBuyMarkersAt can find the texts again by id.
		/// </summary>
		private void DrawBuyAlert(string label, int barsAgo, SetupStatus status)
		{

            // The same counter feeds both buy and sell alerts, so ids and the tags built from them
            // differ between sides.
            this.alertCounter++;
            this.alertIds[0] = this.alertCounter;
			this.alertLabels[0] = label;
			int altOffsetB;
			// If the high is not later than the newest low, the previous low (index 1) is used as
			// the B point. Example: barsAgo=1, high at bar 100, lows at 102 and 95 gives altOffsetB = 1 + (100
			// - 95) = 6.
			if (this.altHighBars[0] <= this.altLowBarIndexes[0])
			{
				altOffsetB = barsAgo + (this.altHighBars[0] - this.altLowBarIndexes[1]);
			}
			else
			{
				altOffsetB = barsAgo + (this.altHighBars[0] - this.altLowBarIndexes[0]);
			}
			if (this.showLabels2 && label != "DP")
			{
                int alertId = this.alertIds[0];
                string tag = alertId.ToString();
				string tagB = tag + "B";
				string tagA = tag + "A";
                int offsetB, offsetA, altOffsetA;
				// Setups 3 and 4 place C, B and A from the main swing arrays with capital letters.
				// Other setups use the alt swing indexes and lowercase letters.
				if (label.IndexOf("3") != -1 || label.IndexOf("4") != -1)
				{
					int offsetC = barsAgo;
                    // Each offset is barsAgo plus the bar distance back from the signal swing.
                    // Example: barsAgo 1, altHighBars[0] 100, altLowBars[0] 96 and altHighBars[1]
                    // 90 give offsetB 5 and offsetA 11, which are passed negated to the host.
                    offsetB = barsAgo + (this.altHighBars[0] - this.altLowBars[0]);
                    offsetA = barsAgo + (this.altHighBars[0] - this.altHighBars[1]);
                    // C goes at the signal bar's high under the plain tag; B and A use the tag
                    // plus "B" and "A", the same names FlushPendingIntLabels clears.
                    this.SetSignal(-1, -offsetC, -offsetB, 
                    this.host.GetHigh(-offsetC), "C[" + label + "]", Color.Red, null, 81, "Arial", this.drawTag, tag, status);
					this.DrawText(-offsetB, this.host.GetLow(-offsetB), "B", Color.Red, null, 49, "Arial", this.drawTag, tagB);
					this.DrawText(-offsetA, this.host.GetHigh(-offsetA), "A", Color.Red, null, 81, "Arial", this.drawTag, tagA);
					return;
				}
				int altOffsetC = barsAgo;
				altOffsetA = barsAgo + (this.altHighBars[0] - this.altHighBarIndexes[1]);
                this.SetSignal(-1, -altOffsetC, -altOffsetB, this.host.GetHigh(-altOffsetC), "c[" + label + "]",
                Color.Red, null, 81, "Arial", this.drawTag, tag, status);
				this.DrawText(-altOffsetB, this.host.GetLow(-altOffsetB), "b", Color.Red, null, 49, "Arial", this.drawTag, tagB);
				this.DrawText(-altOffsetA, this.host.GetHigh(-altOffsetA), "a", Color.Red, null, 81, "Arial", this.drawTag, tagA);
				return;
			}
    
                // With labels off, or for DP, only the signal is drawn, anchored from barsAgo to
                // the B offset and tagged by the alert id.
                this.SetSignal(-1, -barsAgo, -altOffsetB, this.host.GetHigh(-barsAgo), 
                label, Color.Red, null, 81, "Arial", this.drawTag,
                    this.alertIds[0].ToString(), status);
        }


		/// <summary>
		/// Mirror of DrawBuyAlert for sells. The signal sits at the low, B comes from the alt high
		/// indexes and A from the earlier low, and SetSignal gets 1 instead of -1.
		/// </summary>
		private void DrawSellAlert(string label, int barsAgo, SetupStatus status)
		{

			this.alertCounter++;
			this.sellAlertIds[0] = this.alertCounter;
			this.sellAlertLabels[0] = label;
			int altOffsetB;
			// B falls back to the previous alt high when the newest one is not after this low.
			// Example: barsAgo 1, low at bar 80 and alt highs at 82 and 75 give altOffsetB 6.
			if (this.altLowBars[0] <= this.altHighBarIndexes[0])
			{
				altOffsetB = barsAgo + (this.altLowBars[0] - this.altHighBarIndexes[1]);
			}
			else
			{
				altOffsetB = barsAgo + (this.altLowBars[0] - this.altHighBarIndexes[0]);
			}
			if (this.showLabels2 && label != "DP")
			{
                int alertId = this.sellAlertIds[0];
                string tag = alertId.ToString();
				string tagB = tag + "B";
				string tagA = tag + "A";
                int offsetB, offsetA, altOffsetA;
				if (label.IndexOf("3") != -1 || label.IndexOf("4") != -1)
				{
					int offsetC = barsAgo;
                    offsetB = barsAgo + (this.altLowBars[0] - this.altHighBars[0]);
                    offsetA = barsAgo + (this.altLowBars[0] - this.altLowBars[1]);

                    this.SetSignal(1, -offsetC, -offsetB, this.host.GetLow(-offsetC), "C[" + label + "]", 
                        Color.Blue, null, 49, "Arial", this.drawTag, tag, status);

					this.DrawText(-offsetB, this.host.GetHigh(-offsetB), "B", Color.Blue, null, 81, "Arial", this.drawTag, tagB);
					this.DrawText(-offsetA, this.host.GetLow(-offsetA), "A", Color.Blue, null, 49, "Arial", this.drawTag, tagA);
					return;
				}
				int altOffsetC = barsAgo;
				altOffsetA = barsAgo + (this.altLowBars[0] - this.altLowBarIndexes[1]);

                this.SetSignal(1, -altOffsetC, -altOffsetB, this.host.GetLow(-altOffsetC), "c[" + label + "]", 
                    Color.Blue, null, 49, "Arial", 
                    this.drawTag, tag, status);

				this.DrawText(-altOffsetB, this.host.GetHigh(-altOffsetB), "b", Color.Blue, null, 81, "Arial", this.drawTag, tagB);
				this.DrawText(-altOffsetA, this.host.GetLow(-altOffsetA), "a", Color.Blue, null, 49, "Arial", this.drawTag, tagA);
				return;
			}

            this.SetSignal(1, -barsAgo, -altOffsetB, this.host.GetLow(-barsAgo), label, Color.Blue, null, 49, "Arial", 
                this.drawTag, this.sellAlertIds[0].ToString(), status);
		}


		/// <summary>
		/// Erases the texts of the front alert on the current side, then resets its id to 0 and its
		/// label to empty. An id of 0 removes nothing and only resets the label. With labels shown,
		/// it clears the tag plus "B" and "A" to match what the draw methods created; otherwise it
		/// clears only the plain tag.
		/// </summary>
		private void FlushPendingIntLabels()
		{
			if (this.altDirection == 1)
			{
				if (this.alertIds[0] > 0)
				{
					if (this.showLabels2)
					{
                        int alertId = this.alertIds[0];
                        string tag = alertId.ToString();
						string tagB = tag + "B";
                        string tagA = tag + "A";
						this.ClearSignalText(tag);
						this.ClearSignalText(tagB);
                        this.ClearSignalText(tagA);
					}
					else
					{
                        this.ClearSignalText(this.alertIds[0].ToString());
                    }

					this.alertIds[0] = 0;
				}

				this.alertLabels[0] = "";
				return;
			}
			if (this.altDirection == -1)
			{
				if (this.sellAlertIds[0] > 0)
				{
					if (this.showLabels2)
                    {
                        int alertId = this.sellAlertIds[0];
                        string tag = alertId.ToString();
						string tagB = tag + "B";
						string tagA = tag + "A";
						this.ClearSignalText(tag);
						this.ClearSignalText(tagB);
						this.ClearSignalText(tagA);
					}
					else
					{
						this.ClearSignalText(this.sellAlertIds[0].ToString());
					}

					this.sellAlertIds[0] = 0;
				}

				this.sellAlertLabels[0] = "";
			}
		}

		
		/// <summary>
		/// Undoes the newest swing on the current side. Every array of that side gets a Shift
		/// followed by a Push of zero or an empty string, so the counts stay the same. The
		/// direction then flips to the other side.
		/// </summary>
		private void RollBars()
		{
			if (this.altDirection == 1)
			{
				this.altHighPrices.Shift();
				this.altHighBars.Shift();
				this.alertIds.Shift();
				this.alertLabels.Shift();
				this.markerIdsA.Shift();
				this.markerIdsB.Shift();
				this.markerIdsC.Shift();
				this.markerIdsD.Shift();
				this.markerIdsE.Shift();
				this.markerIdsF.Shift();
				this.markerIdsG.Shift();
				this.markerIdsH.Shift();
				this.markerIdsI.Shift();
				this.altHighPrices.Push(0.0);
				this.altHighBars.Push(0);
				this.alertIds.Push(0);
				this.alertLabels.Push("");
				this.markerIdsA.Push(0);
				this.markerIdsB.Push(0);
				this.markerIdsC.Push(0);
				this.markerIdsD.Push(0);
				this.markerIdsE.Push(0);
				this.markerIdsF.Push(0);
				this.markerIdsG.Push(0);
				this.markerIdsH.Push(0);
				this.markerIdsI.Push(0);
				this.buyTextIds.Shift();
				this.buyRemoveIds.Shift();
				this.buyTextIds.Push(0);
				this.buyRemoveIds.Push(0);
				// If the low side holds a price, PushHighEntry counted a line for this high. The
				// line tagged with the current counter is removed and the counter stepped back to
				// match.
				this.altDirection = -1;
				if (!double.IsNaN(this.altLowPrices[0]))
				{
					this.RemoveLine(this.intLineCounter.ToString());
					this.intLineCounter--;
					return;
				}
			}
            else if (this.altDirection == -1)
			{
                this.altLowPrices.Shift();
				this.altLowBars.Shift();
				this.sellAlertIds.Shift();
				this.sellAlertLabels.Shift();
				this.sellMarkerIdsA.Shift();
				this.sellMarkerIdsB.Shift();
				this.sellMarkerIdsC.Shift();
				this.sellMarkerIdsD.Shift();
				this.sellMarkerIdsE.Shift();
                this.sellMarkerIdsF.Shift();
				this.sellMarkerIdsG.Shift();
				this.sellMarkerIdsH.Shift();
				this.sellMarkerIdsI.Shift();
				this.altLowPrices.Push(0.0);
				this.altLowBars.Push(0);
				this.sellAlertIds.Push(0);
				this.sellAlertLabels.Push("");
				this.sellMarkerIdsA.Push(0);
				this.sellMarkerIdsB.Push(0);
				this.sellMarkerIdsC.Push(0);
				this.sellMarkerIdsD.Push(0);
				this.sellMarkerIdsE.Push(0);
                this.sellMarkerIdsF.Push(0);
				this.sellMarkerIdsG.Push(0);
				this.sellMarkerIdsH.Push(0);
				this.sellMarkerIdsI.Push(0);
				this.sellTextIds.Shift();
				this.sellRemoveIds.Shift();
				this.sellTextIds.Push(0);
				this.sellRemoveIds.Push(0);
				this.altDirection = 1;
				if (!double.IsNaN(this.altHighPrices[0]))
				{
					this.RemoveLine(this.intLineCounter.ToString());
					this.intLineCounter--;
				}
			}
		}


		/// <summary>
		/// Clears slots 0 through Count - 2; the last slot is not cleared.
		/// </summary>
		private void ClearBuyMarkers()
		{
			for (int i = 0; i < this.altHighBars.Count - 1; i++)
			{
				this.ClearBuyMarkersAt(i);
			}
		}

		/// <summary>
		/// Removes every zone and text recorded for buy swing slot and zeroes its ids, so a second
		/// call does nothing. Skipped entirely while drawing is suppressed.
		/// </summary>
		private void ClearBuyMarkersAt(int slot)
		{
			// While drawing is suppressed the ids stay set, so a later call can still remove those
			// objects.
			if (!this.suppressDrawing)
			{
				if (this.markerIdsA[slot] != 0)
				{
					this.RemoveZone(this.markerIdsA[slot]);
					this.markerIdsA[slot] = 0;
				}
				if (this.markerIdsB[slot] != 0)
				{
					this.RemoveZone(this.markerIdsB[slot]);
					this.markerIdsB[slot] = 0;
				}
				if (this.markerIdsC[slot] != 0)
				{
					this.RemoveZone(this.markerIdsC[slot]);
					this.markerIdsC[slot] = 0;
				}
				if (this.markerIdsD[slot] != 0)
				{
					this.RemoveZone(this.markerIdsD[slot]);
					this.markerIdsD[slot] = 0;
				}
				if (this.markerIdsE[slot] != 0)
				{
					this.RemoveZone(this.markerIdsE[slot]);
					this.markerIdsE[slot] = 0;
				}
				if (this.markerIdsF[slot] != 0)
				{
					this.RemoveZone(this.markerIdsF[slot]);
					this.markerIdsF[slot] = 0;
				}
				if (this.markerIdsG[slot] != 0)
				{
					this.RemoveZone(this.markerIdsG[slot]);
					this.markerIdsG[slot] = 0;
				}
				if (this.markerIdsH[slot] != 0)
				{
					this.RemoveZone(this.markerIdsH[slot]);
					this.markerIdsH[slot] = 0;
				}
				if (this.markerIdsI[slot] != 0)
				{
					this.RemoveZone(this.markerIdsI[slot]);
					this.markerIdsI[slot] = 0;
				}
				// Texts use the same id, id+"B" and id+"A" tags as the alert draws.
				if (this.buyTextIds[slot] != 0)
				{
					int textId = this.buyTextIds[slot];
					string tag = textId.ToString();
					string tagB = tag + "B";
					string tagA = tag + "A";
					this.ClearSignalText(tag);
					this.ClearSignalText(tagB);
					this.ClearSignalText(tagA);
					this.buyTextIds[slot] = 0;
					// A negative alert id that still has a label brings the label back as plain
					// text, tagged by the positive id, at the stored swing. Example: currentBar
					// 120 and altHighBars[slot] 110 place it 10 bars back.
					if (this.alertIds[slot] < 0 && this.alertLabels[slot].ToString() != "")
					{
                        string label = this.alertLabels[slot].ToString();
						int labelId = -1 * this.alertIds[slot];
						this.DrawText(-(this.currentBar - this.altHighBars[slot]), this.altHighPrices[slot], label, System.Drawing.Color.Red, null, 81, "Arial", this.drawTag, labelId.ToString());
					}
				}
				// Lines for the slot are tagged id, id+"B", id+"A" and id+"AA"; all four are
				// removed.
				if (this.buyRemoveIds[slot] != 0)
				{
					int lineId = this.buyRemoveIds[slot];
					string tag = lineId.ToString();
					string tagB = tag + "B";
					string tagA = tag + "A";
					string tagAA = tag + "AA";
					this.RemoveLine(tag);
					this.RemoveLine(tagB);
					this.RemoveLine(tagA);
					this.RemoveLine(tagAA);
					this.buyRemoveIds[slot] = 0;
				}
			}
		}

		
		/// <summary>
		/// Same range as ClearBuyMarkers: the last sell slot is not cleared.
		/// </summary>
		private void ClearSellMarkers()
		{
			for (int i = 0; i < this.altLowBars.Count - 1; i++)
			{
				this.ClearSellMarkersAt(i);
			}
		}

		/// <summary>
		/// Mirror of ClearBuyMarkersAt for sell swing slot.
		/// </summary>
		private void ClearSellMarkersAt(int slot)
		{
			if (!this.suppressDrawing)
			{
				if (this.sellMarkerIdsA[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsA[slot]);
					this.sellMarkerIdsA[slot] = 0;
				}
				if (this.sellMarkerIdsB[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsB[slot]);
					this.sellMarkerIdsB[slot] = 0;
				}
				if (this.sellMarkerIdsC[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsC[slot]);
					this.sellMarkerIdsC[slot] = 0;
				}
				if (this.sellMarkerIdsD[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsD[slot]);
					this.sellMarkerIdsD[slot] = 0;
				}
				if (this.sellMarkerIdsE[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsE[slot]);
					this.sellMarkerIdsE[slot] = 0;
				}
				if (this.sellMarkerIdsF[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsF[slot]);
					this.sellMarkerIdsF[slot] = 0;
				}
				if (this.sellMarkerIdsG[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsG[slot]);
					this.sellMarkerIdsG[slot] = 0;
				}
				if (this.sellMarkerIdsH[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsH[slot]);
					this.sellMarkerIdsH[slot] = 0;
				}
				if (this.sellMarkerIdsI[slot] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsI[slot]);
					this.sellMarkerIdsI[slot] = 0;
				}
				if (this.sellTextIds[slot] != 0)
				{
					int textId = this.sellTextIds[slot];
					string tag = textId.ToString();
					string tagB = tag + "B";
					string tagA = tag + "A";
					this.ClearSignalText(tag);
					this.ClearSignalText(tagB);
					this.ClearSignalText(tagA);
					this.sellTextIds[slot] = 0;
					if (this.sellAlertIds[slot] < 0 && this.sellAlertLabels[slot].ToString() != "")
					{
                        string label = this.sellAlertLabels[slot].ToString();
						int labelId = -1 * this.sellAlertIds[slot];
						this.DrawText(-(this.currentBar - this.altLowBars[slot]), this.altLowPrices[slot], label, System.Drawing.Color.Blue, null, 49, "Arial", this.drawTag, labelId.ToString());
					}
				}
				if (this.sellRemoveIds[slot] != 0)
				{
					int lineId = this.sellRemoveIds[slot];
                    string tag = lineId.ToString();
					string tagB = tag + "B";
					string tagA = tag + "A";
					string tagAA = tag + "AA";
					this.RemoveLine(tag);
					this.RemoveLine(tagB);
					this.RemoveLine(tagA);
					this.RemoveLine(tagAA);
					this.sellRemoveIds[slot] = 0;
				}
			}
		}

		
		/// <summary>
		/// Opens a swing high on a second swing track, which has its own side flag and line counter
		/// and no label or marker arrays. Its bar indexes supply the B and A points in DrawBuyAlert
		/// and DrawSellAlert. As in PushHighEntry, the counter rises only when the low side holds a
		/// price.
		/// </summary>
		private void PushAltHighEntry(int barsAgo)
		{
			this.altPendingSide = 1;
			if (!double.IsNaN(this.altLows[0]))
			{
				this.mnrLineCounter++;
			}
			this.altHighs.Pop();
			this.altHighs.Unshift(this.host.GetHigh(-barsAgo));
			this.altHighBarIndexes.Pop();
			this.altHighBarIndexes.Unshift(this.currentBar - barsAgo);
		}

		
		/// <summary>
		/// Moves the newest alt high to the bar at barsAgo without changing altPendingSide.
		/// </summary>
		private void UpdateAltHighEntry(int barsAgo)
		{
			this.altHighs[0] = this.host.GetHigh(-barsAgo);
			this.altHighBarIndexes[0] = this.currentBar - barsAgo;
		}

		
		/// <summary>
		/// Mirror of PushAltHighEntry for alt lows.
		/// </summary>
		private void PushAltLowEntry(int barsAgo)
		{
			this.altPendingSide = -1;
			if (!double.IsNaN(this.altHighs[0]))
			{
				this.mnrLineCounter++;
			}
			this.altLows.Pop();
			this.altLows.Unshift(this.host.GetLow(-barsAgo));
			this.altLowBarIndexes.Pop();
			this.altLowBarIndexes.Unshift(this.currentBar - barsAgo);
		}

		
		private void UpdateAltLowEntry(int barsAgo)
		{
            this.altLows[0] = this.host.GetLow(-barsAgo);
			this.altLowBarIndexes[0] = this.currentBar - barsAgo;
		}


		/// <summary>
		/// The same undo as RollBars for the alt track: a Shift and a Push of zero on both arrays,
		/// then altPendingSide flips. When the other side holds a price, the line tagged with
		/// mnrLineCounter is removed before the counter is decremented.
		/// </summary>
		private void RollAltBars()
		{
            if (this.altPendingSide == 1)
			{
				this.altHighs.Shift();
				this.altHighBarIndexes.Shift();
				this.altHighs.Push(0.0);
				this.altHighBarIndexes.Push(0);
				this.altPendingSide = -1;
				if (!double.IsNaN(this.altLows[0]))
				{
					this.RemoveLine(this.mnrLineCounter.ToString());
					this.mnrLineCounter--;
					return;
				}
			}

            else if (this.altPendingSide == -1)
			{
				this.altLows.Shift();
				this.altLowBarIndexes.Shift();
				this.altLows.Push(0.0);
				this.altLowBarIndexes.Push(0);
				this.altPendingSide = 1;
				if (!double.IsNaN(this.altHighs[0]))
				{
					this.RemoveLine(this.mnrLineCounter.ToString());
					this.mnrLineCounter--;
				}
			}
		}
	}
}
