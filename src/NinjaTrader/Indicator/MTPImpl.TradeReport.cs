/*
 * Builds an HTML trade report for one setup and hands it to the host, using this class's sizing,
 * rounding and formatting helpers and the fields currencyPrefix, pointValue, entryBuffer and
 * commissionPerUnit. AddTradeReport clears the host report, rounds the prices to the tick, works
 * out the position size and then builds an entry line, a stop line and up to four target lines.
 * Each target line shows profit only when a size was found. The lines are then added to the host
 * under fixed keys, with a symbol-and-time line last. GetDisclaimerText supplies fixed CFTC Rule
 * 4.41 disclaimer text, and three small helpers wrap text in bold or colored HTML tags.
 */
using System;
using NinjaTrader.Indicator;
using NinjaTrader.Data;
using System.Windows.Forms;

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl 
    {
        private string GetDisclaimerText()
        {
            // Each fragment ends in a space so that the words stay apart when the fragments are
            // joined.
            string t = "CFTC RULE 4.41 - HYPOTHETICAL OR SIMULATED PERFORMANCE RESULTS HAVE CERTAIN LIMITATIONS. UNLIKE AN ACTUAL PERFORMANCE RECORD, ";
            t += "SIMULATED RESULTS DO NOT REPRESENT ACTUAL TRADING. ALSO, SINCE THE TRADES HAVE NOT BEEN EXECUTED, THE RESULTS MAY HAVE ";
            t += "UNDER-OR-OVER COMPENSATED FOR THE IMPACT, IF ANY, OF CERTAIN MARKET FACTORS, SUCH AS LACK OF LIQUIDITY. SIMULATED TRADING ";
            t += "PROGRAMS IN GENERAL ARE ALSO SUBJECT TO THE FACT THAT THEY ARE DESIGNED WITH THE BENEFIT OF HINDSIGHT. NO REPRESENTATION IS ";
            t += "BEING MADE THAT ANY ACCOUNT WILL OR IS LIKELY TO ACHIEVE PROFIT OR LOSSES SIMILAR TO THOSE SHOWN. NO REPRESENTATION IS BEING ";
            t += "MADE THAT ANY ACCOUNT WILL, OR IS LIKELY TO ACHIEVE PROFITS OR LOSSES SIMILAR TO THOSE DISCUSSED WITHIN THIS SITE, SUPPORT AND ";
            t += "TEXTS. OUR COURSE(S), PRODUCTS AND SERVICES SHOULD BE USED AS LEARNING AIDS ONLY AND SHOULD NOT BE USED TO INVEST REAL MONEY. ";
            t += "IF YOU DECIDE TO INVEST REAL MONEY, ALL TRADING DECISIONS SHOULD BE YOUR OWN.";
            return t;
        }
        /// <summary>
        /// Targets may be NaN and are then left unrounded. Any direction above zero is a buy, and
        /// zero or below is a sell.
        /// </summary>
        private void AddTradeReport(int barsAgo, string setupName, int direction, double entryPrice, double stopPrice, double target1, double target2, double target3, double target4)
        {
            // Clearing first stops lines from an earlier report from mixing with this one.
            host.HtmlReportClear();
            string target1Line = "";
            string target2Line = "";
            string target3Line = "";
            string target4Line = "";
            entryPrice = NormalizeToTick(entryPrice);
            stopPrice = NormalizeToTick(stopPrice);
            // Only real targets are rounded, so a NaN target reaches FormatPrice unchanged.
            if (!Double.IsNaN(target1))
            {
                target1 = NormalizeToTick(target1);
            }
            if (!Double.IsNaN(target2))
            {
                target2 = NormalizeToTick(target2);
            }
            if (!Double.IsNaN(target3))
            {
                target3 = NormalizeToTick(target3);
            }
            if (!Double.IsNaN(target4))
            {
                target4 = NormalizeToTick(target4);
            }
            string entryLine = setupName + " Entry ";
            if (direction > 0)
            {
                entryLine += BlueFont("BUY") + ": ";
            }
            else
            {
                entryLine += RedFont("SELL") + ": ";
            }
            // Taking the absolute value makes risk positive on both sides. For example, entry
            // 100.25 and stop 99.75 give 0.5.
            double riskDistance = Math.Abs(entryPrice - stopPrice);
            double positionSize = CalculatePositionSize(riskDistance);
            // With a size the line reads like "TS1 Entry BUY: 3 ES at 100.25 Stop"; without one it
            // reads "TS1 Entry BUY: ES trigger at 100.25".
            if (positionSize > 0)
            {
                entryLine = entryLine +  positionSize.ToString() + " ";
            }
            entryLine += host.GetSymbol();
            if (positionSize <= 0)
            {
                entryLine += " trigger";
            }
            entryLine += " at ";
            entryLine += Bold(host.FormatPrice(entryPrice));
            if (positionSize > 0)
            {
                entryLine += " Stop";
            }
            string stopLine = "Protective stop: ";
            // The stop is on the opposite side to the entry, so a buy is protected by a red Sell
            // and a sell by a blue Buy.
            if (direction > 0)
            {
                stopLine = stopLine + RedFont("Sell") + " ";
            }
            else
            {
                stopLine = stopLine + BlueFont("Buy") + " ";
            }
            if (positionSize <= 0)
            {
                stopLine += "trigger ";
            }
            stopLine += "at ";
            stopLine += Bold(host.FormatPrice(stopPrice));
            if (positionSize > 0)
            {
                stopLine += " Stop";
            }
            // The total risk is kept as a string because the per-unit risk further down is parsed
            // back from it.
            String totalRisk = "0.00";
            if (positionSize > 0)
            {
                stopLine += ", ";
                stopLine += "Total Risk: ";
                // The per-unit step parses this text with the invariant culture, so it must use a
                // '.' decimal separator and no currency sign.
                totalRisk = FormatRiskAmount(riskDistance, positionSize);
                stopLine += Bold(currencyPrefix + totalRisk);
            }
            double sizeFactor = positionSize;
            if (sizeFactor <= 0)
            {
                sizeFactor = 1.0;
            }
            double valuePerPoint;
            // A pointValue or entryBuffer of zero or below is replaced by 1, so the profit formula
            // never divides by zero and never flips sign.
            if (pointValue <= 0)
            {
                valuePerPoint = 1.0;
            }
            else
            {
                valuePerPoint = pointValue;
            }
            double buffer;
            if (entryBuffer <= 0)
            {
                buffer = 1.0;
            }
            else
            {
                buffer = entryBuffer;
            }
            // TS1 and TS3 get four wave targets, DP and TS4 get one, and DP(c) gets none. Any
            // other name, including one not listed, gets three wave 5 targets. Unused target lines
            // stay empty strings.
            if (setupName == "TS1" || setupName == "TS3")
            {
                target1Line = "Minimum Wave C Profit Target is: ";
                String priceText = host.FormatPrice(target1);
                target1Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target1Line += ", Profit: ";
                    // profit = (|target - entry| * pointValue / buffer - commission) * size. For
                    // example, target 102.25, entry 100.25, pointValue 50, buffer 1, commission 4
                    // and size 3 give (2*50 - 4) * 3 = 288.00.
                    double profit = (Math.Abs(target1 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target1Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target1Line += ", Risk/Reward: ";
                // The risk/reward figure is added whatever the size, so it appears on trigger-only
                // reports too.
                double bar = CalculateRewardRatio(target1, entryPrice, stopPrice);
                target1Line += Bold(toFixed(bar, 2));

                target2Line = "Typical Wave C Profit Target is: ";
                priceText = host.FormatPrice(target2);
                target2Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target2Line += ", Profit: ";
                    double profit = (Math.Abs(target2 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target2Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target2Line += ", Risk/Reward: ";
                bar = CalculateRewardRatio(target2, entryPrice, stopPrice);
                target2Line += Bold(toFixed(bar, 2));
                target3Line = "Typical Wave 3 Profit Target is: ";
                priceText = host.FormatPrice(target3);
                target3Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target3Line += ", Profit: ";
                    double profit = (Math.Abs(target3 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target3Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target3Line += ", Risk/Reward: ";
                bar = CalculateRewardRatio(target3, entryPrice, stopPrice);
                target3Line += Bold(toFixed(bar, 2));
                target4Line = "Maximum Wave 3 Profit Target is: ";
                priceText = host.FormatPrice(target4);
                target4Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target4Line += ", Profit: ";
                    double profit = (Math.Abs(target4 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target4Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target4Line += ", Risk/Reward: ";
                bar = CalculateRewardRatio(target4, entryPrice, stopPrice);
                target4Line += Bold(toFixed(bar, 2));
            }
            else if (setupName == "DP")
            {
                target1Line = "Minimum Profit Target is: ";
                String priceText = host.FormatPrice(target1);
                target1Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target1Line += ", Profit: ";
                    double profit = (Math.Abs(target1 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target1Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target1Line += ", Risk/Reward: ";
                double bar = CalculateRewardRatio(target1, entryPrice, stopPrice);
                target1Line += Bold(toFixed(bar, 2));
            }
            else if (setupName == "TS4")
            {
                target1Line = "Minimum Profit Target is: ";
                String priceText = host.FormatPrice(target1);
                target1Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target1Line += ", Profit: ";
                    double profit = (Math.Abs(target1 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target1Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target1Line += ", Risk/Reward: ";
                double bar = CalculateRewardRatio(target1, entryPrice, stopPrice);
                target1Line += Bold(toFixed(bar, 2));
            }
            else if (setupName != "DP(c)")
            {
                target1Line = "Minimum Wave 5 Profit Target is: ";
                String priceText = host.FormatPrice(target1);
                target1Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target1Line += ", Profit: ";
                    double profit = (Math.Abs(target1 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target1Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target1Line += ", Risk/Reward: ";
                double bar = CalculateRewardRatio(target1, entryPrice, stopPrice);
                target1Line += Bold(toFixed(bar, 2));

                target2Line = "Typical Wave 5 Profit Target is: ";
                priceText = host.FormatPrice(target2);
                target2Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target2Line += ", Profit: ";
                    double profit = (Math.Abs(target2 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target2Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target2Line += ", Risk/Reward: ";
                bar = CalculateRewardRatio(target2, entryPrice, stopPrice);
                target2Line += Bold(toFixed(bar, 2));

                target3Line = "Maximum Wave 5 Profit Target is: ";
                priceText = host.FormatPrice(target3);
                target3Line += Bold(priceText);
                if (positionSize > 0)
                {
                    target3Line += ", Profit: ";
                    double profit = (Math.Abs(target3 - entryPrice) * valuePerPoint / buffer - commissionPerUnit) * sizeFactor;
                    target3Line += Bold(currencyPrefix + toFixed(profit, 2));
                }
                target3Line += ", Risk/Reward: ";
                bar = CalculateRewardRatio(target3, entryPrice, stopPrice);
                target3Line += Bold(toFixed(bar, 2));
            }
            // This line is added only when there is a size, so the division below never has a zero
            // or negative divisor.
            if (positionSize > 0)
            {
                String riskPerUnitLine = "Risk for 1 share/contract/lot: ";
                riskPerUnitLine += currencyPrefix;
                // The per-unit figure is computed from the already formatted total risk, so it
                // comes from the rounded amount. For example, "150.00" / 3 gives 50.00.
                double riskPerUnit = Convert.ToDouble(totalRisk, System.Globalization.CultureInfo.InvariantCulture) / positionSize;
                riskPerUnitLine += Bold(riskPerUnit.ToString("F2"));
                host.HtmlReportAdd("risk_for_1", riskPerUnitLine);
            }
            // Only TS1 and TS3 add the fourth target line. For other setups the "max_wave_3_rr"
            // key is not added at all.
            if (setupName == "TS1" || setupName == "TS3")
            {
                host.HtmlReportAdd("max_wave_3_rr",target4Line);
            }
            // The "typical" keys are added even when their line is empty. The lines are added from
            // the last target up to the entry, and the symbol line is added last.
            host.HtmlReportAdd("typical3", target3Line);
            host.HtmlReportAdd("typical2",target2Line);
            host.HtmlReportAdd("typical1",target1Line);
            host.HtmlReportAdd("stop", stopLine);
            host.HtmlReportAdd("enter", entryLine);
            string symbolLine = host.GetSymbol();
            symbolLine += " ";
            symbolLine += host.GetInterval();
            // The timestamp comes from host.GetTime at -barsAgo - 1 and uses a 12-hour clock with
            // an AM/PM marker.
            symbolLine = symbolLine + " - " + host.GetTime(-barsAgo - 1).ToString("MM/dd/yyyy hh:mm tt");
            host.HtmlReportAdd("symbol", symbolLine);
        }
        /// <summary>
        /// Wraps the text as given in &lt;b&gt; tags. Callers pass prices that have already been
        /// formatted or rounded.
        /// </summary>
        private string Bold(string text)
        {
            return "<b>" + text + "</b>";
        }
        /// <summary>
        /// Blue marks the buy side, as in a BUY entry or a Buy stop for a short.
        /// </summary>
        private string BlueFont(string text)
        {
            return "<font color=\"#0000FF\">" + text + "</font>";
        }
        /// <summary>
        /// Red marks the sell side, as in a SELL entry or a Sell stop for a long.
        /// </summary>
        private string RedFont(string text)
        {
            return "<font color=\"#FF0000\">" + text + "</font>";
        }
    }
}
