/*
 * Turns each new bar into trend, entry and risk drawings for a chart indicator. OnBarUpdate can
 * log the bar to a file and checks activation, then hands off to OnLicensedBarUpdate. That method
 * stores the trigger prices, colours the bar, records the bar's signal in recentBars and, when
 * pivots are requested, runs ProcessTrendSignals before EvaluateSignal and UpdateDrawnSignal.
 * ProcessTrendSignals checks three pivot tiers (Mjr, Int, Mnr), each with its own price arrays and
 * direction flag. The risk helpers size a position from account risk and draw entry, stop and
 * target lines that share one right edge. DrawEntryLines sets the positionSize field that
 * DrawTargetLines later reads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
    #region public class MTPImpl

    public partial class MTPImpl
    {

#region Obneno Piv Logic
#region MjrMnrIntTrendSetup
        /// <summary>
        /// Checks three tiers, Mjr, Int and Mnr, in turn. Each has its own direction flag, latest
        /// and previous swing arrays, roll method and age limit: alertDelay for Mjr, alertRepeat
        /// for Int, lineWidth for Mnr. It then draws a marker for any tier that fired. After that
        /// it asks EvaluateEntry for each tier's entry signal, using the swing values left after
        /// the rolls.
        /// </summary>
        private void ProcessTrendSignals()
        {
            // The bar counts stay 0 when a tier does not fire, and that zero is what keeps the
            // marker calls below from drawing.
            int mnrBars = 0;
            int mnrEntry = 0;
            int intBars = 0;
            int intEntry = 0;
            int mjrBars = 0;
            int mjrEntry = 0;

            if (currentBar == 89)
            {
                pivotStage = 45;
            }

            if (previousPivotDirection == 1)
            {

                // Up swing: fires when bullTrigger is at or below the last swing low and that low
                // is recent. With currentBar 120, lowBars[0] 115 and alertDelay 5, 120 - 115 - 2 =
                // 3 < 5 passes. A higher or equal high then calls ReduceOrder, and a lower high
                // calls ExitPartial.
                if (highPrices[0] >= highPrices[1] && bullTrigger <= lowPrices[0] && currentBar - lowBars[0] - 2 < alertDelay)
                {

                    // The bar count is taken before the arrays roll, so it measures from the swing
                    // high that was current when the condition matched. With highBars[0] 110 and
                    // currentBar 120 it is 10.
                    mjrBars = currentBar - highBars[0];
                    // The higher-high branch rolls the arrays twice, while the lower-high branch
                    // rolls them once.
                    RollBarArrays();
                    RollBarArrays();
                    ReduceOrder("Mjr", mjrBars);
                }
                else if (highPrices[0] < highPrices[1] && bullTrigger <= lowPrices[0] && currentBar - lowBars[0] - 2 < alertDelay)
                {

                    mjrBars = currentBar - highBars[0];
                    RollBarArrays();
                    ExitPartial("Mjr", mjrBars);
                }
            }
            else if (previousPivotDirection == -1)
            {

                // Mirror of the up case: the prior bar's high (bearTrigger) must not exceed the
                // last swing high, and the age is measured from highBars[0].
                if (lowPrices[0] <= lowPrices[1] && bearTrigger >= highPrices[0] && currentBar - highBars[0] - 2 < alertDelay)
                {

                    mjrBars = currentBar - lowBars[0];
                    RollBarArrays();
                    RollBarArrays();
                    ExitPartial("Mjr", mjrBars);
                }
                else if (lowPrices[0] > lowPrices[1] && bearTrigger >= highPrices[0] && currentBar - highBars[0] - 2 < alertDelay)
                {

                    mjrBars = currentBar - lowBars[0];
                    RollBarArrays();
                    ReduceOrder("Mjr", mjrBars);
                }
            }

            // Int tier: the same tests as the Mjr tier, run on the alt* price and bar arrays with
            // alertRepeat as the age limit and RollBars to shift them.
            if (altDirection == 1)
            {

                if (altHighPrices[0] >= altHighPrices[1] && bullTrigger <= altLowPrices[0] && currentBar - altLowBars[0] - 2 < alertRepeat)
                {

                    intBars = currentBar - altHighBars[0];
                    RollBars();
                    RollBars();
                    ReduceOrder("Int", intBars);
                }
                else if (altHighPrices[0] < altHighPrices[1] && bullTrigger <= altLowPrices[0] && currentBar - altLowBars[0] - 2 < alertRepeat)
                {

                    intBars = currentBar - altHighBars[0];
                    RollBars();
                    ExitPartial("Int", intBars);
                }
            }
            else if (altDirection == -1)
            {

                if (altLowPrices[0] <= altLowPrices[1] && bearTrigger >= altHighPrices[0] && currentBar - altHighBars[0] - 2 < alertRepeat)
                {

                    intBars = currentBar - altLowBars[0];
                    RollBars();
                    RollBars();
                    ExitPartial("Int", intBars);
                }
                else if (altLowPrices[0] > altLowPrices[1] && bearTrigger >= altHighPrices[0] && currentBar - altHighBars[0] - 2 < alertRepeat)
                {

                    intBars = currentBar - altLowBars[0];
                    RollBars();
                    ReduceOrder("Int", intBars);
                }
            }

            // Mnr tier: the same tests again, on altHighs, altLows and their bar indexes, with
            // lineWidth as the age limit and RollAltBars to shift them.
            if (altPendingSide == 1)
            {

                if (altHighs[0] >= altHighs[1] && bullTrigger <= altLows[0] && currentBar - altLowBarIndexes[0] - 2 < lineWidth)
                {

                    mnrBars = currentBar - altHighBarIndexes[0];
                    RollAltBars();
                    RollAltBars();
                    ReduceOrder("Mnr", mnrBars);
                }
                else if (altHighs[0] < altHighs[1] && bullTrigger <= altLows[0] && currentBar - altLowBarIndexes[0] - 2 < lineWidth)
                {

                    mnrBars = currentBar - altHighBarIndexes[0];
                    RollAltBars();
                    ExitPartial("Mnr", mnrBars);
                }
            }
            else if (altPendingSide == -1)
            {

                if (altLows[0] <= altLows[1] && bearTrigger >= altHighs[0] && currentBar - altHighBarIndexes[0] - 2 < lineWidth)
                {

                    mnrBars = currentBar - altLowBarIndexes[0];
                    RollAltBars();
                    RollAltBars();
                    ExitPartial("Mnr", mnrBars);
                }
                else if (altLows[0] > altLows[1] && bearTrigger >= altHighs[0] && currentBar - altHighBarIndexes[0] - 2 < lineWidth)
                {

                    mnrBars = currentBar - altLowBarIndexes[0];
                    RollAltBars();
                    ReduceOrder("Mnr", mnrBars);
                }
            }

            // Markers are drawn in Mnr, Int, Mjr order, and only for tiers whose swing condition
            // matched on this bar.
            if (mnrBars > 0)
            {
                DrawMnrMarker(mnrBars);
            }

            if (intBars > 0)
            {
                DrawIntMarker(intBars);
            }

            if (mjrBars > 0)
            {
                DrawMjrMarker(mjrBars);
            }

            // EvaluateEntry gets each tier's direction, age limit and latest swing high and low,
            // read after any rolls above. A nonzero result is signed, and its absolute value is
            // the bar count that the marker uses.
            mjrEntry = EvaluateEntry("Mjr", previousPivotDirection, alertDelay, highBars[0], highPrices[0], lowBars[0], lowPrices[0]);

            intEntry = EvaluateEntry("Int", altDirection, alertRepeat, altHighBars[0], altHighPrices[0], altLowBars[0], altLowPrices[0]);

            mnrEntry = EvaluateEntry("Mnr", altPendingSide, lineWidth, altHighBarIndexes[0], altHighs[0], altLowBarIndexes[0], altLows[0]);

            if (mnrEntry != 0)
            {
                DrawMnrMarker(System.Math.Abs(mnrEntry));
            }

            if (intEntry != 0)
            {
                // The Int and Mjr entry results also go, still signed, to their pattern checks
                // before the marker is drawn. The Mnr entry result only draws a marker.
                CheckIntPatterns(intEntry);
                DrawIntMarker(System.Math.Abs(intEntry));
            }

            if (mjrEntry != 0)
            {
                CheckPatterns(mjrEntry);
                DrawMjrMarker(System.Math.Abs(mjrEntry));
            }
        }
#endregion

#region ObnenoTrend4

        /// <summary>
        /// Host price accessors take the offset as given, while primarySeries is indexed in bars
        /// ago, so the same bar is primarySeries[-offset - 1]. With offset -1 this reads host bars
        /// -1 and -2 (the current and previous bars) and primarySeries[0] and [1].
        /// </summary>
        private int GetCandleSignal(int offset)
        {

            double prevLow = host.GetLow(offset - 1);
            double low = host.GetLow(offset);
            double prevHigh = host.GetHigh(offset - 1);
            double high = host.GetHigh(offset);
            double prevClose = host.GetClose(offset - 1);
            double close = host.GetClose(offset);
            double prevOpen = host.GetOpen(offset - 1);
            double open = host.GetOpen(offset);

            double prevStoch = primarySeries[-offset];
            double stoch = primarySeries[-offset - 1];

            int reversalSignal = 0;


            // Reversal candle: the bar makes a lower low but closes at or above both its open and
            // the previous close. The bearish case mirrors this with a higher high.
            if (low < prevLow && close >= open && close >= prevClose)
            {
                reversalSignal = 1;
            }
            else
                if (high > prevHigh && close <= open && close <= prevClose)
            {
                reversalSignal = -1;
            }

            int closeSignal = 0;

            // Zones are the bottom and top 20% of the previous bar's range. For a prior low of 100
            // and high of 110, lowerZone is 102 and upperZone is 108.
            double lowerZone = prevLow + ((prevHigh - prevLow) * 0.2);
            double upperZone = prevHigh - ((prevHigh - prevLow) * 0.2);

            // Bullish when the previous bar opened in its top 20%, closed in its bottom 20%, and
            // the current close is higher. The bearish case is the reverse.
            if (close > prevClose && prevOpen >= upperZone && prevClose <= lowerZone)
            {
                closeSignal = 1;
            }
            else
                if (close < prevClose && prevOpen <= lowerZone && prevClose >= upperZone)
            {
                closeSignal = -1;
            }

            int stochSignal = 0;

            // The stochastic turning up from below 20 counts as bullish. Turning down from above
            // 80 counts as bearish.
            if (stoch > prevStoch && prevStoch < 20)
            {
                stochSignal = 1;
            }
            else
                if (stoch < prevStoch && prevStoch > 80)
            {
                stochSignal = -1;
            }

            // Any bullish component returns 1 here, so bullish wins when components disagree.
            if (stochSignal == 1 || reversalSignal == 1 || closeSignal == 1)
            {
                return 1;
            }

            if (stochSignal == -1)
            {
                if (reversalSignal == 1 || closeSignal == 1)
                {
                    return 1;
                }
            }

            // Reached only when no component is bullish, so any bearish one gives -1.
            if (stochSignal == -1 || reversalSignal == -1 || closeSignal == -1)
            {
                return -1;
            }

            if (stochSignal == 1)
            {
                if (reversalSignal == -1 || closeSignal == -1)
                {
                    return -1;
                }
            }

            return 0;
        }
        /// <summary>
        /// Bar count used for the recentBars slots. It equals currentBar, which OnLicensedBarUpdate
        /// sets to barNo + 1.
        /// </summary>
        private int BarCount { get { return this.currentBar; } }
        /// <summary>
        /// Keeps one signal per bar in recentBars at index BarCount - 1, which is barNo. The list
        /// is padded with zeros up to that length first. A repeat update of the same bar overwrites
        /// its slot.
        /// </summary>
        private void StoreBarSignal(int signal)
        {
            while (recentBars.Count < BarCount)
            {
                recentBars.Add(0);
            }
            recentBars[BarCount - 1] = signal;
        }

        /// <summary>
        /// Colours the bar and returns its direction. Mode 1 uses GetCandleSignal on the current
        /// bar and returns 0 without colouring when that signal is neutral. Any other mode compares
        /// the closes at host offsets -1 and -2, and an equal close counts as up (blue).
        /// </summary>
        private int ColorPriceBar(int mode)
        {

            if (BarCount == 3007)
            {
                pivotStage = 4;
            }

            if (mode == 1)
            {

                int signal = GetCandleSignal(-1);

                if (signal > 0)
                {
                    host.SetPriceBarColor(System.Drawing.Color.Blue);
                    return 1;
                }
                else
                    if (signal < 0)
                {
                    host.SetPriceBarColor(System.Drawing.Color.Red);
                    return -1;
                }
            }
            else
            {
                if (host.GetClose(-1) >= host.GetClose(-2))
                {
                    host.SetPriceBarColor(System.Drawing.Color.Blue);
                    return 1;
                }
                else
                {
                    host.SetPriceBarColor(System.Drawing.Color.Red);
                    return -1;
                }
            }

            return 0;
        }
#endregion

#region RiskCalcTrigger Trigger
        /// <summary>
        /// Lots = floor(riskAmount / riskPerLot). riskAmount is accountSize * percentRisk / 100.
        /// riskPerLot is the stop distance divided by entryBuffer (the tick size), times pointValue
        /// (the tick value), plus commissionPerUnit. Example: 10000 at 1% gives 100. A 1.0 stop
        /// with tick 0.25 and tick value 12.5 is 50, plus commission 5 is 55. 100 / 55 = 1.81,
        /// which floors to 1.
        /// </summary>
        private double CalculatePositionSize(double riskPrice)
        {
            double size = 0;
            double riskAmount = 0;
            double riskPerLot = 0;

            // With a nonpositive tick value or tick size both amounts stay 0, and the result is 0
            // lots.
            if (pointValue > 0 && entryBuffer > 0)
            {
                riskAmount = accountSize * (percentRisk / 100);
                riskPerLot = (riskPrice * pointValue / entryBuffer) + commissionPerUnit;
            }

            if (riskAmount > 0 && riskPerLot > 0)
            {
                size = riskAmount / riskPerLot;
            }

            return System.Math.Floor(size);
        }

        /// <summary>
        /// Total currency risk of the position: the per-lot risk from CalculatePositionSize times
        /// lots, shown with two decimals through toFixed. It gives "0" when tick settings or lots
        /// are not positive.
        /// </summary>
        private string FormatRiskAmount(double riskPrice, double lots)
        {
            string result = "0";

            if (pointValue > 0 && entryBuffer > 0 && lots > 0)
            {

                double risk = ((riskPrice * pointValue / entryBuffer) + commissionPerUnit) * lots;
                result = toFixed(risk, 2);
            }

            return result;
        }

        /// <summary>
        /// Draws the entry line labelled with lots and risk. It also stores positionSize, which
        /// DrawTargetLines reads to add its profit text, so it must run first on each redraw.
        /// </summary>
        private void DrawEntryLines()
        {

            if (
              (double.IsNaN(upperBand)) ||
              (double.IsNaN(lowerBand)) ||
              (double.IsNaN((double)zoneWidth))
            )
            {
                return;
            }

            // Long layout: entry (upperBand) lies between the stop below and the target above. The
            // short branch needs entry between the target below and the stop above. When neither
            // holds, nothing is drawn.
            if (upperBand >= longStopPrice && targetPrice >= upperBand)
            {

                // lastBar is the furthest of the entry, stop and target anchors plus markerSize.
                // extension carries this line's end out to lastBar, so the entry, stop and target
                // lines all end on the same bar.
                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (zoneWidth + markerSize);

                positionSize = this.CalculatePositionSize(upperBand - longStopPrice);
                string label = "";
                // When the size rounds down to 0 lots, the label falls back to the plain trigger
                // price.
                if (positionSize > 0)
                {
                    string risk = this.FormatRiskAmount(upperBand - longStopPrice, positionSize);
                    label = "Long " + positionSize + " Lots at " + upperBand;
                    label += " (";
                    label += currencyPrefix;
                    label += "risk=" + risk + ")";
                }
                else
                {
                    label = "Entry Trigger " + FormatPrice(upperBand);
                }

                this.DrawTextLine(this.line1Id, zoneWidth, zoneWidth + markerSize + extension, upperBand, label);


            }
            else
            if (lowerBand <= shortStopPrice && targetPrice <= lowerBand)
            {
                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (zoneWidth + markerSize);

                positionSize = this.CalculatePositionSize(shortStopPrice - lowerBand);
                string label;
                if (positionSize > 0)
                {
                    string risk = this.FormatRiskAmount(shortStopPrice - lowerBand, positionSize);
                    label = "Short " + positionSize + " Lots at " + lowerBand;
                    label += " (";
                    label += currencyPrefix;
                    label += "risk=" + risk + ")";
                }
                else
                {
                    label = "Entry Trigger " + FormatPrice(lowerBand);
                }


                this.DrawTextLine(this.line1Id, zoneWidth, zoneWidth + markerSize + extension, lowerBand, label);


            }
        }
#endregion

#region RiskCalcStop + Profit Taker
        /// <summary>
        /// Draws the stop line (line2Id) from stopBar to the shared right edge. It uses the same
        /// long and short layout tests as DrawEntryLines.
        /// </summary>
        private void DrawStopLines()
        {

            if (
              (double.IsNaN(shortStopPrice)) ||
              (double.IsNaN(longStopPrice)) ||
              (double.IsNaN((double)stopBar))
            )
            {
                return;
            }

            if (upperBand >= longStopPrice && targetPrice >= upperBand)
            {

                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (stopBar + markerSize);
                this.DrawTextLine(this.line2Id, stopBar, stopBar + markerSize + extension, longStopPrice, "Stop Trigger " + FormatPrice(longStopPrice));

            }
            else
            if (lowerBand <= shortStopPrice && targetPrice <= lowerBand)
            {
                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (stopBar + markerSize);
                this.DrawTextLine(this.line2Id, stopBar, stopBar + markerSize + extension, shortStopPrice, "Stop Trigger " + FormatPrice(shortStopPrice));
            }
        }
#endregion

#region RiskCalcProfitTarget
        /// <summary>
        /// Net reward over gross risk per lot, in currency. The target distance loses the
        /// commission and the stop distance gains it. Example with tick 0.25 and value 12.5: entry
        /// 100, stop 99 gives 50 + 5 = 55. Target 102 gives 100 - 5 = 95. 95 / 55 ≈ 1.73.
        /// </summary>
        private double CalculateRewardRatio(double target, double entry, double stop)
        {
            return (System.Math.Abs(((target - entry) * pointValue / entryBuffer)) - commissionPerUnit) / (System.Math.Abs(((entry - stop) * pointValue / entryBuffer)) + commissionPerUnit);
        }
        /// <summary>
        /// Draws the target line with the reward ratio at markerWidth decimals. Profit text is
        /// added only when DrawEntryLines left a positive positionSize.
        /// </summary>
        private void DrawTargetLines()
        {
            if (
             (double.IsNaN(targetRangeHigh)) ||
             (double.IsNaN(targetRangeLow)) ||
             (double.IsNaN((double)targetBar)) ||
             (double.IsNaN(targetPrice))
            )
            {
                return;
            }

            if (upperBand >= longStopPrice && targetPrice >= upperBand)
            {

                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (targetBar + markerSize);

                double ratio = CalculateRewardRatio(targetPrice, upperBand, longStopPrice);
                string label = "Risk to Reward " + toFixed(ratio, markerWidth);
                if (positionSize > 0)
                {
                    // Long profit per lot is the target distance in tick value less commission,
                    // times the floored lot count. toFixed shows it as a whole number.
                    double profit = (((targetPrice - upperBand) * this.pointValue / this.entryBuffer) - this.commissionPerUnit) * System.Math.Floor(positionSize);
                    label += " (";
                    label += currencyPrefix;
                    label += "profit=" + toFixed(profit, 0) + ")";
                }
                this.DrawTextLine(line3Id, targetBar, targetBar + markerSize + extension, targetPrice, label);

            }
            else
            if (lowerBand <= shortStopPrice && targetPrice <= lowerBand)
            {
                int lastBar = System.Math.Max(this.targetBar + markerSize, System.Math.Max(zoneWidth + markerSize, this.stopBar + markerSize));
                int extension = lastBar - (this.targetBar + markerSize);

                double ratio = CalculateRewardRatio(targetPrice, lowerBand, shortStopPrice);
                string label = "Risk to Reward " + toFixed(ratio, markerWidth);

                if (positionSize > 0)
                {
                    // Short profit is the target distance in tick value times the floored lots,
                    // and it is shown through the host's price formatter.
                    double profit = ((lowerBand - targetPrice) * pointValue / entryBuffer) * System.Math.Floor(positionSize);
                    label += " (";
                    label += currencyPrefix;
                    label += "profit=" + FormatPrice(profit) + ")";
                }
                this.DrawTextLine(line3Id, targetBar, targetBar + markerSize + extension, targetPrice, label);
            }
        }
#endregion

#region DrawTrendLabels
        /// <summary>
        /// Draws a horizontal line at price from startBar to endBar through DrawLineIfVisible,
        /// using the marker style and colour.
        /// </summary>
        private void DrawPivotLabel(string tag, int startBar, double price, int endBar, double endPrice)
        {
            this.DrawLineIfVisible(startBar, price, endBar, price, 100, markerStyle, markerColor, tag);
        }
        private void DrawTextLine(string tag, int startBar, int endBar, double price, string text)
        {
            this.host.DrawLineText(tag, startBar, endBar, price, text);
        }

        private void DrawLabel(string tag, string text, int barsAgo, double price)
        {
            DrawText(barsAgo, price, text, Color.Blue, null, 193, "Arial", 12, tag);
        }
        /// <summary>
        /// Clears the entry, stop and target lines by their fixed ids.
        /// </summary>
        private void RemoveLines()
        {
            this.host.RemoveLineText(this.line1Id);
            this.host.RemoveLineText(this.line2Id);
            this.host.RemoveLineText(this.line3Id);
        }
#endregion

#region DrawRetracementPrice Zones

        /// <summary>
        /// Removes rectangles "DP1" to "DPn", where n is rectangleCount, then resets the count.
        /// This matches DrawZone, which increments before tagging, so the next zone drawn reuses
        /// "DP1".
        /// </summary>
        private void RemoveRectangles()
        {

            if (this.rectangleCount > 0)
            {
                for (int index = 1; index < rectangleCount + 1; index++)
                {
                    string tag = "DP" + index.ToString();
                    this.host.RemoveRectangle(tag);
                }
                rectangleCount = 0;
            }

        }

        /// <summary>
        /// Draws a rectangle when drawing is not suppressed and always stores the zone as a band in
        /// levels[1]. The band's upper and lower come from max and min, so the corner order does
        /// not matter. When suppressed, the count and tags do not advance, but the band and
        /// pivotCountA are still updated.
        /// </summary>
        private void DrawZone(int startBar, double startPrice, int endBar, double endPrice, Color color, int width, int pivotCount)
        {
            if (suppressDrawing == false)
            {
                rectangleCount++;
                this.host.DrawRectangle(startBar, startPrice, endBar, endPrice, color, width, "DP" + rectangleCount.ToString());
            }
            int levelIndex = 1;

            PriceBand band = new PriceBand();

            band.upper = System.Math.Max(startPrice, endPrice);
            band.lower = System.Math.Min(startPrice, endPrice);

            band.isMarked = false;

            // Slot 1 is overwritten on each call, so only the latest zone is held there, with its
            // marked flag cleared.
            this.levels[levelIndex] = band;
            this.pivotCountA = pivotCount;
        }

        /// <summary>
        /// Projects a zone past the end of the move. In time it runs from half the leg's bar span
        /// to four times it, measured from startBar: start 10 and end 20 give span 10, so bars 15
        /// to 50. In price it sits between 12.5% and 27.2% of the leg beyond endPrice. For an up
        /// move from 100 to 110 that is 111.25 to 112.72; for a down move from 110 to 100 it is
        /// 98.75 to 97.28.
        /// </summary>
        private void DrawProfitZone(int direction, int startBar, double startPrice, int endBar, double endPrice, int pivotCount)
        {
            int span = System.Math.Abs(startBar - endBar);
            int zoneStart = startBar + (int)(System.Math.Ceiling(span * 0.5));
            int zoneEnd = startBar + (int)(System.Math.Ceiling(span * 4.0));
            double outerPrice;
            double innerPrice;

            if (direction > 0)
            {
                outerPrice = endPrice + ((endPrice - startPrice) * 0.272);
                innerPrice = endPrice + ((endPrice - startPrice) * 0.125);
            }
            else
            {
                outerPrice = endPrice - ((startPrice - endPrice) * 0.272);
                innerPrice = endPrice - ((startPrice - endPrice) * 0.125);
            }
            this.DrawZone(zoneStart, outerPrice, zoneEnd, innerPrice, this.accentColor, 1, pivotCount);
        }

#endregion
#endregion


        /// <summary>
        /// Copies the user settings into the indicator's fields and then initialises the series.
        /// </summary>
        public void init2(
          double nAccountSize, double nPercentRisk,
          double nTickSize, double commision,
          double nTickQty, double nTickValue,


          bool nDisplayRev,

          bool nDisplayMjrTrend, bool nDisplayIntTrend, bool nDisplayMnrTrend, bool nDisplayIntSetup,
          bool nDisplayMjrSetup, bool nDisplayMjrDPSetup, bool nDisplayTS4, bool nSignalAlert, string nSignalAlertSound, string nNoPivSound,
          bool nABC, bool nABCwpt,
          int nFontSize,
          bool nRetraceLimit,
          bool nBarLimit, bool nBarConditions,
          string nCurrencySymbol, int nPriceTgtPrecision,
          System.Drawing.Color nDPcolor,

          bool filterSTF, bool filterTwoPlusTwo, bool filterRR, double minRRRatio,

          int barWaitForFill

          )
        {


            if (nDisplayMjrTrend == true)
            {
                showMjrTrend = true;
            }
            else
            {
                showMjrTrend = false;
            }

            if (nDisplayIntTrend == true)
            {
                showIntTrend = true;
            }
            else
            {
                showIntTrend = false;
            }

            if (nDisplayMnrTrend == true)
            {
                showMnrTrend = true;
            }
            else
            {
                showMnrTrend = false;
            }

            if (nDisplayIntSetup == true)
            {
                this.isEnabled = true;
            }
            else
            {
                this.isEnabled = false;
            }

            if (nDisplayMjrSetup == true)
            {
                this.showTrendSetups = true;
            }
            else
            {
                this.showTrendSetups = false;
            }
            showDoublePivots = nDisplayMjrDPSetup;


            if (nDisplayTS4 == true)
            {
                useSetup4 = true;
            }
            else
            {
                useSetup4 = false;
            }

            if (nSignalAlert == true)
            {
                this.alertsEnabled2 = true;
            }
            else
            {
                this.alertsEnabled2 = false;
            }



            if (nABC == true)
            {
                showLabels2 = true;
            }
            else
            {
                showLabels2 = false;
            }

            if (nABCwpt == true)
            {
                showABCTargets = true;
            }
            else
            {
                showABCTargets = false;
            }

            drawTag = nFontSize;
            // Several switches are stored as 1 or 0 ints rather than bools, namely barCount,
            // lastBarIndex, pendingCount and minPivotBars.
            if (nRetraceLimit == true)
            {
                barCount = 1;
            }
            else
            {
                barCount = 0;
            }

            if (nBarLimit == true)
            {
                lastBarIndex = 1;
            }
            else
            {
                lastBarIndex = 0;
            }

            if (nBarConditions == true)
            {
                pendingCount = 1;
            }
            else
            {
                pendingCount = 0;
            }

            currencyPrefix = nCurrencySymbol;
            priceTargetPrecision = nPriceTgtPrecision;
            accentColor = nDPcolor;

            // minPivotBars becomes the mode passed to ColorPriceBar, so 1 selects the candle and
            // stochastic signal and 0 the close-versus-close colouring.
            if (nDisplayRev == true)
            {
                minPivotBars = 1;
            }
            else
            {
                minPivotBars = 0;
            }

            accountSize = nAccountSize;
            percentRisk = nPercentRisk;
            // entryBuffer holds the tick size and pointValue the tick value. The risk formulas
            // turn a price distance into money as distance / entryBuffer * pointValue.
            entryBuffer = nTickSize;
            pivotMultiplier = nTickQty;
            pointValue = nTickValue;
            commissionPerUnit = commision;

            this.alertSoundFile = nSignalAlertSound;
            this.trendLabel = nNoPivSound;
            this.runCounter = DefaultResult();
            this.filterStopTrailFlip = filterSTF;
            this.filterTwoPlusTwo = filterTwoPlusTwo;
            this.requireRiskReward = filterRR;
            this.minRiskReward = minRRRatio;
            this.fillWindowBars = barWaitForFill;

            // Runs last, after every setting above has been stored.
            InitializeSeries();

        }
        /// <summary>
        /// When isReady and indicatorNote names a file, each bar is appended to it before the
        /// activation check. The bar work runs only when EnsureActivated succeeds.
        /// </summary>
        public void OnBarUpdate(int barNo, bool calcPivots)
        {
            if (isReady && indicatorNote != "")
            {
                // The append flag is !isFirstRun, so the first write replaces the file and starts
                // it with the host's XML serialization. Later bars add to it.
                using (StreamWriter w = new StreamWriter(indicatorNote, !isFirstRun))
                {
                    if (isFirstRun)
                    {
                        var serializer = new System.Xml.Serialization.XmlSerializer(host.GetType());
                        serializer.Serialize(w, host);
                    }
                    isFirstRun = false;

                    // One semicolon-separated line per call: the time of host bar 0, then open,
                    // high, low and close at offset -1, then a literal 0. The prices use the
                    // current culture's number format.
                    w.WriteLine(string.Format("{0};{1};{2};{3};{4};{5}", host.GetTime(0).ToString("yyyy.MM.dd HH:mm:ss"), host.GetOpen(-1), host.GetHigh(-1), host.GetLow(-1), host.GetClose(-1), 0));
                }
            }

            if (!licenseInfo.EnsureActivated())
            {
                return;
            }
            OnLicensedBarUpdate(barNo, calcPivots);
        }

        /// <summary>
        /// The bar work that runs once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate(int barNo, bool calcPivots)
        {
            // alertsEnabled is cleared at the start of every bar.
            allowCurrentBar = calcPivots;
            alertsEnabled = false;

            // One-based bar count, so recentBars slot BarCount - 1 equals barNo.
            this.currentBar = barNo + 1;
            this.lastUpdate = host.GetTime(0);

            // bullTrigger and bearTrigger are the low and high at host offset -1, and
            // ProcessTrendSignals tests them against the swing extremes.
            this.bullTrigger = host.GetLow(-1);
            this.bearTrigger = host.GetHigh(-1);



            // Updated before ColorPriceBar, whose candle signal reads primarySeries.
            this.UpdateStochastic();

            // Colouring and signal storage run on every bar, while the pivot pipeline below runs
            // only when calcPivots is true.
            int x = this.ColorPriceBar(this.minPivotBars);
            this.StoreBarSignal(x);

            if (calcPivots == true)
            {
                if (BarCount == 1069 || BarCount == 1068)
                {
                    pivotStage = 56;
                }
                this.ProcessTrendSignals();
                this.EvaluateSignal();
                this.UpdateDrawnSignal();
            }
        }

        /// <summary>
        /// Assembles "[MM/dd hh:mm] p1 p2 p3 p4 p5" from the local clock, which uses 12-hour time
        /// with no AM/PM marker.
        /// </summary>
        private void BuildLogMessage(string part1, string part2, string part3, string part4, string part5)
        {
            string prefix = "[";
            DateTime now = System.DateTime.Now;
            string message = prefix + now.ToString("MM/dd hh:mm") + "]";

            message = message + " " + part1;
            message = message + " " + part2;
            message = message + " " + part3;
            message = message + " " + part4;
            message = message + " " + part5;
        }

        private void WriteLog(int level, string message)
        {
        }



        /// <summary>
        /// Calls the overload with an empty argument array.
        /// </summary>
        private void LogMessage(string message)
        {
            LogMessage(message, new object[0]);
        }

        private double RoundToTick(double price)
        {
            return this.host.RoundPrice(price);
        }
        private string FormatPrice(double price)
        {
            return this.host.FormatPrice(price);
        }

        /// <summary>
        /// Rounds with Math.Round, which sends midpoints to even, then prints six decimals and cuts
        /// the string after iPrecision digits. toFixed(1.23456, 2) gives "1.230000" cut to "1.23".
        /// Precision 0 also drops the point, so 2.5 gives "2". iPrecision must be 0 to 6 for the
        /// Substring to stay within range.
        /// </summary>
        public string toFixed(double dVal, int iPrecision)
        {
            double dValNew = Math.Round(dVal, iPrecision);
            string sValNew = dValNew.ToString("F6", CultureInfo.InvariantCulture);
            return sValNew.Substring(0, sValNew.LastIndexOf(".") + (iPrecision > 0 ? 1 + iPrecision : 0));
        }

        /// <summary>
        /// True when the stored signal at barIndex + offset has the requested sign. Positive values
        /// match bullish and negative values match bearish. A zero or an index past the end of
        /// recentBars gives false.
        /// </summary>
        private bool HasSignalAt(bool bullish, int barIndex, int offset)
        {
            if (this.recentBars.Count > barIndex + offset)
            {
                if (this.recentBars[barIndex + offset] > 0)
                {
                    if (bullish == true)
                    {
                        return true;
                    }
                }
                if (this.recentBars[barIndex + offset] < 0)
                {
                    if (bullish == false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
    #endregion

}
