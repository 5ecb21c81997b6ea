using System;
using System.Drawing;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Web.Services;

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl
    {
        private SetupStatus BuildSetup(int a)
        {
            // altDirection picks the leg orientation. 1 builds A, C and E on highs; -1 builds them
            // on lows. Any other value skips both branches and falls through to Invalid. So does
            // any a other than 1 or 2.
            if (altDirection == 1)
            {
                // The third-oldest swing must exist on both series. Otherwise PointA would be NaN
                // and the pattern checks would compare against NaN.
                if (double.IsNaN(altHighPrices[2]) || double.IsNaN(altHighs[2]))
                {
                    return SetupStatus.Invalid;
                }
                var value = new TSObject();
                value.Status = 1;
                value.BeforeA = altLowPrices[2];
                value.PointA = altHighPrices[2];
                value.PointB = altLowPrices[1];
                value.PointC = altHighPrices[1];
                value.PointD = altLowPrices[0];
                value.PointE = altHighPrices[0];
                value.BeforeAbar = altLowBars[2];
                value.Abar = altHighBars[2];
                value.Bbar = altLowBars[1];
                value.Cbar = altHighBars[1];
                value.Dbar = altLowBars[0];
                value.Ebar = altHighBars[0];
                var flag = false;
                var i = 0;
                // Scan at most the ten newest alt-high slots, which run newest first. Stop early
                // once a slot is older than the latest alt high (a smaller bar index), since no
                // later slot can match it. If it is never found, flag stays false and the setup is
                // rejected.
                while (i < 10)
                {
                    if (altHighBarIndexes[i] < altHighBars[0])
                    {
                        break;
                    }
                    if (altHighBarIndexes[i] == altHighBars[0])
                    {
                        flag = true;
                        break;
                    }
                    i++;
                }
                if (!flag)
                {
                    return SetupStatus.Invalid;
                }
                if (altPendingSide == 1)
                {
                    // The alt low at altLowBars[0] must sit exactly one slot behind the matched
                    // high when altPendingSide is 1, and two slots behind when it is -1. If this
                    // offset does not hold, the two series are not aligned and the lower_* points
                    // would come from different swings.
                    if (altLowBars[0] != altLowBarIndexes[1 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    // The lower_* points are read starting at the matched offset i. For example,
                    // with i = 2, lower_e is altHighs[2], lower_c is altHighs[3] and lower_a is
                    // altHighs[4]. The largest index read is 2 + i, which can reach 11, so the
                    // arrays need at least twelve slots.
                    value.lower_e = altHighs[i];
                    value.lower_c = altHighs[1 + i];
                    value.lower_a = altHighs[2 + i];
                    value.lower_d = altLows[i];
                    value.lower_b = altLows[1 + i];
                    value.lower_ebar = altHighBarIndexes[i];
                    value.lower_cbar = altHighBarIndexes[1 + i];
                    value.lower_abar = altHighBarIndexes[2 + i];
                    value.lower_dbar = altLowBarIndexes[i];
                    value.lower_bbar = altLowBarIndexes[1 + i];
                }
                else if (altPendingSide == -1)
                {
                    if (altLowBars[0] != altLowBarIndexes[2 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    value.lower_e = altHighs[i];
                    value.lower_c = altHighs[1 + i];
                    value.lower_a = altHighs[2 + i];
                    // With the opposite pending side, the low points move one slot further back.
                    // This matches the 2 + i check above.
                    value.lower_d = altLows[1 + i];
                    value.lower_b = altLows[2 + i];
                    value.lower_ebar = altHighBarIndexes[i];
                    value.lower_cbar = altHighBarIndexes[1 + i];
                    value.lower_abar = altHighBarIndexes[2 + i];
                    value.lower_dbar = altLowBarIndexes[1 + i];
                    value.lower_bbar = altLowBarIndexes[2 + i];
                }
                if (a == 1)
                {
                    return ValidatePatternOne(value);
                }
                if (a == 2)
                {
                    return ValidatePatternTwo(value);
                }
            }
            else if (altDirection == -1)
            {
                if (double.IsNaN(altLowPrices[2]) || double.IsNaN(altLows[2]))
                {
                    return SetupStatus.Invalid;
                }
                var value2 = new TSObject();
                value2.Status = -1;
                value2.BeforeA = altHighPrices[2];
                value2.PointA = altLowPrices[2];
                value2.PointB = altHighPrices[1];
                value2.PointC = altLowPrices[1];
                value2.PointD = altHighPrices[0];
                value2.PointE = altLowPrices[0];
                value2.BeforeAbar = altHighBars[2];
                value2.Abar = altLowBars[2];
                value2.Bbar = altHighBars[1];
                value2.Cbar = altLowBars[1];
                value2.Dbar = altHighBars[0];
                value2.Ebar = altLowBars[0];
                var flag2 = false;
                var num = 0;
                // This mirrors the high-side search, but on the low series for a downward alt
                // direction.
                while (num < 10)
                {
                    if (altLowBarIndexes[num] < altLowBars[0])
                    {
                        break;
                    }
                    if (altLowBarIndexes[num] == altLowBars[0])
                    {
                        flag2 = true;
                        break;
                    }
                    num++;
                }
                if (!flag2)
                {
                    return SetupStatus.Invalid;
                }
                // The sides are swapped here: when the direction is -1, a pending side of -1 uses
                // the one-slot offset.
                if (altPendingSide == -1)
                {
                    if (altHighBars[0] != altHighBarIndexes[1 + num])
                    {
                        return SetupStatus.Invalid;
                    }
                    value2.lower_e = altLows[num];
                    value2.lower_c = altLows[1 + num];
                    value2.lower_a = altLows[2 + num];
                    value2.lower_d = altHighs[num];
                    value2.lower_b = altHighs[1 + num];
                    value2.lower_ebar = altLowBarIndexes[num];
                    value2.lower_cbar = altLowBarIndexes[1 + num];
                    value2.lower_abar = altLowBarIndexes[2 + num];
                    value2.lower_dbar = altHighBarIndexes[num];
                    value2.lower_bbar = altHighBarIndexes[1 + num];
                }
                else if (altPendingSide == 1)
                {
                    if (altHighBars[0] != altHighBarIndexes[2 + num])
                    {
                        return SetupStatus.Invalid;
                    }
                    value2.lower_e = altLows[num];
                    value2.lower_c = altLows[1 + num];
                    value2.lower_a = altLows[2 + num];
                    value2.lower_d = altHighs[1 + num];
                    value2.lower_b = altHighs[2 + num];
                    value2.lower_ebar = altLowBarIndexes[num];
                    value2.lower_cbar = altLowBarIndexes[1 + num];
                    value2.lower_abar = altLowBarIndexes[2 + num];
                    value2.lower_dbar = altHighBarIndexes[1 + num];
                    value2.lower_bbar = altHighBarIndexes[2 + num];
                }
                if (a == 1)
                {
                    return ValidatePatternOne(value2);
                }
                if (a == 2)
                {
                    return ValidatePatternTwo(value2);
                }
            }
            return SetupStatus.Invalid;
        }
        private void ShiftHighSide(int a)
        {
            // Record the side before flushing, so FlushPendingMjrLabels acts on the high series.
            previousPivotDirection = 1;
            // mjrLineCounter counts pivots only once the other side holds a real low. RollBarArrays
            // undoes this count and removes the line whose tag is mjrLineCounter.
            if (!double.IsNaN(lowPrices[0]))
            {
                mjrLineCounter++;
            }
            // Drop the oldest slot and open a fresh one at index 0. Every per-pivot series is
            // shifted together so that index i refers to the same pivot in all of them.
            highPrices.Pop();
            highPrices.Unshift(host.GetHigh(-a));
            highBars.Pop();
            highBars.Unshift(currentBar - a);
            highMarkerIds.Pop();
            highMarkerIds.Unshift(0);
            highLabels.Pop();
            highLabels.Unshift("");
            highZone1.Pop();
            highZone1.Unshift(0);
            highZone2.Pop();
            highZone2.Unshift(0);
            highZone3.Pop();
            highZone3.Unshift(0);
            highZone4.Pop();
            highZone4.Unshift(0);
            highZone5.Pop();
            highZone5.Unshift(0);
            highZone6.Pop();
            highZone6.Unshift(0);
            highZone7.Pop();
            highZone7.Unshift(0);
            highZone8.Pop();
            highZone8.Unshift(0);
            highZone9.Pop();
            highZone9.Unshift(0);
            highSignalIds.Pop();
            highSignalIds.Unshift(0);
            highLineIds.Pop();
            highLineIds.Unshift(0);
            FlushPendingMjrLabels();
        }
        /// <summary>
        /// The current high pivot moves to a newer, higher bar without a new slot. Its old markers
        /// are flushed because their positions are no longer valid.
        /// </summary>
        private void SetHighBar(int a)
        {
            highPrices[0] = host.GetHigh(-a);
            highBars[0] = currentBar - a;
            FlushPendingMjrLabels();
        }
        private void ShiftLowSide(int a)
        {
            // This mirrors ShiftHighSide for a new low pivot.
            previousPivotDirection = -1;
            if (!double.IsNaN(highPrices[0]))
            {
                mjrLineCounter++;
            }
            lowPrices.Pop();
            lowPrices.Unshift(host.GetLow(-a));
            lowBars.Pop();
            lowBars.Unshift(currentBar - a);
            lowMarkerIds.Pop();
            lowMarkerIds.Unshift(0);
            lowLabels.Pop();
            lowLabels.Unshift("");
            lowZone1.Pop();
            lowZone1.Unshift(0);
            lowZone2.Pop();
            lowZone2.Unshift(0);
            lowZone3.Pop();
            lowZone3.Unshift(0);
            lowZone4.Pop();
            lowZone4.Unshift(0);
            lowZone5.Pop();
            lowZone5.Unshift(0);
            lowZone6.Pop();
            lowZone6.Unshift(0);
            lowZone7.Pop();
            lowZone7.Unshift(0);
            lowZone8.Pop();
            lowZone8.Unshift(0);
            lowZone9.Pop();
            lowZone9.Unshift(0);
            lowSignalIds.Pop();
            lowSignalIds.Unshift(0);
            lowLineIds.Pop();
            lowLineIds.Unshift(0);
            FlushPendingMjrLabels();
        }
        private void SetLowBar(int a)
        {
            lowPrices[0] = host.GetLow(-a);
            lowBars[0] = currentBar - a;
            FlushPendingMjrLabels();
        }
        private void CheckPatterns(int a)
        {
            // The checks run from highest to lowest priority: 3, then 2, then 1, then 4, then DP.
            // The first one that is enabled and valid wins. A scan can still run even when its
            // label is disabled, and setupStatus then holds the last scan's result.
            if (showTrendSetups || showDoublePivots)
            {
                FlushPendingMjrLabels();
                var name = "TS";
                var setupStatus = ScanPrimarySetupUnfiltered();
                // name starts as "TS", so a Length greater than 2 below means a TS suffix was
                // added.
                if (showTrendSetups && enableSetup3 == 1 && setupStatus != SetupStatus.Invalid)
                {
                    name += "3";
                }
                else
                {
                    setupStatus = ScanLowerPattern(2);
                    if (showTrendSetups && enableSetup2 == 1 && setupStatus != SetupStatus.Invalid)
                    {
                        name += "2";
                    }
                    else
                    {
                        setupStatus = ScanLowerPattern(1);
                        if (showTrendSetups && enableSetup1 == 1 && setupStatus != SetupStatus.Invalid)
                        {
                            name += "1";
                        }
                        else
                        {
                            setupStatus = ScanPrimarySetup();
                            if (showTrendSetups && useSetup4 && enableSetup4 == 1 &&
                                setupStatus != SetupStatus.Invalid)
                            {
                                name += "4";
                            }
                            else
                            {
                                setupStatus = ScanPrimarySetupFiltered();
                                if (showDoublePivots && enableDoublePivot == 1 && setupStatus != SetupStatus.Invalid)
                                {
                                    name = "DP";
                                }
                            }
                        }
                    }
                }
                // A negative a marks a low pivot, and its absolute value is the bar offset. Only
                // an offset of 1, the latest closed bar, can raise an alert.
                if (name.Length > 2 || name == "DP")
                {
                    if (a < 0)
                    {
                        a *= -1;
                        DrawLowMarker(name, a, setupStatus);
                        if (alertsEnabled2 && a == 1)
                        {
                            // The alert is allowed only once per bar. lastLowAlertBar moves
                            // forward only, so a repeat call on the same bar does not set the
                            // alert again.
                            if (currentBar - a > lastLowAlertBar)
                            {
                                alertsEnabled = true;
                                lastLowAlertBar = currentBar - a;
                            }
                            if (enableDebugLog == 1)
                            {
                                LogMessage("Sound Alert");
                            }
                            // This return ends the method after a low alert. The high branch has
                            // no code after it, so the two paths behave the same.
                            return;
                        }
                    }
                    else
                    {
                        DrawHighMarker(name, a, setupStatus);
                        if (alertsEnabled2 && a == 1)
                        {
                            if (currentBar - a > lastHighAlertBar)
                            {
                                alertsEnabled = true;
                                lastHighAlertBar = currentBar - a;
                            }
                            if (enableDebugLog == 1)
                            {
                                LogMessage("Sound Alert");
                            }
                        }
                    }
                }
            }
        }
        private void DrawHighMarker(string a, int b, SetupStatus e)
        {
            // markerCounter is a counter that only goes up. It gives each marker a unique id, which is
            // also used as its drawing tag, so later clears can find "id", "idB" and "idA".
            markerCounter++;
            highMarkerIds[0] = markerCounter;
            highLabels[0] = a;
            int num;
            // b is measured back from the current high pivot. If the latest alt low is not older
            // than that pivot, the previous alt low is used for point b. For example, with b = 1,
            // highBars[0] = 100 and altLowBars[1] = 95, b is placed at offset 6.
            if (highBars[0] <= altLowBars[0])
            {
                num = b + (highBars[0] - altLowBars[1]);
            }
            else
            {
                num = b + (highBars[0] - altLowBars[0]);
            }
            if (showLabels2 && a != "DP")
            {
                var num2 = highMarkerIds[0];
                var text = num2.ToString();
                var text2 = text + "B";
                var text3 = text + "A";
                // Setups 3 and 4 mark B and A on this timeframe's own swings and use uppercase
                // letters. The others use the alt-timeframe swings and lowercase letters.
                if (a.IndexOf("3") != -1 || a.IndexOf("4") != -1)
                {
                    var num3 = b;
                    var num4 = b + (highBars[0] - lowBars[0]);
                    var num5 = b + (highBars[0] - highBars[1]);
                    SetSignal(-1, -num3, -num4, host.GetHigh(-num3), "C[" + a + "]", Color.Red,
                        null, 81, "Arial Black", drawTag, text, e);
                    DrawText(-num4, host.GetLow(-num4), "B", Color.Red, null, 49, "Arial Black",
                        drawTag, text2);
                    DrawText(-num5, host.GetHigh(-num5), "A", Color.Red, null, 81, "Arial Black",
                        drawTag, text3);
                    return;
                }
                var num6 = b;
                var num7 = b + (highBars[0] - altHighBars[1]);
                SetSignal(-1, -num6, -num, host.GetHigh(-num6), "c[" + a + "]", Color.Red,
                    null, 81, "Arial Black", drawTag, text, e);
                DrawText(-num, host.GetLow(-num), "b", Color.Red, null, 49, "Arial Black", drawTag,
                    text2);
                DrawText(-num7, host.GetHigh(-num7), "a", Color.Red, null, 81, "Arial Black",
                    drawTag, text3);
                return;
            }
            SetSignal(-1, -b, -num, host.GetHigh(-b), a, Color.Red, null, 81, "Arial Black",
                drawTag, highMarkerIds[0].ToString(), e);
        }

        private void DrawLowMarker(string a, int b, SetupStatus e)
        {
            markerCounter++;
            lowMarkerIds[0] = markerCounter;
            lowLabels[0] = a;
            int num;
            // This mirrors DrawHighMarker: it takes the alt high at or after this low pivot, and
            // falls back to the previous alt high.
            if (lowBars[0] <= altHighBars[0])
            {
                num = b + (lowBars[0] - altHighBars[1]);
            }
            else
            {
                num = b + (lowBars[0] - altHighBars[0]);
            }
            if (showLabels2 && a != "DP")
            {
                var num2 = lowMarkerIds[0];
                var text = num2.ToString();
                var text2 = text + "B";
                var text3 = text + "A";
                if (a.IndexOf("3") != -1 || a.IndexOf("4") != -1)
                {
                    var num3 = b;
                    var num4 = b + (lowBars[0] - highBars[0]);
                    var num5 = b + (lowBars[0] - lowBars[1]);
                    SetSignal(1, -num3, -num4, host.GetLow(-num3), "C[" + a + "]", Color.Blue,
                        null, 49, "Arial Black", drawTag, text, e);
                    DrawText(-num4, host.GetHigh(-num4), "B", Color.Blue, null, 81, "Arial Black",
                        drawTag, text2);
                    DrawText(-num5, host.GetLow(-num5), "A", Color.Blue, null, 49, "Arial Black",
                        drawTag, text3);
                    return;
                }
                var num6 = b;
                var num7 = b + (lowBars[0] - altLowBars[1]);
                SetSignal(1, -num6, -num, host.GetLow(-num6), "c[" + a + "]", Color.Blue, null,
                    49, "Arial Black", drawTag, text, e);
                DrawText(-num, host.GetHigh(-num), "b", Color.Blue, null, 81, "Arial Black", drawTag,
                    text2);
                DrawText(-num7, host.GetLow(-num7), "a", Color.Blue, null, 49, "Arial Black", drawTag,
                    text3);
                return;
            }
            SetSignal(1, -b, -num, host.GetLow(-b), a, Color.Blue, null, 49, "Arial Black",
                drawTag, lowMarkerIds[0].ToString(), e);
        }
        /// <summary>
        /// This removes the marker text for the current newest pivot on the side last set, then
        /// resets its id and label. It must run before a pivot is moved or replaced, because
        /// otherwise the old tags stay on the chart. An id of 0 means nothing was drawn.
        /// </summary>
        private void FlushPendingMjrLabels()
        {
            if (previousPivotDirection == 1)
            {
                // A positive id belongs to a live marker. 0 means none. A negative id, handled in
                // ClearHighMarkersAt, is a stored label that gets redrawn.
                if (highMarkerIds[0] > 0)
                {
                    if (showLabels2)
                    {
                        var num = highMarkerIds[0];
                        var text = num.ToString();
                        var text2 = text + "B";
                        var text3 = text + "A";
                        ClearSignalText(text);
                        ClearSignalText(text2);
                        ClearSignalText(text3);
                    }
                    else
                    {
                        ClearSignalText(highMarkerIds[0].ToString());
                    }
                    highMarkerIds[0] = 0;
                }
                highLabels[0] = "";
                return;
            }
            if (previousPivotDirection == -1)
            {
                if (lowMarkerIds[0] > 0)
                {
                    if (showLabels2)
                    {
                        var num = lowMarkerIds[0];
                        var text4 = num.ToString();
                        var text5 = text4 + "B";
                        var text6 = text4 + "A";
                        ClearSignalText(text4);
                        ClearSignalText(text5);
                        ClearSignalText(text6);
                    }
                    else
                    {
                        ClearSignalText(lowMarkerIds[0].ToString());
                    }
                    lowMarkerIds[0] = 0;
                }
                lowLabels[0] = "";
            }
        }
        /// <summary>
        /// This reverses the last pivot push. The newest slot is removed and a blank one is
        /// appended at the end, and the direction flips back to the other side.
        /// </summary>
        private void RollBarArrays()
        {
            if (previousPivotDirection == 1)
            {
                highPrices.Shift();
                highBars.Shift();
                highMarkerIds.Shift();
                highLabels.Shift();
                highZone1.Shift();
                highZone2.Shift();
                highZone3.Shift();
                highZone4.Shift();
                highZone5.Shift();
                highZone6.Shift();
                highZone7.Shift();
                highZone8.Shift();
                highZone9.Shift();
                highSignalIds.Shift();
                highLineIds.Shift();
                highPrices.Push(0d);
                highBars.Push(0);
                highMarkerIds.Push(0);
                highLabels.Push("");
                highZone1.Push(0);
                highZone2.Push(0);
                highZone3.Push(0);
                highZone4.Push(0);
                highZone5.Push(0);
                highZone6.Push(0);
                highZone7.Push(0);
                highZone8.Push(0);
                highZone9.Push(0);
                highSignalIds.Push(0);
                highLineIds.Push(0);
                // Flip the direction before the early return, so the next flush targets the low
                // side.
                previousPivotDirection = -1;
                if (!double.IsNaN(lowPrices[0]))
                {
                    // This undoes the mjrLineCounter increment from ShiftHighSide and removes the line
                    // tagged with that count.
                    RemoveLine(mjrLineCounter.ToString());
                    mjrLineCounter--;
                    return;
                }
            }
            else if (previousPivotDirection == -1)
            {
                lowPrices.Shift();
                lowBars.Shift();
                lowMarkerIds.Shift();
                lowLabels.Shift();
                lowZone1.Shift();
                lowZone2.Shift();
                lowZone3.Shift();
                lowZone4.Shift();
                lowZone5.Shift();
                lowZone6.Shift();
                lowZone7.Shift();
                lowZone8.Shift();
                lowZone9.Shift();
                lowSignalIds.Shift();
                lowLineIds.Shift();
                lowPrices.Push(0d);
                lowBars.Push(0);
                lowMarkerIds.Push(0);
                lowLabels.Push("");
                lowZone1.Push(0);
                lowZone2.Push(0);
                lowZone3.Push(0);
                lowZone4.Push(0);
                lowZone5.Push(0);
                lowZone6.Push(0);
                lowZone7.Push(0);
                lowZone8.Push(0);
                lowZone9.Push(0);
                lowSignalIds.Push(0);
                lowLineIds.Push(0);
                previousPivotDirection = 1;
                if (!double.IsNaN(highPrices[0]))
                {
                    RemoveLine(mjrLineCounter.ToString());
                    mjrLineCounter--;
                }
            }
        }
        private void ClearHighMarkers()
        {
            // The last slot is skipped, so index Count - 1 is never cleared.
            for (int i = 0; i < highBars.Count - 1; i++)
            {
                ClearHighMarkersAt(i);
            }
        }
        private void ClearHighMarkersAt(int a)
        {
            // While drawing is suppressed, nothing is removed and the stored ids are kept for a
            // later pass.
            if (!suppressDrawing)
            {
                // A zone id of 0 means no zone. Each id is reset after removal so a repeat pass
                // does nothing.
                if (highZone1[a] != 0)
                {
                    RemoveZone(highZone1[a]);
                    highZone1[a] = 0;
                }
                if (highZone2[a] != 0)
                {
                    RemoveZone(highZone2[a]);
                    highZone2[a] = 0;
                }
                if (highZone3[a] != 0)
                {
                    RemoveZone(highZone3[a]);
                    highZone3[a] = 0;
                }
                if (highZone4[a] != 0)
                {
                    RemoveZone(highZone4[a]);
                    highZone4[a] = 0;
                }
                if (highZone5[a] != 0)
                {
                    RemoveZone(highZone5[a]);
                    highZone5[a] = 0;
                }
                if (highZone6[a] != 0)
                {
                    RemoveZone(highZone6[a]);
                    highZone6[a] = 0;
                }
                if (highZone7[a] != 0)
                {
                    RemoveZone(highZone7[a]);
                    highZone7[a] = 0;
                }
                if (highZone8[a] != 0)
                {
                    RemoveZone(highZone8[a]);
                    highZone8[a] = 0;
                }
                if (highZone9[a] != 0)
                {
                    RemoveZone(highZone9[a]);
                    highZone9[a] = 0;
                }
                int num;
                string text;
                string text2;
                string text3;
                if (highSignalIds[a] != 0)
                {
                    num = highSignalIds[a];
                    text = num.ToString();
                    text2 = text + "B";
                    text3 = text + "A";
                    ClearSignalText(text);
                    ClearSignalText(text2);
                    ClearSignalText(text3);
                    highSignalIds[a] = 0;
                    // A negative id with a label redraws that label as plain text at the pivot's
                    // own bar and price. The offset is currentBar minus the pivot bar.
                    if (highMarkerIds[a] < 0 && highLabels[a].ToString() != "")
                    {
                        var text4 = highLabels[a].ToString();
                        var text5 = -1 * highMarkerIds[a];
                        DrawText(-(currentBar - highBars[a]),
                            highPrices[a], text4, Color.Red, null, 81, "Arial Black",
                            drawTag, text5.ToString());
                    }
                }
                if (highLineIds[a] != 0)
                {
                    var num2 = highLineIds[a];
                    text = num2.ToString();
                    text2 = text + "B";
                    text3 = text + "A";
                    // Lines use four tags: the id, then with "B", "A" and "AA" appended. All four
                    // are removed.
                    var text6 = text + "AA";
                    RemoveLine(text);
                    RemoveLine(text2);
                    RemoveLine(text3);
                    RemoveLine(text6);
                    highLineIds[a] = 0;
                }
            }
        }
        private void ClearLowMarkers()
        {
            for (int i = 0; i < lowBars.Count - 1; i++)
            {
                ClearLowMarkersAt(i);
            }
        }
        private void ClearLowMarkersAt(int a)
        {
            if (!suppressDrawing)
            {
                if (lowZone1[a] != 0)
                {
                    RemoveZone(lowZone1[a]);
                    lowZone1[a] = 0;
                }
                if (lowZone2[a] != 0)
                {
                    RemoveZone(lowZone2[a]);
                    lowZone2[a] = 0;
                }
                if (lowZone3[a] != 0)
                {
                    RemoveZone(lowZone3[a]);
                    lowZone3[a] = 0;
                }
                if (lowZone4[a] != 0)
                {
                    RemoveZone(lowZone4[a]);
                    lowZone4[a] = 0;
                }
                if (lowZone5[a] != 0)
                {
                    RemoveZone(lowZone5[a]);
                    lowZone5[a] = 0;
                }
                if (lowZone6[a] != 0)
                {
                    RemoveZone(lowZone6[a]);
                    lowZone6[a] = 0;
                }
                if (lowZone7[a] != 0)
                {
                    RemoveZone(lowZone7[a]);
                    lowZone7[a] = 0;
                }
                if (lowZone8[a] != 0)
                {
                    RemoveZone(lowZone8[a]);
                    lowZone8[a] = 0;
                }
                if (lowZone9[a] != 0)
                {
                    RemoveZone(lowZone9[a]);
                    lowZone9[a] = 0;
                }
                int num;
                string text;
                string text2;
                string text3;
                if (lowSignalIds[a] != 0)
                {
                    num = lowSignalIds[a];
                    text = num.ToString();
                    text2 = text + "B";
                    text3 = text + "A";
                    ClearSignalText(text);
                    ClearSignalText(text2);
                    ClearSignalText(text3);
                    lowSignalIds[a] = 0;
                    // This mirrors the high-side redraw, in blue, at the low price.
                    if (lowMarkerIds[a] < 0 && lowLabels[a].ToString() != "")
                    {
                        var text4 = lowLabels[a].ToString();
                        var text5 = -1 * lowMarkerIds[a];
                        DrawText(-(currentBar - lowBars[a]),
                            lowPrices[a], text4, Color.Blue, null, 49, "Arial Black",
                            drawTag, text5.ToString());
                    }
                }
                if (lowLineIds[a] != 0)
                {
                    var num2 = lowLineIds[a];
                    text = num2.ToString();
                    text2 = text + "B";
                    text3 = text + "A";
                    var text6 = text + "AA";
                    RemoveLine(text);
                    RemoveLine(text2);
                    RemoveLine(text3);
                    RemoveLine(text6);
                    lowLineIds[a] = 0;
                }
            }
        }
    }
}
