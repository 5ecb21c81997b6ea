/*
 * Draws one set of swing-based price zones for a buy or sell setup. The caller picks the direction
 * and either the alternate ("Int") or the major ("Mjr") swing arrays. DrawSwingLevels reads five
 * alternating swing points A to E starting at index. Unless drawing is suppressed, it replaces the
 * old connecting lines and A/B/C labels, giving each set a fresh id from the shared volumeLimit
 * counter. It then builds Fibonacci targets and extensions and passes each target to NearestValue.
 * Each zone is the band around the midpoint of a target and the value NearestValue returns, in
 * slots 1–2 and 5–9, and the zone ids are written back into per-index marker arrays. The "Int"
 * path first uses FindPriorSwingBar to shift the level list, and a debug setting adds a trade
 * report built from levels[4].
 */
using System;
using System.Drawing;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl
    {
        /// <summary>
        /// Direction 1 takes A, C and E from the low arrays and B and D from the high arrays; -1
        /// mirrors this, and any other value returns false. It also returns false when any of A–D
        /// is NaN, and true otherwise. Point A is placed at chart position bar, and every other
        /// point at bar - (barA - barX). signalBar is read only by the debug trade report at the
        /// end.
        /// </summary>
        private bool DrawSwingLevels(string levelType, int direction, int index, int bar, int signalBar)
        {
            // All points, bars, targets and extensions start at zero, so ext1618 and ext2618 stay
            // zero until the second phase fills them.
            double pointA = 0d, pointB = 0d, pointC = 0d, pointD = 0d, pointE = 0d;
            int barA = 0, barB = 0, barC = 0, barD = 0, barE = 0;
            double target618 = 0d, target100 = 0d, target1618 = 0d, target2618 = 0d, target4236 = 0d;
            double ext272 = 0d, ext618 = 0d, ext100 = 0d, ext1618 = 0d, ext2618 = 0d;
            // maxPivotBars is a field, not a local. It is -1 here, 1 while the two inner zones are
            // drawn and -1 again before the outer five, so every return leaves it at -1.
            maxPivotBars = -1;
            // Scratch holder for an id read back from one of the per-index id arrays before its
            // objects are removed.
            int fibID;
            if (direction == 1)
            {
                if (levelType == "Int")
                {
                    // The "Int" path first finds a prior swing bar and shifts the level list by
                    // its offset from currentBar. If FindPriorSwingBar returns -1, the offset
                    // becomes -1 - currentBar.
                    int lastInt = FindPriorSwingBar(direction, bar);
                    ShiftLevels(lastInt - currentBar, 0);
                    // Moves whatever is in levels[1] into slot 4 and empties slot 1. The debug
                    // report reads levels[4].lower or .upper, so this must run before that report.
                    levels[4] = levels[1];
                    levels[1] = null;

                    int trenMagicBuffer = 0;
                    // When altDirection equals the requested direction, every high index is
                    // shifted by one. Example with index 0 and altDirection 1: A=altLow[0],
                    // B=altHigh[1], C=altLow[1], D=altHigh[2], E=altLow[2]; otherwise B=altHigh[0]
                    // and D=altHigh[1].
                    if (altDirection == 1)
                    {
                        trenMagicBuffer = 1;
                    }
                    pointA = altLowPrices[index];
                    barA = altLowBars[index];
                    pointB = altHighPrices[index + trenMagicBuffer];
                    barB = altHighBars[index + trenMagicBuffer];
                    pointC = altLowPrices[index + 1];
                    barC = altLowBars[index + 1];
                    pointD = altHighPrices[index + trenMagicBuffer + 1];
                    barD = altHighBars[index + trenMagicBuffer + 1];
                    pointE = altLowPrices[index + 2];
                    barE = altLowBars[index + 2];
                    // Only A–D are tested. A NaN here returns before any drawing, but after the
                    // level shift above has already changed levels.
                    if (double.IsNaN(pointA) || double.IsNaN(pointB) || double.IsNaN(pointC) || double.IsNaN(pointD))
                    {
                        return false;
                    }
                    if (!suppressDrawing)
                    {
                        // A nonzero slot names a live set of four lines: id, id+"B", id+"A" and
                        // id+"AA". All four are removed and the slot is zeroed, so the next call
                        // will not try to remove them again.
                        if (sellRemoveIds[index] != 0)
                        {
                            fibID = sellRemoveIds[index];
                            string intFibName = fibID.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            string overIntFibName = intFibName + "AA";
                            RemoveLine(intFibName);
                            RemoveLine(negIntFibName);
                            RemoveLine(posIntFibName);
                            RemoveLine(overIntFibName);
                            sellRemoveIds[index] = 0;
                        }

                        // volumeLimit is one counter shared by lines, texts and zones, which keeps
                        // tags from colliding. Example: at 41 it becomes 42 and the lines are
                        // tagged "42", "42B", "42A" and "42AA".
                        if (!hideMinorLines && drawingEnabled)
                        {
                            volumeLimit++;
                            sellRemoveIds[index] = volumeLimit;
                            string intFibName = volumeLimit.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            string overIntFibName = intFibName + "AA";
                            // The four segments join A→B→C→D→E. Each x position is offset from bar
                            // by that point's distance from A. Example: bar 500, barA 120, barB
                            // 110 puts B at 490.
                            DrawLineIfVisible(bar, pointA, bar - (barA - barB), pointB, 100, 1, Color.Blue, intFibName);
                            DrawLineIfVisible(bar - (barA - barB), pointB, bar - (barA - barC), pointC, 100, 1, Color.Blue, negIntFibName);
                            DrawLineIfVisible(bar - (barA - barC), pointC, bar - (barA - barD), pointD, 100, 1, Color.Blue, posIntFibName);
                            DrawLineIfVisible(bar - (barA - barD), pointD, bar - (barA - barE), pointE, 100, 1, Color.Blue, overIntFibName);
                        }

                        // Text sets carry only three tags, with no "AA", matching the three labels
                        // drawn below.
                        if (sellTextIds[index] != 0)
                        {
                            fibID = sellTextIds[index];
                            string intFibName = fibID.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            ClearSignalText(intFibName);
                            ClearSignalText(negIntFibName);
                            ClearSignalText(posIntFibName);
                            sellTextIds[index] = 0;
                        }

                        // When showLabels2 is false, labels are drawn, and any alert text still
                        // active at this index is cleared first.
                        if (!showLabels2 && drawingEnabled)
                        {
                            // Negating a positive alert id keeps its magnitude but makes it fail
                            // the > 0 test, so the same alert text is not cleared twice.
                            if (sellAlertIds[index] > 0 && sellAlertLabels[index].ToString() != "")
                            {
                                fibID = sellAlertIds[index];
                                ClearSignalText(fibID.ToString());
                                sellAlertIds[index] = sellAlertIds[index] * -1;
                            }
                            // A separate id from the same counter, so label tags never match the
                            // line tags above even though both use the "B" and "A" suffixes.
                            volumeLimit++;
                            sellTextIds[index] = volumeLimit;
                            string intFibName = volumeLimit.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            // Label "C[TS4]" sits at point A, "B" at point B and "A" at point C,
                            // all offset the same way as the lines.
                            DrawText(bar, pointA, "C[TS4]", Color.Blue, null, 49, "Arial", drawTag, intFibName);
                            DrawText(bar - (barA - barB), pointB, "B", Color.Blue, null, 81, "Arial", drawTag, negIntFibName);
                            DrawText(bar - (barA - barC), pointC, "A", Color.Blue, null, 49, "Arial", drawTag, posIntFibName);
                        }
                    }

                }
                else
                    if (levelType == "Mjr")
                    {
                        // The major path keys its index shift on previousPivotDirection instead of
                        // altDirection and reads lowPrices/highPrices. It does not shift the level
                        // list.
                        int trenMajorBuffer = 0;
                        if (previousPivotDirection == 1)
                        {
                            trenMajorBuffer = 1;
                        }
                        // Same pattern as the "Int" path: with previousPivotDirection 1 and index
                        // 0, B and D come from highs 1 and 2, and A, C and E from lows 0, 1 and 2.
                        pointA = lowPrices[index];
                        barA = lowBars[index];
                        pointB = highPrices[index + trenMajorBuffer];
                        // Major highs take their bar numbers from highBars, while major lows use
                        // lowBars.
                        barB = highBars[index + trenMajorBuffer];
                        pointC = lowPrices[index + 1];
                        barC = lowBars[index + 1];
                        pointD = highPrices[index + trenMajorBuffer + 1];
                        barD = highBars[index + trenMajorBuffer + 1];
                        pointE = lowPrices[index + 2];
                        barE = lowBars[index + 2];
                        if (double.IsNaN(pointA) || double.IsNaN(pointB) || double.IsNaN(pointC) || double.IsNaN(pointD))
                        {
                            return false;
                        }

                        if (!suppressDrawing)
                        {
                            if (majorSellRemoveIds[index] != 0)
                            {
                                fibID = majorSellRemoveIds[index];
                                string majFibName = fibID.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                string overMajFibName = majFibName + "AA";
                                RemoveLine(majFibName);
                                RemoveLine(negMajFibName);
                                RemoveLine(posMajFibName);
                                RemoveLine(overMajFibName);
                                majorSellRemoveIds[index] = 0;
                            }

                            // Major segments use the same four-tag scheme as the minor ones, drawn
                            // in black and controlled by hideMajorLines.
                            if (!hideMajorLines && drawingEnabled)
                            {
                                volumeLimit++;
                                majorSellRemoveIds[index] = volumeLimit;
                                string majFibName = volumeLimit.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                string overMajFibName = majFibName + "AA";
                                DrawLineIfVisible(bar, pointA, bar - (barA - barB), pointB, 100, 1, Color.Black, majFibName);
                                DrawLineIfVisible(bar - (barA - barB), pointB, bar - (barA - barC), pointC, 100, 1, Color.Black, negMajFibName);
                                DrawLineIfVisible(bar - (barA - barC), pointC, bar - (barA - barD), pointD, 100, 1, Color.Black, posMajFibName);
                                DrawLineIfVisible(bar - (barA - barD), pointD, bar - (barA - barE), pointE, 100, 1, Color.Black, overMajFibName);
                            }
                            if (majorSellTextIds[index] != 0)
                            {
                                fibID = majorSellTextIds[index];
                                string majFibName = fibID.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                ClearSignalText(majFibName);
                                ClearSignalText(negMajFibName);
                                ClearSignalText(posMajFibName);
                                majorSellTextIds[index] = 0;
                            }
                            if (!showLabels2 && drawingEnabled)
                            {
                                // Major sell labels test lowLabels for the pending alert, where
                                // the minor path tests sellAlertLabels.
                                if (majorSellAlertIds[index] > 0 && lowLabels[index].ToString() != "")
                                {
                                    fibID = majorSellAlertIds[index];
                                    ClearSignalText(fibID.ToString());
                                    majorSellAlertIds[index] = majorSellAlertIds[index] * -1;
                                }
                                volumeLimit++;
                                majorSellTextIds[index] = volumeLimit;
                                string majFibName = volumeLimit.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                // Same three labels as the minor path; only the "Arial Black" font
                                // tells them apart.
                                DrawText(bar, pointA, "C[TS4]", Color.Blue, null, 49, "Arial Black", drawTag, majFibName);
                                DrawText(bar - (barA - barB), pointB, "B", Color.Blue, null, 81, "Arial Black", drawTag, negMajFibName);
                                DrawText(bar - (barA - barC), pointC, "A", Color.Blue, null, 49, "Arial Black", drawTag, posMajFibName);
                            }
                        }
                    }

                // Inner targets lie below B by 61.8% and 100% of the C–D leg. Example: B=110,
                // C=100, D=120 gives a leg of 20, so target618=97.64 and target100=90.
                target618 = pointB - (Math.Abs(pointC - pointD) * 0.618d);
                target100 = pointB - (Math.Abs(pointC - pointD) * 1d);
                // Chooses which leg the extensions measure from C. Example: D=120 and a leg of 20
                // give a threshold of 110. B=110 passes, so |C−B|=10 gives ext272=97.28,
                // ext618=93.82 and ext100=90. With A–D known not to be NaN, exactly one of the two
                // branches runs.
                if (pointB >= (pointD - (Math.Abs(pointC - pointD) * 0.5d)))
                {
                    ext272 = pointC - (Math.Abs(pointC - pointB) * 0.272d);
                    ext618 = pointC - (Math.Abs(pointC - pointB) * 0.618d);
                    ext100 = pointC - (Math.Abs(pointC - pointB) * 1d);
                }
                else
                    if (pointB < (pointD - (Math.Abs(pointC - pointD) * 0.5d)))
                    {
                        // B sits more than half the C–D leg below D, so the extensions measure the
                        // C–D leg from C instead.
                        ext272 = pointC - (Math.Abs(pointC - pointD) * 0.272d);
                        ext618 = pointC - (Math.Abs(pointC - pointD) * 0.618d);
                        ext100 = pointC - (Math.Abs(pointC - pointD) * 1d);
                    }
            }
            else if (direction == -1)
            {
                if (levelType == "Int")
                {
                    // Mirror of the direction-1 "Int" path: A, C and E come from highs and B and D
                    // from lows, with the same level shift and slot-4 move.
                    int lastInt = FindPriorSwingBar(direction, bar);
                    ShiftLevels(lastInt - currentBar, 0);
                    levels[4] = levels[1];
                    levels[1] = null;

                    // The shift applies when altDirection is -1. Example with index 0: B=altLow[1]
                    // and D=altLow[2], otherwise altLow[0] and altLow[1].
                    int trenMagicBuffer = 0;
                    if (altDirection == -1)
                    {
                        trenMagicBuffer = 1;
                    }
                    pointA = altHighPrices[index];
                    barA = altHighBars[index];
                    pointB = altLowPrices[index + trenMagicBuffer];
                    barB = altLowBars[index + trenMagicBuffer];
                    pointC = altHighPrices[index + 1];
                    barC = altHighBars[index + 1];
                    pointD = altLowPrices[index + trenMagicBuffer + 1];
                    barD = altLowBars[index + trenMagicBuffer + 1];
                    pointE = altHighPrices[index + 2];
                    barE = altHighBars[index + 2];
                    if (double.IsNaN(pointA) || double.IsNaN(pointB) || double.IsNaN(pointC) || double.IsNaN(pointD))
                    {
                        return false;
                    }

                    if (!suppressDrawing)
                    {
                        if (buyRemoveIds[index] != 0)
                        {
                            fibID = buyRemoveIds[index];
                            string intFibName = fibID.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            string overIntFibName = intFibName + "AA";
                            RemoveLine(intFibName);
                            RemoveLine(negIntFibName);
                            RemoveLine(posIntFibName);
                            RemoveLine(overIntFibName);
                            buyRemoveIds[index] = 0;
                        }

                        if (!hideMinorLines && drawingEnabled)
                        {
                            volumeLimit++;
                            buyRemoveIds[index] = volumeLimit;
                            string intFibName = volumeLimit.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            string overIntFibName = intFibName + "AA";
                            DrawLineIfVisible(bar, pointA, bar - (barA - barB), pointB, 100, 1, Color.Blue, intFibName);
                            DrawLineIfVisible(bar - (barA - barB), pointB, bar - (barA - barC), pointC, 100, 1, Color.Blue, negIntFibName);
                            DrawLineIfVisible(bar - (barA - barC), pointC, bar - (barA - barD), pointD, 100, 1, Color.Blue, posIntFibName);
                            DrawLineIfVisible(bar - (barA - barD), pointD, bar - (barA - barE), pointE, 100, 1, Color.Blue, overIntFibName);
                        }

                        if (buyTextIds[index] != 0)
                        {
                            fibID = buyTextIds[index];
                            string intFibName = fibID.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            ClearSignalText(intFibName);
                            ClearSignalText(negIntFibName);
                            ClearSignalText(posIntFibName);
                            buyTextIds[index] = 0;
                        }

                        if (!showLabels2 && drawingEnabled)
                        {
                            // The buy path compares alertLabels[index] to an empty string
                            // directly, where the sell path converts with ToString first.
                            if (alertIds[index] > 0 && alertLabels[index] != "")
                            {
                                fibID = alertIds[index];
                                ClearSignalText(fibID.ToString());
                                alertIds[index] = alertIds[index] * -1;
                            }
                            volumeLimit++;
                            buyTextIds[index] = volumeLimit;
                            string intFibName = volumeLimit.ToString();
                            string negIntFibName = intFibName + "B";
                            string posIntFibName = intFibName + "A";
                            // Buy labels use red, and their numeric argument is swapped relative
                            // to the sell side (81 at A and C, 49 at B).
                            DrawText(bar, pointA, "C[TS4]", Color.Red, null, 81, "Arial", drawTag, intFibName);
                            DrawText(bar - (barA - barB), pointB, "B", Color.Red, null, 49, "Arial", drawTag, negIntFibName);
                            DrawText(bar - (barA - barC), pointC, "A", Color.Red, null, 81, "Arial", drawTag, posIntFibName);
                        }
                    }
                }
                else
                    if (levelType == "Mjr")
                    {
                        int trenMajorBuffer = 0;
                        // Major buy path: the index shift applies when previousPivotDirection is
                        // -1, and A is read from highPrices.
                        if (previousPivotDirection == -1)
                        {
                            trenMajorBuffer = 1;
                        }
                        pointA = highPrices[index];
                        barA = highBars[index];
                        pointB = lowPrices[index + trenMajorBuffer];
                        barB = lowBars[index + trenMajorBuffer];
                        pointC = highPrices[index + 1];
                        barC = highBars[index + 1];
                        pointD = lowPrices[index + trenMajorBuffer + 1];
                        barD = lowBars[index + trenMajorBuffer + 1];
                        pointE = highPrices[index + 2];
                        barE = highBars[index + 2];
                        if (double.IsNaN(pointA) || double.IsNaN(pointB) || double.IsNaN(pointC) || double.IsNaN(pointD))
                        {
                            return false;
                        }

                        if (!suppressDrawing)
                        {
                            if (majorBuyRemoveIds[index] != 0)
                            {
                                fibID = majorBuyRemoveIds[index];
                                string majFibName = fibID.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                string overMajFibName = majFibName + "AA";
                                RemoveLine(majFibName);
                                RemoveLine(negMajFibName);
                                RemoveLine(posMajFibName);
                                RemoveLine(overMajFibName);
                                majorBuyRemoveIds[index] = 0;
                            }

                            if (!hideMajorLines && drawingEnabled)
                            {
                                volumeLimit++;
                                majorBuyRemoveIds[index] = volumeLimit;
                                string majFibName = volumeLimit.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                string overMajFibName = majFibName + "AA";
                                DrawLineIfVisible(bar, pointA, bar - (barA - barB), pointB, 100, 1, Color.Black, majFibName);
                                DrawLineIfVisible(bar - (barA - barB), pointB, bar - (barA - barC), pointC, 100, 1, Color.Black, negMajFibName);
                                DrawLineIfVisible(bar - (barA - barC), pointC, bar - (barA - barD), pointD, 100, 1, Color.Black, posMajFibName);
                                DrawLineIfVisible(bar - (barA - barD), pointD, bar - (barA - barE), pointE, 100, 1, Color.Black, overMajFibName);
                            }
                            if (majorBuyTextIds[index] != 0)
                            {
                                fibID = majorBuyTextIds[index];
                                string majFibName = fibID.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                ClearSignalText(majFibName);
                                ClearSignalText(negMajFibName);
                                ClearSignalText(posMajFibName);
                                majorBuyTextIds[index] = 0;
                            }
                            if (!showLabels2 && drawingEnabled)
                            {
                                if (highMarkerIds[index] > 0 && highLabels[index].ToString() != "")
                                {
                                    fibID = highMarkerIds[index];
                                    ClearSignalText(fibID.ToString());
                                    highMarkerIds[index] = highMarkerIds[index] * -1;
                                }
                                volumeLimit++;
                                majorBuyTextIds[index] = volumeLimit;
                                string majFibName = volumeLimit.ToString();
                                string negMajFibName = majFibName + "B";
                                string posMajFibName = majFibName + "A";
                                DrawText(bar, pointA, "C[TS4]", Color.Red, null, 81, "Arial Black", drawTag, majFibName);
                                DrawText(bar - (barA - barB), pointB, "B", Color.Red, null, 49, "Arial Black", drawTag, negMajFibName);
                                DrawText(bar - (barA - barC), pointC, "A", Color.Red, null, 81, "Arial Black", drawTag, posMajFibName);
                            }
                        }
                    }

                // Mirror of the sell targets: above B by 61.8% and 100% of the C–D leg. Example:
                // B=90, C=100, D=80 gives target618=102.36 and target100=110.
                target618 = pointB + (Math.Abs(pointC - pointD) * 0.618d);
                target100 = pointB + (Math.Abs(pointC - pointD) * 1d);
                // Threshold mirror: extensions measure |C−B| when B is at or below D plus half the
                // C–D leg, otherwise the C–D leg, always projected upward from C.
                if (pointB <= (pointD + (Math.Abs(pointC - pointD) * 0.5d)))
                {
                    ext272 = pointC + (Math.Abs(pointC - pointB) * 0.272d);
                    ext618 = pointC + (Math.Abs(pointC - pointB) * 0.618d);
                    ext100 = pointC + (Math.Abs(pointC - pointB) * 1d);
                }
                else
                    if (pointB > (pointD + (Math.Abs(pointC - pointD) * 0.5d)))
                    {
                        ext272 = pointC + (Math.Abs(pointC - pointD) * 0.272d);
                        ext618 = pointC + (Math.Abs(pointC - pointD) * 0.618d);
                        ext100 = pointC + (Math.Abs(pointC - pointD) * 1d);
                    }
            }
            else
            {
                // Any direction other than ±1 exits here with nothing drawn and no id arrays
                // touched.
                return false;
            }

            // NearestValue gets eight candidate slots, and unused slots are passed as NaN. The
            // inner phase offers only the three extensions.
            double nearest618 = NearestValue(target618, ext272, ext618, ext100, double.NaN, double.NaN, double.NaN, double.NaN);
            double nearest100 = NearestValue(target100, ext272, ext618, ext100, double.NaN, double.NaN, double.NaN, double.NaN);
            // Midpoint of the target and the value NearestValue returns. Example: 97.64 and 97.28
            // give 97.28 + 0.18 = 97.46.
            double mid618 = Math.Min(target618, nearest618) + (Math.Abs(target618 - nearest618) / 2d);
            double mid100 = Math.Min(target100, nearest100) + (Math.Abs(target100 - nearest100) / 2d);

            // range is the C–D leg relative to D, and each zone spans mid ± mid·range/20. Example:
            // |100−120|/120 ≈ 0.1667, so mid100=90 gives ±0.75, a zone from 89.25 to 90.75. A
            // pointD of zero makes range infinite, or NaN if C is also zero.
            double range = Math.Abs(pointD - pointC) / pointD;
            double zoneTop = mid100 + (mid100 * (range / 20d));
            double zoneBottom = mid100 - (mid100 * (range / 20d));
            // Inner zones start half the B–C bar span (rounded up) past B's chart position and run
            // for the B–D span. Example: bar 500, barA 120, barB 110, barC 100, barD 90 gives a
            // start of 490+5=495 and an end of 515.
            int zoneWidth = barB - barD;
            int zoneStart = bar - (barA - barB) + Convert.ToInt32(Math.Ceiling(((double)barB - (double)barC) / 2d));
            int zoneEnd = zoneStart + zoneWidth;
            maxPivotBars = 1;
            Color zoneColor = GetSignalColor();
            // Slot 2 holds the 100% zone and is drawn first; slot 1 holds the 61.8% zone and
            // reuses the same start and end.
            DrawZone(2, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            // The marker slot stores volumeLimit as it stands after DrawZone returns, and only
            // when drawing is not suppressed.
            if (!suppressDrawing)
            {
                if (levelType == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsB[index] = volumeLimit;
                    }
                    else
                    {
                        markerIdsB[index] = volumeLimit;
                    }
                }
                else
                    if (levelType == "Mjr")
                    {
                        if (direction == 1)
                        {
                            majorSellMarkerIdsB[index] = volumeLimit;
                        }
                        else
                        {
                            majorMarkerIdsB[index] = volumeLimit;
                        }
                    }
            }
            // The 61.8% inner zone uses the same relative half-height as the 100% zone, but
            // centred on mid618.
            zoneTop = mid618 + (mid618 * (range / 20d));
            zoneBottom = mid618 - (mid618 * (range / 20d));
            zoneColor = GetSignalColor();
            DrawZone(1, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            if (!suppressDrawing)
            {
                if (levelType == "Int")
                {
                    if (direction == 1)
                    {
                        sellMarkerIdsA[index] = volumeLimit;
                    }
                    else
                    {
                        markerIdsA[index] = volumeLimit;
                    }
                }
                else
                    if (levelType == "Mjr")
                    {
                        if (direction == 1)
                        {
                            majorSellMarkerIdsA[index] = volumeLimit;
                        }
                        else
                        {
                            majorMarkerIdsA[index] = volumeLimit;
                        }
                    }
            }

            // The second phase projects from A using the D–E leg at 0.618, 1, 1.618, 2.618 and
            // 4.236. Example for direction 1 with A=100, D=120, E=95 and a leg of 25: the targets
            // are 115.45, 125, 140.45, 165.45 and 205.9.
            if (direction == 1)
            {
                target618 = pointA + (Math.Abs(pointE - pointD) * 0.618d);
                target100 = pointA + (Math.Abs(pointE - pointD) * 1d);
                target1618 = pointA + (Math.Abs(pointE - pointD) * 1.618d);
                target2618 = pointA + (Math.Abs(pointE - pointD) * 2.618d);
                target4236 = pointA + (Math.Abs(pointE - pointD) * 4.236d);
                // Same example: A < 95+12.5 = 107.5, so the extensions measure |D−A|=20 from D,
                // giving 125.44, 132.36, 140, 152.36 and 172.36. Unlike the first phase, this is a
                // plain else, so a NaN E falls into the else branch.
                if (pointA < (pointE + (Math.Abs(pointD - pointE) * 0.5d)))
                {
                    ext272 = pointD + (Math.Abs(pointD - pointA) * 0.272d);
                    ext618 = pointD + (Math.Abs(pointD - pointA) * 0.618d);
                    ext100 = pointD + (Math.Abs(pointD - pointA) * 1d);
                    ext1618 = pointD + (Math.Abs(pointD - pointA) * 1.618d);
                    ext2618 = pointD + (Math.Abs(pointD - pointA) * 2.618d);
                }
                else
                {
                    ext272 = pointD + (Math.Abs(pointD - pointE) * 0.272d);
                    ext618 = pointD + (Math.Abs(pointD - pointE) * 0.618d);
                    ext100 = pointD + (Math.Abs(pointD - pointE) * 1d);
                    ext1618 = pointD + (Math.Abs(pointD - pointE) * 1.618d);
                    ext2618 = pointD + (Math.Abs(pointD - pointE) * 2.618d);
                }
            }
            else if (direction == -1)
            {
                target618 = pointA - (Math.Abs(pointE - pointD) * 0.618d);
                target100 = pointA - (Math.Abs(pointE - pointD) * 1d);
                target1618 = pointA - (Math.Abs(pointE - pointD) * 1.618d);
                target2618 = pointA - (Math.Abs(pointE - pointD) * 2.618d);
                target4236 = pointA - (Math.Abs(pointE - pointD) * 4.236d);
                // Sell-side mirror: when A lies above E minus half the D–E leg, the extensions
                // measure |D−A| downward from D; otherwise they measure the D–E leg.
                if (pointA > (pointE - (Math.Abs(pointD - pointE) * 0.5d)))
                {
                    ext272 = pointD - (Math.Abs(pointD - pointA) * 0.272d);
                    ext618 = pointD - (Math.Abs(pointD - pointA) * 0.618d);
                    ext100 = pointD - (Math.Abs(pointD - pointA) * 1d);
                    ext1618 = pointD - (Math.Abs(pointD - pointA) * 1.618d);
                    ext2618 = pointD - (Math.Abs(pointD - pointA) * 2.618d);
                }
                else
                {
                    ext272 = pointD - (Math.Abs(pointD - pointE) * 0.272d);
                    ext618 = pointD - (Math.Abs(pointD - pointE) * 0.618d);
                    ext100 = pointD - (Math.Abs(pointD - pointE) * 1d);
                    ext1618 = pointD - (Math.Abs(pointD - pointE) * 1.618d);
                    ext2618 = pointD - (Math.Abs(pointD - pointE) * 2.618d);
                }
            }

            // The outer phase offers all five extensions to NearestValue, with the last two slots
            // passed as NaN.
            nearest618 = NearestValue(target618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            nearest100 = NearestValue(target100, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            double nearest1618 = NearestValue(target1618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            double nearest2618 = NearestValue(target2618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            double nearest4236 = NearestValue(target4236, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
            mid618 = Math.Min(target618, nearest618) + (Math.Abs(target618 - nearest618) / 2d);
            mid100 = Math.Min(target100, nearest100) + (Math.Abs(target100 - nearest100) / 2d);
            double mid1618 = Math.Min(target1618, nearest1618) + (Math.Abs(target1618 - nearest1618) / 2d);
            double mid2618 = Math.Min(target2618, nearest2618) + (Math.Abs(target2618 - nearest2618) / 2d);
            double mid4236 = Math.Min(target4236, nearest4236) + (Math.Abs(target4236 - nearest4236) / 2d);

            // range is recomputed from the D–E leg. With the example above, 25/120 ≈ 0.208, so
            // each outer zone spans mid ± about 1.04% of mid.
            range = Math.Abs(pointD - pointE) / pointD;
            zoneTop = mid618 + (mid618 * (range / 20d));
            zoneBottom = mid618 - (mid618 * (range / 20d));
            // Outer zones start half the A–D bar span (rounded up) to the right of bar and run for
            // the A–E span. Example: barA 120, barD 90, barE 80 and bar 500 give a start of 515
            // and an end of 555.
            zoneWidth = barA - barE;
            zoneStart = bar + Convert.ToInt32(Math.Ceiling(((double)barA - (double)barD) / 2d));
            zoneEnd = zoneStart + zoneWidth;
            maxPivotBars = -1;
            zoneColor = GetSignalColor();
            // Slots 5 to 9 hold the 61.8%, 100%, 161.8%, 261.8% and 423.6% zones in that order.
            // Their marker ids are written whether or not suppressDrawing is set.
            DrawZone(5, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            // Each outer level has its own lettered marker slot (E to I), which receives the id
            // of the zone just drawn.
            if (levelType == "Int")
            {
                if (direction == 1)
                {
                    sellMarkerIdsE[index] = volumeLimit;
                }
                else
                {
                    markerIdsE[index] = volumeLimit;
                }
            }
            else
                if (levelType == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsE[index] = volumeLimit;
                    }
                    else
                    {
                        majorMarkerIdsE[index] = volumeLimit;
                    }
                }
            zoneTop = mid100 + (mid100 * (range / 20d));
            zoneBottom = mid100 - (mid100 * (range / 20d));
            zoneColor = GetSignalColor();
            DrawZone(6, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            if (levelType == "Int")
            {
                if (direction == 1)
                {
                    sellMarkerIdsF[index] = volumeLimit;
                }
                else
                {
                    markerIdsF[index] = volumeLimit;
                }
            }
            else
                if (levelType == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsF[index] = volumeLimit;
                    }
                    else
                    {
                        majorMarkerIdsF[index] = volumeLimit;
                    }
                }
            zoneTop = mid1618 + (mid1618 * (range / 20d));
            zoneBottom = mid1618 - (mid1618 * (range / 20d));
            zoneColor = GetSignalColor();
            DrawZone(7, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            if (levelType == "Int")
            {
                if (direction == 1)
                {
                    sellMarkerIdsG[index] = volumeLimit;
                }
                else
                {
                    markerIdsG[index] = volumeLimit;
                }
            }
            else
                if (levelType == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsG[index] = volumeLimit;
                    }
                    else
                    {
                        majorMarkerIdsG[index] = volumeLimit;
                    }
                }
            zoneTop = mid2618 + (mid2618 * (range / 20d));
            zoneBottom = mid2618 - (mid2618 * (range / 20d));
            zoneColor = GetSignalColor();
            DrawZone(8, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            if (levelType == "Int" && direction == 1)
            {
                sellMarkerIdsH[index] = volumeLimit;
            }
            else
                if (levelType == "Mjr" && direction == 1)
                {
                    majorSellMarkerIdsH[index] = volumeLimit;
                }

            if (levelType == "Int")
            {
                if (direction == 1)
                {
                    sellMarkerIdsH[index] = volumeLimit;
                }
                else
                {
                    markerIdsH[index] = volumeLimit;
                }
            }
            else
                if (levelType == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsH[index] = volumeLimit;
                    }
                    else
                    {
                        majorMarkerIdsH[index] = volumeLimit;
                    }
                }
            // The last zone uses mid4236 with the same D–E based half-height as the other outer
            // zones.
            zoneTop = mid4236 + (mid4236 * (range / 20d));
            zoneBottom = mid4236 - (mid4236 * (range / 20d));
            zoneColor = GetSignalColor();
            DrawZone(9, zoneStart, zoneTop, zoneEnd, zoneBottom, zoneColor, plotIndex, bar);
            if (levelType == "Int")
            {
                if (direction == 1)
                {
                    sellMarkerIdsI[index] = volumeLimit;
                }
                else
                {
                    markerIdsI[index] = volumeLimit;
                }
            }
            else
                if (levelType == "Mjr")
                {
                    if (direction == 1)
                    {
                        majorSellMarkerIdsI[index] = volumeLimit;
                    }
                    else
                    {
                        majorMarkerIdsI[index] = volumeLimit;
                    }
                }

            // Debug level 2 adds a "TS4" trade report. Entry lies entryBuffer·pivotMultiplier
            // beyond the signal bar's high (buy) or low (sell), and the level price comes from
            // levels[4] when that slot holds a level. Example: high 105.3, entryBuffer 2,
            // pivotMultiplier 0.25 gives 105.8 before RoundToTick.
            if (enableDebugLog == 2)
            {
                double levelPrice = double.NaN;
                double entryPrice;
                if (direction > 0)
                {
                    entryPrice = RoundToTick(host.GetHigh(signalBar) + (entryBuffer * pivotMultiplier));
                    // On the "Mjr" path levels[4] is not set by this call, so the report uses
                    // whatever an earlier call left there, or NaN if the slot is null.
                    if (levels[4] != null)
                    {
                        levelPrice = RoundToTick(levels[4].lower);
                    }
                }
                else
                {
                    entryPrice = RoundToTick(host.GetLow(signalBar) - (entryBuffer * pivotMultiplier));
                    if (levels[4] != null)
                    {
                        levelPrice = RoundToTick(levels[4].upper);
                    }
                }
                double stopPrice;
                if (direction > 0)
                {
                    // The stop sits beyond the more extreme of point A and the signal bar's low
                    // (or high on the sell side), by the same buffer as the entry.
                    double extremePrice = Math.Min(pointA, host.GetLow(signalBar));
                    stopPrice = RoundToTick(extremePrice - (entryBuffer * pivotMultiplier));
                }
                else
                {
                    double extremePrice = Math.Max(pointA, host.GetHigh(signalBar));
                    stopPrice = RoundToTick(extremePrice + (entryBuffer * pivotMultiplier));
                }
                // The last three report values are always NaN from this method.
                AddTradeReport(signalBar, "TS4", direction, entryPrice, stopPrice, levelPrice, double.NaN, double.NaN, double.NaN);
            }

            return true;
        }

        /// <summary>
        /// Returns the first stored swing bar, scanning from index 0, that is less than currentBar
        /// + bar. Direction 1 reads highBars and any other direction reads lowBars. Returns -1
        /// when no entry qualifies.
        /// </summary>
        private int FindPriorSwingBar(int direction, int bar)
        {
            // The loop is bounded by highBars.Count even when reading lowBars, so the two arrays
            // must be at least as long as each other for this scan.
            for (int i = 0; i < highBars.Count; i++)
            {
                if (direction == 1)
                {
                    // Returns the first entry, in list order, below currentBar + bar. Example:
                    // currentBar 10 and bar 3 give a threshold of 13; with highBars [15, 12, 8] it
                    // returns 12 and never looks at 8.
                    if (currentBar + bar > highBars[i])
                    {
                        return highBars[i];
                    }
                }
                else
                {
                    // Any direction other than 1, including -1, takes this branch and scans
                    // lowBars with the same threshold.
                    if (currentBar + bar > lowBars[i])
                    {
                        return lowBars[i];
                    }
                }
            }
            // Also reached when highBars is empty. The "Int" path of DrawSwingLevels then passes
            // -1 - currentBar to ShiftLevels.
            return -1;
        }
    }
}
