/*
 * Projects Fibonacci price zones from a pivot and its surrounding swing points and draws them,
 * with a labelled zigzag, on the chart. The pivot leg (pivot, swing, prior pivot) comes from the
 * alt lists for "Int" or from the major lists for "Mjr". The pattern points C, B, A and origin are
 * read from the alt lists in both cases, at the position whose bar equals the pivot bar. Lines and
 * labels recorded under ids in per-pivot lists are removed before redrawing, and the new ones are
 * tagged from the shared patternTagCounter. Three zones come from the A-origin and A-B legs and
 * four from the pivot legs, each a band around the midpoint between a target and a level returned
 * by NearestValue; marker lists receive volumeLimit per zone, and one debug setting adds a trade
 * report.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl
    {
        /// <summary>
        /// Returns false only from the NaN checks and true after all seven zones are placed.
        /// direction 1 takes the pivot from a low list with highs as swings and writes the
        /// sell-side id lists; -1 mirrors this, with highs as pivots and the buy-side lists.
        /// barIndex is the chart x where C is drawn and where the zones are anchored. reportBar is
        /// read only for the debug trade report.
        /// </summary>
        private bool DrawFibonacciLevels(string level, int direction, int pivotIndex, int barIndex, int reportBar)
        {
            // Every point starts at zero, so a level other than "Int" or "Mjr", or a direction
            // other than 1 or -1, leaves them at zero for the math that follows.
            double priorSwingPrice = 0, priorPivotPrice = 0, swingPrice = 0, pivotPrice = 0;
            int priorPivotBar = 0, pivotBar = 0;
            // The origin, A, B and C prices and bars hold the four-point pattern from the alt
            // lists; the pivot, swing and prior values hold the leg from the level's own lists.
            double originPrice = 0, aPrice = 0, bPrice = 0, cPrice = 0;
            int originBar = 0, aBar = 0, bBar = 0, cBar = 0;
            double target618 = 0, target100 = 0, target1618 = 0, target2618 = 0;
            double nearest618 = 0, nearest100 = 0, nearest1618 = 0, nearest2618 = 0;
            double mid618 = 0, mid100 = 0, mid1618 = 0;
            double mid2618 = 0, ext272 = 0, ext618 = 0;
            double ext100 = 0, ext1618 = 0, ext2618 = 0;
            int matchIndex = 0;
            maxPivotBars = -1;
            int offset, altLowSearch, storedId;
            string intSellTag, intSellTagB, intSellTagA, intSellTagAA;
            List<int> idList;
            int lowSearch;
            string mjrSellTag, mjrSellTagB, mjrSellTagA, mjrSellTagAA;
            int altHighSearch;
            string intBuyTag, intBuyTagB, intBuyTagA, intBuyTagAA;
            int highSearch;
            string mjrBuyTag, mjrBuyTagB, mjrBuyTagA, mjrBuyTagAA;
            if (direction == 1)
            {
                if (level == "Int")
                {
                    offset = 0;
                    // When altDirection matches this direction, the swing high is read one slot
                    // further on. With pivotIndex 0 and altDirection 1, swingPrice comes from
                    // altHighPrices[1] and priorSwingPrice from altHighPrices[2], instead of [0]
                    // and [1].
                    if (altDirection == 1) { offset = 1; }
                    pivotPrice = altLowPrices[pivotIndex];
                    pivotBar = altLowBars[pivotIndex];
                    swingPrice = altHighPrices[pivotIndex + offset];
                    mid1618 = altHighBars[pivotIndex + offset];
                    // The prior pivot is the next low in the same list. Its bar later sets the far
                    // end of the last zigzag segment and the width of the extension zones.
                    priorPivotPrice = altLowPrices[pivotIndex + 1];
                    priorPivotBar = altLowBars[pivotIndex + 1];
                    priorSwingPrice = altHighPrices[pivotIndex + offset + 1];
                    mid1618 = altHighBars[pivotIndex + offset + 1];
                    ext100 = altLowPrices[pivotIndex + 2];
                    ext100 = altLowBars[pivotIndex + 2];
                    // Only the four leg prices are checked; the bar values read beside them are
                    // used as they are.
                    if (double.IsNaN(pivotPrice) || double.IsNaN(swingPrice) || double.IsNaN(priorPivotPrice) || double.IsNaN(priorSwingPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    // Linear scan for the list position whose bar equals the pivot bar, stopping
                    // at Count - 2. If nothing matches, matchIndex keeps its initial 0, so C, B, A
                    // and origin come from the first entries of the lists.
                    for (altLowSearch = 0; altLowSearch <= altLowBarIndexes.Count - 2; altLowSearch++)
                    {
                        if (pivotBar == altLowBarIndexes[altLowSearch])
                        {
                            matchIndex = altLowSearch;
                            break;
                        }
                    }
                    // altPendingSide plays the role here that altDirection played above. When it
                    // is 1, B and origin are read one slot later: matchIndex 3 gives B at
                    // altHighs[4] and origin at altHighs[5] rather than [3] and [4].
                    offset = 0;
                    if (altPendingSide == 1) { offset = 1; }
                    // C is the matched low and A the next low. B is the high at the same or next
                    // index, and origin is the high one slot beyond B. These four points drive
                    // both the zigzag and the first three zones.
                    cPrice = altLows[matchIndex];
                    cBar = altLowBarIndexes[matchIndex];
                    bPrice = altHighs[matchIndex + offset];
                    bBar = altHighBarIndexes[matchIndex + offset];
                    aPrice = altLows[matchIndex + 1];
                    aBar = altLowBarIndexes[matchIndex + 1];
                    originPrice = altHighs[matchIndex + offset + 1];
                    originBar = altHighBarIndexes[matchIndex + offset + 1];
                    ext100 = altLows[matchIndex + 2];
                    ext100 = altLowBarIndexes[matchIndex + 2];
                    // A NaN in any of the four pattern prices returns before anything is removed,
                    // so earlier lines and labels for this pivot stay on the chart.
                    if (double.IsNaN(cPrice) || double.IsNaN(bPrice) || double.IsNaN(aPrice) || double.IsNaN(originPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    // suppressDrawing skips the line and label work and the marker-list writes
                    // further down. The zones are still computed and passed to DrawZone.
                    if (!suppressDrawing)
                    {
                        // A nonzero slot holds the id of this pivot's last zigzag, whose four
                        // lines were tagged id, idB, idA and idAA. All four are removed and the
                        // slot is cleared before any redraw.
                        if (sellRemoveIds[pivotIndex] != 0)
                        {
                            storedId = sellRemoveIds[pivotIndex];
                            intSellTag = storedId.ToString();
                            intSellTagB = intSellTag + "B";
                            intSellTagA = intSellTag + "A";
                            intSellTagAA = intSellTag + "AA";
                            RemoveLine(intSellTag);
                            RemoveLine(intSellTagB);
                            RemoveLine(intSellTagA);
                            RemoveLine(intSellTagAA);
                            sellRemoveIds[pivotIndex] = 0;
                        }
                        // The slot receives the new id only when lines are actually drawn, so with
                        // lines hidden it stays 0 and the next call has nothing to remove.
                        if (!hideIntermediateLines && drawingEnabled)
                        {
                            // patternTagCounter is bumped before use, so a stored id is never 0. Zero in
                            // the id lists means nothing is drawn for that slot.
                            patternTagCounter++;
                            sellRemoveIds[pivotIndex] = patternTagCounter;
                            intSellTag = patternTagCounter.ToString();
                            intSellTagB = intSellTag + "B";
                            intSellTagA = intSellTag + "A";
                            intSellTagAA = intSellTag + "AA";
                            //add zigzag lines A - B - C - D
                            DrawLineIfVisible(barIndex, cPrice, barIndex - (cBar - bBar), bPrice, 100, 1, Color.Red, intSellTag);
                            // Each point's x is barIndex shifted back by its bar distance from C.
                            // For example, barIndex 500, cBar 120, bBar 110 and aBar 104 put B at
                            // 490 and A at 484. The fourth segment runs from origin to the prior
                            // pivot in its own colour.
                            DrawLineIfVisible(barIndex - (cBar - bBar), bPrice, barIndex - (cBar - aBar), aPrice, 100, 1, Color.Red, intSellTagB);
                            DrawLineIfVisible(barIndex - (cBar - aBar), aPrice, barIndex - (cBar - originBar), originPrice, 100, 1, Color.Red, intSellTagA);
                            DrawLineIfVisible(barIndex - (cBar - originBar), originPrice, barIndex - (cBar - priorPivotBar), priorPivotPrice, 100, 1, Color.Blue, intSellTagAA);
                        }
                        // Labels use three tags (id, idB, idA) rather than the four line tags, and
                        // are cleared even when they are about to be redrawn.
                        if (sellTextIds[pivotIndex] != 0)
                        {   //arrow text present..kill it
                            storedId = sellTextIds[pivotIndex];
                            intSellTag = storedId.ToString();
                            intSellTagB = intSellTag + "B";
                            intSellTagA = intSellTag + "A";
                            ClearSignalText(intSellTag);
                            ClearSignalText(intSellTagB);
                            ClearSignalText(intSellTagA);
                            sellTextIds[pivotIndex] = 0;
                        }
                        if (!showLabels2 && drawingEnabled)
                        {
                            // If an alert id is recorded and the pivot has a label, that text is
                            // cleared and the stored id is negated. A negative id fails the > 0
                            // test on later calls, so the same id is not cleared twice.
                            if ((sellAlertIds[pivotIndex] > 0) && (sellAlertLabels[pivotIndex].ToString() != ""))
                            {//arrow changed style..force fresh draw
                                storedId = sellAlertIds[pivotIndex];
                                ClearSignalText(storedId.ToString());
                                idList = sellAlertIds;
                                storedId = pivotIndex;
                                idList[storedId] = idList[storedId] * -1;
                            }
                            // Label ids come from the same counter as line ids, so each new label
                            // set gets a number distinct from the line set drawn just before it.
                            // The C label carries "c[TS1]"; B and A get plain letters.
                            patternTagCounter++;
                            sellTextIds[pivotIndex] = patternTagCounter;
                            intSellTag = patternTagCounter.ToString();
                            intSellTagB = intSellTag + "B";
                            intSellTagA = intSellTag + "A";
                            string textmode = "c[TS1]";

                            // Sell-side intermediate labels are blue while the matching zigzag
                            // lines are red.
                            DrawText(barIndex, cPrice ,textmode,Color.Blue, null, 49, "Arial", drawTag, intSellTag);
                            DrawText(barIndex - (cBar - bBar), bPrice, "b", Color.Blue, null, 81, "Arial", drawTag, intSellTagB);
                            DrawText(barIndex - (cBar - aBar), aPrice , "a", Color.Blue, null, 49, "Arial", drawTag, intSellTagA);
                        }                   
                    }
                }
                else if (level == "Mjr")
                {
                    offset = 0;
                    // Major branch: previousPivotDirection sets the swing offset the way
                    // altDirection does for "Int", and the pivot leg comes from the major
                    // lowPrices and highPrices lists.
                    if (previousPivotDirection == 1) { offset = 1; }
                    pivotPrice = lowPrices[pivotIndex];
                    pivotBar = lowBars[pivotIndex];
                    swingPrice = highPrices[pivotIndex + offset];
                    mid1618 = highBars[pivotIndex + offset];
                    priorPivotPrice = lowPrices[pivotIndex + 1];
                    priorPivotBar = lowBars[pivotIndex + 1];
                    priorSwingPrice = highPrices[pivotIndex + offset + 1];
                    mid1618 = highBars[pivotIndex + offset + 1];
                    ext100 = lowPrices[pivotIndex + 2];
                    ext100 = lowBars[pivotIndex + 2];
                    if (double.IsNaN(pivotPrice) || double.IsNaN(swingPrice) || double.IsNaN(priorPivotPrice) || double.IsNaN(priorSwingPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    // The major pivot bar is looked up among the alt low bars, so a major pivot's
                    // C-B-A pattern is built from the alt swing lists. An unmatched bar again
                    // falls back to index 0.
                    for (lowSearch = 0; lowSearch <= altLowBars.Count - 2; lowSearch++)
                    {
                        if (pivotBar == altLowBars[lowSearch])
                        {
                            matchIndex = lowSearch;
                            break;
                        }
                    }
                    offset = 0;
                    // Here altDirection, not altPendingSide, sets the B and origin offset. Prices
                    // come from altLowPrices and altHighPrices rather than altLows and altHighs.
                    if (altDirection == 1) { offset = 1; }
                    cPrice = altLowPrices[matchIndex];
                    cBar = altLowBars[matchIndex];
                    bPrice = altHighPrices[matchIndex + offset];
                    bBar = altHighBars[matchIndex + offset];
                    aPrice = altLowPrices[matchIndex + 1];
                    aBar = altLowBars[matchIndex + 1];
                    originPrice = altHighPrices[matchIndex + offset + 1];
                    originBar = altHighBars[matchIndex + offset + 1];
                    ext100 = altLowPrices[matchIndex + 2];
                    ext100 = altLowBars[matchIndex + 2];
                    if (double.IsNaN(cPrice) || double.IsNaN(bPrice) || double.IsNaN(aPrice) || double.IsNaN(originPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    if (!suppressDrawing)
                    {
                        // Same remove-then-redraw cycle as the "Int" branch, using the major id
                        // lists, with blue legs and a black origin-to-prior-pivot segment.
                        if (majorSellRemoveIds[pivotIndex] != 0)
                        {
                            storedId = majorSellRemoveIds[pivotIndex];
                            mjrSellTag = storedId.ToString();
                            mjrSellTagB = mjrSellTag + "B";
                            mjrSellTagA = mjrSellTag + "A";
                            mjrSellTagAA = mjrSellTag + "AA";
                            RemoveLine(mjrSellTag);
                            RemoveLine(mjrSellTagB);
                            RemoveLine(mjrSellTagA);
                            RemoveLine(mjrSellTagAA);
                            majorSellRemoveIds[pivotIndex] = 0;
                        }
                        if (!hideMajorLines && drawingEnabled)
                        {
                            patternTagCounter++;
                            majorSellRemoveIds[pivotIndex] = patternTagCounter;
                            mjrSellTag = patternTagCounter.ToString();
                            mjrSellTagB = mjrSellTag + "B";
                            mjrSellTagA = mjrSellTag + "A";
                            mjrSellTagAA = mjrSellTag + "AA";
                            //add zigzag lines A - B - C - D
                            DrawLineIfVisible(barIndex, cPrice, barIndex - (cBar - bBar), bPrice, 100, 1, Color.Blue, mjrSellTag);
                            DrawLineIfVisible(barIndex - (cBar - bBar), bPrice, barIndex - (cBar - aBar), aPrice, 100, 1, Color.Blue, mjrSellTagB);
                            DrawLineIfVisible(barIndex - (cBar - aBar), aPrice, barIndex - (cBar - originBar), originPrice, 100, 1, Color.Blue, mjrSellTagA);
                            DrawLineIfVisible(barIndex - (cBar - originBar), originPrice, barIndex - (cBar - priorPivotBar), priorPivotPrice, 100, 1, Color.Black, mjrSellTagAA);
                        }
                        if (majorSellTextIds[pivotIndex] != 0)
                        {   //arrow text present..kill it
                            storedId = majorSellTextIds[pivotIndex];
                            mjrSellTag = storedId.ToString();
                            mjrSellTagB = mjrSellTag + "B";
                            mjrSellTagA = mjrSellTag + "A";
                            ClearSignalText(mjrSellTag);
                            ClearSignalText(mjrSellTagB);
                            ClearSignalText(mjrSellTagA);
                            majorSellTextIds[pivotIndex] = 0;
                        }
                        //draw text
                        if (!showLabels2 && drawingEnabled)
                        {
                            // On this side the refresh check reads lowLabels, where the "Int"
                            // branch read sellAlertLabels.
                            if ((majorSellAlertIds[pivotIndex] > 0) && (lowLabels[pivotIndex].ToString() != ""))
                            {//arrow changed style..force fresh draw
                                storedId = majorSellAlertIds[pivotIndex];
                                ClearSignalText(storedId.ToString());
                                idList = majorSellAlertIds;
                                storedId = pivotIndex;
                                idList[storedId] = idList[storedId] * -1;
                            }
                            patternTagCounter++;
                            majorSellTextIds[pivotIndex] = patternTagCounter;
                            mjrSellTag = patternTagCounter.ToString();
                            mjrSellTagB = mjrSellTag + "B";
                            mjrSellTagA = mjrSellTag + "A";

                            string textmode = "";
                            textmode =  "c[TS1]";

                            // Major labels are drawn in Arial Black, intermediate ones in Arial.
                            DrawText(barIndex, cPrice, textmode, Color.Blue, null, 49, "Arial Black", drawTag, mjrSellTag);
                            DrawText(barIndex - (cBar - bBar), bPrice, "b", Color.Blue, null, 81, "Arial Black", drawTag, mjrSellTagB);
                            DrawText(barIndex - (cBar - aBar), aPrice, "a", Color.Blue, null, 49, "Arial Black", drawTag, mjrSellTagA);
                        }
                    }
                }
                // Targets project the A-origin leg down from B. For example, origin 110, A 100 and
                // B 106 give a leg of 10 and targets 99.82, 96 and 89.82.
                target618 = bPrice - (Math.Abs(aPrice - originPrice)) * 0.618;
                target100 = bPrice - (Math.Abs(aPrice - originPrice)) * 1.0;
                target1618 = bPrice - (Math.Abs(aPrice - originPrice)) * 1.618;
                // Extensions project the A-B leg down from A. With A 100 and B 106 the leg is 6,
                // giving 98.368, 96.292, 94 and 90.292.
                ext272 = aPrice - (Math.Abs(aPrice - bPrice)) * 0.272;
                ext618 = aPrice - (Math.Abs(aPrice - bPrice)) * 0.618;
                ext100 = aPrice - (Math.Abs(aPrice - bPrice)) * 1.0;
                ext1618 = aPrice - (Math.Abs(aPrice - bPrice)) * 1.618;
            }
            else if (direction == -1)
            {
                if (level == "Int")
                {
                    offset = 0;
                    // Mirror of the sell-side lookup: pivot and prior pivot are highs, swings are
                    // lows, and the offset applies when altDirection is -1.
                    if (altDirection == -1) { offset = 1; }
                    pivotPrice = altHighPrices[pivotIndex];
                    pivotBar = altHighBars[pivotIndex];
                    swingPrice = altLowPrices[pivotIndex + offset];
                    mid1618 = altLowBars[pivotIndex + offset];
                    priorPivotPrice = altHighPrices[pivotIndex + 1];
                    priorPivotBar = altHighBars[pivotIndex + 1];
                    priorSwingPrice = altLowPrices[pivotIndex + offset + 1];
                    mid1618 = altLowBars[pivotIndex + offset + 1];
                    ext100 = altHighPrices[pivotIndex + 2];
                    ext100 = altHighBars[pivotIndex + 2];
                    if (double.IsNaN(pivotPrice) || double.IsNaN(swingPrice) || double.IsNaN(priorPivotPrice) || double.IsNaN(priorSwingPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    // Same scan over the alt high bars; with no match, matchIndex stays 0.
                    for (altHighSearch = 0; altHighSearch <= altHighBarIndexes.Count - 2; altHighSearch++)
                    {
                        if (pivotBar == altHighBarIndexes[altHighSearch])
                        {
                            matchIndex = altHighSearch;
                            break;
                        }
                    }
                    offset = 0;
                    // When altPendingSide is -1, B and origin shift one slot along the low lists.
                    if (altPendingSide == -1) { offset = 1; }
                    cPrice = altHighs[matchIndex];
                    cBar = altHighBarIndexes[matchIndex];
                    bPrice = altLows[matchIndex + offset];
                    bBar = altLowBarIndexes[matchIndex + offset];
                    aPrice = altHighs[matchIndex + 1];
                    aBar = altHighBarIndexes[matchIndex + 1];
                    originPrice = altLows[matchIndex + offset + 1];
                    originBar = altLowBarIndexes[matchIndex + offset + 1];
                    ext100 = altHighs[matchIndex + 2];
                    ext100 = altHighBarIndexes[matchIndex + 2];
                    if (double.IsNaN(cPrice) || double.IsNaN(bPrice) || double.IsNaN(aPrice) || double.IsNaN(originPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    if (!suppressDrawing)
                    {
                        // Buy-side intermediate lines use buyRemoveIds with the same four-tag
                        // removal and redraw as the sell side.
                        if (buyRemoveIds[pivotIndex] != 0)
                        {
                            storedId = buyRemoveIds[pivotIndex];
                            intBuyTag = storedId.ToString();
                            intBuyTagB = intBuyTag + "B";
                            intBuyTagA = intBuyTag + "A";
                            intBuyTagAA = intBuyTag + "AA";
                            RemoveLine(intBuyTag);
                            RemoveLine(intBuyTagB);
                            RemoveLine(intBuyTagA);
                            RemoveLine(intBuyTagAA);
                            buyRemoveIds[pivotIndex] = 0;
                        }
                        if (!hideIntermediateLines && drawingEnabled)
                        {
                            patternTagCounter++;
                            buyRemoveIds[pivotIndex] = patternTagCounter;
                            intBuyTag = patternTagCounter.ToString();
                            intBuyTagB = intBuyTag + "B";
                            intBuyTagA = intBuyTag + "A";
                            intBuyTagAA = intBuyTag + "AA";
                            //add zigzag lines A - B - C - D
                            DrawLineIfVisible(barIndex, cPrice, barIndex - (cBar - bBar), bPrice, 100, 1, Color.Red, intBuyTag);

                            DrawLineIfVisible(barIndex - (cBar - bBar), bPrice, barIndex - (cBar - aBar), aPrice, 100, 1, Color.Red, intBuyTagB);
                            DrawLineIfVisible(barIndex - (cBar - aBar), aPrice, barIndex - (cBar - originBar), originPrice, 100, 1, Color.Red, intBuyTagA);
                            DrawLineIfVisible(barIndex - (cBar - originBar), originPrice, barIndex - (cBar - priorPivotBar), priorPivotPrice, 100, 1, Color.Blue, intBuyTagAA);
                        }
                        if (buyTextIds[pivotIndex] != 0)
                        {   //arrow text present..kill it
                            storedId = buyTextIds[pivotIndex];
                            intBuyTag = storedId.ToString();
                            intBuyTagB = intBuyTag + "B";
                            intBuyTagA = intBuyTag + "A";
                            ClearSignalText(intBuyTag);
                            ClearSignalText(intBuyTagB);
                            ClearSignalText(intBuyTagA);
                            buyTextIds[pivotIndex] = 0;
                        }
                        if (!showLabels2 && drawingEnabled)
                        {
                            // The buy-side refresh check reads alertIds and alertLabels; the
                            // buy-side labels are red.
                            if ((alertIds[pivotIndex] > 0) && (alertLabels[pivotIndex] != ""))
                            {//arrow changed style..force fresh draw
                                storedId = alertIds[pivotIndex];
                                ClearSignalText(storedId.ToString());
                                idList = alertIds;
                                storedId = pivotIndex;
                                idList[storedId] = idList[storedId] * -1;
                            }
                            patternTagCounter++;
                            buyTextIds[pivotIndex] = patternTagCounter;
                            intBuyTag = patternTagCounter.ToString();
                            intBuyTagB = intBuyTag + "B";
                            intBuyTagA = intBuyTag + "A";
                            string textmode = "c[TS1]";

                            DrawText(barIndex, cPrice, textmode, Color.Red, null, 81, "Arial", drawTag, intBuyTag);
                            DrawText(barIndex - (cBar - bBar), bPrice, "b", Color.Red, null, 49, "Arial", drawTag, intBuyTagB);
                            DrawText(barIndex - (cBar - aBar), aPrice, "a", Color.Red, null, 81, "Arial", drawTag, intBuyTagA);
                        }
                    }
                }
                else if (level == "Mjr")
                {
                    offset = 0;
                    // The major buy side takes its pivot leg from highPrices and lowPrices, offset
                    // when previousPivotDirection is -1.
                    if (previousPivotDirection == -1) { offset = 1; }
                    pivotPrice = highPrices[pivotIndex];
                    pivotBar = highBars[pivotIndex];
                    swingPrice = lowPrices[pivotIndex + offset];
                    mid1618 = lowBars[pivotIndex + offset];
                    priorPivotPrice = highPrices[pivotIndex + 1];
                    priorPivotBar = highBars[pivotIndex + 1];
                    priorSwingPrice = lowPrices[pivotIndex + offset + 1];
                    mid1618 = lowBars[pivotIndex + offset + 1];
                    ext100 = highPrices[pivotIndex + 2];
                    ext100 = highBars[pivotIndex + 2];
                    if (double.IsNaN(pivotPrice) || double.IsNaN(swingPrice) || double.IsNaN(priorPivotPrice) || double.IsNaN(priorSwingPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    // The major high pivot is matched against altHighBars, so, as on the sell
                    // side, its pattern points come from the alt lists.
                    for (highSearch = 0; highSearch <= altHighBars.Count - 2; highSearch++)
                    {
                        if (pivotBar == altHighBars[highSearch])
                        {
                            matchIndex = highSearch;
                            break;
                        }
                    }
                    offset = 0;
                    if (altDirection == -1) { offset = 1; }
                    cPrice = altHighPrices[matchIndex];
                    cBar = altHighBars[matchIndex];
                    bPrice = altLowPrices[matchIndex + offset];
                    bBar = altLowBars[matchIndex + offset];
                    aPrice = altHighPrices[matchIndex + 1];
                    aBar = altHighBars[matchIndex + 1];
                    originPrice = altLowPrices[matchIndex + offset + 1];
                    originBar = altLowBars[matchIndex + offset + 1];
                    ext100 = altHighPrices[matchIndex + 2];
                    ext100 = altHighBars[matchIndex + 2];
                    if (double.IsNaN(cPrice) || double.IsNaN(bPrice) || double.IsNaN(aPrice) || double.IsNaN(originPrice))
                    {   //invalid data..gtfo
                        return false;
                    }
                    if (!suppressDrawing)
                    {
                        // Major buy lines follow the same four-tag remove-and-redraw through
                        // majorBuyRemoveIds.
                        if (majorBuyRemoveIds[pivotIndex] != 0)
                        {
                            storedId = majorBuyRemoveIds[pivotIndex];
                            mjrBuyTag = storedId.ToString();
                            mjrBuyTagB = mjrBuyTag + "B";
                            mjrBuyTagA = mjrBuyTag + "A";
                            mjrBuyTagAA = mjrBuyTag + "AA";
                            RemoveLine(mjrBuyTag);
                            RemoveLine(mjrBuyTagB);
                            RemoveLine(mjrBuyTagA);
                            RemoveLine(mjrBuyTagAA);
                            majorBuyRemoveIds[pivotIndex] = 0;
                        }
                        if (!hideMajorLines && drawingEnabled)
                        {
                            patternTagCounter++;
                            majorBuyRemoveIds[pivotIndex] = patternTagCounter;
                            mjrBuyTag = patternTagCounter.ToString();
                            mjrBuyTagB = mjrBuyTag + "B";
                            mjrBuyTagA = mjrBuyTag + "A";
                            mjrBuyTagAA = mjrBuyTag + "AA";
                            //add zigzag lines A - B - C - D
                            DrawLineIfVisible(barIndex, cPrice, barIndex - (cBar - bBar), bPrice, 100, 1, Color.Blue, mjrBuyTag);
                            DrawLineIfVisible(barIndex - (cBar - bBar), bPrice, barIndex - (cBar - aBar), aPrice, 100, 1, Color.Blue, mjrBuyTagB);
                            DrawLineIfVisible(barIndex - (cBar - aBar), aPrice, barIndex - (cBar - originBar), originPrice, 100, 1, Color.Blue, mjrBuyTagA);
                            DrawLineIfVisible(barIndex - (cBar - originBar), originPrice, barIndex - (cBar - priorPivotBar), priorPivotPrice, 100, 1, Color.Black, mjrBuyTagAA);
                        }
                        if (majorBuyTextIds[pivotIndex] != 0)
                        {   //arrow text present..kill it
                            storedId = majorBuyTextIds[pivotIndex];
                            mjrBuyTag = storedId.ToString();
                            mjrBuyTagB = mjrBuyTag + "B";
                            mjrBuyTagA = mjrBuyTag + "A";
                            ClearSignalText(mjrBuyTag);
                            ClearSignalText(mjrBuyTagB);
                            ClearSignalText(mjrBuyTagA);
                            majorBuyTextIds[pivotIndex] = 0;
                        }
                        if (!showLabels2 && drawingEnabled)
                        {
                            // On this side highMarkerIds and highLabels drive the refresh check.
                            if ((highMarkerIds[pivotIndex] > 0) && (highLabels[pivotIndex].ToString() != ""))
                            {//arrow changed style..force fresh draw
                                storedId = highMarkerIds[pivotIndex];
                                ClearSignalText(storedId.ToString());
                                idList = highMarkerIds;
                                storedId = pivotIndex;
                                idList[storedId] = idList[storedId] * -1;
                            }
                            patternTagCounter++;
                            majorBuyTextIds[pivotIndex] = patternTagCounter;
                            mjrBuyTag = patternTagCounter.ToString();
                            mjrBuyTagB = mjrBuyTag + "B";
                            mjrBuyTagA = mjrBuyTag + "A";
                            string textmode = "";
                            textmode = "c[TS1]";
                            DrawText(barIndex, cPrice, textmode, Color.Red, null, 81, "Arial Black", drawTag, mjrBuyTag);
                            DrawText(barIndex - (cBar - bBar), bPrice, "b", Color.Red, null,  49, "Arial Black", drawTag, mjrBuyTagB);
                            DrawText(barIndex - (cBar - aBar), aPrice,  "a", Color.Red, null,  81, "Arial Black", drawTag, mjrBuyTagA);                           
                        }
                    }
                }
                // Upward mirror. Origin 90, A 100 and B 94 give a leg of 10 and targets 100.18,
                // 104 and 110.18. The A-B leg of 6 gives extensions 101.632, 103.708, 106 and
                // 109.708.
                target618 = bPrice + (Math.Abs(aPrice - originPrice)) * 0.618;
                target100 = bPrice + (Math.Abs(aPrice - originPrice)) * 1.0;
                target1618 = bPrice + (Math.Abs(aPrice - originPrice)) * 1.618;
                ext272 = aPrice + (Math.Abs(aPrice - bPrice)) * 0.272;
                ext618 = aPrice + (Math.Abs(aPrice - bPrice)) * 0.618;
                ext100 = aPrice + (Math.Abs(aPrice - bPrice)) * 1.0;
                ext1618 = aPrice + (Math.Abs(aPrice - bPrice)) * 1.618;
            }
            // Each target is passed with the four extensions as candidates; the last three slots
            // are filled with int.MinValue rather than a fifth level.
            nearest618 = NearestValue(target618, ext272, ext618, ext100, ext1618, -2147483648, -2147483648, -2147483648);
            nearest100 = NearestValue(target100, ext272, ext618, ext100, ext1618, -2147483648, -2147483648, -2147483648);
            nearest1618 = NearestValue(target1618, ext272, ext618, ext100, ext1618, -2147483648, -2147483648, -2147483648);
            // Min plus half the gap equals the average of a target and its paired level. For
            // example, 99.82 and 98.368 give 98.368 + 0.726 = 99.094, and the band is centred
            // there.
            mid618 = Math.Min(target618, nearest618) + (Math.Abs(target618 - nearest618)) / 2.0;
            mid100 = Math.Min(target100, nearest100) + (Math.Abs(target100 - nearest100)) / 2.0;
            mid1618 = Math.Min(target1618, nearest1618) + (Math.Abs(target1618 - nearest1618)) / 2.0;
            // A band's half-width is its midpoint times one twentieth of the A-origin leg relative
            // to originPrice. With origin 110 and A 100 the ratio is 0.0909, so a midpoint of
            // 99.094 gets a half-width of about 0.450 and spans roughly 98.644 to 99.544.
            double bandRatio = Math.Abs(originPrice - aPrice) / originPrice;
            double bandTop = (mid1618) + (mid1618) * (bandRatio / 20.0);
            double bandBottom = (mid1618) + (mid1618) * -1.0 * (bandRatio / 20.0);
            // The zone starts at B's chart position plus half the origin-to-B span, rounded up,
            // and runs for the full span. With barIndex 500, cBar 120, bBar 110 and originBar 101,
            // the span is 9 and B sits at 490; ceil(4.5) is 5, so the zone covers 495 to 504.
            int zoneWidth = bBar - originBar;
            int zoneStart = barIndex - (cBar - bBar) + Convert.ToInt32(Math.Ceiling((bBar - originBar) / 2.0));
            int zoneEnd = zoneStart + zoneWidth;
            maxPivotBars = -1;
            // A colour is fetched before every DrawZone call rather than once.
            Color zoneColor = GetSignalColor();
            // The 1.618 band is drawn first, then 1.0, then 0.618. All three share this x range
            // and band ratio, and each call passes a different first argument.
            DrawZone(1, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            // Marker slots C, B and A pair with the 1.618, 1.0 and 0.618 zones. Each records
            // volumeLimit for this pivot in the list chosen by level and side, and is skipped when
            // drawing is suppressed.
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsC[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsC[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsC[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsC[pivotIndex] = volumeLimit;
                    }
                }
            }
            // Same band ratio and x range, now centred on the 1.0 midpoint.
            bandTop = (mid100) + (mid100) * (bandRatio / 20.0);
            bandBottom = (mid100) + (mid100) * -1.0 * (bandRatio / 20.0);
            zoneColor = GetSignalColor();
            DrawZone(2, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsB[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsB[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsB[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsB[pivotIndex] = volumeLimit;
                    }
                }
            }
            
            bandTop = (mid618) + (mid618) * (bandRatio / 20.0);
            bandBottom = (mid618) + (mid618) *  -1.0 * (bandRatio / 20.0);
            zoneColor = GetSignalColor();
            DrawZone(3, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsA[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsA[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsA[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsA[pivotIndex] = volumeLimit;
                    }
                }
            }
            //extending fibs
            if (direction == 1)
            {
                //extending fibs
                target618 = pivotPrice + Math.Abs(swingPrice - priorPivotPrice) * 0.618;
                // Extension targets project the prior-pivot-to-swing leg up from the pivot. For
                // example, prior pivot 100, swing 110 and pivot 104 give a leg of 10 and targets
                // 110.18, 114, 120.18 and 130.18.
                target100 = pivotPrice + Math.Abs(swingPrice - priorPivotPrice) * 1.0;
                target1618 = pivotPrice + Math.Abs(swingPrice - priorPivotPrice) * 1.618;
                target2618 = pivotPrice + Math.Abs(swingPrice - priorPivotPrice) * 2.618;
                if (pivotPrice <= swingPrice + Math.Abs(swingPrice - priorPivotPrice) * 0.5)
                {
                    // Extension levels measure the swing-to-pivot leg up from the swing. With
                    // swing 110 and pivot 104 the leg is 6, giving 111.632, 113.708, 116, 119.708
                    // and 125.708.
                    ext272 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 0.272;
                    ext618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 0.618;
                    ext100 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 1.0;
                    ext1618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 1.618;
                    ext2618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 2.618;
                }
                else {
                    ext272 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 0.272;
                    ext618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 0.618;
                    ext100 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 1.0;
                    ext1618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 1.618;
                    ext2618 = swingPrice + Math.Abs(swingPrice - pivotPrice) * 2.618;
                }
            }
            else if (direction == -1)
            {
                // Downward mirror: prior pivot 110, swing 100 and pivot 106 give targets 99.82,
                // 96, 89.82 and 79.82.
                target618 = pivotPrice - Math.Abs(swingPrice - priorPivotPrice) * 0.618;
                target100 = pivotPrice - Math.Abs(swingPrice - priorPivotPrice) * 1.0;
                target1618 = pivotPrice - Math.Abs(swingPrice - priorPivotPrice) * 1.618;
                target2618 = pivotPrice - Math.Abs(swingPrice - priorPivotPrice) * 2.618;
                if (pivotPrice >= swingPrice - Math.Abs(swingPrice - priorPivotPrice) * 0.5)
                {
                    // A swing-to-pivot leg of 6 taken down from swing 100 gives 98.368, 96.292,
                    // 94, 90.292 and 84.292.
                    ext272 = swingPrice - Math.Abs(swingPrice - pivotPrice) *0.272;
                    ext618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 0.618;
                    ext100 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 1.0;
                    ext1618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 1.618;
                    ext2618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 2.618;
                }
                else {
                    ext272 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 0.272;
                    ext618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 0.618;
                    ext100 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 1.0;
                    ext1618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 1.618;
                    ext2618 = swingPrice - Math.Abs(swingPrice - pivotPrice) * 2.618;
                }
            }
            // Here five extension candidates are passed and the spare slots are NaN, where the
            // pattern zones above used int.MinValue.
            nearest618 = NearestValue(target618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            nearest100 = NearestValue(target100, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            nearest1618 = NearestValue(target1618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            nearest2618 = NearestValue(target2618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            // Four midpoints this time, adding the 2.618 target.
            mid618 = Math.Min(target618, nearest618) + Math.Abs(target618 - nearest618) / 2.0;
            mid100 = Math.Min(target100, nearest100) + Math.Abs(target100 - nearest100) / 2.0;
            mid1618 = Math.Min(target1618, nearest1618) + Math.Abs(target1618 - nearest1618) / 2.0;
            mid2618 = Math.Min(target2618, nearest2618) + Math.Abs(target2618 - nearest2618) / 2.0;
            // The extension bands scale by the prior-pivot-to-swing leg over priorPivotPrice. A
            // leg from 100 to 110 gives 0.1, so each half-width is 0.5% of its midpoint.
            bandRatio = Math.Abs(swingPrice - priorPivotPrice) / priorPivotPrice;
            bandTop = (mid618) + (mid618) * (bandRatio / 20.0);
            bandBottom = (mid618) + (mid618) * -1.0 * (bandRatio / 20.0);
            double level618;
            // For direction 1 the targets sit above the pivot, so the lower band edge is reported;
            // for -1 it is the upper edge. The four level values are used only by the trade report
            // at the end.
            if (direction == 1)
            {
                level618 = bandBottom;
            }
            else {
                level618 = bandTop;
            }
            // Extension zones start at barIndex itself rather than at B, shifted by half the
            // prior-pivot-to-pivot span rounded up, and last that span. pivotBar 130 and
            // priorPivotBar 115 give width 15 and an offset of 8, covering barIndex+8 to
            // barIndex+23.
            zoneWidth = pivotBar - priorPivotBar;
            zoneStart = barIndex + Convert.ToInt32(Math.Ceiling((pivotBar - priorPivotBar) / 2.0));
            zoneEnd = zoneStart + zoneWidth;
            maxPivotBars = -1;
            zoneColor = GetSignalColor();
            // Extension zones go in the order 0.618, 1.0, 1.618, 2.618, the reverse of the pattern
            // zones, and each passes its own first argument.
            DrawZone(4, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            // Marker slots E through H pair with the 0.618, 1.0, 1.618 and 2.618 extension zones.
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsE[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsE[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsE[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsE[pivotIndex] = volumeLimit;
                    }
                }
            }
            // Only the midpoint changes between extension zones; bandRatio and the x range carry
            // over.
            bandTop = (mid100) + (mid100) * (bandRatio / 20.0);
            bandBottom = (mid100) + (mid100) * -1.0 * (bandRatio / 20.0);
            double level100;
            if (direction == 1)
            {
                level100 = bandBottom;
            }
            else {
                level100 = bandTop;
            }
            zoneColor = GetSignalColor();
            DrawZone(4216, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsF[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsF[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsF[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsF[pivotIndex] = volumeLimit;
                    }
                }
            }
            bandTop = (mid1618) + (mid1618) * (bandRatio / 20.0);
            bandBottom = (mid1618) + (mid1618) * -1.0 * (bandRatio / 20.0);
            double level1618;
            if (direction == 1)
            {
                level1618 = bandBottom;
            }
            else {
                level1618 = bandTop;
            }
            zoneColor = GetSignalColor();
            DrawZone(4245, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsG[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsG[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsG[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsG[pivotIndex] = volumeLimit;
                    }
                }
            }
            // Last band, around the 2.618 midpoint; level2618 is its pivot-facing edge.
            bandTop = (mid2618) + (mid2618) * (bandRatio / 20.0);
            bandBottom = (mid2618) + (mid2618) * -1.0 * (bandRatio / 20.0);
            double level2618;
            if (direction == 1)
            {
                level2618 = bandBottom;
            }
            else {
                level2618 = bandTop;
            }
            zoneColor = GetSignalColor();
            DrawZone(4280, zoneStart, bandTop, zoneEnd, bandBottom, zoneColor, plotIndex, barIndex);
            if (!suppressDrawing)
            {
                if (level == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsH[pivotIndex] = volumeLimit;
                    }
                    else {
                        markerIdsH[pivotIndex] = volumeLimit;
                    }
                }
                else if (level == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsH[pivotIndex] = volumeLimit;
                    }
                    else {
                        majorMarkerIdsH[pivotIndex] = volumeLimit;
                    }
                }
            }
            // The trade report is built only when enableDebugLog is exactly 2.
            if (enableDebugLog == 2)
            {
                double entryPrice;
                // For direction > 0 the entry sits above reportBar's high by entryBuffer times
                // pivotMultiplier, rounded by RoundToTick. For example, a high of 105.3 with
                // buffer 0.25 and multiplier 2 gives 105.8 before rounding. The other side mirrors
                // this below the low.
                if (direction > 0)
                {
                    entryPrice = RoundToTick(host.GetHigh(reportBar) + entryBuffer * pivotMultiplier);
                }
                else {
                    entryPrice = RoundToTick(host.GetLow(reportBar) - entryBuffer * pivotMultiplier);
                }
                double lowExtreme, stopPrice;
                // The stop sits past the farther of C and reportBar's opposite extreme, by the
                // same buffer. For direction > 0 it is below min(C, low); otherwise it is above
                // max(C, high).
                if (direction > 0)
                {
                    lowExtreme = Math.Min(cPrice, host.GetLow(reportBar));
                    stopPrice = RoundToTick(lowExtreme - entryBuffer * pivotMultiplier);
                }
                else {
                    double highExtreme = Math.Max(cPrice, host.GetHigh(reportBar));
                    stopPrice = RoundToTick(highExtreme + entryBuffer * pivotMultiplier);
                }
                // The report pairs entry and stop with the four extension band edges, under the
                // "TS1" name also shown in the C label.
                AddTradeReport(reportBar, "TS1", direction, entryPrice, stopPrice, level618, level100, level1618, level2618);
            }
            //fibs done
            return true;
        }

    }
}
