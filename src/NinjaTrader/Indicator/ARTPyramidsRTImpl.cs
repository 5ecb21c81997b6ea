/*
 * Finds swing highs and lows three bars back in the host indicator's price series and builds
 * bullish and bearish triangle patterns from pairs of them. It keeps up to five patterns of each
 * kind in fixed slot fields. ProcessBars is the entry point, and each call gets the current bar
 * number. Pivot detection and pattern creation run only when that number changes. The later steps
 * run on every call: cancelling, triggering, exit alerts and bar coloring. All price reads,
 * drawings, sounds and alerts go through the host object. Bar numbers are turned into offsets from
 * lastBar, and each call finishes by copying the current pivots into the prev* fields that the
 * next call compares against.
 */
#region Using declarations
using System;
using NinjaTrader.Indicator;
using System.Drawing;
using System.Drawing.Drawing2D;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion
// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
		/// <summary>
		/// Art Pyramids displays bullish and bearish Pyramid Trading Points.
		/// </summary>
public class ARTPyramidsRTImpl
{
	/// <summary>
	/// Passed as the same numeric argument to every pattern line drawn through drawLineRelative.
	/// </summary>
	const	int	SIGNALID			= 100;
	/// <summary>
	/// Passed to drawShapeRelative for bullish trigger marks and for both kinds of caution mark;
	/// the bearish trigger mark uses the next constant.
	/// </summary>
	const	string	BULL_SHAPE_URL	= "http://www.ptpsignals.example/esignal/BullPTPC.html";
	const	string	BEAR_SHAPE_URL	= "http://www.ptpsignals.example/esignal/BearPTPC.html";
#region Variables
	/// <summary>
	/// Host object behind every price read and drawing call. A price offset of 0 means the current
	/// bar and negative offsets mean earlier bars. ProcessBars uses it with no null check, so the
	/// constructor must receive a live instance.
	/// </summary>
	ARTInternalP m_PyramidsPRO=null;

            // Number of stored bullish / bearish patterns
            private int bullCount;
            /// <summary>
            /// Each count only grows, one per stored pattern, until it reaches 5. From then on
            /// StorePattern shifts slots instead of filling a new one, and the trigger loops scan
            /// slots 1 through the count.
            /// </summary>
            private int bearCount;

            /// <summary>
            /// Copied from the ProcessBars arguments on every call so the drawing helpers can read
            /// them without extra parameters.
            /// </summary>
            private Color signalColor;
            private Color bullColor;
            private Color bearColor;
            private Color textColor;
            private Color warnColor;

            /// <summary>
            /// Set to 0 on each ProcessBars call, so offset*2 adds nothing and caution marks sit
            /// exactly on the pivot price.
            /// </summary>
            private int offset;
            /// <summary>
            /// Read by DrawBullMarks and DrawBearMarks to decide whether to draw the trigger shape;
            /// the text label and SetPattern call do not depend on it.
            /// </summary>
            private bool signalOnTop;

        /// <summary>
        /// Trigger price and base price of the most recently triggered pattern, bullish or bearish.
        /// Trigger above stop means the last trigger was bullish, and below means bearish. Both
        /// start at 0, so before any trigger they are equal and neither the exit alerts nor the bar
        /// coloring act.
        /// </summary>
        double bull_Trigger;
        /// <summary>
        /// Stays at the base price of the last triggered pattern until another pattern triggers.
        /// </summary>
        double bull_Stop;
        /// <summary>
        /// Set once an exit alert has sounded, which stops it from repeating, and cleared whenever
        /// a new pattern triggers.
        /// </summary>
        bool bull_Alerted;
        /// <summary>
        /// Cleared at the start of every ProcessBars call and set by any trigger during that call.
        /// This blocks the exit alert on the same call that a pattern triggers.
        /// </summary>
        bool bear_Alerted;

        /// <summary>
        /// Bar number of the last new-bar pass. Pattern bar fields are absolute bar numbers and are
        /// turned into drawing offsets by subtracting this value.
        /// </summary>
        private int lastBar;

        // Bullish pattern slots
        private int bull1Bar, bull1BaseBar, bull1CopyBar, bull1EndBar;
        /// <summary>
        /// Per slot, Bar/Price hold the pivot whose price triggers the pattern when broken (a high
        /// for bullish). BaseBar/BasePrice hold the opposite pivot, whose price cancels the pattern
        /// when crossed. EndBar holds the anchor bar found by the back-scan in ProcessBars. When
        /// all five slots are full, slot 1 is the oldest.
        /// </summary>
        private double bull1Price, bull1BasePrice, bull1CopyPrice, bull1EndPrice;
        private bool bull1Triggered, bull1Cancelled;
        private string bull1Label;

        private int bull2Bar, bull2BaseBar, bull2CopyBar, bull2EndBar;
        private double bull2Price, bull2BasePrice, bull2CopyPrice, bull2EndPrice;
        private bool bull2Triggered, bull2Cancelled;
        private string bull2Label;

        private int bull3Bar, bull3BaseBar, bull3CopyBar, bull3EndBar;
        private double bull3Price, bull3BasePrice, bull3CopyPrice, bull3EndPrice;
        private bool bull3Triggered, bull3Cancelled;
        private string bull3Label;

        private int bull4Bar, bull4BaseBar, bull4CopyBar, bull4EndBar;
        private double bull4Price, bull4BasePrice, bull4CopyPrice, bull4EndPrice;
        private bool bull4Triggered, bull4Cancelled;
        private string bull4Label;

        private int bull5Bar, bull5BaseBar, bull5CopyBar, bull5EndBar;
        private double bull5Price, bull5BasePrice, bull5CopyPrice, bull5EndPrice;
        private bool bull5Triggered, bull5Cancelled;
        private string bull5Label;

        // Bearish pattern slots
        private int bear1Bar, bear1BaseBar, bear1CopyBar, bear1EndBar;
        /// <summary>
        /// Same layout as the bullish slots, mirrored. Price is the pivot low that triggers when
        /// broken downward, and BasePrice is the pivot high that cancels when exceeded.
        /// </summary>
        private double bear1Price, bear1BasePrice, bear1CopyPrice, bear1EndPrice;
        private bool bear1Triggered, bear1Cancelled;
        private string bear1Label;

        private int bear2Bar, bear2BaseBar, bear2CopyBar, bear2EndBar;
        private double bear2Price, bear2BasePrice, bear2CopyPrice, bear2EndPrice;
        private bool bear2Triggered, bear2Cancelled;
        private string bear2Label;

        private int bear3Bar, bear3BaseBar, bear3CopyBar, bear3EndBar;
        private double bear3Price, bear3BasePrice, bear3CopyPrice, bear3EndPrice;
        private bool bear3Triggered, bear3Cancelled;
        private string bear3Label;

        private int bear4Bar, bear4BaseBar, bear4CopyBar, bear4EndBar;
        private double bear4Price, bear4BasePrice, bear4CopyPrice, bear4EndPrice;
        private bool bear4Triggered, bear4Cancelled;
        private string bear4Label;

        private int bear5Bar, bear5BaseBar, bear5CopyBar, bear5EndBar;
        private double bear5Price, bear5BasePrice, bear5CopyPrice, bear5EndPrice;
        private bool bear5Triggered, bear5Cancelled;
        private string bear5Label;

        /// <summary>
        /// True on a new-bar pass when bar -3 qualifies as a swing high; it is cleared again if
        /// that high is below the previous pivot high and no pivot low has been found since.
        /// </summary>
        bool Pink_Caution_Bar;
        /// <summary>
        /// Swing-low counterpart of Pink_Caution_Bar: bar -3 has the lowest low of the five-bar
        /// window and is not higher than a preceding unanswered pivot low.
        /// </summary>
        bool Negative1_Sig;

        /// <summary>
        /// Base price of the last bearish pattern that triggered with label "P". It starts at 0, so
        /// before any such trigger BullLabel returns "P" for any price of zero or more.
        /// </summary>
        private double lastBearLevel;
        /// <summary>
        /// 1 after a bullish "P" trigger, -1 after a bearish one, 0 before either; "MP" triggers
        /// leave it unchanged.
        /// </summary>
        private int lastDirection;

        /// <summary>
        /// Copied from the current pivot fields at the end of every call. While a call is running
        /// they still hold the pivots as they stood at the end of the previous call.
        /// </summary>
        private double prevPivotHigh;
        private int prevPivotHighBar;
        private double prevPivotLow;
        private int prevPivotLowBar;

        /// <summary>
        /// Most recent confirmed swing high, its absolute bar number, and the lowest low of bar -1
        /// seen on every call since it was found.
        /// </summary>
        private double pivotHigh;
        private int pivotHighBar;
        private double lowAfterPivotHigh;

        /// <summary>
        /// Most recent confirmed swing low, its bar number, and the highest high of bar -1 seen
        /// since; plotBear requires a new pivot high to reach at least this value.
        /// </summary>
        private double pivotLow;
        private int pivotLowBar;
        private double highAfterPivotLow;

        /// <summary>
        /// Start at the pivot price when a pivot is found and are extended with bar -3 at the end
        /// of every call.
        /// </summary>
        private double highestHigh;
        private double lowestLow;

        /// <summary>
        /// Trigger and stop after host rounding, compared to choose the price bar color.
        /// </summary>
        private double roundedTrigger;
        private double roundedStop;

        /// <summary>
        /// Starts at double.MaxValue, so before any bullish "P" trigger every bearish pattern gets
        /// the label "P".
        /// </summary>
        private double lastBullLevel = double.MaxValue;
        /// <summary>
        /// Set to the pivot pair of each newly stored pattern and reset to NaN when any pattern's
        /// lines are removed.
        /// </summary>
        private double pendingHigh = double.NaN;
        private double pendingLow = double.NaN;
#endregion


	/// <summary>
	/// The implementation keeps no reference to prices itself; everything it reads or draws goes
	/// through this host.
	/// </summary>
	public ARTPyramidsRTImpl(ARTInternalP ind)
	{
		m_PyramidsPRO = ind;
	}

        /// <summary>
        /// Labels a bearish pattern from its trigger price, the pivot low. If the last "P" trigger
        /// was bearish the label is "P". Otherwise it is "P" only when the price is at or below the
        /// base of the last bullish "P" trigger. Example: lastBullLevel 100 gives "P" for 98 and
        /// "MP" for 102.
        /// </summary>
        private string BearLabel(double price)
        {
            if (lastDirection == -1)
            {
                return "P";
            }
            return price <= lastBullLevel ? "P" : "MP";
        }

        /// <summary>
        /// Bullish mirror of BearLabel. With a bearish last direction and lastBearLevel 50, a
        /// pattern whose pivot high is 52 gets "P", and one at 48 gets "MP".
        /// </summary>
        private string BullLabel(double price)
        {
            if (lastDirection == 1)
            {
                return "P";
            }
            return price >= lastBearLevel ? "P" : "MP";
        }

        /// <summary>
        /// Writes a new pattern into the next free slot, chosen by tfive, the current count: 0 to 4
        /// fills slots 1 to 5. Then it increments bullCount or bearCount according to the sign of
        /// arrow. At tfive 5 every slot moves down by one, slot 1 is discarded, the new pattern
        /// goes into slot 5, and the count stays 5. Arrow values other than 1 and -1 store nothing.
        /// Each new pattern starts neither triggered nor cancelled and gets its label from the
        /// current direction state.
        /// </summary>
        private void StorePattern(int myEhigh, double myFhigh, int myGlow, double myHlow, int arrow, int tfive, int theLocation)
        {
        	// Full-table case for bearish patterns: shift slots 2–5 into 1–4 before writing the
        	// new pattern into slot 5.
        	if ((tfive == 5 ) && (arrow == -1))
        	{
        	  	bear1Bar = bear2Bar;
        	  	bear1Price = bear2Price;
        	  	bear1BaseBar = bear2BaseBar;
        	  	bear1BasePrice = bear2BasePrice;
        	  	bear1CopyBar = bear2CopyBar;
        	  	bear1CopyPrice = bear2CopyPrice;
        	  	bear1EndBar = bear2EndBar;
        	  	bear1EndPrice = bear2EndPrice;
        	  	bear1Triggered = bear2Triggered;
        	  	bear1Cancelled = bear2Cancelled;
        	  	bear1Label = bear2Label;

        	  	bear2Bar = bear3Bar;
        	  	bear2Price = bear3Price;
        	  	bear2BaseBar = bear3BaseBar;
        	  	bear2BasePrice = bear3BasePrice;
        	  	bear2CopyBar = bear3CopyBar;
        	  	bear2CopyPrice = bear3CopyPrice;
        	  	bear2EndBar = bear3EndBar;
        	  	bear2EndPrice = bear3EndPrice;
        	  	bear2Triggered = bear3Triggered;
        	  	bear2Cancelled = bear3Cancelled;
        	  	bear2Label = bear3Label;

        	  	bear3Bar = bear4Bar;
        	  	bear3Price = bear4Price;
        	  	bear3BaseBar = bear4BaseBar;
        	  	bear3BasePrice = bear4BasePrice;
        	  	bear3CopyBar = bear4CopyBar;
        	  	bear3CopyPrice = bear4CopyPrice;
        	  	bear3EndBar = bear4EndBar;
        	  	bear3EndPrice = bear4EndPrice;
        	  	bear3Triggered = bear4Triggered;
        	  	bear3Cancelled = bear4Cancelled;
        	  	bear3Label = bear4Label;

        	  	bear4Bar = bear5Bar;
        	  	bear4Price = bear5Price;
        	  	bear4BaseBar = bear5BaseBar;
        	  	bear4BasePrice = bear5BasePrice;
        	  	bear4CopyBar = bear5CopyBar;
        	  	bear4CopyPrice = bear5CopyPrice;
        	  	bear4EndBar = bear5EndBar;
        	  	bear4EndPrice = bear5EndPrice;
        	  	bear4Triggered = bear5Triggered;
        	  	bear4Cancelled = bear5Cancelled;
        	  	bear4Label = bear5Label;

   				// Stored fields come from the caller: myEhigh/myFhigh is the trigger pivot,
   				// myGlow/myHlow the cancel pivot, and theLocation the anchor bar.
   				bear5Bar = myEhigh;
   				bear5Price = myFhigh;
   				bear5BaseBar = myGlow;
   				bear5BasePrice = myHlow;
   				bear5CopyPrice = myFhigh;
   				bear5EndBar = theLocation;
   				bear5EndPrice = myHlow;
   				bear5Triggered = false;
   				bear5Cancelled = false;
   				bear5Label = BearLabel(myFhigh);
			}
        	// Fill cases run only while the count is below 5, so exactly one of the five blocks
        	// for each arrow sign matches.
        	if ((tfive == 0 ) && (arrow == -1))
        	{
        	  	bear1Bar = myEhigh;
    	  	bear1Price = myFhigh;
    	  	bear1BaseBar = myGlow;
    	  	bear1BasePrice = myHlow;
    	  	bear1CopyBar = myEhigh;
    	  	bear1CopyPrice = myFhigh;
    	  	bear1EndBar = theLocation;
    	  	bear1EndPrice = myHlow;
    	  	bear1Triggered = false;
    	  	bear1Cancelled = false;
    	  	bear1Label = BearLabel(myFhigh);
			}
        	if ((tfive == 1 ) && (arrow == -1))
        	{
        	  	bear2Bar = myEhigh;
    	  	bear2Price = myFhigh;
    	  	bear2BaseBar = myGlow;
    	  	bear2BasePrice = myHlow;
    	  	bear2CopyBar = myEhigh;
    	  	bear2CopyPrice = myFhigh;
    	  	bear2EndBar = theLocation;
    	  	bear2EndPrice = myHlow;
    	  	bear2Triggered = false;
    	  	bear2Cancelled = false;
    	  	bear2Label = BearLabel(myFhigh);
			}
        	if ((tfive == 2 ) && (arrow == -1))
        	{
        	  	bear3Bar = myEhigh;
    	  	bear3Price = myFhigh;
    	  	bear3BaseBar = myGlow;
    	  	bear3BasePrice = myHlow;
    	  	bear3CopyBar = myEhigh;
    	  	bear3CopyPrice = myFhigh;
    	  	bear3EndBar = theLocation;
    	  	bear3EndPrice = myHlow;
    	  	bear3Triggered = false;
    	  	bear3Cancelled = false;
    	  	bear3Label = BearLabel(myFhigh);
			}
        	if ((tfive == 3 ) && (arrow == -1))
        	{
        	  	bear4Bar = myEhigh;
    	  	bear4Price = myFhigh;
    	  	bear4BaseBar = myGlow;
    	  	bear4BasePrice = myHlow;
    	  	bear4CopyBar = myEhigh;
    	  	bear4CopyPrice = myFhigh;
    	  	bear4EndBar = theLocation;
    	  	bear4EndPrice = myHlow;
    	  	bear4Triggered = false;
    	  	bear4Cancelled = false;
    	  	bear4Label = BearLabel(myFhigh);
			}
		if ((tfive == 4 ) && (arrow == -1))
			{
    	  	bear5Bar = myEhigh;
    	  	bear5Price = myFhigh;
    	  	bear5BaseBar = myGlow;
    	  	bear5BasePrice = myHlow;
    	  	bear5CopyBar = myEhigh;
    	  	bear5CopyPrice = myFhigh;
    	  	bear5EndBar = theLocation;
    	  	bear5EndPrice = myHlow;
    	  	bear5Triggered = false;
    	  	bear5Cancelled = false;
    	  	bear5Label = BearLabel(myFhigh);
			}
        	// Full-table case for bullish patterns, mirroring the bearish shift above.
        	if ((tfive == 5 ) && (arrow == 1))
        	{
        	  	bull1Bar = bull2Bar;
    	  	bull1Price = bull2Price;
    	  	bull1BaseBar = bull2BaseBar;
    	  	bull1BasePrice = bull2BasePrice;
    	  	bull1CopyBar = bull2CopyBar;
    	  	bull1CopyPrice = bull2CopyPrice;
    	  	bull1EndBar = bull2EndBar;
    	  	bull1EndPrice = bull2EndPrice;
    	  	bull1Triggered = bull2Triggered;
    	  	bull1Cancelled = bull2Cancelled;
    	  	bull1Label = bull2Label;

    	  	bull2Bar = bull3Bar;
    	  	bull2Price = bull3Price;
    	  	bull2BaseBar = bull3BaseBar;
    	  	bull2BasePrice = bull3BasePrice;
    	  	bull2CopyBar = bull3CopyBar;
    	  	bull2CopyPrice = bull3CopyPrice;
    	  	bull2EndBar = bull3EndBar;
    	  	bull2EndPrice = bull3EndPrice;
    	  	bull2Triggered = bull3Triggered;
    	  	bull2Cancelled = bull3Cancelled;
    	  	bull2Label = bull3Label;

    	  	bull3Bar = bull4Bar;
    	  	bull3Price = bull4Price;
    	  	bull3BaseBar = bull4BaseBar;
    	  	bull3BasePrice = bull4BasePrice;
    	  	bull3CopyBar = bull4CopyBar;
    	  	bull3CopyPrice = bull4CopyPrice;
    	  	bull3EndBar = bull4EndBar;
    	  	bull3EndPrice = bull4EndPrice;
    	  	bull3Triggered = bull4Triggered;
    	  	bull3Cancelled = bull4Cancelled;
    	  	bull3Label = bull4Label;

    	  	bull4Bar = bull5Bar;
    	  	bull4Price = bull5Price;
    	  	bull4BaseBar = bull5BaseBar;
    	  	bull4BasePrice = bull5BasePrice;
    	  	bull4CopyBar = bull5CopyBar;
    	  	bull4CopyPrice = bull5CopyPrice;
    	  	bull4EndBar = bull5EndBar;
    	  	bull4EndPrice = bull5EndPrice;
    	  	bull4Triggered = bull5Triggered;
    	  	bull4Cancelled = bull5Cancelled;
    	  	bull4Label = bull5Label;

    	  	bull5Bar = myEhigh;
    	  	bull5Price = myFhigh;
    	  	bull5BaseBar = myGlow;
    	  	bull5BasePrice = myHlow;
    	  	bull5CopyBar = myEhigh;
    	  	bull5CopyPrice = myFhigh;
    	  	bull5EndBar = theLocation;
    	  	bull5EndPrice = myHlow;
    	  	bull5Triggered = false;
    	  	bull5Cancelled = false;
    	  	bull5Label = BullLabel(myFhigh);
			}
        	if ((tfive == 0 ) && (arrow == 1))
        	{
        	  	bull1Bar = myEhigh;
    	  	bull1Price = myFhigh;
    	  	bull1BaseBar = myGlow;
    	  	bull1BasePrice = myHlow;
    	  	bull1CopyBar = myEhigh;
    	  	bull1CopyPrice = myFhigh;
    	  	bull1EndBar = theLocation;
    	  	bull1EndPrice = myHlow;
    	  	bull1Triggered = false;
    	  	bull1Cancelled = false;
    	  	bull1Label = BullLabel(myFhigh);
			}
        	if ((tfive == 1 ) && (arrow == 1))
        	{
        	  	bull2Bar = myEhigh;
    	  	bull2Price = myFhigh;
    	  	bull2BaseBar = myGlow;
    	  	bull2BasePrice = myHlow;
    	  	bull2CopyBar = myEhigh;
    	  	bull2CopyPrice = myFhigh;
    	  	bull2EndBar = theLocation;
    	  	bull2EndPrice = myHlow;
    	  	bull2Triggered = false;
    	  	bull2Cancelled = false;
    	  	bull2Label = BullLabel(myFhigh);
			}
        	if ((tfive == 2 ) && (arrow == 1))
        	{
        	  	bull3Bar = myEhigh;
    	  	bull3Price = myFhigh;
    	  	bull3BaseBar = myGlow;
    	  	bull3BasePrice = myHlow;
    	  	bull3CopyBar = myEhigh;
    	  	bull3CopyPrice = myFhigh;
    	  	bull3EndBar = theLocation;
    	  	bull3EndPrice = myHlow;
    	  	bull3Triggered = false;
    	  	bull3Cancelled = false;
    	  	bull3Label = BullLabel(myFhigh);
			}
        	if ((tfive == 3 ) && (arrow == 1))
        	{
        	   	bull4Bar = myEhigh;
    	  	bull4Price = myFhigh;
    	  	bull4BaseBar = myGlow;
    	  	bull4BasePrice = myHlow;
    	  	bull4CopyBar = myEhigh;
    	  	bull4CopyPrice = myFhigh;
    	  	bull4EndBar = theLocation;
    	  	bull4EndPrice = myHlow;
    	  	bull4Triggered = false;
    	  	bull4Cancelled = false;
    	  	bull4Label = BullLabel(myFhigh);
			}
		if ((tfive == 4 ) && (arrow == 1))
			{
    	  	bull5Bar = myEhigh;
    	  	bull5Price = myFhigh;
    	  	bull5BaseBar = myGlow;
    	  	bull5BasePrice = myHlow;
    	  	bull5CopyBar = myEhigh;
    	  	bull5CopyPrice = myFhigh;
    	  	bull5EndBar = theLocation;
    	  	bull5EndPrice = myHlow;
    	  	bull5Triggered = false;
    	  	bull5Cancelled = false;
    	  	bull5Label = BullLabel(myFhigh);
			}
        	// Counts rise only on the fill cases; after a shift the table is still full, so the
        	// count stays at 5.
        	if ((tfive < 5 ) && (arrow == 1))
        	{
        	  	bullCount = bullCount + 1;
			}
        	if ((tfive < 5 ) && (arrow == -1))
        	{
        	  	bearCount = bearCount + 1;
			}
        }

        /// <summary>
        /// Plays one sound for a trigger or exit. With the voice off, the tone plays for All, for
        /// POnly when primary is true, and for MPOnly whatever primary is. A male or female voice
        /// setting plays its file whatever the sounds setting is. Any other voice value plays
        /// nothing.
        /// </summary>
        private void PlaySignalSound(bool primary, VSound sounds, VVoice vo, string toneFile, string maleFile, string femaleFile)
        {
            if (vo == VVoice.Off)
            {
                if (sounds == VSound.All || (primary && sounds == VSound.POnly) || sounds == VSound.MPOnly)
                {
                    m_PyramidsPRO.Alert_playSound(toneFile);
                }
            }
            else if (vo == VVoice.Male)
            {
                m_PyramidsPRO.Alert_playSound(maleFile);
            }
            else if (vo == VVoice.Female)
            {
                m_PyramidsPRO.Alert_playSound(femaleFile);
            }
        }

        /// <summary>
        /// Removes the three lines that DrawPatternLines tagged for this bar and prefix, then
        /// clears both pending prices.
        /// </summary>
        private void RemovePatternLines(int bar, string prefix)
        {
            m_PyramidsPRO.removeLine(Convert.ToString(bar) + prefix + "R");
            m_PyramidsPRO.removeLine(Convert.ToString(bar) + prefix + "L");
            m_PyramidsPRO.removeLine(Convert.ToString(bar) + prefix + "B");
            pendingHigh = double.NaN;
            pendingLow = double.NaN;
        }

        /// <summary>
        /// Draws the three sides of a pattern triangle, each tagged with the bar number, the prefix
        /// and R, L or B so it can be removed later. Bar numbers become offsets from lastBar; with
        /// lastBar 200, bar 190 is drawn at offset -10.
        /// </summary>
        private void DrawPatternLines(int bar, double price, int baseBar, double basePrice, int endBar, double endPrice, Color color, string prefix)
        {
            m_PyramidsPRO.drawLineRelative(bar - lastBar, price, baseBar - lastBar, basePrice, SIGNALID, 2, color, Convert.ToString(bar) + prefix + "R");
            m_PyramidsPRO.drawLineRelative(bar - lastBar, price, endBar - lastBar, endPrice, SIGNALID, 2, color, Convert.ToString(bar) + prefix + "L");
            m_PyramidsPRO.drawLineRelative(baseBar - lastBar, basePrice, endBar - lastBar, endPrice, SIGNALID, 2, color, Convert.ToString(bar) + prefix + "B");
        }

        /// <summary>
        /// Marks a triggered bearish pattern. The optional shape goes theTicks below the trigger
        /// low and the label theTicks above the base high. The host is told whether it is a "P" or
        /// "MP" signal, keyed by the bar's LSBR tag.
        /// </summary>
        private void DrawBearMarks(int bar, double price, double basePrice, string label, double theTicks, int textFontSize)
        {
            if (signalOnTop)
            {
                m_PyramidsPRO.drawShapeRelative(bar - lastBar, price - theTicks, 64, BEAR_SHAPE_URL, bearColor, 130, Convert.ToString(bar) + "PTPC");
            }
            // An empty label skips the text but still records the pattern with the host.
            if (label != "")
            {
                m_PyramidsPRO.drawTextRelative(bar - lastBar, basePrice + theTicks, label, textColor, warnColor, 197, null, textFontSize, Convert.ToString(bar) + "LSBT");
            }
            m_PyramidsPRO.SetPattern(bar - lastBar, (label == "MP" ? ArtSignalType.BearMP : ArtSignalType.BearP), Convert.ToString(bar) + "LSBR", basePrice);
        }

        /// <summary>
        /// Bullish mirror of DrawBearMarks: shape theTicks above the trigger high, label theTicks
        /// below the base low, and the host record keyed by the HSBR tag.
        /// </summary>
        private void DrawBullMarks(int bar, double price, double basePrice, string label, double theTicks, int textFontSize)
        {
            if (signalOnTop)
            {
                m_PyramidsPRO.drawShapeRelative(bar - lastBar, price + theTicks, 8, BULL_SHAPE_URL, bullColor, 18, Convert.ToString(bar) + "PTPC");
            }
            if (label != "")
            {
                m_PyramidsPRO.drawTextRelative(bar - lastBar, basePrice - theTicks, label, textColor, warnColor, 133, null, textFontSize, Convert.ToString(bar) + "HSBT");
            }
            m_PyramidsPRO.SetPattern(bar - lastBar, (label == "MP" ? ArtSignalType.BullMP : ArtSignalType.BullP), Convert.ToString(bar) + "HSBR", basePrice);
        }

        /// <summary>
        /// Processes one update of the chart. Each call sets the colors, computes the mark spacing
        /// and runs the pivot checks if the bar number changed. Then it stores new patterns,
        /// cancels or triggers the stored ones, checks the exit alerts and colors the bar.
        /// currentBar must grow by one per new bar for the three-bars-back pivot logic and the
        /// stored bar numbers to line up.
        /// </summary>
        internal void ProcessBars(int currentBar, int rangeBars, bool _signalOnTop, bool _showCaution, int minPivotCount,
        						VSound sounds, VVoice vo, Color _signalColor, Color _bullColor, Color _bearColor,
        						Color _textColor, Color _warnColor, bool barColorSet, Color _profitColor, int textFontSize)
        {
            // Each debugTag assignment stores a numeric step marker on the host as the method
            // advances.
            m_PyramidsPRO.debugTag = 4.00;
			signalColor = _signalColor;
			bullColor = _bullColor;
			bearColor = _bearColor;
			textColor = _textColor;
			warnColor = _warnColor;
			offset = 0;
			signalOnTop = _signalOnTop;

			// Computes the high and low over the current bar and earlier bars; the loop takes
			// offsets 0 down to -(rangeBars-2), so rangeBars-1 bars in all. With rangeBars 1 or
			// less the loop does not run and only the current bar counts.
			double rangeHigh = m_PyramidsPRO.high();
			double rangeLow = m_PyramidsPRO.low();
			for (int back = 0; back > -(rangeBars - 1); back--)
			{
				rangeHigh = System.Math.Max(rangeHigh, m_PyramidsPRO.high(back));
				rangeLow = System.Math.Min(rangeLow, m_PyramidsPRO.low(back));
			}
			// Spacing used to place marks clear of the bars. A high of 105 and a low of 100 give a
			// spacing of 0.5.
			double theTicks = (rangeHigh - rangeLow) * 0.1;

					m_PyramidsPRO.debugTag = 5.00;
			bear_Alerted = false;
			// Set to false and never changed here, so the extra check on the other side of the bar
			// inside each pivot test always passes.
			bool strictPivot = false;
			bool plotBear = false;
			bool plotBull = false;
			int lowPivot = 0;
			int highPivot = 0;

			// New-bar block: pivot detection runs once per bar number. Repeated calls for the same
			// bar skip it and go straight to the cancel and trigger checks.
			if (lastBar != currentBar)
			{
				lastBar = currentBar;

				m_PyramidsPRO.debugTag = 6.00;
	            int index = 0;

	            // Walks back over a run of equal lows before bar -3, so the left-side comparisons
	            // use the bars before the flat run. Example: if low(-3) equals low(-4) and
	            // low(-5), index ends at 2.
	            while (m_PyramidsPRO.low(-3-index) == m_PyramidsPRO.low(-4-index))
	            {
					index++;
				}
				// Eight price comparisons around bar -3. A comparison that fits a peak at -3 adds
				// to upper1: rising before it, or falling after it. Otherwise lower1 is
				// incremented unless the equality test holds. Example: lows 10, 9, 8, 9, 10 with
				// highs 12, 11, 10, 11, 12 give lower1 8 and upper1 0.
				int upper1=0, lower1=0;
			    if (m_PyramidsPRO.high(-5-index) < m_PyramidsPRO.high(-4-index)) { upper1++;} else { if (m_PyramidsPRO.high(-5-index) != m_PyramidsPRO.high(-4-index)) {lower1++;} }
                if (m_PyramidsPRO.high(-4-index) < m_PyramidsPRO.high(-3-index)) { upper1++; } else { if (m_PyramidsPRO.high(-4-index) != m_PyramidsPRO.high(-3)) { lower1++; } }
                if (m_PyramidsPRO.high(-3) > m_PyramidsPRO.high(-2)) { upper1++; } else { if (m_PyramidsPRO.high(-3) != m_PyramidsPRO.high(-2)) { lower1++;} }
                if (m_PyramidsPRO.high(-2) > m_PyramidsPRO.high(-1)) { upper1++; } else { if (m_PyramidsPRO.high(-2) != m_PyramidsPRO.high(-1)) { lower1++; } }
                if (m_PyramidsPRO.low(-5-index) < m_PyramidsPRO.low(-4-index)) { upper1++; } else { if (m_PyramidsPRO.low(-5-index) != m_PyramidsPRO.low(-4-index)) {lower1++; } }
                if (m_PyramidsPRO.low(-4-index) < m_PyramidsPRO.low(-3-index)) { upper1++; } else { if (m_PyramidsPRO.low(-4-index) != m_PyramidsPRO.low(-3)) { lower1++;} }
                if (m_PyramidsPRO.low(-3) > m_PyramidsPRO.low(-2)) { upper1++; } else { if (m_PyramidsPRO.low(-3) != m_PyramidsPRO.low(-2)) { lower1++; } }
                if (m_PyramidsPRO.low(-2) > m_PyramidsPRO.low(-1)) { upper1++; } else { if (m_PyramidsPRO.low(-2) != m_PyramidsPRO.low(-1)) { lower1++; } }


				m_PyramidsPRO.debugTag = 7.00;
	            Negative1_Sig = false;
	            // Bar -3 holds the lowest low of the pattern
	            if (lastBar >= 5 && m_PyramidsPRO.low(-5-index) >= m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-4-index) > m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-2) > m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-1) > m_PyramidsPRO.low(-3))
	            {
					if ( ! strictPivot || (m_PyramidsPRO.high(-5-index) > m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-4-index) > m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-1) > m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-2) > m_PyramidsPRO.high(-3)))
	            	{
	            		Negative1_Sig = true;
	            	}
	            }

				m_PyramidsPRO.debugTag = 8.00;
	            // If the previous pivot was a low and this candidate low is higher than it, the
	            // candidate is rejected. Only a lower or equal low can follow an unanswered pivot
	            // low.
	            if (prevPivotLowBar > prevPivotHighBar && m_PyramidsPRO.low(-3) > prevPivotLow)
	            {
	            	Negative1_Sig = false;
				}

				// Confirms a pivot low when enough of the eight comparisons point to a trough;
				// minPivotCount sets how many. The pivot is dated three bars back, and tracking of
				// the highest high since it starts from bar -1.
				if (lastBar >= 5 && lower1 >= minPivotCount && Negative1_Sig)
				{
					if (_showCaution)
					{
	              m_PyramidsPRO.drawShapeRelative( -3, m_PyramidsPRO.low(-3) - offset*2, 1, BULL_SHAPE_URL, bearColor, 2, Convert.ToString(lastBar) + "PTPC") ;
					}
	              lowPivot = 1;
	              pivotLow = m_PyramidsPRO.low(-3);
	              pivotLowBar = lastBar - 3;
	              highAfterPivotLow = m_PyramidsPRO.high(-1);
	              lowestLow = m_PyramidsPRO.low(-3);
		        }

					m_PyramidsPRO.debugTag = 9.00;
	            // The high-pivot counts are recomputed with their own flat-run skip over equal
	            // highs.
	            if (lastBar > 5)
	            {
					index = 0;

	            while (m_PyramidsPRO.high(-3-index) == m_PyramidsPRO.high(-4-index))
	            {
					index++;
				}
				upper1=0; lower1=0;
			    if (m_PyramidsPRO.high(-5-index) < m_PyramidsPRO.high(-4-index)) { upper1++;} else { if (m_PyramidsPRO.high(-5-index) != m_PyramidsPRO.high(-4-index)) {lower1++;} }
                if (m_PyramidsPRO.high(-4-index) < m_PyramidsPRO.high(-3-index)) { upper1++; } else { if (m_PyramidsPRO.high(-4-index) != m_PyramidsPRO.high(-3)) { lower1++; } }
                if (m_PyramidsPRO.high(-3) > m_PyramidsPRO.high(-2)) { upper1++; } else { if (m_PyramidsPRO.high(-3) != m_PyramidsPRO.high(-2)) { lower1++;} }
                if (m_PyramidsPRO.high(-2) > m_PyramidsPRO.high(-1)) { upper1++; } else { if (m_PyramidsPRO.high(-2) != m_PyramidsPRO.high(-1)) { lower1++; } }
                if (m_PyramidsPRO.low(-5-index) < m_PyramidsPRO.low(-4-index)) { upper1++; } else { if (m_PyramidsPRO.low(-5-index) != m_PyramidsPRO.low(-4-index)) {lower1++; } }
                if (m_PyramidsPRO.low(-4-index) < m_PyramidsPRO.low(-3-index)) { upper1++; } else { if (m_PyramidsPRO.low(-4-index) != m_PyramidsPRO.low(-3)) { lower1++;} }
                if (m_PyramidsPRO.low(-3) > m_PyramidsPRO.low(-2)) { upper1++; } else { if (m_PyramidsPRO.low(-3) != m_PyramidsPRO.low(-2)) { lower1++; } }
                if (m_PyramidsPRO.low(-2) > m_PyramidsPRO.low(-1)) { upper1++; } else { if (m_PyramidsPRO.low(-2) != m_PyramidsPRO.low(-1)) { lower1++; } }

	            }
					m_PyramidsPRO.debugTag = 10.00;
	            Pink_Caution_Bar = false;
	            // Bar -3 holds the highest high of the pattern
	            if (lastBar >= 5 && m_PyramidsPRO.high(-5-index) <= m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-4-index) < m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-2) < m_PyramidsPRO.high(-3) && m_PyramidsPRO.high(-1) < m_PyramidsPRO.high(-3))
	            {
					if ( ! strictPivot || (m_PyramidsPRO.low(-5-index) < m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-4-index) < m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-1) < m_PyramidsPRO.low(-3) && m_PyramidsPRO.low(-2) < m_PyramidsPRO.low(-3)))
	            	{
	            	Pink_Caution_Bar = true;
	            	}
	            }
					m_PyramidsPRO.debugTag = 11.00;
				// A candidate high lower than a preceding unanswered pivot high is rejected.
				if (prevPivotHighBar > prevPivotLowBar && m_PyramidsPRO.high(-3) < prevPivotHigh)
	            {
	            	Pink_Caution_Bar = false;
	            }

				// Confirms a pivot high when upper1 reaches minPivotCount and starts the tracking
				// of the lowest low since it.
				if (lastBar >= 5 && upper1 >= minPivotCount && Pink_Caution_Bar)
				{
					if (_showCaution)
					{
	              m_PyramidsPRO.drawShapeRelative( -3, m_PyramidsPRO.high(-3) + offset*2, 1, BULL_SHAPE_URL, bullColor, 2, Convert.ToString(lastBar) + "PTPC") ;
					}
	              highPivot = 1;
	              pivotHigh = m_PyramidsPRO.high(-3);
	              pivotHighBar = lastBar - 3;
	              lowAfterPivotHigh = m_PyramidsPRO.low(-1);
	              highestHigh = m_PyramidsPRO.high(-3);
		        }
		    }

					m_PyramidsPRO.debugTag = 12.00;
	            // Runs on every call, so the extreme since the last pivot also takes in bar -1 on
	            // calls that skip detection.
	            highAfterPivotLow = System.Math.Max(highAfterPivotLow, m_PyramidsPRO.high(-1));
	            lowAfterPivotHigh = System.Math.Min(lowAfterPivotHigh, m_PyramidsPRO.low(-1));

					m_PyramidsPRO.debugTag = 13.00;
	            // A bearish pattern needs a new pivot high found on this pass that is lower than
	            // the previous pivot high. It must also be at least the highest high since the
	            // last pivot low. The previous high and the new high must each lie more than one
	            // bar from the previous pivot low, so pivots alternate high, low, high.
	            if (highPivot == 1 && prevPivotHigh > pivotHigh && prevPivotHighBar < prevPivotLowBar - 1 && pivotHigh >= highAfterPivotLow && pivotHigh >= highestHigh && pivotHighBar > prevPivotLowBar + 1)
	            {
	            	plotBear = true;
	            }

					m_PyramidsPRO.debugTag = 14.00;
	            // Bullish mirror: a new pivot low above the previous pivot low, no higher than the
	            // lowest low since the last pivot high, with the same spacing from that pivot
	            // high.
	            if (lowPivot == 1 && prevPivotLow < pivotLow && prevPivotLowBar < prevPivotHighBar - 1 && pivotLow <= lowAfterPivotHigh && pivotLowBar > prevPivotHighBar + 1)
	            {
	            	plotBull = true;
	            }

					m_PyramidsPRO.debugTag = 15.00;
	            int anchorBar, offsetBar;
	            // Looks for the anchor of the triangle's base. The scan starts the bar before the
	            // pivot low and steps back while highs stay below the new pivot high. It stops at
	            // the first bar reaching that price or at the previous pivot high, and the
	            // resulting offset is turned back into an absolute bar.
	            if (plotBear)
	            {
	            	anchorBar = prevPivotHighBar - lastBar;
	            	offsetBar = pivotLowBar - 1 - lastBar;
	            	while (offsetBar > anchorBar && m_PyramidsPRO.high(offsetBar) < pivotHigh)
	            	{
	            		offsetBar--;
	            	}
	            	anchorBar = lastBar + offsetBar;
					m_PyramidsPRO.debugTag = 16.00;
	            	// Draws the pending triangle in signalColor. StorePattern then records the
	            	// pivot low as the trigger and the new high as the cancel level. When
	            	// bearCount is already 5, the oldest bearish pattern is pushed out.
	            	DrawPatternLines(pivotLowBar, pivotLow, anchorBar, pivotHigh, lastBar - 3, pivotHigh, signalColor, "LSB");
					m_PyramidsPRO.debugTag = 17.00;
	            	StorePattern(pivotLowBar, pivotLow, lastBar - 3, pivotHigh, -1, bearCount, anchorBar);
	            	pendingHigh = pivotHigh;
	            	pendingLow = pivotLow;
	            	// Records the unconfirmed pattern with the host, choosing the signal type by
	            	// comparing the two pivot prices.
	            	m_PyramidsPRO.SetPattern(pivotLowBar - lastBar, (pivotLow > pivotHigh ? ArtSignalType.BullUnconfirmed : ArtSignalType.BearUnconfirmed), Convert.ToString(pivotLowBar) + "LSBR", pivotHigh);
	            }

					m_PyramidsPRO.debugTag = 18.00;
	            // Bullish anchor scan: steps back from the pivot-high bar while lows stay above
	            // the new pivot low, no further than the previous pivot low.
	            if (plotBull)
	            {
	            	anchorBar = prevPivotLowBar - lastBar;
	            	offsetBar = pivotHighBar - lastBar;
	            	while (offsetBar > anchorBar && m_PyramidsPRO.low(offsetBar) > pivotLow)
	            	{
	            		offsetBar--;
	            	}
	            	anchorBar = lastBar + offsetBar;
					m_PyramidsPRO.debugTag = 19.00;
	            	DrawPatternLines(pivotHighBar, pivotHigh, anchorBar, pivotLow, lastBar - 3, pivotLow, signalColor, "HSB");
					m_PyramidsPRO.debugTag = 20.00;
	            	// Records the pivot high as the bullish trigger and the new pivot low as the
	            	// cancel level.
	            	StorePattern(pivotHighBar, pivotHigh, lastBar - 3, pivotLow, 1, bullCount, anchorBar);
	            	pendingHigh = pivotHigh;
	            	pendingLow = pivotLow;
	            	m_PyramidsPRO.SetPattern(pivotHighBar - lastBar, (pivotLow < pivotHigh ? ArtSignalType.BullUnconfirmed : ArtSignalType.BearUnconfirmed), Convert.ToString(pivotHighBar) + "HSBR", pivotLow);
	            }

					m_PyramidsPRO.debugTag = 21.00;
	            // Bearish patterns
	            for (int slot = 1; slot <= bearCount; slot++)
	            {
	                // A bearish pattern is cancelled when the current or previous bar rises above
	                // its base high, provided it has not already triggered or been cancelled.
	                if (slot==5  && (m_PyramidsPRO.high() > bear5BasePrice || m_PyramidsPRO.high(-1) > bear5BasePrice))
	                {
	            		if ( ! bear5Cancelled && ! bear5Triggered)
	            		{
	                    bear5Cancelled = true;
					m_PyramidsPRO.debugTag = 22.00;
	                    RemovePatternLines(bear5Bar, "LSB");
	            		}
	                }

	                if (slot==4  && (m_PyramidsPRO.high() > bear4BasePrice || m_PyramidsPRO.high(-1) > bear4BasePrice))
	                {
	            		if ( ! bear4Cancelled && ! bear4Triggered)
	            		{
					m_PyramidsPRO.debugTag = 23.00;
	                    bear4Cancelled = true;
	                    RemovePatternLines(bear4Bar, "LSB");
	            		}
	                }

					m_PyramidsPRO.debugTag = 24.00;
	                if (slot==3 && (m_PyramidsPRO.high() > bear3BasePrice || m_PyramidsPRO.high(-1) > bear3BasePrice))
	                {
	                    if ( ! bear3Cancelled && ! bear3Triggered)
	                    {
	                    bear3Cancelled = true;
	                    RemovePatternLines(bear3Bar, "LSB");
	                    }
	                }

					m_PyramidsPRO.debugTag = 25.00;
	                if (slot==2 && (m_PyramidsPRO.high() > bear2BasePrice || m_PyramidsPRO.high(-1) > bear2BasePrice))
	                {
	            		if ( ! bear2Cancelled && ! bear2Triggered)
	            		{
	                    bear2Cancelled = true;
	                    RemovePatternLines(bear2Bar, "LSB");
	            		}
	                }

	                if (slot==1 && (m_PyramidsPRO.high() > bear1BasePrice || m_PyramidsPRO.high(-1) > bear1BasePrice))
	                {
	            		if ( ! bear1Cancelled && ! bear1Triggered)
	            		{
	                    bear1Cancelled = true;
	                    RemovePatternLines(bear1Bar, "LSB");
	            		}
	                }

					m_PyramidsPRO.debugTag = 26.00;

	                // A bearish pattern triggers when the current or previous bar trades below its
	                // pivot low. Only a "P" label moves the direction state; both labels alert,
	                // redraw the triangle in bearColor and add the marks. Example: pivot low 98
	                // and base 103 set bull_Trigger 98 and bull_Stop 103.
	                if (slot==5  && (m_PyramidsPRO.low() < bear5Price || m_PyramidsPRO.low(-1) < bear5Price))
	                {
	            		if ( ! bear5Cancelled && ! bear5Triggered)
	            		{
	                    bear5Triggered = true;
	                    if (bear5Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                        lastBearLevel = bear5BasePrice;
	                        lastDirection = -1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bearish Pyramid Trading Point now");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    // The trigger fields are shared with the bullish side; a bearish trigger
	                    // leaves bull_Trigger below bull_Stop.
	                    bull_Trigger = bear5Price;
	                    bull_Stop = bear5BasePrice;
					m_PyramidsPRO.debugTag = 27.00;
	                    DrawPatternLines(bear5Bar, bear5Price, bear5BaseBar, bear5BasePrice, bear5EndBar, bear5EndPrice, bearColor, "LSB");
	                    DrawBearMarks(bear5Bar, bear5Price, bear5BasePrice, bear5Label, theTicks, textFontSize);
	                    }
	                }

					m_PyramidsPRO.debugTag = 28.00;
	                if (slot==4  && (m_PyramidsPRO.low() < bear4Price || m_PyramidsPRO.low(-1) < bear4Price))
	                {
	            		if ( ! bear4Cancelled && ! bear4Triggered)
	            		{
	                    bear4Triggered = true;
	                    if (bear4Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                        lastBearLevel = bear4BasePrice;
	                        lastDirection = -1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bearish Pyramid Trading Point now");
					m_PyramidsPRO.debugTag = 29.00;
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bear4Price;
	                    bull_Stop = bear4BasePrice;
	                    DrawPatternLines(bear4Bar, bear4Price, bear4BaseBar, bear4BasePrice, bear4EndBar, bear4EndPrice, bearColor, "LSB");
	                    DrawBearMarks(bear4Bar, bear4Price, bear4BasePrice, bear4Label, theTicks, textFontSize);
	                    }
	                }

					m_PyramidsPRO.debugTag = 30.00;
	                if (slot==3 && (m_PyramidsPRO.low() < bear3Price || m_PyramidsPRO.low(-1) < bear3Price))
	                {
	            		if ( ! bear3Cancelled && ! bear3Triggered)
	            		{
	                    bear3Triggered = true;
	                    if (bear3Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                        lastBearLevel = bear3BasePrice;
	                        lastDirection = -1;
						m_PyramidsPRO.debugTag = 31.00;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bearish Pyramid Trading Point now");
				m_PyramidsPRO.debugTag = 32.00;
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bear3Price;
	                    bull_Stop = bear3BasePrice;
	                    DrawPatternLines(bear3Bar, bear3Price, bear3BaseBar, bear3BasePrice, bear3EndBar, bear3EndPrice, bearColor, "LSB");
						m_PyramidsPRO.debugTag = 33.00;
	                    DrawBearMarks(bear3Bar, bear3Price, bear3BasePrice, bear3Label, theTicks, textFontSize);
				m_PyramidsPRO.debugTag = 34.00;
	            		}
	                }

					m_PyramidsPRO.debugTag = 35.00;
	                if (slot==2  && (m_PyramidsPRO.low() < bear2Price || m_PyramidsPRO.low(-1) < bear2Price))
	                {
	            		if ( ! bear2Cancelled && ! bear2Triggered)
	            		{
	                    bear2Triggered = true;
	                    if (bear2Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                        lastBearLevel = bear2BasePrice;
	                        lastDirection = -1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bearish Pyramid Trading Point");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bear2Price;
	                    bull_Stop = bear2BasePrice;
					m_PyramidsPRO.debugTag = 36.00;
	                    DrawPatternLines(bear2Bar, bear2Price, bear2BaseBar, bear2BasePrice, bear2EndBar, bear2EndPrice, bearColor, "LSB");
	                    DrawBearMarks(bear2Bar, bear2Price, bear2BasePrice, bear2Label, theTicks, textFontSize);
	                    }
	                }

					m_PyramidsPRO.debugTag = 37.00;
	                if (slot==1  && (m_PyramidsPRO.low() < bear1Price || m_PyramidsPRO.low(-1) < bear1Price))
	                {
	            		if ( ! bear1Cancelled && ! bear1Triggered)
	            		{
	                    bear1Triggered = true;
	                    if (bear1Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                        lastBearLevel = bear1BasePrice;
	                        lastDirection = -1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BearPTP.wav", "W_BearPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bearish Pyramid Trading Point");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bear1Price;
	                    bull_Stop = bear1BasePrice;
					m_PyramidsPRO.debugTag = 38.00;
	                    DrawPatternLines(bear1Bar, bear1Price, bear1BaseBar, bear1BasePrice, bear1EndBar, bear1EndPrice, bearColor, "LSB");
	                    DrawBearMarks(bear1Bar, bear1Price, bear1BasePrice, bear1Label, theTicks, textFontSize);
	                    }
	                }
	            }

					m_PyramidsPRO.debugTag = 39.00;
	            // Bullish patterns
	            for (int slot = 1; slot <= bullCount; slot++)
	            {
	            	if (slot==5 && (m_PyramidsPRO.low() < bull5BasePrice || m_PyramidsPRO.low(-1) < bull5BasePrice))
	            	{
	                	if ( ! bull5Cancelled && ! bull5Triggered)
	                	{
	                    bull5Cancelled = true;
	                    RemovePatternLines(bull5Bar, "HSB");
	                	}
	            	}

	                if (slot==4  && (m_PyramidsPRO.low() < bull4BasePrice || m_PyramidsPRO.low(-1) < bull4BasePrice))
	                {
	            		if ( ! bull4Cancelled && ! bull4Triggered)
	            		{
	                    bull4Cancelled = true;
	                    RemovePatternLines(bull4Bar, "HSB");
	            		}
	                }

	                if (slot==3  && (m_PyramidsPRO.low() < bull3BasePrice || m_PyramidsPRO.low(-1) < bull3BasePrice))
	                {
	            		if ( ! bull3Cancelled && ! bull3Triggered)
	            		{
	                    bull3Cancelled = true;
	                    RemovePatternLines(bull3Bar, "HSB");
	            		}
	                }

	                if (slot==2 && (m_PyramidsPRO.low() < bull2BasePrice || m_PyramidsPRO.low(-1) < bull2BasePrice))
	                {
	            		if ( ! bull2Cancelled && ! bull2Triggered)
	            		{
	                    bull2Cancelled = true;
	                    RemovePatternLines(bull2Bar, "HSB");
	            		}
	                }

	                if (slot==1 && (m_PyramidsPRO.low() < bull1BasePrice || m_PyramidsPRO.low(-1) < bull1BasePrice))
	                {
	            		if ( ! bull1Cancelled && ! bull1Triggered)
	            		{
	                    bull1Cancelled = true;
	                    RemovePatternLines(bull1Bar, "HSB");
	            		}
	                }

	                // On a bullish trigger, a "P" label sets lastBullLevel to the base low, which
	                // BearLabel then uses to label later bearish patterns.
	                if (slot==5 && (m_PyramidsPRO.high() > bull5Price || m_PyramidsPRO.high(-1) > bull5Price))
	                {
	            		if ( ! bull5Cancelled && ! bull5Triggered)
	            		{
	                    bull5Triggered = true;
	                    if (bull5Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                        lastBullLevel = bull5BasePrice;
	                        lastDirection = 1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bullish Pyramid Trading Point");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    // After a bullish trigger bull_Trigger is above bull_Stop. Example: pivot
	                    // high 105 over base low 100.
	                    bull_Trigger = bull5Price;
	                    bull_Stop = bull5BasePrice;
						m_PyramidsPRO.debugTag = 40.00;
	                    DrawPatternLines(bull5Bar, bull5Price, bull5BaseBar, bull5BasePrice, bull5EndBar, bull5EndPrice, bullColor, "HSB");
	                    DrawBullMarks(bull5Bar, bull5Price, bull5BasePrice, bull5Label, theTicks, textFontSize);
						m_PyramidsPRO.debugTag = 41.00;
	                    }
	                }

	                if (slot==4  && (m_PyramidsPRO.high() > bull4Price || m_PyramidsPRO.high(-1) > bull4Price))
	                {
	            		if ( ! bull4Cancelled && ! bull4Triggered)
	            		{
							m_PyramidsPRO.debugTag = 42.00;
	                    bull4Triggered = true;
	                    if (bull4Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                        lastBullLevel = bull4BasePrice;
	                        lastDirection = 1;
						m_PyramidsPRO.debugTag = 43.00;
	                    }
	                    else
	                    {
						m_PyramidsPRO.debugTag = 44.00;
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bullish Pyramid Trading Point");
						m_PyramidsPRO.debugTag = 45.00;
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bull4Price;
	                    bull_Stop = bull4BasePrice;
	                    DrawPatternLines(bull4Bar, bull4Price, bull4BaseBar, bull4BasePrice, bull4EndBar, bull4EndPrice, bullColor, "HSB");
	                    DrawBullMarks(bull4Bar, bull4Price, bull4BasePrice, bull4Label, theTicks, textFontSize);
						m_PyramidsPRO.debugTag = 46.00;
		                }
	                }

	                if (slot==3 && (m_PyramidsPRO.high() > bull3Price || m_PyramidsPRO.high(-1) > bull3Price))
	                {
	            		if ( ! bull3Cancelled && ! bull3Triggered)
	            		{
							m_PyramidsPRO.debugTag = 47.00;
	                    bull3Triggered = true;
	                    if (bull3Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                        lastBullLevel = bull3BasePrice;
	                        lastDirection = 1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bullish Pyramid Trading Point");
					m_PyramidsPRO.debugTag = 48.00;
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bull3Price;
	                    bull_Stop = bull3BasePrice;
	                    DrawPatternLines(bull3Bar, bull3Price, bull3BaseBar, bull3BasePrice, bull3EndBar, bull3EndPrice, bullColor, "HSB");
	                    DrawBullMarks(bull3Bar, bull3Price, bull3BasePrice, bull3Label, theTicks, textFontSize);
	                    }
	                }

					m_PyramidsPRO.debugTag = 49.00;
	                if (slot==2 && (m_PyramidsPRO.high() > bull2Price || m_PyramidsPRO.high(-1) > bull2Price))
	                {
	            		if ( ! bull2Cancelled && ! bull2Triggered)
	            		{
	                    bull2Triggered = true;
	                    if (bull2Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                        lastBullLevel = bull2BasePrice;
	                        lastDirection = 1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bullish Pyramid Trading Point");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bull2Price;
	                    bull_Stop = bull2BasePrice;
					m_PyramidsPRO.debugTag = 50.00;
	                    DrawPatternLines(bull2Bar, bull2Price, bull2BaseBar, bull2BasePrice, bull2EndBar, bull2EndPrice, bullColor, "HSB");
	                    DrawBullMarks(bull2Bar, bull2Price, bull2BasePrice, bull2Label, theTicks, textFontSize);
	                    }
	                }

					m_PyramidsPRO.debugTag = 51.00;
	                if (slot==1  && (m_PyramidsPRO.high() > bull1Price || m_PyramidsPRO.high(-1) > bull1Price))
	                {
	            		if ( ! bull1Cancelled && ! bull1Triggered)
	            		{
	                    bull1Triggered = true;
	                    if (bull1Label == "P")
	                    {
	                        PlaySignalSound(true, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                        lastBullLevel = bull1BasePrice;
	                        lastDirection = 1;
	                    }
	                    else
	                    {
	                        PlaySignalSound(false, sounds, vo, "new1.wav", "BullPTP.wav", "W_BullPTP.wav");
	                    }
	                    m_PyramidsPRO.Alert_addToList("Confirm Bullish Pyramid Trading Point");
	                    bull_Alerted = false;
	                    bear_Alerted = true;
	                    bull_Trigger = bull1Price;
	                    bull_Stop = bull1BasePrice;
					m_PyramidsPRO.debugTag = 52.00;
	                    DrawPatternLines(bull1Bar, bull1Price, bull1BaseBar, bull1BasePrice, bull1EndBar, bull1EndPrice, bullColor, "HSB");
	                    DrawBullMarks(bull1Bar, bull1Price, bull1BasePrice, bull1Label, theTicks, textFontSize);
	                	}
	                }
					m_PyramidsPRO.debugTag = 53.00;
	            }

					m_PyramidsPRO.debugTag = 54.00;
	        // Runs on every call, and the pivot fields are carried into prev* here. The next
	        // call's lower-high and higher-low tests compare against the pivots as they stand now.
	        lowestLow = System.Math.Min(lowestLow, m_PyramidsPRO.low(-3));
	        highestHigh = System.Math.Max(highestHigh, m_PyramidsPRO.high(-3));
	        prevPivotHigh = pivotHigh;
	        prevPivotHighBar = pivotHighBar;
	        prevPivotLow = pivotLow;
	        prevPivotLowBar = pivotLowBar;

					m_PyramidsPRO.debugTag = 55.00;
	        //Exit alert code
	        if (bull_Trigger > bull_Stop && m_PyramidsPRO.low() < bull_Stop && !bull_Alerted && !bear_Alerted)
	        {
				bull_Alerted = true;
	            PlaySignalSound(true, sounds, vo, "void.wav", "BullPTPVoid.wav", "W_BullPTPVoid.wav");
				m_PyramidsPRO.debugTag = 56.00;
	            m_PyramidsPRO.Alert_addToList("Bullish Pyramid Trading Point Exit");
	        }
	        else if (bull_Trigger < bull_Stop && m_PyramidsPRO.high() > bull_Stop && !bull_Alerted && !bear_Alerted)
	        {
	            bull_Alerted = true;
	            PlaySignalSound(true, sounds, vo, "void.wav", "BearPTPVoid.wav", "W_BearPTPVoid.wav");
				m_PyramidsPRO.debugTag = 57.00;
	            m_PyramidsPRO.Alert_addToList("Bearish Pyramid Trading Point Exit");
	        }

					m_PyramidsPRO.debugTag = 58.00;
            // Rounding price to mintick solves the precision match.  NT sometimes returns 1212.0500000000001; double, others
            //just 1212.05 for the same underlying value.
			roundedTrigger = m_PyramidsPRO.RoundPrice(bull_Trigger);
            roundedStop = m_PyramidsPRO.RoundPrice(bull_Stop);

            // Based on prices and state variables, determine what patterns to color price bars
			if (barColorSet)
			{
	            // The bar takes the bullish color after a bullish trigger and the bearish color
	            // after a bearish one. Equal rounded prices, as before any trigger, leave the bar
	            // color unchanged.
	            if (roundedTrigger > roundedStop)
	            {
		            m_PyramidsPRO.setPriceBarColor(bullColor);
	            }

	            if (roundedTrigger < roundedStop)
	            {
		            m_PyramidsPRO.setPriceBarColor(bearColor);
	            }
			}
					m_PyramidsPRO.debugTag = 59.00;
		}
}
}
