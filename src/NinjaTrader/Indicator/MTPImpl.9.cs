#region Using declarations
using System;
using System.Drawing;
#endregion

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl
	{
        /// <summary>
        /// Starts a new buy-side swing high at index 0: every parallel buy array drops its last
        /// slot and gains a fresh one in front, so all arrays keep the same length and index i
        /// always refers to the same swing.
        /// </summary>
        private void PushHighEntry(int a)
		{
			this.altDirection = 1;
			// The line counter only advances when an opposite low already exists, because a
			// connecting line needs both ends; RollBars decrements it under the same NaN test.
			if (!double.IsNaN(this.altLowPrices[0]))
			{
				this.intLineCounter++;
			}
			this.altHighPrices.Pop();
			this.altHighPrices.Unshift(this.host.GetHigh(-a));
			this.altHighBars.Pop();
			this.altHighBars.Unshift(this.currentBar - a);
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
			// Called after the shift, so it clears the labels of whatever entry now sits at index
			// 0.
			this.FlushPendingIntLabels();
		}

		
		/// <summary>
		/// Moves the current swing high to a newer bar without shifting the history; labels drawn
		/// for the old position are cleared.
		/// </summary>
		private void UpdateHighEntry(int a)
		{
			// The host takes a negative offset for bars back, so a bars ago is read as -a.
			this.altHighPrices[0] = this.host.GetHigh(-a);
			this.altHighBars[0] = this.currentBar - a;
			this.FlushPendingIntLabels();
		}


		/// <summary>
		/// Mirror of PushHighEntry for the sell-side arrays; the same length and order rules hold.
		/// </summary>
		private void PushLowEntry(int a)
		{
			this.altDirection = -1;
			if (!double.IsNaN(this.altHighPrices[0]))
			{
				this.intLineCounter++;
			}
			this.altLowPrices.Pop();
			this.altLowPrices.Unshift(this.host.GetLow(-a));
			this.altLowBars.Pop();
			this.altLowBars.Unshift(this.currentBar - a);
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


		private void UpdateLowEntry(int a)
		{
			this.altLowPrices[0] = this.host.GetLow(-a);
			this.altLowBars[0] = this.currentBar - a;
			this.FlushPendingIntLabels();
		}

		
		/// <summary>
		/// Picks the first setup that is both found and enabled, in the order 3, 2, 1, 4,
		/// displacement. The label grows from "TS" to, for example, "TS2"; only a displacement
		/// replaces it with "DP". A negative a means a sell at bar |a|.
		/// </summary>
		private void CheckIntPatterns(int a)
		{
			if (this.isEnabled)
			{
				if (this.BarCount == 1969)
				{
                    this.pivotStage = 67;
				}

				this.FlushPendingIntLabels();

                string text = "TS";
                
                // setupStatus is overwritten by each later scan, so the status passed to the draw
                // call belongs to the check that finally matched, or to the last scan if none
                // matched.
                SetupStatus setupStatus = this.ScanAltSetupUnfiltered();
				if (this.setup3Enabled == 1 && setupStatus != SetupStatus.Invalid)
				{
					text += "3";
				}
				else
				{
					setupStatus = this.BuildSetup(2);
					if (this.setup2Enabled == 1 && setupStatus != SetupStatus.Invalid)
					{
						text += "2";
					}
					else
					{
						setupStatus = 
                            this.BuildSetup(1);
						if (this.setup1Enabled == 1 && setupStatus != SetupStatus.Invalid)
						{
							text += "1";
						}
						else
						{
							setupStatus = 
                                this.ScanAltSetup();
							if (this.useSetup4 && this.setup4Flag == 1 && setupStatus != SetupStatus.Invalid)
							{
								text += "4";
							}
							else
							{
								setupStatus = 
                                    this.ScanAltSetupFiltered();
								if (this.displacementEnabled == 1 && setupStatus != SetupStatus.Invalid)
								{
									text = "DP";
								}
							}
						}
					}
				}

				// A length above 2 means a setup digit was appended; plain "TS" means nothing
				// matched and nothing is drawn.
				if (text.Length > 2 || text == "DP")
				{
					if (a < 0)
					{
						a *= -1;
						this.DrawSellAlert(text,a, setupStatus);
						// Sound only plays for a signal one bar back. The last-alert bar moves
						// only forward, but the sound still plays when the bar has not advanced.
						if (this.alertsEnabled2 && a == 1)
						{
							if (this.currentBar - a > this.lastSellAlertBar)
							{
								this.alertsEnabled = true;
								this.lastSellAlertBar = this.currentBar - a;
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
						this.DrawBuyAlert(text, a, setupStatus);
						if (this.alertsEnabled2 && a == 1)
						{
							if (this.currentBar - a > this.lastBuyAlertBar)
							{
								this.alertsEnabled = true;
								this.lastBuyAlertBar = this.currentBar - a;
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
		private void DrawBuyAlert(string a, int b, SetupStatus e)
		{

            this.alertCounter++;
            this.alertIds[0] = this.alertCounter;
			this.alertLabels[0] = a;
			int num;
			// If the high is not later than the newest low, the previous low (index 1) is used as
			// the B point. Example: b=1, high at bar 100, lows at 102 and 95 gives num = 1 + (100
			// - 95) = 6.
			if (this.altHighBars[0] <= this.altLowBarIndexes[0])
			{
				num = b + (this.altHighBars[0] - this.altLowBarIndexes[1]);
			}
			else
			{
				num = b + (this.altHighBars[0] - this.altLowBarIndexes[0]);
			}
			// Text tags are the id, id+"B" and id+"A"; the clear routines rebuild these exact
			// strings, so the suffixes must stay in step with them.
			if (this.showLabels2 && a != "DP")
			{
                int x = this.alertIds[0];
                string y = x.ToString();
				string text = y + "B";
				string text2 = y + "A";
                int offsetB, offsetA, altOffsetA;
				// Setups 3 and 4 take their A and B points from the buy swing arrays and are drawn
				// in upper case; the others use the secondary swing arrays and lower case.
				if (a.IndexOf("3") != -1 || a.IndexOf("4") != -1)
				{
					int num2 = b;
                    offsetB = b + (this.altHighBars[0] - this.altLowBars[0]);
                    offsetA = b + (this.altHighBars[0] - this.altHighBars[1]);
                    this.SetSignal(-1, -num2, -offsetB, 
                    this.host.GetHigh(-num2), "C[" + a + "]", Color.Red, null, 81, "Arial", this.drawTag, y, e);
					this.DrawText(-offsetB, this.host.GetLow(-offsetB), "B", Color.Red, null, 49, "Arial", this.drawTag, text);
					this.DrawText(-offsetA, this.host.GetHigh(-offsetA), "A", Color.Red, null, 81, "Arial", this.drawTag, text2);
					return;
				}
				int num3 = b;
				altOffsetA = b + (this.altHighBars[0] - this.altHighBarIndexes[1]);
                this.SetSignal(-1, -num3, -num, this.host.GetHigh(-num3), "c[" + a + "]",
                Color.Red, null, 81, "Arial", this.drawTag, y, e);
				this.DrawText(-num, this.host.GetLow(-num), "b", Color.Red, null, 49, "Arial", this.drawTag, text);
				this.DrawText(-altOffsetA, this.host.GetHigh(-altOffsetA), "a", Color.Red, null, 81, "Arial", this.drawTag, text2);
				return;
			}
    
                // "DP", or labels turned off: only the signal is drawn, tagged with the bare id.
                this.SetSignal(-1, -b, -num, this.host.GetHigh(-b), 
                a, Color.Red, null, 81, "Arial", this.drawTag,
                    this.alertIds[0].ToString(), e);
        }


		/// <summary>
		/// Mirror of DrawBuyAlert: sells take their B point from the high arrays, are drawn in
		/// blue, and use the low price for the signal.
		/// </summary>
		private void DrawSellAlert(string a, int b, SetupStatus e)
		{

			this.alertCounter++;
			this.sellAlertIds[0] = this.alertCounter;
			this.sellAlertLabels[0] = a;
			int num;
			if (this.altLowBars[0] <= this.altHighBarIndexes[0])
			{
				num = b + (this.altLowBars[0] - this.altHighBarIndexes[1]);
			}
			else
			{
				num = b + (this.altLowBars[0] - this.altHighBarIndexes[0]);
			}
			if (this.showLabels2 && a != "DP")
			{
                int num4 = this.sellAlertIds[0];
                string text3 = num4.ToString();
				string text = text3 + "B";
				string text2 = text3 + "A";
                int offsetB, offsetA, altOffsetA;
				if (a.IndexOf("3") != -1 || a.IndexOf("4") != -1)
				{
					int num2 = b;
                    offsetB = b + (this.altLowBars[0] - this.altHighBars[0]);
                    offsetA = b + (this.altLowBars[0] - this.altLowBars[1]);

                    this.SetSignal(1, -num2, -offsetB, this.host.GetLow(-num2), "C[" + a + "]", 
                        Color.Blue, null, 49, "Arial", this.drawTag, text3, e);

					this.DrawText(-offsetB, this.host.GetHigh(-offsetB), "B", Color.Blue, null, 81, "Arial", this.drawTag, text);
					this.DrawText(-offsetA, this.host.GetLow(-offsetA), "A", Color.Blue, null, 49, "Arial", this.drawTag, text2);
					return;
				}
				int num3 = b;
				altOffsetA = b + (this.altLowBars[0] - this.altLowBarIndexes[1]);

                this.SetSignal(1, -num3, -num, this.host.GetLow(-num3), "c[" + a + "]", 
                    Color.Blue, null, 49, "Arial", 
                    this.drawTag, text3, e);

				this.DrawText(-num, this.host.GetHigh(-num), "b", Color.Blue, null, 81, "Arial", this.drawTag, text);
				this.DrawText(-altOffsetA, this.host.GetLow(-altOffsetA), "a", Color.Blue, null, 49, "Arial", this.drawTag, text2);
				return;
			}

            this.SetSignal(1, -b, -num, this.host.GetLow(-b), a, Color.Blue, null, 49, "Arial", 
                this.drawTag, this.sellAlertIds[0].ToString(), e);
		}


		/// <summary>
		/// Clears the labels of the pending alert at index 0 on the current side and resets its id
		/// to 0, so a later flush does nothing. When altDirection is neither 1 nor -1, nothing is
		/// cleared.
		/// </summary>
		private void FlushPendingIntLabels()
		{
			if (this.altDirection == 1)
			{
				if (this.alertIds[0] > 0)
				{
					if (this.showLabels2)
					{
                        int x = this.alertIds[0];
                        string y = x.ToString();
						string z = y + "B";
                        string textA = y + "A";
						// The A and B texts exist only when labels were shown, so only the bare id
						// is cleared otherwise.
						this.ClearSignalText(y);
						this.ClearSignalText(z);
                        this.ClearSignalText(textA);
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
                        int x = this.sellAlertIds[0];
                        string y = x.ToString();
						string z = y + "B";
						string textA = y + "A";
						this.ClearSignalText(y);
						this.ClearSignalText(z);
						this.ClearSignalText(textA);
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
		/// Drops the newest swing on the current side and adds a filler at the end, so array
		/// lengths stay fixed, then flips the side so the opposite swing becomes the current one.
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
				this.altDirection = -1;
				// Undoes the increment made in PushLowEntry/PushHighEntry: the line drawn under
				// the current counter value is removed first, then the counter goes down, so the
				// ids stay in line.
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


		private void ClearBuyMarkers()
		{
			// Count - 1 leaves out the last slot.
			for (int i = 0; i < this.altHighBars.Count - 1; i++)
			{
				this.ClearBuyMarkersAt(i);
			}
		}

		/// <summary>
		/// Removes every zone and text recorded for buy swing a and zeroes its ids, so a second
		/// call does nothing. Skipped entirely while drawing is suppressed.
		/// </summary>
		private void ClearBuyMarkersAt(int a)
		{
			if (!this.suppressDrawing)
			{
				if (this.markerIdsA[a] != 0)
				{
					this.RemoveZone(this.markerIdsA[a]);
					this.markerIdsA[a] = 0;
				}
				if (this.markerIdsB[a] != 0)
				{
					this.RemoveZone(this.markerIdsB[a]);
					this.markerIdsB[a] = 0;
				}
				if (this.markerIdsC[a] != 0)
				{
					this.RemoveZone(this.markerIdsC[a]);
					this.markerIdsC[a] = 0;
				}
				if (this.markerIdsD[a] != 0)
				{
					this.RemoveZone(this.markerIdsD[a]);
					this.markerIdsD[a] = 0;
				}
				if (this.markerIdsE[a] != 0)
				{
					this.RemoveZone(this.markerIdsE[a]);
					this.markerIdsE[a] = 0;
				}
				if (this.markerIdsF[a] != 0)
				{
					this.RemoveZone(this.markerIdsF[a]);
					this.markerIdsF[a] = 0;
				}
				if (this.markerIdsG[a] != 0)
				{
					this.RemoveZone(this.markerIdsG[a]);
					this.markerIdsG[a] = 0;
				}
				if (this.markerIdsH[a] != 0)
				{
					this.RemoveZone(this.markerIdsH[a]);
					this.markerIdsH[a] = 0;
				}
				if (this.markerIdsI[a] != 0)
				{
					this.RemoveZone(this.markerIdsI[a]);
					this.markerIdsI[a] = 0;
				}
				if (this.buyTextIds[a] != 0)
				{
					int num = this.buyTextIds[a];
					string text = num.ToString();
					string text2 = text + "B";
					string text3 = text + "A";
					this.ClearSignalText(text);
					this.ClearSignalText(text2);
					this.ClearSignalText(text3);
					this.buyTextIds[a] = 0;
					// A negative alert id marks a label that is redrawn with the positive id after
					// its texts are cleared.
					if (this.alertIds[a] < 0 && this.alertLabels[a].ToString() != "")
					{
                        string label = this.alertLabels[a].ToString();
						int num2 = -1 * this.alertIds[a];
						this.DrawText(-(this.currentBar - this.altHighBars[a]), this.altHighPrices[a], label, System.Drawing.Color.Red, null, 81, "Arial", this.drawTag, num2.ToString());
					}
				}
				// Lines use the id plus "B", "A" and "AA"; these must match the tags the lines
				// were created with.
				if (this.buyRemoveIds[a] != 0)
				{
					int num3 = this.buyRemoveIds[a];
					string text = num3.ToString();
					string text2 = text + "B";
					string text3 = text + "A";
					string text4 = text + "AA";
					this.RemoveLine(text);
					this.RemoveLine(text2);
					this.RemoveLine(text3);
					this.RemoveLine(text4);
					this.buyRemoveIds[a] = 0;
				}
			}
		}

		
		private void ClearSellMarkers()
		{
			for (int i = 0; i < this.altLowBars.Count - 1; i++)
			{
				this.ClearSellMarkersAt(i);
			}
		}

		/// <summary>
		/// Mirror of ClearBuyMarkersAt for sell swing integer.
		/// </summary>
		private void ClearSellMarkersAt(int integer)
		{
			if (!this.suppressDrawing)
			{
				if (this.sellMarkerIdsA[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsA[integer]);
					this.sellMarkerIdsA[integer] = 0;
				}
				if (this.sellMarkerIdsB[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsB[integer]);
					this.sellMarkerIdsB[integer] = 0;
				}
				if (this.sellMarkerIdsC[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsC[integer]);
					this.sellMarkerIdsC[integer] = 0;
				}
				if (this.sellMarkerIdsD[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsD[integer]);
					this.sellMarkerIdsD[integer] = 0;
				}
				if (this.sellMarkerIdsE[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsE[integer]);
					this.sellMarkerIdsE[integer] = 0;
				}
				if (this.sellMarkerIdsF[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsF[integer]);
					this.sellMarkerIdsF[integer] = 0;
				}
				if (this.sellMarkerIdsG[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsG[integer]);
					this.sellMarkerIdsG[integer] = 0;
				}
				if (this.sellMarkerIdsH[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsH[integer]);
					this.sellMarkerIdsH[integer] = 0;
				}
				if (this.sellMarkerIdsI[integer] != 0)
				{
					this.RemoveZone(this.sellMarkerIdsI[integer]);
					this.sellMarkerIdsI[integer] = 0;
				}
				if (this.sellTextIds[integer] != 0)
				{
					int num = this.sellTextIds[integer];
					string text = num.ToString();
					string text2 = text + "B";
					string text3 = text + "A";
					this.ClearSignalText(text);
					this.ClearSignalText(text2);
					this.ClearSignalText(text3);
					this.sellTextIds[integer] = 0;
					if (this.sellAlertIds[integer] < 0 && this.sellAlertLabels[integer].ToString() != "")
					{
                        string text4 = this.sellAlertLabels[integer].ToString();
						int num2 = -1 * this.sellAlertIds[integer];
						this.DrawText(-(this.currentBar - this.altLowBars[integer]), this.altLowPrices[integer], text4, System.Drawing.Color.Blue, null, 49, "Arial", this.drawTag, num2.ToString());
					}
				}
				if (this.sellRemoveIds[integer] != 0)
				{
					int num3 = this.sellRemoveIds[integer];
                    string text5 = num3.ToString();
					string text6 = text5 + "B";
					string text7 = text5 + "A";
					string text8 = text5 + "AA";
					this.RemoveLine(text5);
					this.RemoveLine(text6);
					this.RemoveLine(text7);
					this.RemoveLine(text8);
					this.sellRemoveIds[integer] = 0;
				}
			}
		}

		
		/// <summary>
		/// Secondary swing track, which only holds price and bar; it supplies the B/A offsets used
		/// by the draw routines. The counter and side rules are the same as for PushHighEntry.
		/// </summary>
		private void PushAltHighEntry(int a)
		{
			this.altPendingSide = 1;
			if (!double.IsNaN(this.altLows[0]))
			{
				this.mnrLineCounter++;
			}
			this.altHighs.Pop();
			this.altHighs.Unshift(this.host.GetHigh(-a));
			this.altHighBarIndexes.Pop();
			this.altHighBarIndexes.Unshift(this.currentBar - a);
		}

		
		private void UpdateAltHighEntry(int a)
		{
			this.altHighs[0] = this.host.GetHigh(-a);
			this.altHighBarIndexes[0] = this.currentBar - a;
		}

		
		private void PushAltLowEntry(int a)
		{
			this.altPendingSide = -1;
			if (!double.IsNaN(this.altHighs[0]))
			{
				this.mnrLineCounter++;
			}
			this.altLows.Pop();
			this.altLows.Unshift(this.host.GetLow(-a));
			this.altLowBarIndexes.Pop();
			this.altLowBarIndexes.Unshift(this.currentBar - a);
		}

		
		private void UpdateAltLowEntry(int a)
		{
            this.altLows[0] = this.host.GetLow(-a);
			this.altLowBarIndexes[0] = this.currentBar - a;
		}


		/// <summary>
		/// Mirror of RollBars for the secondary track: removes the newest entry on the pending
		/// side, pads the end, flips the side, and removes the line with the current counter before
		/// decrementing it.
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
