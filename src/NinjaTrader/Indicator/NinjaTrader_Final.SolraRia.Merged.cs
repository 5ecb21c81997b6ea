/*
 * Draws one TS2 harmonic pattern from stored pivot lists and projects target zones from it.
 * DrawHarmonicPattern reads X, A, B, C and D for an intermediate ("Int") or major ("Mjr") pattern.
 * It then finds D's bar in a second set of pivot lists and draws the leg lines and labels from
 * that set's A, B, C and D. Tag numbers from the shared patternTagCounter are stored per pattern
 * slot, so a later call for the same slot removes the earlier drawings first. Two zones come from
 * the second set and three from the main pattern, each with volumeLimit recorded in a marker list
 * and optionally summarised in a trade report.
 */
namespace NinjaTrader.Indicator {
    public partial class MTPImpl {
        /// <summary>
        /// patternType picks the list family. Direction 1 reads D from a low list and writes the
        /// sell id lists; direction -1 reads D from a high list and writes the buy lists. index is
        /// the pattern slot: pivots are read at index, index+1 and index+2, and every id and marker
        /// list is keyed by it. barIndex is where D is plotted, and reportBar supplies the high and
        /// low for the trade report. Any other patternType or direction skips the pivot reads, so
        /// zeros flow into the zone math.
        /// </summary>
        private bool DrawHarmonicPattern(string patternType, int direction, int index, int barIndex, int reportBar) {
    // Main pattern prices, read at slot index. Only B and D keep their bars, because the closing
    // leg ends at barB and the last three zones are sized by barD - barB.
    double priceX = 0;
    double priceA = 0;
    double priceB = 0;
    double priceC = 0;
    double priceD = 0;
    int barB = 0;
    int barD = 0;
    // Pivots from the second list set whose D bar matches barD; their bars place the leg lines and
    // size the first two zones.
    double altPriceA = 0;
    double altPriceB = 0;
    double altPriceC = 0;
    double altPriceD = 0;
    int altBarA = 0;
    int altBarB = 0;
    int altBarC = 0;
    int altBarD = 0;
    // Levels, the values NearestValue returns for them, the zone centres and the extensions. The
    // first zone pass fills them from the second set; the second pass overwrites them from the
    // main pattern.
    double level382 = 0;
    double level618 = 0;
    double level100 = 0;
    double nearest382 = 0;
    double nearest618 = 0;
    double nearest100 = 0;
    double zone382 = 0;
    double zone618 = 0;
    double zone100 = 0;
    double ext272 = 0;
    double ext618 = 0;
    double ext100 = 0;
    double ext1618 = 0;
    double ext2618 = 0;
    // altIndex stays 0 when the bar search finds no match, so the second-set pivots are then read
    // from position 0.
    int altIndex = 0;
    int offset, altLowIndex, existingId;
    string tag1, tag1B, tag1A, tag1AA;
    System.Collections.Generic.List<int> idList;
    int lowIndex;
    string tag2, tag2B, tag2A, tag2AA;
    int altHighIndex;
    string tag3, tag3B, tag3A, tag3AA;
    int highIndex;
    string tag4, tag4B, tag4A, tag4AA;
    if(direction == 1) {
        // Direction 1 takes D and B from low lists and C and A from high lists, so the pattern
        // ends at a low.
        if(patternType == "Int") {
            // When altDirection is 1, C and A are read one entry further along the high list than
            // B and D along the low list. For example, D at slot 3 pairs with C at slot 3 when
            // offset is 0, and with C at slot 4 when offset is 1.
            offset = 0;
            if(altDirection == 1) {
                offset = 1;
            }
            priceD = altLowPrices[index];
            barD = altLowBars[index];
            priceC = altHighPrices[index + offset];
            // The reads whose results are discarded only index the lists; priceX is kept for the
            // second zone pass, while the bars of C, A and X are not used.
            _ = altHighBars[index + offset];
            priceB = altLowPrices[index + 1];
            barB = altLowBars[index + 1];
            priceA = altHighPrices[index + offset + 1];
            _ = altHighBars[index + offset + 1];
            priceX = altLowPrices[index + 2];
            _ = altLowBars[index + 2];
            // X is not part of this check, so a NaN X passes here and only shows up later in the
            // zone math.
            if(double.IsNaN(priceD) || double.IsNaN(priceC) || double.IsNaN(priceB) || double.IsNaN(priceA)) {
                return false;
            }
            // Finds the position in altLowBarIndexes whose bar equals barD; the loop stops before
            // the last entry and keeps the first match.
            for(altLowIndex = 0;altLowIndex < altLowBarIndexes.Count - 1;altLowIndex++) {
                if(barD == altLowBarIndexes[altLowIndex]) {
                    altIndex = altLowIndex;
                    break;
                }
            }
            // The same offset rule applies to the second list set, keyed this time by
            // altPendingSide.
            offset = 0;
            if(altPendingSide == 1) {
                offset = 1;
            }
            altPriceD = altLows[altIndex];
            altBarD = altLowBarIndexes[altIndex];
            altPriceC = altHighs[altIndex + offset];
            altBarC = altHighBarIndexes[altIndex + offset];
            altPriceB = altLows[altIndex + 1];
            altBarB = altLowBarIndexes[altIndex + 1];
            altPriceA = altHighs[altIndex + offset + 1];
            altBarA = altHighBarIndexes[altIndex + offset + 1];
            _ = altLows[altIndex + 2];
            _ = altLowBarIndexes[altIndex + 2];
            // A NaN here also returns before anything is drawn or any id or marker list changes.
            if(double.IsNaN(altPriceD) || double.IsNaN(altPriceC) || double.IsNaN(altPriceB) || double.IsNaN(altPriceA)) {
                return false;
            }
            // With suppressDrawing set, no line or label is touched and no id or marker list is
            // written. The zones below still go to DrawZone, and the trade report can still be
            // logged.
            if(!suppressDrawing) {
                // A nonzero id means an earlier call drew this slot's four legs under that number.
                // They are removed by the same tag and suffix scheme and the slot is reset to 0,
                // so a redraw replaces lines instead of stacking them.
                if(sellRemoveIds[index] != 0) {
                    existingId = sellRemoveIds[index];
                    tag1 = existingId.ToString();
                    tag1B = tag1 + "B";
                    tag1A = tag1 + "A";
                    tag1AA = tag1 + "AA";
                    RemoveLine(tag1);
                    RemoveLine(tag1B);
                    RemoveLine(tag1A);
                    RemoveLine(tag1AA);
                    sellRemoveIds[index] = 0;
                }
                if(!hideIntermediateLines && showPatterns) {
                    // patternTagCounter serves as a running tag counter, and each drawing group takes a
                    // fresh number. The suffixes "B", "A" and "AA" make the four leg tags unique
                    // within the group.
                    patternTagCounter++;
                    // Storing the new number lets the next call for this slot find and remove
                    // these lines.
                    sellRemoveIds[index] = patternTagCounter;
                    tag1 = patternTagCounter.ToString();
                    tag1B = tag1 + "B";
                    tag1A = tag1 + "A";
                    tag1AA = tag1 + "AA";
                    // Each end is placed at barIndex minus its bar distance from D, so D sits at
                    // barIndex: altBarD 26, altBarC 20 and barIndex 100 put C at 94. Three legs
                    // join D, C, B and A of the second set in one colour. The fourth runs from
                    // that A to the main pattern's B at barB in another colour.
                    DrawLineIfVisible(barIndex, altPriceD, barIndex - (altBarD - altBarC), altPriceC, 100, 1, System.Drawing.Color.Red, tag1);
                    DrawLineIfVisible(barIndex - (altBarD - altBarC), altPriceC, barIndex - (altBarD - altBarB), altPriceB, 100, 1, System.Drawing.Color.Red, tag1B);
                    DrawLineIfVisible(barIndex - (altBarD - altBarB), altPriceB, barIndex - (altBarD - altBarA), altPriceA, 100, 1, System.Drawing.Color.Red, tag1A);
                    DrawLineIfVisible(barIndex - (altBarD - altBarA), altPriceA, barIndex - (altBarD - barB), priceB, 100, 1, System.Drawing.Color.Blue, tag1AA);
                }
                // Labels follow the same replace rule as the lines but use three tags, with no AA
                // suffix.
                if(sellTextIds[index] != 0) {
                    existingId = sellTextIds[index];
                    tag1 = existingId.ToString();
                    tag1B = tag1 + "B";
                    tag1A = tag1 + "A";
                    ClearSignalText(tag1);
                    ClearSignalText(tag1B);
                    ClearSignalText(tag1A);
                    sellTextIds[index] = 0;
                }
                // Labels are drawn only when showLabels2 is false and showPatterns is true.
                if(!showLabels2 && showPatterns) {
                    // A positive alert id with a nonempty label has its text cleared and the id
                    // stored negated, 57 becoming -57. The greater-than-zero test then keeps it
                    // from being cleared again. idList refers to the same list, so the read and
                    // write touch one entry.
                    if(sellAlertIds[index] > 0 && sellAlertLabels[index].ToString() != "") {
                        existingId = sellAlertIds[index];
                        ClearSignalText(existingId.ToString());
                        idList = sellAlertIds;
                        existingId = index;
                        sellAlertIds[index] = idList[existingId] * -1;
                    }
                    patternTagCounter++;
                    sellTextIds[index] = patternTagCounter;
                    tag1 = patternTagCounter.ToString();
                    tag1B = tag1 + "B";
                    tag1A = tag1 + "A";
                    // D, C and B get the labels "c[TS2]", "b" and "a", and A gets none. The
                    // numeric argument at C differs from the one at D and B, and the buy branches
                    // swap the two values.
                    DrawText(barIndex, altPriceD, "c[TS2]", System.Drawing.Color.Blue, null, 49, "Arial", drawTag, tag1);
                    DrawText(barIndex - (altBarD - altBarC), altPriceC, "b", System.Drawing.Color.Blue, null, 81, "Arial", drawTag, tag1B);
                    DrawText(barIndex - (altBarD - altBarB), altPriceB, "a", System.Drawing.Color.Blue, null, 49, "Arial", drawTag, tag1A);
                }
            }
        } else if(patternType == "Mjr") {
            // The major pattern reads lowPrices and highPrices, with previousPivotDirection
            // setting the offset. Its D bar is then searched in altLowBars, the lists the
            // intermediate branch reads its main pivots from.
            offset = 0;
            if(previousPivotDirection == 1) {
                offset = 1;
            }
            priceD = lowPrices[index];
            barD = lowBars[index];
            priceC = highPrices[index + offset];
            _ = highBars[index + offset];
            priceB = lowPrices[index + 1];
            barB = lowBars[index + 1];
            priceA = highPrices[index + offset + 1];
            _ = highBars[index + offset + 1];
            priceX = lowPrices[index + 2];
            _ = lowBars[index + 2];
            if(double.IsNaN(priceD) || double.IsNaN(priceC) || double.IsNaN(priceB) || double.IsNaN(priceA)) {
                return false;
            }
            // Same search as in the intermediate branch, over altLowBars; altIndex stays 0 without
            // a match.
            for(lowIndex = 0;lowIndex < altLowBars.Count - 1;lowIndex++) {
                if(barD == altLowBars[lowIndex]) {
                    altIndex = lowIndex;
                    break;
                }
            }
            offset = 0;
            // Here altDirection sets the offset for the second set, where the intermediate branch
            // used altPendingSide.
            if(altDirection == 1) {
                offset = 1;
            }
            altPriceD = altLowPrices[altIndex];
            altBarD = altLowBars[altIndex];
            altPriceC = altHighPrices[altIndex + offset];
            altBarC = altHighBars[altIndex + offset];
            altPriceB = altLowPrices[altIndex + 1];
            altBarB = altLowBars[altIndex + 1];
            altPriceA = altHighPrices[altIndex + offset + 1];
            altBarA = altHighBars[altIndex + offset + 1];
            _ = altLowPrices[altIndex + 2];
            _ = altLowBars[altIndex + 2];
            if(double.IsNaN(altPriceD) || double.IsNaN(altPriceC) || double.IsNaN(altPriceB) || double.IsNaN(altPriceA)) {
                return false;
            }
            // Major drawings have their own id lists and obey hideMajorLines, so intermediate and
            // major drawings for one slot are replaced independently.
            if(!suppressDrawing) {
                if(majorSellRemoveIds[index] != 0) {
                    existingId = majorSellRemoveIds[index];
                    tag2 = existingId.ToString();
                    tag2B = tag2 + "B";
                    tag2A = tag2 + "A";
                    tag2AA = tag2 + "AA";
                    RemoveLine(tag2);
                    RemoveLine(tag2B);
                    RemoveLine(tag2A);
                    RemoveLine(tag2AA);
                    majorSellRemoveIds[index] = 0;
                }
                if(!hideMajorLines && showPatterns) {
                    patternTagCounter++;
                    majorSellRemoveIds[index] = patternTagCounter;
                    tag2 = patternTagCounter.ToString();
                    tag2B = tag2 + "B";
                    tag2A = tag2 + "A";
                    tag2AA = tag2 + "AA";
                    // Same leg layout as the intermediate branch, with blue legs, a black closing
                    // leg and the Arial Black font for the labels.
                    DrawLineIfVisible(barIndex, altPriceD, barIndex - (altBarD - altBarC), altPriceC, 100, 1, System.Drawing.Color.Blue, tag2);
                    DrawLineIfVisible(barIndex - (altBarD - altBarC), altPriceC, barIndex - (altBarD - altBarB), altPriceB, 100, 1, System.Drawing.Color.Blue, tag2B);
                    DrawLineIfVisible(barIndex - (altBarD - altBarB), altPriceB, barIndex - (altBarD - altBarA), altPriceA, 100, 1, System.Drawing.Color.Blue, tag2A);
                    DrawLineIfVisible(barIndex - (altBarD - altBarA), altPriceA, barIndex - (altBarD - barB), priceB, 100, 1, System.Drawing.Color.Black, tag2AA);
                }
                if(majorSellTextIds[index] != 0) {
                    existingId = majorSellTextIds[index];
                    tag2 = existingId.ToString();
                    tag2B = tag2 + "B";
                    tag2A = tag2 + "A";
                    ClearSignalText(tag2);
                    ClearSignalText(tag2B);
                    ClearSignalText(tag2A);
                    majorSellTextIds[index] = 0;
                }
                if(!showLabels2 && showPatterns) {
                    // The major sell branch checks lowLabels for the label text while negating
                    // majorSellAlertIds.
                    if(majorSellAlertIds[index] > 0 && lowLabels[index].ToString() != "") {
                        existingId = majorSellAlertIds[index];
                        ClearSignalText(existingId.ToString());
                        idList = majorSellAlertIds;
                        existingId = index;
                        majorSellAlertIds[index] = idList[existingId] * -1;
                    }
                    patternTagCounter++;
                    majorSellTextIds[index] = patternTagCounter;
                    tag2 = patternTagCounter.ToString();
                    tag2B = tag2 + "B";
                    tag2A = tag2 + "A";
                    DrawText(barIndex, altPriceD, "c[TS2]", System.Drawing.Color.Blue, null, 49, "Arial Black", drawTag, tag2);
                    DrawText(barIndex - (altBarD - altBarC), altPriceC, "b", System.Drawing.Color.Blue, null, 81, "Arial Black", drawTag, tag2B);
                    DrawText(barIndex - (altBarD - altBarB), altPriceB, "a", System.Drawing.Color.Blue, null, 49, "Arial Black", drawTag, tag2A);
                }
            }
        }
        // Direction 1 zones lie below C. With altPriceA 110, altPriceB 100 and altPriceC 106, the
        // A-B leg is 10, so level618 is 99.82 and level100 is 96. The extensions step down from B
        // by fractions of the B-C leg of 6, giving 98.368, 96.292 and 94.
        level618 = altPriceC - System.Math.Abs(altPriceB - altPriceA) * 0.618;
        level100 = altPriceC - System.Math.Abs(altPriceB - altPriceA) * 1;
        ext272 = altPriceB - System.Math.Abs(altPriceB - altPriceC) * 0.272;
        ext618 = altPriceB - System.Math.Abs(altPriceB - altPriceC) * 0.618;
        ext100 = altPriceB - System.Math.Abs(altPriceB - altPriceC) * 1;
    } else if(direction == -1) {
        // Direction -1 mirrors direction 1: D and B come from high lists, C and A from low lists,
        // the offset flags are compared with -1, and results go to the buy id lists.
        if(patternType == "Int") {
            offset = 0;
            if(altDirection == -1) {
                offset = 1;
            }
            priceD = altHighPrices[index];
            barD = altHighBars[index];
            priceC = altLowPrices[index + offset];
            _ = altLowBars[index + offset];
            priceB = altHighPrices[index + 1];
            barB = altHighBars[index + 1];
            priceA = altLowPrices[index + offset + 1];
            _ = altLowBars[index + offset + 1];
            priceX = altHighPrices[index + 2];
            _ = altHighBars[index + 2];
            if(double.IsNaN(priceD) || double.IsNaN(priceC) || double.IsNaN(priceB) || double.IsNaN(priceA)) {
                return false;
            }
            // Same bar search over altHighBarIndexes, keeping the first match and leaving altIndex
            // at 0 without one.
            for(altHighIndex = 0;altHighIndex < altHighBarIndexes.Count - 1;altHighIndex++) {
                if(barD == altHighBarIndexes[altHighIndex]) {
                    altIndex = altHighIndex;
                    break;
                }
            }
            offset = 0;
            if(altPendingSide == -1) {
                offset = 1;
            }
            altPriceD = altHighs[altIndex];
            altBarD = altHighBarIndexes[altIndex];
            altPriceC = altLows[altIndex + offset];
            altBarC = altLowBarIndexes[altIndex + offset];
            altPriceB = altHighs[altIndex + 1];
            altBarB = altHighBarIndexes[altIndex + 1];
            altPriceA = altLows[altIndex + offset + 1];
            altBarA = altLowBarIndexes[altIndex + offset + 1];
            _ = altHighs[altIndex + 2];
            _ = altHighBarIndexes[altIndex + 2];
            if(double.IsNaN(altPriceD) || double.IsNaN(altPriceC) || double.IsNaN(altPriceB) || double.IsNaN(altPriceA)) {
                return false;
            }
            if(!suppressDrawing) {
                if(buyRemoveIds[index] != 0) {
                    existingId = buyRemoveIds[index];
                    tag3 = existingId.ToString();
                    tag3B = tag3 + "B";
                    tag3A = tag3 + "A";
                    tag3AA = tag3 + "AA";
                    RemoveLine(tag3);
                    RemoveLine(tag3B);
                    RemoveLine(tag3A);
                    RemoveLine(tag3AA);
                    buyRemoveIds[index] = 0;
                }
                if(!hideIntermediateLines && showPatterns) {
                    patternTagCounter++;
                    buyRemoveIds[index] = patternTagCounter;
                    tag3 = patternTagCounter.ToString();
                    tag3B = tag3 + "B";
                    tag3A = tag3 + "A";
                    tag3AA = tag3 + "AA";
                    // Intermediate buy legs use the same colours as the sell legs; only the label
                    // colour and the numeric label argument differ.
                    DrawLineIfVisible(barIndex, altPriceD, barIndex - (altBarD - altBarC), altPriceC, 100, 1, System.Drawing.Color.Red, tag3);
                    DrawLineIfVisible(barIndex - (altBarD - altBarC), altPriceC, barIndex - (altBarD - altBarB), altPriceB, 100, 1, System.Drawing.Color.Red, tag3B);
                    DrawLineIfVisible(barIndex - (altBarD - altBarB), altPriceB, barIndex - (altBarD - altBarA), altPriceA, 100, 1, System.Drawing.Color.Red, tag3A);
                    DrawLineIfVisible(barIndex - (altBarD - altBarA), altPriceA, barIndex - (altBarD - barB), priceB, 100, 1, System.Drawing.Color.Blue, tag3AA);
                }
                if(buyTextIds[index] != 0) {
                    existingId = buyTextIds[index];
                    tag3 = existingId.ToString();
                    tag3B = tag3 + "B";
                    tag3A = tag3 + "A";
                    ClearSignalText(tag3);
                    ClearSignalText(tag3B);
                    ClearSignalText(tag3A);
                    buyTextIds[index] = 0;
                }
                if(!showLabels2 && showPatterns) {
                    // Here alertIds and alertLabels take the alert role, with the same negate rule
                    // as the sell branch.
                    if(alertIds[index] > 0 && alertLabels[index].ToString() != "") {
                        existingId = alertIds[index];
                        ClearSignalText(existingId.ToString());
                        idList = alertIds;
                        existingId = index;
                        alertIds[index] = idList[existingId] * -1;
                    }
                    patternTagCounter++;
                    buyTextIds[index] = patternTagCounter;
                    tag3 = patternTagCounter.ToString();
                    tag3B = tag3 + "B";
                    tag3A = tag3 + "A";
                    DrawText(barIndex, altPriceD, "c[TS2]", System.Drawing.Color.Red, null, 81, "Arial", drawTag, tag3);
                    DrawText(barIndex - (altBarD - altBarC), altPriceC, "b", System.Drawing.Color.Red, null, 49, "Arial", drawTag, tag3B);
                    DrawText(barIndex - (altBarD - altBarB), altPriceB, "a", System.Drawing.Color.Red, null, 81, "Arial", drawTag, tag3A);
                }
            }
        } else if(patternType == "Mjr") {
            // Major buy reads highPrices and lowPrices with previousPivotDirection compared with
            // -1, then searches altHighBars for D's bar.
            offset = 0;
            if(previousPivotDirection == -1) {
                offset = 1;
            }
            priceD = highPrices[index];
            barD = highBars[index];
            priceC = lowPrices[index + offset];
            _ = lowBars[index + offset];
            priceB = highPrices[index + 1];
            barB = highBars[index + 1];
            priceA = lowPrices[index + offset + 1];
            _ = lowBars[index + offset + 1];
            priceX = highPrices[index + 2];
            _ = highBars[index + 2];
            if(double.IsNaN(priceD) || double.IsNaN(priceC) || double.IsNaN(priceB) || double.IsNaN(priceA)) {
                return false;
            }
            for(highIndex = 0;highIndex < altHighBars.Count - 1;highIndex++) {
                if(barD == altHighBars[highIndex]) {
                    altIndex = highIndex;
                    break;
                }
            }
            offset = 0;
            if(altDirection == -1) {
                offset = 1;
            }
            altPriceD = altHighPrices[altIndex];
            altBarD = altHighBars[altIndex];
            altPriceC = altLowPrices[altIndex + offset];
            altBarC = altLowBars[altIndex + offset];
            altPriceB = altHighPrices[altIndex + 1];
            altBarB = altHighBars[altIndex + 1];
            altPriceA = altLowPrices[altIndex + offset + 1];
            altBarA = altLowBars[altIndex + offset + 1];
            _ = altHighPrices[altIndex + 2];
            _ = altHighBars[altIndex + 2];
            if(double.IsNaN(altPriceD) || double.IsNaN(altPriceC) || double.IsNaN(altPriceB) || double.IsNaN(altPriceA)) {
                return false;
            }
            if(!suppressDrawing) {
                if(majorBuyRemoveIds[index] != 0) {
                    existingId = majorBuyRemoveIds[index];
                    tag4 = existingId.ToString();
                    tag4B = tag4 + "B";
                    tag4A = tag4 + "A";
                    tag4AA = tag4 + "AA";
                    RemoveLine(tag4);
                    RemoveLine(tag4B);
                    RemoveLine(tag4A);
                    RemoveLine(tag4AA);
                    majorBuyRemoveIds[index] = 0;
                }
                if(!hideMajorLines && showPatterns) {
                    patternTagCounter++;
                    majorBuyRemoveIds[index] = patternTagCounter;
                    tag4 = patternTagCounter.ToString();
                    tag4B = tag4 + "B";
                    tag4A = tag4 + "A";
                    tag4AA = tag4 + "AA";
                    DrawLineIfVisible(barIndex, altPriceD, barIndex - (altBarD - altBarC), altPriceC, 100, 1, System.Drawing.Color.Blue, tag4);
                    DrawLineIfVisible(barIndex - (altBarD - altBarC), altPriceC, barIndex - (altBarD - altBarB), altPriceB, 100, 1, System.Drawing.Color.Blue, tag4B);
                    DrawLineIfVisible(barIndex - (altBarD - altBarB), altPriceB, barIndex - (altBarD - altBarA), altPriceA, 100, 1, System.Drawing.Color.Blue, tag4A);
                    DrawLineIfVisible(barIndex - (altBarD - altBarA), altPriceA, barIndex - (altBarD - barB), priceB, 100, 1, System.Drawing.Color.Black, tag4AA);
                }
                if(majorBuyTextIds[index] != 0) {
                    existingId = majorBuyTextIds[index];
                    tag4 = existingId.ToString();
                    tag4B = tag4 + "B";
                    tag4A = tag4 + "A";
                    ClearSignalText(tag4);
                    ClearSignalText(tag4B);
                    ClearSignalText(tag4A);
                    majorBuyTextIds[index] = 0;
                }
                if(!showLabels2 && showPatterns) {
                    // For major buys, highMarkerIds and highLabels play the role of the alert id
                    // and label lists and follow the same negate rule.
                    if(highMarkerIds[index] > 0 && highLabels[index].ToString() != "") {
                        existingId = highMarkerIds[index];
                        ClearSignalText(existingId.ToString());
                        idList = highMarkerIds;
                        existingId = index;
                        highMarkerIds[index] = idList[existingId] * -1;
                    }
                    patternTagCounter++;
                    majorBuyTextIds[index] = patternTagCounter;
                    tag4 = patternTagCounter.ToString();
                    tag4B = tag4 + "B";
                    tag4A = tag4 + "A";
                    DrawText(barIndex, altPriceD, "c[TS2]", System.Drawing.Color.Red, null, 81, "Arial Black", drawTag, tag4);
                    DrawText(barIndex - (altBarD - altBarC), altPriceC, "b", System.Drawing.Color.Red, null, 49, "Arial Black", drawTag, tag4B);
                    DrawText(barIndex - (altBarD - altBarB), altPriceB, "a", System.Drawing.Color.Red, null, 81, "Arial Black", drawTag, tag4A);
                }
            }
        }
        // Here the same sizes are added, so the zones lie above C. With altPriceA 90, altPriceB
        // 100 and altPriceC 94, level618 is 100.18 and level100 is 104. The extensions are
        // 101.632, 103.708 and 106.
        level618 = altPriceC + System.Math.Abs(altPriceB - altPriceA) * 0.618;
        level100 = altPriceC + System.Math.Abs(altPriceB - altPriceA) * 1;
        ext272 = altPriceB + System.Math.Abs(altPriceB - altPriceC) * 0.272;
        ext618 = altPriceB + System.Math.Abs(altPriceB - altPriceC) * 0.618;
        ext100 = altPriceB + System.Math.Abs(altPriceB - altPriceC) * 1;
    }
    // NaN fills the unused candidate slots. Each zone centre is the midpoint of a level and the
    // value returned for it, since Min plus half the absolute gap equals (a + b) / 2: 99.82 and
    // 98.368 give 99.094.
    nearest618 = NearestValue(level618, ext272, ext618, ext100, double.NaN, double.NaN, double.NaN, double.NaN);
    nearest100 = NearestValue(level100, ext272, ext618, ext100, double.NaN, double.NaN, double.NaN, double.NaN);
    zone618 = System.Math.Min(level618, nearest618) + System.Math.Abs(level618 - nearest618) / 2;
    zone100 = System.Math.Min(level100, nearest100) + System.Math.Abs(level100 - nearest100) / 2;
    // Each band is the centre plus and minus ratio / 20 of itself, where ratio is the A-B leg over
    // A. With A 110 and B 100, ratio is about 0.0909, so a centre of 95 gives about 94.568 to
    // 95.432. An altPriceA of zero gives an infinite or NaN ratio.
    double ratio = System.Math.Abs(altPriceA - altPriceB) / altPriceA;
    double upper = zone100 + zone100 * (ratio / 20);
    double lower = zone100 - zone100 * (ratio / 20);
    // The first two zones are as wide as the second set's A-to-C span and start half that span,
    // rounded up, after C's plotted bar. altBarA 10, altBarC 20, altBarD 26 and barIndex 100 give
    // start 94 + 5 = 99 and end 109. A span of 11 rounds the half up to 6.
    int width = altBarC - altBarA;
    int startBar = barIndex - (altBarD - altBarC) + (int)System.Math.Ceiling((altBarC - altBarA) / 2.0);
    int endBar = startBar + width;
    // maxPivotBars is set to 1 before GetSignalColor and DrawZone for the two zones built on the
    // second set, and to -1 before the three built on the main pattern.
    maxPivotBars = 1;
    System.Drawing.Color zoneColor = GetSignalColor();
    // The first DrawZone argument differs for each zone; the 100 zone is drawn first, then the 618
    // zone.
    DrawZone(1, startBar, upper, endBar, lower, zoneColor, plotIndex, barIndex);
    // After each zone, volumeLimit is written to the marker list for that zone, pattern type and
    // direction. B and A hold the first two zones, and D, E and F hold the last three.
    if(!suppressDrawing) {
        if(patternType == "Int") {
            if(direction == 1) {
                sellMarkerIdsB[index] = volumeLimit;
            } else {
                markerIdsB[index] = volumeLimit;
            }
        } else if(patternType == "Mjr") {
            if(direction == 1) {
                majorSellMarkerIdsB[index] = volumeLimit;
            } else {
                majorMarkerIdsB[index] = volumeLimit;
            }
        }
    }
    upper = zone618 + zone618 * (ratio / 20);
    lower = zone618 - zone618 * (ratio / 20);
    zoneColor = GetSignalColor();
    DrawZone(2, startBar, upper, endBar, lower, zoneColor, plotIndex, barIndex);
    if(!suppressDrawing) {
        if(patternType == "Int") {
            if(direction == 1) {
                sellMarkerIdsA[index] = volumeLimit;
            } else {
                markerIdsA[index] = volumeLimit;
            }
        } else if(patternType == "Mjr") {
            if(direction == 1) {
                majorSellMarkerIdsA[index] = volumeLimit;
            } else {
                majorMarkerIdsA[index] = volumeLimit;
            }
        }
    }
    // The second pass works from the main pattern on the opposite side from the first. For
    // direction 1, levels rise from D by fractions of the X-C leg, and extensions rise from C by
    // fractions of C-D. X 90, C 106 and D 96 give levels 102.112, 105.888 and 112, and extensions
    // 108.72, 112.18, 116, 122.18 and 132.18.
    if(direction == 1) {
        level382 = priceD + System.Math.Abs(priceC - priceX) * 0.382;
        level618 = priceD + System.Math.Abs(priceC - priceX) * 0.618;
        level100 = priceD + System.Math.Abs(priceC - priceX) * 1;
        ext272 = priceC + System.Math.Abs(priceC - priceD) * 0.272;
        ext618 = priceC + System.Math.Abs(priceC - priceD) * 0.618;
        ext100 = priceC + System.Math.Abs(priceC - priceD) * 1;
        ext1618 = priceC + System.Math.Abs(priceC - priceD) * 1.618;
        ext2618 = priceC + System.Math.Abs(priceC - priceD) * 2.618;
    } else if(direction == -1) {
        // Direction -1 subtracts the same sizes, placing the levels below D and the extensions
        // below C.
        level382 = priceD - System.Math.Abs(priceC - priceX) * 0.382;
        level618 = priceD - System.Math.Abs(priceC - priceX) * 0.618;
        level100 = priceD - System.Math.Abs(priceC - priceX) * 1;
        ext272 = priceC - System.Math.Abs(priceC - priceD) * 0.272;
        ext618 = priceC - System.Math.Abs(priceC - priceD) * 0.618;
        ext100 = priceC - System.Math.Abs(priceC - priceD) * 1;
        ext1618 = priceC - System.Math.Abs(priceC - priceD) * 1.618;
        ext2618 = priceC - System.Math.Abs(priceC - priceD) * 2.618;
    }
    // Five extensions are candidates here, adding 1.618 and 2.618 to the three used in the first
    // pass.
    nearest382 = NearestValue(level382, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
    nearest618 = NearestValue(level618, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
    nearest100 = NearestValue(level100, ext272, ext618, ext100, ext1618, ext2618, double.NaN, double.NaN);
    zone382 = System.Math.Min(level382, nearest382) + System.Math.Abs(level382 - nearest382) / 2;
    zone618 = System.Math.Min(level618, nearest618) + System.Math.Abs(level618 - nearest618) / 2;
    zone100 = System.Math.Min(level100, nearest100) + System.Math.Abs(level100 - nearest100) / 2;
    // ratio now uses the X-A leg as a fraction of X, so a NaN or zero priceX carries into all
    // three bands.
    ratio = System.Math.Abs(priceX - priceA) / priceX;
    upper = zone382 + zone382 * (ratio / 20);
    lower = zone382 - zone382 * (ratio / 20);
    // For direction 1 each target is the band's lower bound, for direction -1 its upper bound; the
    // three targets are used only by the trade report.
    double target1;
    if(direction == 1) {
        target1 = lower;
    } else {
        target1 = upper;
    }
    // These zones span barD - barB bars and start half that span, rounded up, after barIndex. barB
    // 80 and barD 90 give bars barIndex + 5 to barIndex + 15, to the right of D.
    width = barD - barB;
    startBar = barIndex + (int)System.Math.Ceiling((barD - barB) / 2.0);
    endBar = startBar + width;
    maxPivotBars = -1;
    zoneColor = GetSignalColor();
    DrawZone(4, startBar, upper, endBar, lower, zoneColor, plotIndex, barIndex);
    if(!suppressDrawing) {
        if(patternType == "Int") {
            if(direction == 1) {
                sellMarkerIdsD[index] = volumeLimit;
            } else {
                markerIdsD[index] = volumeLimit;
            }
        } else if(patternType == "Mjr") {
            if(direction == 1) {
                majorSellMarkerIdsD[index] = volumeLimit;
            } else {
                majorMarkerIdsD[index] = volumeLimit;
            }
        }
    }
    // The 618 and 100 zones reuse the same start, end, ratio and target rule; only the centre and
    // the first DrawZone argument change.
    upper = zone618 + zone618 * (ratio / 20);
    lower = zone618 - zone618 * (ratio / 20);
    double target2;
    if(direction == 1) {
        target2 = lower;
    } else {
        target2 = upper;
    }
    zoneColor = GetSignalColor();
    DrawZone(5536, startBar, upper, endBar, lower, zoneColor, plotIndex, barIndex);
    if(!suppressDrawing) {
        if(patternType == "Int") {
            if(direction == 1) {
                sellMarkerIdsE[index] = volumeLimit;
            } else {
                markerIdsE[index] = volumeLimit;
            }
        } else if(patternType == "Mjr") {
            if(direction == 1) {
                majorSellMarkerIdsE[index] = volumeLimit;
            } else {
                majorMarkerIdsE[index] = volumeLimit;
            }
        }
    }
    upper = zone100 + zone100 * (ratio / 20);
    lower = zone100 - zone100 * (ratio / 20);
    double target3;
    if(direction == 1) {
        target3 = lower;
    } else {
        target3 = upper;
    }
    zoneColor = GetSignalColor();
    DrawZone(5571, startBar, upper, endBar, lower, zoneColor, plotIndex, barIndex);
    if(!suppressDrawing) {
        if(patternType == "Int") {
            if(direction == 1) {
                sellMarkerIdsF[index] = volumeLimit;
            } else {
                markerIdsF[index] = volumeLimit;
            }
        } else if(patternType == "Mjr") {
            if(direction == 1) {
                majorSellMarkerIdsF[index] = volumeLimit;
            } else {
                majorMarkerIdsF[index] = volumeLimit;
            }
        }
    }
    // A trade report is built only when enableDebugLog equals 2. Entry and stop sit entryBuffer
    // times pivotMultiplier beyond the report bar, rounded by RoundToTick. Direction 1 goes above
    // the high and below the lower of D and the low; direction -1 mirrors both.
    if(enableDebugLog == 2) {
        double entryPrice;
        // With a high of 105.3, entryBuffer 2 and pivotMultiplier 0.25, the offset is 0.5 and the
        // entry is RoundToTick(105.8). A D of 103.9 under a low of 104.1 puts the stop at
        // RoundToTick(103.4).
        if(direction > 0) {
            entryPrice = RoundToTick(host.GetHigh(reportBar) + entryBuffer * pivotMultiplier);
        } else {
            entryPrice = RoundToTick(host.GetLow(reportBar) - entryBuffer * pivotMultiplier);
        }
        double stopBase, stopPrice;
        if(direction > 0) {
            // The stop is based on altPriceD, the D of the second list set, not the main priceD.
            stopBase = System.Math.Min(altPriceD, host.GetLow(reportBar));
            stopPrice = RoundToTick(stopBase - entryBuffer * pivotMultiplier);
        } else {
            double stopBaseHigh = System.Math.Max(altPriceD, host.GetHigh(reportBar));
            stopPrice = RoundToTick(stopBaseHigh + entryBuffer * pivotMultiplier);
        }
        // The report is keyed by reportBar and tagged "TS2", carrying the three targets in zone
        // order and NaN in the last slot.
        AddTradeReport(reportBar, "TS2", direction, entryPrice, stopPrice, target1, target2, target3, double.NaN);
    }
    // true means both NaN checks passed and the zones went to DrawZone, whether or not drawing was
    // suppressed.
    return true;
}
    }
}
