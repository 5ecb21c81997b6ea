/*
 * Keeps two parallel sets of fixed-length arrays for high and low pivots: price, bar, marker id,
 * label, nine zone ids, signal id and line id, with slot 0 holding the newest pivot. ShiftHighSide
 * and ShiftLowSide push a new pivot into slot 0, SetHighBar and SetLowBar move the newest pivot in
 * place, and RollBarArrays drops the newest pivot again. previousPivotDirection records which side
 * moved last, and FlushPendingMjrLabels uses it to pick the side whose marker it erases.
 * CheckPatterns runs the setup scans in a fixed order and draws one labelled marker. BuildSetup
 * assembles the A to E points that the pattern validators check, and the ClearHighMarkers and
 * ClearLowMarkers methods remove drawn zones, texts and lines by their stored ids.
 */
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
        /// <summary>
        /// Builds a five-point A to E setup from the three newest alt pivots on each side. It then
        /// ties that setup to the altHighs and altLows arrays by bar index before passing it to
        /// ValidatePatternOne or ValidatePatternTwo. Every early exit returns SetupStatus.Invalid,
        /// so a caller gets either the validator's result or Invalid.
        /// </summary>
        private SetupStatus BuildSetup(int patternNumber)
        {
            // altDirection picks the leg orientation. 1 builds A, C and E on highs; -1 builds them
            // on lows. Any other value skips both branches and falls through to Invalid. So does
            // any patternNumber other than 1 or 2.
            if (altDirection == 1)
            {
                // Slot 2 is the oldest alt high this branch reads, so NaN there means fewer than
                // three alt highs exist yet. altHighs[2] is checked as well, because the altHighs
                // reads below start at slot i, and i can be 0, which makes altHighs[2 + i] equal
                // to altHighs[2].
                if (double.IsNaN(altHighPrices[2]) || double.IsNaN(altHighs[2]))
                {
                    return SetupStatus.Invalid;
                }
                // Points run from oldest to newest. A, C and E are the alt highs in slots 2, 1 and
                // 0, B and D are the alt lows in slots 1 and 0, and BeforeA is the alt low in slot
                // 2. Each bar field takes the matching slot of altHighBars or altLowBars.
                var ts = new TSObject();
                ts.Status = 1;
                ts.BeforeA = altLowPrices[2];
                ts.PointA = altHighPrices[2];
                ts.PointB = altLowPrices[1];
                ts.PointC = altHighPrices[1];
                ts.PointD = altLowPrices[0];
                ts.PointE = altHighPrices[0];
                ts.BeforeAbar = altLowBars[2];
                ts.Abar = altHighBars[2];
                ts.Bbar = altLowBars[1];
                ts.Cbar = altHighBars[1];
                ts.Dbar = altLowBars[0];
                ts.Ebar = altHighBars[0];
                var found = false;
                var i = 0;
                // Scan at most the ten newest alt-high slots, which run newest first. Stop early
                // once a slot is older than the latest alt high (a smaller bar index), since no
                // later slot can match it. If it is never found, found stays false and the setup is
                // rejected.
                while (i < 10)
                {
                    if (altHighBarIndexes[i] < altHighBars[0])
                    {
                        break;
                    }
                    if (altHighBarIndexes[i] == altHighBars[0])
                    {
                        found = true;
                        break;
                    }
                    i++;
                }
                if (!found)
                {
                    return SetupStatus.Invalid;
                }
                // With altPendingSide 1, the low in altLowBarIndexes slot 1 + i must sit on D's
                // bar. e, c and a then come from high slots i, i + 1 and i + 2, and d and b from
                // low slots i and i + 1. If altPendingSide is neither 1 nor -1, no lower_ field is
                // set here, and the object still goes to the validator.
                if (altPendingSide == 1)
                {
                    if (altLowBars[0] != altLowBarIndexes[1 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    ts.lower_e = altHighs[i];
                    ts.lower_c = altHighs[1 + i];
                    ts.lower_a = altHighs[2 + i];
                    ts.lower_d = altLows[i];
                    ts.lower_b = altLows[1 + i];
                    ts.lower_ebar = altHighBarIndexes[i];
                    ts.lower_cbar = altHighBarIndexes[1 + i];
                    ts.lower_abar = altHighBarIndexes[2 + i];
                    ts.lower_dbar = altLowBarIndexes[i];
                    ts.lower_bbar = altLowBarIndexes[1 + i];
                }
                else if (altPendingSide == -1)
                {
                    // With altPendingSide -1, the low that must match D's bar is one slot further
                    // back, at 2 + i. For that reason d and b are read from low slots 1 + i and 2
                    // + i, while e, c and a use the same high slots as the other case.
                    if (altLowBars[0] != altLowBarIndexes[2 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    ts.lower_e = altHighs[i];
                    ts.lower_c = altHighs[1 + i];
                    ts.lower_a = altHighs[2 + i];
                    ts.lower_d = altLows[1 + i];
                    ts.lower_b = altLows[2 + i];
                    ts.lower_ebar = altHighBarIndexes[i];
                    ts.lower_cbar = altHighBarIndexes[1 + i];
                    ts.lower_abar = altHighBarIndexes[2 + i];
                    ts.lower_dbar = altLowBarIndexes[1 + i];
                    ts.lower_bbar = altLowBarIndexes[2 + i];
                }
                // patternNumber only chooses which validator receives the filled object. Any other
                // value drops through to the Invalid return at the end of the method.
                if (patternNumber == 1)
                {
                    return ValidatePatternOne(ts);
                }
                if (patternNumber == 2)
                {
                    return ValidatePatternTwo(ts);
                }
            }
            else if (altDirection == -1)
            {
                if (double.IsNaN(altLowPrices[2]) || double.IsNaN(altLows[2]))
                {
                    return SetupStatus.Invalid;
                }
                // Mirrors the high branch with the sides swapped. A, C and E are alt lows, B, D
                // and BeforeA are alt highs, and Status is -1. The scan below looks for E's bar in
                // altLowBarIndexes, using the same early stop on an older slot.
                var ts = new TSObject();
                ts.Status = -1;
                ts.BeforeA = altHighPrices[2];
                ts.PointA = altLowPrices[2];
                ts.PointB = altHighPrices[1];
                ts.PointC = altLowPrices[1];
                ts.PointD = altHighPrices[0];
                ts.PointE = altLowPrices[0];
                ts.BeforeAbar = altHighBars[2];
                ts.Abar = altLowBars[2];
                ts.Bbar = altHighBars[1];
                ts.Cbar = altLowBars[1];
                ts.Dbar = altHighBars[0];
                ts.Ebar = altLowBars[0];
                var found = false;
                var i = 0;
                while (i < 10)
                {
                    if (altLowBarIndexes[i] < altLowBars[0])
                    {
                        break;
                    }
                    if (altLowBarIndexes[i] == altLowBars[0])
                    {
                        found = true;
                        break;
                    }
                    i++;
                }
                if (!found)
                {
                    return SetupStatus.Invalid;
                }
                // The pending-side roles are reversed here. When altPendingSide is -1, the high at
                // slot 1 + i must match D's bar, and d and b come from high slots i and i + 1.
                if (altPendingSide == -1)
                {
                    if (altHighBars[0] != altHighBarIndexes[1 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    ts.lower_e = altLows[i];
                    ts.lower_c = altLows[1 + i];
                    ts.lower_a = altLows[2 + i];
                    ts.lower_d = altHighs[i];
                    ts.lower_b = altHighs[1 + i];
                    ts.lower_ebar = altLowBarIndexes[i];
                    ts.lower_cbar = altLowBarIndexes[1 + i];
                    ts.lower_abar = altLowBarIndexes[2 + i];
                    ts.lower_dbar = altHighBarIndexes[i];
                    ts.lower_bbar = altHighBarIndexes[1 + i];
                }
                else if (altPendingSide == 1)
                {
                    // When altPendingSide is 1 in this branch, the match moves to high slot 2 + i,
                    // so d and b come from high slots 1 + i and 2 + i.
                    if (altHighBars[0] != altHighBarIndexes[2 + i])
                    {
                        return SetupStatus.Invalid;
                    }
                    ts.lower_e = altLows[i];
                    ts.lower_c = altLows[1 + i];
                    ts.lower_a = altLows[2 + i];
                    ts.lower_d = altHighs[1 + i];
                    ts.lower_b = altHighs[2 + i];
                    ts.lower_ebar = altLowBarIndexes[i];
                    ts.lower_cbar = altLowBarIndexes[1 + i];
                    ts.lower_abar = altLowBarIndexes[2 + i];
                    ts.lower_dbar = altHighBarIndexes[1 + i];
                    ts.lower_bbar = altHighBarIndexes[2 + i];
                }
                if (patternNumber == 1)
                {
                    return ValidatePatternOne(ts);
                }
                if (patternNumber == 2)
                {
                    return ValidatePatternTwo(ts);
                }
            }
            // Reached when altDirection is not ±1, or when patternNumber is neither 1 nor 2 after
            // the setup has been built.
            return SetupStatus.Invalid;
        }
        /// <summary>
        /// Starts a new high pivot at barsAgo. Every high array moves by one slot, the new pivot's
        /// price and bar go into slot 0, and its drawing ids start at zero.
        /// </summary>
        private void ShiftHighSide(int barsAgo)
        {
            // Record the side before flushing, so FlushPendingMjrLabels acts on the high series.
            previousPivotDirection = 1;
            // mjrLineCounter counts pivots only once the other side holds a real low. RollBarArrays
            // undoes this count and removes the line whose tag is mjrLineCounter.
            if (!double.IsNaN(lowPrices[0]))
            {
                mjrLineCounter++;
            }
            // Each Pop and Unshift pair keeps the array length fixed while putting the new entry
            // in slot 0. All fifteen high arrays must move together so that a slot index refers to
            // the same pivot in each of them.
            highPrices.Pop();
            // The bar is stored as an absolute index. For example, with currentBar 500 and barsAgo
            // 2, the stored bar is 498, and later code turns it back into an offset with
            // currentBar - highBars[slot].
            highPrices.Unshift(host.GetHigh(-barsAgo));
            highBars.Pop();
            highBars.Unshift(currentBar - barsAgo);
            highMarkerIds.Pop();
            // A zero id means nothing is drawn for that slot. This lets FlushPendingMjrLabels and
            // ClearHighMarkersAt skip the new pivot until a marker, zone, signal or line is
            // attached to it.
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
        /// Moves the newest high pivot to a new bar in place, without shifting any slot. When
        /// previousPivotDirection is 1, the flush erases any marker drawn for the old bar, so it
        /// does not stay attached to a pivot that has moved.
        /// </summary>
        private void SetHighBar(int barsAgo)
        {
            highPrices[0] = host.GetHigh(-barsAgo);
            highBars[0] = currentBar - barsAgo;
            FlushPendingMjrLabels();
        }
        /// <summary>
        /// Low-side mirror of ShiftHighSide. It sets previousPivotDirection to -1 and counts a line
        /// only when the newest high price is a real value. The low arrays then move the same way,
        /// with the new low price and bar in slot 0.
        /// </summary>
        private void ShiftLowSide(int barsAgo)
        {
            previousPivotDirection = -1;
            if (!double.IsNaN(highPrices[0]))
            {
                mjrLineCounter++;
            }
            lowPrices.Pop();
            lowPrices.Unshift(host.GetLow(-barsAgo));
            lowBars.Pop();
            lowBars.Unshift(currentBar - barsAgo);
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
        /// <summary>
        /// Low-side mirror of SetHighBar. It rewrites slot 0's price and bar, then flushes the
        /// pending marker on the side recorded in previousPivotDirection.
        /// </summary>
        private void SetLowBar(int barsAgo)
        {
            lowPrices[0] = host.GetLow(-barsAgo);
            lowBars[0] = currentBar - barsAgo;
            FlushPendingMjrLabels();
        }
        /// <summary>
        /// Chooses at most one label for the pivot at barsAgo and draws it. Nothing is done unless
        /// trend setups or double pivots are shown. The old marker is flushed first, so the new one
        /// replaces it rather than stacking on top of it.
        /// </summary>
        private void CheckPatterns(int barsAgo)
        {
            if (showTrendSetups || showDoublePivots)
            {
                FlushPendingMjrLabels();
                var name = "TS";
                // Scans are tried in a fixed priority order: TS3, TS2, TS1, TS4 and then DP. A
                // scan runs only when every earlier choice failed, and each later scan overwrites
                // setupStatus. The status passed to the drawing code therefore always comes from
                // the scan that produced the label.
                var setupStatus = ScanPrimarySetupUnfiltered();
                if (showTrendSetups && enableSetup3 == 1 && setupStatus != SetupStatus.Invalid)
                {
                    name += "3";
                }
                else
                {
                    // If showTrendSetups is false, no TS branch can be taken, but the scans still
                    // run in order down to the DP check.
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
                                // DP replaces the whole name rather than adding to it. If this
                                // last check also fails, name stays "TS", which has length 2, so
                                // nothing is drawn.
                                setupStatus = ScanPrimarySetupFiltered();
                                if (showDoublePivots && enableDoublePivot == 1 && setupStatus != SetupStatus.Invalid)
                                {
                                    name = "DP";
                                }
                            }
                        }
                    }
                }
                // A negative barsAgo marks a low pivot, and its absolute value is the bar offset. Only
                // an offset of 1, the latest closed bar, can raise an alert.
                if (name.Length > 2 || name == "DP")
                {
                    if (barsAgo < 0)
                    {
                        barsAgo *= -1;
                        DrawLowMarker(name, barsAgo, setupStatus);
                        if (alertsEnabled2 && barsAgo == 1)
                        {
                            // The alert flag is raised at most once for each pivot bar on each
                            // side. For example, with currentBar 500 and lastLowAlertBar 498, a
                            // low at offset 1 sets the flag and records 499. A second call for bar
                            // 499 leaves the flag untouched.
                            if (currentBar - barsAgo > lastLowAlertBar)
                            {
                                alertsEnabled = true;
                                lastLowAlertBar = currentBar - barsAgo;
                            }
                            // The log line is written whenever an offset-1 marker is drawn with
                            // alerts on, even if the once-per-bar check above did not raise the
                            // flag.
                            if (enableDebugLog == 1)
                            {
                                LogMessage("Sound Alert");
                            }
                            // Only the low branch returns here. The high branch reaches the end of
                            // the method anyway, so both branches behave the same.
                            return;
                        }
                    }
                    else
                    {
                        DrawHighMarker(name, barsAgo, setupStatus);
                        if (alertsEnabled2 && barsAgo == 1)
                        {
                            if (currentBar - barsAgo > lastHighAlertBar)
                            {
                                alertsEnabled = true;
                                lastHighAlertBar = currentBar - barsAgo;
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
        /// <summary>
        /// Draws the chosen label at a high pivot and records its id and label in slot 0 of the
        /// high arrays. Every tag it creates is the id itself, or the id followed by "B" or "A",
        /// which are the three tags FlushPendingMjrLabels and ClearHighMarkersAt remove.
        /// </summary>
        private void DrawHighMarker(string label, int barsAgo, SetupStatus status)
        {
            // markerCounter is a counter that only goes up. It gives each marker a unique id, which is
            // also used as its drawing tag, so later clears can find "id", "idB" and "idA".
            markerCounter++;
            highMarkerIds[0] = markerCounter;
            highLabels[0] = label;
            int altOffsetB;
            // altOffsetB is measured back from the current high pivot. If the latest alt low is not
            // older than that pivot, the previous alt low is used for point b. For example, with
            // barsAgo = 1, highBars[0] = 100 and altLowBars[1] = 95, b is placed at offset 6.
            if (highBars[0] <= altLowBars[0])
            {
                altOffsetB = barsAgo + (highBars[0] - altLowBars[1]);
            }
            else
            {
                altOffsetB = barsAgo + (highBars[0] - altLowBars[0]);
            }
            if (showLabels2 && label != "DP")
            {
                var markerId = highMarkerIds[0];
                var tag = markerId.ToString();
                var tagB = tag + "B";
                var tagA = tag + "A";
                // TS3 and TS4 get uppercase C, B and A from the primary arrays. The other TS
                // labels get lowercase c, b and a from the alt arrays. DP never reaches this
                // block.
                if (label.IndexOf("3") != -1 || label.IndexOf("4") != -1)
                {
                    var offsetC = barsAgo;
                    // Offsets count back from the current bar. For example, with barsAgo 1,
                    // highBars[0] 100, lowBars[0] 96 and highBars[1] 90, B is at offset 5 and A at
                    // offset 11. Each offset is passed negated, in the same form as
                    // host.GetHigh(-barsAgo).
                    var offsetB = barsAgo + (highBars[0] - lowBars[0]);
                    var offsetA = barsAgo + (highBars[0] - highBars[1]);
                    SetSignal(-1, -offsetC, -offsetB, host.GetHigh(-offsetC), "C[" + label + "]", Color.Red,
                        null, 81, "Arial Black", drawTag, tag, status);
                    DrawText(-offsetB, host.GetLow(-offsetB), "B", Color.Red, null, 49, "Arial Black",
                        drawTag, tagB);
                    DrawText(-offsetA, host.GetHigh(-offsetA), "A", Color.Red, null, 81, "Arial Black",
                        drawTag, tagA);
                    return;
                }
                // c sits on the pivot itself, b uses altOffsetB from above, and a is the previous
                // alt high. For example, with barsAgo 1, highBars[0] 100 and altHighBars[1] 88, a
                // is at offset 13.
                var altOffsetC = barsAgo;
                var altOffsetA = barsAgo + (highBars[0] - altHighBars[1]);
                SetSignal(-1, -altOffsetC, -altOffsetB, host.GetHigh(-altOffsetC), "c[" + label + "]", Color.Red,
                    null, 81, "Arial Black", drawTag, tag, status);
                DrawText(-altOffsetB, host.GetLow(-altOffsetB), "b", Color.Red, null, 49, "Arial Black", drawTag,
                    tagB);
                DrawText(-altOffsetA, host.GetHigh(-altOffsetA), "a", Color.Red, null, 81, "Arial Black",
                    drawTag, tagA);
                return;
            }
            // Reached for DP, or when showLabels2 is off. Only one signal text is drawn, tagged
            // with the bare id, and it carries the raw label such as "TS2".
            SetSignal(-1, -barsAgo, -altOffsetB, host.GetHigh(-barsAgo), label, Color.Red, null, 81, "Arial Black",
                drawTag, highMarkerIds[0].ToString(), status);
        }

        /// <summary>
        /// Low-side mirror of DrawHighMarker. It uses blue text, passes 1 as the first SetSignal
        /// argument, and puts c and a on lows with b on a high. altOffsetB measures back to an alt
        /// high in the same way.
        /// </summary>
        private void DrawLowMarker(string label, int barsAgo, SetupStatus status)
        {
            markerCounter++;
            lowMarkerIds[0] = markerCounter;
            lowLabels[0] = label;
            int altOffsetB;
            // If the latest alt high is not older than this low pivot, the alt high before it is
            // used for b. For example, with barsAgo 1, lowBars[0] 100 and altHighBars[1] 94, b is
            // at offset 7.
            if (lowBars[0] <= altHighBars[0])
            {
                altOffsetB = barsAgo + (lowBars[0] - altHighBars[1]);
            }
            else
            {
                altOffsetB = barsAgo + (lowBars[0] - altHighBars[0]);
            }
            if (showLabels2 && label != "DP")
            {
                var markerId = lowMarkerIds[0];
                var tag = markerId.ToString();
                var tagB = tag + "B";
                var tagA = tag + "A";
                if (label.IndexOf("3") != -1 || label.IndexOf("4") != -1)
                {
                    var offsetC = barsAgo;
                    var offsetB = barsAgo + (lowBars[0] - highBars[0]);
                    var offsetA = barsAgo + (lowBars[0] - lowBars[1]);
                    SetSignal(1, -offsetC, -offsetB, host.GetLow(-offsetC), "C[" + label + "]", Color.Blue,
                        null, 49, "Arial Black", drawTag, tag, status);
                    DrawText(-offsetB, host.GetHigh(-offsetB), "B", Color.Blue, null, 81, "Arial Black",
                        drawTag, tagB);
                    DrawText(-offsetA, host.GetLow(-offsetA), "A", Color.Blue, null, 49, "Arial Black",
                        drawTag, tagA);
                    return;
                }
                var altOffsetC = barsAgo;
                var altOffsetA = barsAgo + (lowBars[0] - altLowBars[1]);
                SetSignal(1, -altOffsetC, -altOffsetB, host.GetLow(-altOffsetC), "c[" + label + "]", Color.Blue, null,
                    49, "Arial Black", drawTag, tag, status);
                DrawText(-altOffsetB, host.GetHigh(-altOffsetB), "b", Color.Blue, null, 81, "Arial Black", drawTag,
                    tagB);
                DrawText(-altOffsetA, host.GetLow(-altOffsetA), "a", Color.Blue, null, 49, "Arial Black", drawTag,
                    tagA);
                return;
            }
            SetSignal(1, -barsAgo, -altOffsetB, host.GetLow(-barsAgo), label, Color.Blue, null, 49, "Arial Black",
                drawTag, lowMarkerIds[0].ToString(), status);
        }
        /// <summary>
        /// Erases the marker drawn for slot 0 on the side that previousPivotDirection names.
        /// Nothing happens when previousPivotDirection is neither 1 nor -1.
        /// </summary>
        private void FlushPendingMjrLabels()
        {
            if (previousPivotDirection == 1)
            {
                // A positive id belongs to a live marker. 0 means none. A negative id, handled in
                // ClearHighMarkersAt, is a stored label that gets redrawn.
                if (highMarkerIds[0] > 0)
                {
                    // The clearing must match how the marker was drawn. With showLabels2 on, three
                    // tags are removed; with it off, only the bare id is removed.
                    if (showLabels2)
                    {
                        var markerId = highMarkerIds[0];
                        var tag = markerId.ToString();
                        var tagB = tag + "B";
                        var tagA = tag + "A";
                        ClearSignalText(tag);
                        ClearSignalText(tagB);
                        ClearSignalText(tagA);
                    }
                    else
                    {
                        ClearSignalText(highMarkerIds[0].ToString());
                    }
                    // The id is reset so a second flush does nothing.
                    highMarkerIds[0] = 0;
                }
                // The label is blanked even when the id is negative. A negative id is left in
                // place, but with an empty label ClearHighMarkersAt will not redraw anything for
                // this slot.
                highLabels[0] = "";
                return;
            }
            // Low-side mirror of the high branch. It clears lowMarkerIds[0]'s tags, resets that id
            // to 0 and blanks lowLabels[0].
            if (previousPivotDirection == -1)
            {
                if (lowMarkerIds[0] > 0)
                {
                    if (showLabels2)
                    {
                        var markerId = lowMarkerIds[0];
                        var tag = markerId.ToString();
                        var tagB = tag + "B";
                        var tagA = tag + "A";
                        ClearSignalText(tag);
                        ClearSignalText(tagB);
                        ClearSignalText(tagA);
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
        /// Drops the newest pivot on the side that previousPivotDirection names. Every array on
        /// that side loses slot 0, and the array gains an empty slot at its far end, so the lengths
        /// stay the same as after ShiftHighSide or ShiftLowSide.
        /// </summary>
        private void RollBarArrays()
        {
            if (previousPivotDirection == 1)
            {
                // Shift and Push run across all fifteen arrays of the side, in the same order as
                // the shift methods, so that slots stay aligned across arrays.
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
                // The refilled tail slot holds a price of 0, not NaN. Code that tests for NaN
                // treats it as a real price.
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
                // The side flips, so the next roll or flush acts on the other series. The line
                // removal below runs only when that other side's newest price is not NaN, which is
                // the same test ShiftHighSide uses before it counts a line.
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
                    // The most recent line, whose tag is the current counter value, is removed
                    // before the counter is decremented. This reverses the increment made in
                    // ShiftLowSide.
                    RemoveLine(mjrLineCounter.ToString());
                    mjrLineCounter--;
                }
            }
        }
        /// <summary>
        /// Calls ClearHighMarkersAt for every slot except the last one. For example, with 10 slots,
        /// slots 0 to 8 are cleared.
        /// </summary>
        private void ClearHighMarkers()
        {
            for (int i = 0; i < highBars.Count - 1; i++)
            {
                ClearHighMarkersAt(i);
            }
        }
        /// <summary>
        /// Removes every drawing recorded for one high slot and zeroes each id it removes, so a
        /// repeated call finds nothing left to do. While suppressDrawing is set, nothing is removed
        /// and the ids are kept.
        /// </summary>
        private void ClearHighMarkersAt(int slot)
        {
            if (!suppressDrawing)
            {
                // The nine zone arrays are independent, so each one is checked and removed on its
                // own.
                if (highZone1[slot] != 0)
                {
                    RemoveZone(highZone1[slot]);
                    highZone1[slot] = 0;
                }
                if (highZone2[slot] != 0)
                {
                    RemoveZone(highZone2[slot]);
                    highZone2[slot] = 0;
                }
                if (highZone3[slot] != 0)
                {
                    RemoveZone(highZone3[slot]);
                    highZone3[slot] = 0;
                }
                if (highZone4[slot] != 0)
                {
                    RemoveZone(highZone4[slot]);
                    highZone4[slot] = 0;
                }
                if (highZone5[slot] != 0)
                {
                    RemoveZone(highZone5[slot]);
                    highZone5[slot] = 0;
                }
                if (highZone6[slot] != 0)
                {
                    RemoveZone(highZone6[slot]);
                    highZone6[slot] = 0;
                }
                if (highZone7[slot] != 0)
                {
                    RemoveZone(highZone7[slot]);
                    highZone7[slot] = 0;
                }
                if (highZone8[slot] != 0)
                {
                    RemoveZone(highZone8[slot]);
                    highZone8[slot] = 0;
                }
                if (highZone9[slot] != 0)
                {
                    RemoveZone(highZone9[slot]);
                    highZone9[slot] = 0;
                }
                int signalId;
                string tag;
                string tagB;
                string tagA;
                // A signal id owns three texts: the bare id, id plus "B" and id plus "A". All
                // three are removed together.
                if (highSignalIds[slot] != 0)
                {
                    signalId = highSignalIds[slot];
                    tag = signalId.ToString();
                    tagB = tag + "B";
                    tagA = tag + "A";
                    ClearSignalText(tag);
                    ClearSignalText(tagB);
                    ClearSignalText(tagA);
                    highSignalIds[slot] = 0;
                    // A negative marker id with a non-empty label marks a stored label. That label
                    // is drawn again as plain text at the pivot's own price, using the positive id
                    // as its tag.
                    if (highMarkerIds[slot] < 0 && highLabels[slot].ToString() != "")
                    {
                        var label = highLabels[slot].ToString();
                        var labelId = -1 * highMarkerIds[slot];
                        // The absolute bar is turned back into a negated offset. For example, with
                        // currentBar 500 and highBars[slot] 480, the text is drawn at -20.
                        DrawText(-(currentBar - highBars[slot]),
                            highPrices[slot], label, Color.Red, null, 81, "Arial Black",
                            drawTag, labelId.ToString());
                    }
                }
                // A line id owns four drawings, tagged with the id plus "", "B", "A" and "AA". All
                // four are removed before the id is zeroed.
                if (highLineIds[slot] != 0)
                {
                    var lineId = highLineIds[slot];
                    tag = lineId.ToString();
                    tagB = tag + "B";
                    tagA = tag + "A";
                    var tagAA = tag + "AA";
                    RemoveLine(tag);
                    RemoveLine(tagB);
                    RemoveLine(tagA);
                    RemoveLine(tagAA);
                    highLineIds[slot] = 0;
                }
            }
        }
        /// <summary>
        /// Calls ClearLowMarkersAt for every low slot except the last one.
        /// </summary>
        private void ClearLowMarkers()
        {
            for (int i = 0; i < lowBars.Count - 1; i++)
            {
                ClearLowMarkersAt(i);
            }
        }
        /// <summary>
        /// Low-side mirror of ClearHighMarkersAt. It removes zones, signal texts and lines for one
        /// low slot and redraws a stored label in blue at the low price.
        /// </summary>
        private void ClearLowMarkersAt(int slot)
        {
            if (!suppressDrawing)
            {
                if (lowZone1[slot] != 0)
                {
                    RemoveZone(lowZone1[slot]);
                    lowZone1[slot] = 0;
                }
                if (lowZone2[slot] != 0)
                {
                    RemoveZone(lowZone2[slot]);
                    lowZone2[slot] = 0;
                }
                if (lowZone3[slot] != 0)
                {
                    RemoveZone(lowZone3[slot]);
                    lowZone3[slot] = 0;
                }
                if (lowZone4[slot] != 0)
                {
                    RemoveZone(lowZone4[slot]);
                    lowZone4[slot] = 0;
                }
                if (lowZone5[slot] != 0)
                {
                    RemoveZone(lowZone5[slot]);
                    lowZone5[slot] = 0;
                }
                if (lowZone6[slot] != 0)
                {
                    RemoveZone(lowZone6[slot]);
                    lowZone6[slot] = 0;
                }
                if (lowZone7[slot] != 0)
                {
                    RemoveZone(lowZone7[slot]);
                    lowZone7[slot] = 0;
                }
                if (lowZone8[slot] != 0)
                {
                    RemoveZone(lowZone8[slot]);
                    lowZone8[slot] = 0;
                }
                if (lowZone9[slot] != 0)
                {
                    RemoveZone(lowZone9[slot]);
                    lowZone9[slot] = 0;
                }
                int signalId;
                string tag;
                string tagB;
                string tagA;
                if (lowSignalIds[slot] != 0)
                {
                    signalId = lowSignalIds[slot];
                    tag = signalId.ToString();
                    tagB = tag + "B";
                    tagA = tag + "A";
                    ClearSignalText(tag);
                    ClearSignalText(tagB);
                    ClearSignalText(tagA);
                    lowSignalIds[slot] = 0;
                    if (lowMarkerIds[slot] < 0 && lowLabels[slot].ToString() != "")
                    {
                        var label = lowLabels[slot].ToString();
                        var labelId = -1 * lowMarkerIds[slot];
                        DrawText(-(currentBar - lowBars[slot]),
                            lowPrices[slot], label, Color.Blue, null, 49, "Arial Black",
                            drawTag, labelId.ToString());
                    }
                }
                if (lowLineIds[slot] != 0)
                {
                    var lineId = lowLineIds[slot];
                    tag = lineId.ToString();
                    tagB = tag + "B";
                    tagA = tag + "A";
                    var tagAA = tag + "AA";
                    RemoveLine(tag);
                    RemoveLine(tagB);
                    RemoveLine(tagA);
                    RemoveLine(tagAA);
                    lowLineIds[slot] = 0;
                }
            }
        }
    }
}
