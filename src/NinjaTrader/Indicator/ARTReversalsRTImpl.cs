/*
 * Detects bullish and bearish reversal bars of two kinds, labelled 1B and 2B, from price trend,
 * close location and volume patterns over recent bars. When it finds one it draws a marker and
 * label through the supplied indicator, then follows that bar until price confirms it or voids it.
 * After a confirmation it raises one exit alert when price breaks back through the opposite level.
 * ProcessBar is the only entry point, and all tracking lives in fields that carry over from call
 * to call. Non-intraday data is evaluated on the bar being processed and indexed by a count of
 * date changes. Intraday data evaluates the just-completed bar once per new CurrentBar, using the
 * close-location setup saved at the end of the previous call.
 */
namespace NinjaTrader.Indicator
{
	using NinjaTrader.Indicator;
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Xml.Serialization;

	/// <summary>
	/// Detects Bullish & Bearish Reversal Bars and displays them on chart.
	/// </summary>
	public class ARTReversalsRTImpl
	{
		/// <summary>
		/// Source of every price, volume, open and close value read here, addressed by relative
		/// offsets: 0 or no argument is the bar being processed, and -k is k bars before it. It is
		/// also the sink for shapes, text labels, sounds and alert list entries.
		/// </summary>
		ARTInternalR ind;

		//================= Parameters =====================

		bool flagCheckBoxDrawDots = true;
		/// <summary>
		/// When true, flagged bars get a 1B or 2B text label. When false, the label key for that
		/// bar is cleared instead of drawn.
		/// </summary>
		bool flagCheckBoxDrawNumbers = true;

		/// <summary>
		/// Key of the last text label drawn by the non-intraday detection. Any later bull or bear
		/// detection overwrites it, and the non-intraday void step redraws or clears the label
		/// under whatever key it holds then.
		/// </summary>
		string CBRLabel;
		/// <summary>
		/// The four colors are refreshed from ProcessBar's arguments on every call. Arrow colors
		/// paint markers and labels when a bar is first flagged. Bar colors paint the marker
		/// redrawn when a pending signal is voided.
		/// </summary>
		Color bullArrowColor;
		Color bearArrowColor;
		Color bullBarColor;
		Color bearBarColor;

		//================= Internal Variables =====================

		int Last_msg_dayCount;
		/// <summary>
		/// False when the four volumes before the current examined bar are all equal. In that case
		/// detection uses the pattern tests without volume conditions. It starts true but is
		/// recomputed before every read.
		/// </summary>
		bool volWave = true;
		/// <summary>
		/// Counts how many times the date of Now changed between calls, reaching 1 on the first
		/// call. The non-intraday path uses it as its bar index for drawing keys, for the detection
		/// gate, and for locating a pending signal's bar.
		/// </summary>
		int CBRTotalBars;
		/// <summary>
		/// Index on which detection is skipped. It is stamped with the current index whenever a bar
		/// is flagged or a signal confirmed. The intraday confirm step stamps the next bar's index
		/// instead.
		/// </summary>
		int last_exitMSG_dayCount;
		/// <summary>
		/// Last date seen. MinValue makes the very first call count as a new date.
		/// </summary>
		DateTime CBRHoldDay = DateTime.MinValue;
		/// <summary>
		/// Close-location classification of a bar: bullish when the close is above the high-low
		/// midpoint, or on it with close above open; bearish in the mirror case. Both are false
		/// when the close sits on the midpoint and equals the open.
		/// </summary>
		bool bullishBarSetup;
		bool bearishBarSetup;
		/// <summary>
		/// Copies of the setup flags taken at the start of each intraday pass, before those flags
		/// are cleared. The previous call computed them on the bar that is now -1, so they describe
		/// the bar just completed.
		/// </summary>
		bool lastBullishBarSetup;
		bool lastBearishBarSetup;
		/// <summary>
		/// Kind of the pending bearish signal: -1 for 1B, -2 for 2B, 0 once confirmed. When both
		/// patterns are found on one bar, -2 wins because it is assigned later.
		/// </summary>
		int bearRevSeq;
		/// <summary>
		/// Kind of the pending bullish signal: 1 for 1B, 2 for 2B, 0 after confirmation. The void
		/// step reads it to choose which marker form to redraw.
		/// </summary>
		int bullRevSeq;
		/// <summary>
		/// True while a flagged bullish bar awaits confirmation or void; either outcome clears it.
		/// Intraday detection looks for new bullish bars only while it is false.
		/// </summary>
		bool bullRevActive;
		/// <summary>
		/// Bearish counterpart of bullRevActive, cleared by a bearish confirmation or void.
		/// </summary>
		bool bearRevActive;
		/// <summary>
		/// Trend flags are cleared at the start of each pass. They are set only by the strict
		/// bar-to-bar sequence tests in that pass.
		/// </summary>
		bool threeBarUpTrend;
		bool threeBarDownTrend;
		bool fourBarUpTrend;
		bool fourBarDownTrend;
		/// <summary>
		/// Results of the current pass: Up and Dn for a 1B bull or bear bar, Up2 and Dn2 for a 2B.
		/// All four are cleared at the start of each pass.
		/// </summary>
		bool CBRShortRevUp;
		bool CBRShortRevDn;
		/// <summary>
		/// The 1B flags as they stood at the end of the previous call. A 2B test on the same side
		/// requires the matching flag to be false.
		/// </summary>
		bool lastShortRevUp;
		bool lastShortRevDn;
		bool CBRShortRevUp2;
		bool CBRShortRevDn2;
		/// <summary>
		/// Bullish signal levels. A high or open above prRevUp confirms the signal, and a low below
		/// prRevDn voids it. After confirmation, prRevDn becomes the exit level.
		/// </summary>
		double prRevUp;
		double prRevDn;
		/// <summary>
		/// Bearish signal levels, mirrored. A low or open below prRevDn2 confirms, a high above
		/// prRevUp2 voids, and after confirmation prRevUp2 becomes the exit level.
		/// </summary>
		double prRevUp2;
		double prRevDn2;
		/// <summary>
		/// Index of the flagged bullish bar, used to compute how far back the void step must draw.
		/// The non-intraday path stores CBRTotalBars; the intraday path stores CurrentBar minus
		/// one.
		/// </summary>
		int globLastRevUp;
		/// <summary>
		/// Index of the flagged bearish bar, stored the same way as globLastRevUp.
		/// </summary>
		int globLastRevDn;
		/// <summary>
		/// Formatted text of the most recently stored levels. A null from formatPriceNumber becomes
		/// an empty string through the ?? operator.
		/// </summary>
		string rPriceH = "";
		string rPriceL = "";
		/// <summary>
		/// Level a confirmed signal must break to raise the exit alert. It is NaN until the first
		/// confirmation, and every comparison with NaN is false, so no exit can fire before one is
		/// set.
		/// </summary>
		double exitPrice = double.NaN;
		/// <summary>
		/// Cleared when a signal is confirmed and set when its exit alert fires, so each
		/// confirmation yields at most one exit alert.
		/// </summary>
		bool Rev_Active;
		/// <summary>
		/// Side of the last confirmed signal: 1 for bullish, -1 for bearish, and 0 before any
		/// confirmation, which keeps both exit tests off.
		/// </summary>
		int confirmedDirection;
		/// <summary>
		/// Relative offset from the bar being processed back to the pending signal's bar. For
		/// example, a stored index of 20 against a current index of 23 gives -3.
		/// </summary>
		int revBarOffset;
		double medianPrice;
		/// <summary>
		/// Volume rise flags, set only when volWave holds. priceWaveUpTrend is true when any volume
		/// rose from one bar to the next across the five bars ending at the examined bar;
		/// priceWaveUpTrendPrior looks only at the last four.
		/// </summary>
		bool priceWaveUpTrendPrior;
		bool priceWaveUpTrend;

		//========================== Constructor ================================	
		/// <summary>
		///ARTReversals constructor.
		/// </summary>
		/// <param name="ind">the indicator that supplies bar data and draws on the chart</param>
		public ARTReversalsRTImpl(ARTInternalR ind)
		{
			// Every read and drawing call goes through this reference, so a null here surfaces as
			// an exception on the first ProcessBar call.
			this.ind = ind;
		}
		/// <summary>
		/// Handles one call for the current bar. It checks pending signals for confirmation, void
		/// or exit, looks for new 1B and 2B reversal bars, and then stores this bar's setup for the
		/// next call. State carries over between calls, so calls must follow the bars in order. Run
		/// modes other than Quick and Long only run the final setup step.
		/// </summary>
		internal void ProcessBar(int CurrentBar,
			System.DateTime Now,
			int Bars,
			VBarType barType,
			bool sound,
			VVoice soundVoice,
			VRunMode methodRunMode,
			bool PlotShortR,
			Color CBR_bull_price_col,
			Color CBR_bear_price_col,
			Color CBR_bull_label_col,
			Color CBR_bear_label_col,
			int fontSal) {
			// Refreshed on each call, so a color change by the caller also applies to later
			// redraws of signals flagged earlier.
			bullArrowColor = CBR_bull_price_col;
			bearArrowColor = CBR_bear_price_col;
			bullBarColor = CBR_bull_label_col;
			bearBarColor = CBR_bear_label_col;

			// Counts date changes, not calls. Several calls with the same date leave CBRTotalBars
			// unchanged, and the first call moves it from 0 to 1 because CBRHoldDay starts at
			// MinValue.
			if (Now.Date != CBRHoldDay) {
				CBRTotalBars = CBRTotalBars + 1;
				CBRHoldDay = Now.Date;
			}

			// The range starts from the bar being processed alone.
			double c_high = ind.high();
			double c_low = ind.low();

			// Widens the range over earlier bars: i runs from 0 down to -(Bars - 2). With Bars =
			// 10 that spans offsets 0 to -8, nine bars in all. With Bars of 1 or less the loop
			// does not run and only the current bar counts.
			int i = 0;
			while (i > -(Bars - 1))
			{
				c_high = Math.Max(c_high, ind.high(i));
				c_low = Math.Min(c_low, ind.low(i));
				i--;
			}
			// Spacing unit for every drawing, 20 percent of that range. For example, highs up to
			// 105 and lows down to 100 give an offset of 1.0, so markers sit 2.0 beyond the bar's
			// extreme, labels 3.0, and the extra markers 1.0.
			double offset = ((c_high - c_low) * .2);

			// Non-intraday data evaluates the bar being processed on every call and indexes by
			// CBRTotalBars. Intraday data evaluates the just-completed bar once per new CurrentBar
			// and indexes by CurrentBar.
			if (!ind.IsIntraday())
			{
				// Quick pass for non-intraday data. It clears the per-pass flags, settles any
				// pending signal against this bar, and then looks for new 1B and 2B bars.
				if (methodRunMode == VRunMode.Quick) {
					// Only the confirm step below reads this in the non-intraday path, where it
					// serves as the reference for the flagged bar's offset.
					Last_msg_dayCount = CurrentBar;
					CBRShortRevUp = false;
					CBRShortRevDn = false;
					CBRShortRevUp2 = false;
					CBRShortRevDn2 = false;
					threeBarUpTrend = false;
					threeBarDownTrend = false;
					fourBarUpTrend = false;
					fourBarDownTrend = false;
					priceWaveUpTrendPrior = false;
					priceWaveUpTrend = false;
					// Pending signals are settled before detection runs. A bar that confirms a
					// signal therefore stamps last_exitMSG_dayCount and blocks detection on its
					// own index.
					if (flagCheckBoxDrawDots) {
						// && binds tighter than ||, so both halves of this test require
						// bullRevActive. Clearing bullRevActive here means the void test below
						// cannot also fire on this bar, even if its low is under prRevDn.
						if (ind.high() > prRevUp && bullRevActive || ind.open() > prRevUp && bullRevActive) {
							revBarOffset = globLastRevUp - Last_msg_dayCount;
							bullRevSeq = 0;
							bullRevActive = false;
							// The flagged bar's low becomes the exit level. Clearing Rev_Active
							// arms the one-time exit check further down.
							exitPrice = prRevDn;
							Rev_Active = false;
							// Stamps this index so the detection block below skips it.
							last_exitMSG_dayCount = CBRTotalBars;
							confirmedDirection = 1;
							// With the voice Off, the generic sound plays only when sound is true.
							// Male and Female play their own files regardless of sound.
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("confirm.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BullConfirm.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BullConfirm.wav");
							}
							ind.Alert_addToList("CONFIRM Bullish Reversal Bar on");
						}
						// Bear confirmation mirrors the bull case: a low or open below the flagged
						// bar's low. The flagged high is kept as the exit level.
						if (ind.low() < prRevDn2 && bearRevActive || ind.open() < prRevDn2 && bearRevActive) {
							revBarOffset = globLastRevDn - Last_msg_dayCount;
							bearRevSeq = 0;
							bearRevActive = false;
							exitPrice = prRevUp2;
							Rev_Active = false;
							last_exitMSG_dayCount = CBRTotalBars;
							confirmedDirection = -1;
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("confirm.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BearConfirm.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BearConfirm.wav");
							}
							ind.Alert_addToList("CONFIRM Bearish Reversal Bar on");
						}
						// Void: price trades below the flagged bullish bar's low before
						// confirmation. The bar is found again by offset; flagged at index 20 and
						// now at 23 gives -3. The key CBRTotalBars + revBarOffset is an integer
						// sum, 20 here, so it equals the key written when the bar was flagged.
						if (ind.low() < prRevDn && bullRevActive) {
							bullRevActive = false;
							revBarOffset = globLastRevUp - CBRTotalBars;
							// bullRevSeq selects the 1B or 2B marker form. The label reuses
							// CBRLabel, which holds this bar's key only if no other bar was
							// flagged since.
							if (bullRevSeq == 1) {
								ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BullRC");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.low(revBarOffset) - (3.0 * offset), "1B", bullBarColor, bearBarColor, 421, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
							if (bullRevSeq == 2) {
								ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BullR2C");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.low(revBarOffset) - (3.0 * offset), "2B", bullBarColor, bearBarColor, 421, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
						}
						// Bear void: a high above the flagged bearish bar's high before
						// confirmation. Offset and keys follow the bull case, with -1 and -2
						// selecting the 1B and 2B forms.
						if (ind.high() > prRevUp2 && bearRevActive) {
							bearRevActive = false;
							revBarOffset = globLastRevDn - CBRTotalBars;
							if (bearRevSeq == -1) {
								ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BearRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BearRC");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.high(revBarOffset) + (3.0 * offset), "1B", bullBarColor, bearBarColor, 229, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
							if (bearRevSeq == -2) {
								ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BearRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BearR2C");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.high(revBarOffset) + (3.0 * offset), "2B", bullBarColor, bearBarColor, 229, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
						}
						// Exit check after a confirmation. It fires once, when price breaks
						// exitPrice against the confirmed side, then sets Rev_Active so later bars
						// stay silent until the next confirmation.
						if (!Rev_Active) {
							// Example: a bullish bar flagged with a low of 98 and then confirmed
							// leaves exitPrice at 98. The first later bar with a low under 98
							// raises the exit alert.
							if (confirmedDirection > 0 && ind.low() < exitPrice) {
								Rev_Active = true;
								if (soundVoice == VVoice.Off) {
									if (sound) {
										ind.Alert_playSound("r.void.wav");
									}
								} else if (soundVoice == VVoice.Male) {
									ind.Alert_playSound("BullVoid.wav");
								} else if (soundVoice == VVoice.Female) {
									ind.Alert_playSound("W_BullVoid.wav");
								}
								ind.Alert_addToList("Bullish Reversal Bar Exit");
							}
							if (confirmedDirection < 0 && ind.high() > exitPrice) {
								Rev_Active = true;
								if (soundVoice == VVoice.Off) {
									if (sound) {
										ind.Alert_playSound("r.void.wav");
									}
								} else if (soundVoice == VVoice.Male) {
									ind.Alert_playSound("BearVoid.wav");
								} else if (soundVoice == VVoice.Female) {
									ind.Alert_playSound("W_BearVoid.wav");
								}
								ind.Alert_addToList("Bearish Reversal Bar Exit");
							}
						}
					}
					// Detection gate: requires more than five counted dates and no flag or
					// confirmation already stamped on this index.
					if (CBRTotalBars > 5 && last_exitMSG_dayCount != CBRTotalBars) {
						// Each trend test requires strictly falling highs and lows from bar to
						// bar; any tie fails it. The four-bar down test uses bars -4 to -1, for
						// example highs 14, 13, 12, 11 with lows 10, 9, 8, 7. The three-bar tests
						// use bars -3 to -1, so a four-bar trend always implies the matching
						// three-bar one.
						if (ind.high(-4) > ind.high(-3) && ind.high(-3) > ind.high(-2)
							&& ind.low(-4) > ind.low(-3) && ind.low(-3) > ind.low(-2)
							&& ind.high(-2) > ind.high(-1) && ind.low(-2) > ind.low(-1)) {
							fourBarDownTrend = true;
						}
						if (ind.high(-3) > ind.high(-2) && ind.high(-2) > ind.high(-1)
							&& ind.low(-3) > ind.low(-2) && ind.low(-2) > ind.low(-1)) {
							threeBarDownTrend = true;
						}
						// The up trends mirror the down tests with strictly rising highs and lows.
						if (ind.high(-4) < ind.high(-3) && ind.high(-3) < ind.high(-2)
							&& ind.low(-4) < ind.low(-3) && ind.low(-3) < ind.low(-2)
							&& ind.high(-2) < ind.high(-1) && ind.low(-2) < ind.low(-1)) {
							fourBarUpTrend = true;
						}
						if (ind.high(-3) < ind.high(-2) && ind.high(-2) < ind.high(-1)
							&& ind.low(-3) < ind.low(-2) && ind.low(-2) < ind.low(-1)) {
							threeBarUpTrend = true;
						}
						// Classifies the bar being processed before detection needs it. Example:
						// high 10 and low 8 give a midpoint of 9. A close of 9.5 is bullish, and
						// so is a close of 9 above an open of 8.5. A close of 9 equal to the open
						// sets neither flag.
						medianPrice = (ind.high() + ind.low()) / 2.0;
						bullishBarSetup = false;
						bearishBarSetup = false;
						if (medianPrice < ind.close() || (medianPrice == ind.close() && ind.open() < ind.close())) {
							bullishBarSetup = true;
						}
						if (medianPrice > ind.close() || (medianPrice == ind.close() && ind.open() > ind.close())) {
							bearishBarSetup = true;
						}
						// Volume waves are needed for confirmation of Rev Bar
						if (ind.volume(-4) == ind.volume(-3)
							&& ind.volume(-3) == ind.volume(-2)
							&& ind.volume(-2) == ind.volume(-1)) {
							// Four equal volumes on bars -4 to -1 switch off the volume
							// conditions; any difference keeps them on.
							volWave = false;
						} else {
							volWave = true;
						}
						// Example: volumes 100, 100, 100, 90, 90 on bars -4 to 0 keep volWave on
						// but set neither flag, since no volume rises. A rise between bars -1 and
						// 0 would set both flags; a rise only between -4 and -3 sets just
						// priceWaveUpTrend.
						if (volWave) {
							if (ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)
								|| ind.volume(-1) < ind.volume(0)) {
								priceWaveUpTrend = true;
							}
							if (ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)
								|| ind.volume(-1) < ind.volume(0)) {
								priceWaveUpTrendPrior = true;
							}
						}

						// revLo4 and revHi4 cover bars -1 to -4, and revLo51 and revHi51 cover
						// bars -2 to -5. The loop visits i = -1, -2 and -3 and reads i - 1 and i -
						// 2, which reaches offsets down to -4 and -5.
						double revLo4 = ind.low(-1);
						double revHi4 = ind.high(-1);
						double revLo51 = ind.low(-2);
						double revHi51 = ind.high(-2);
						i = -1;
						while (i >= -3) {
							revLo4 = Math.Min(revLo4, ind.low(i - 1));
							revHi4 = Math.Max(revHi4, ind.high(i - 1));
							revLo51 = Math.Min(revLo51, ind.low(i - 2));
							revHi51 = Math.Max(revHi51, ind.high(i - 2));
							i--;
						}

						// With volume variation, each pattern also requires its volume flag; the
						// else branch runs the same patterns without it. The 2B tests come in one
						// per barType: Conservative requires the four-bar trend and Aggressive the
						// three-bar one.
						if (volWave) {
							// 2B bull: the previous bar's low is under every low of bars -2 to -5,
							// this bar holds at or above that low and closes as a bullish setup,
							// and the previous call flagged no 1B bull.
							if (priceWaveUpTrend
								&& !lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Conservative
								&& fourBarDownTrend) {
								// Marker keys carry the index, so each flagged bar gets its own
								// marker key. The 1B and 2B labels share the key made of the index
								// plus 1B.
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "2B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = CBRTotalBars + "1B";
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (priceWaveUpTrend
								&& !lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Aggressive
								&& threeBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "2B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							// 1B bull: this bar's low undercuts the lowest low of the four bars
							// before it, after a three-bar decline, and the bar closes as a
							// bullish setup. This test does not depend on barType or
							// lastShortRevUp.
							if (priceWaveUpTrendPrior
								&& bullishBarSetup
								&& revLo4 > ind.low()
								&& threeBarDownTrend) // Bullish Reversal Bar
							{
								CBRShortRevUp = true;
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "1B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							// 2B bear mirrors the bull test: the previous bar's high tops bars -2
							// to -5, this bar's high stays at or below it, and the bar closes as a
							// bearish setup.
							if (priceWaveUpTrend
								&& !lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Conservative
								&& fourBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (priceWaveUpTrend
								&& !lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Aggressive
								&& threeBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							// 1B bear: this bar's high exceeds the highest high of the four bars
							// before it, after a three-bar rise, and the bar closes as a bearish
							// setup.
							if (priceWaveUpTrendPrior
								&& bearishBarSetup
								&& revHi4 < ind.high()
								&& threeBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn = true;
								ind.drawShapeRelative(0, ind.high() + (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BearRevC.html", bearArrowColor, 2, (CBRTotalBars + "BearRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
						} else {
							// Equal volumes on the examined bars: the same six patterns run with
							// the volume flags left out.
							if (!lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Conservative
								&& fourBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "2B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (!lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Aggressive
								&& threeBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "2B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (bullishBarSetup && revLo4 > ind.low()
								&& threeBarDownTrend) {
								CBRShortRevUp = true;
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.low() - (3.0 * offset), "1B", bullArrowColor, bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (!lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Conservative
								&& fourBarUpTrend) {
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (!lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Aggressive
								&& threeBarUpTrend) {
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (bearishBarSetup && revHi4 < ind.high()
								&& threeBarUpTrend) {
								CBRShortRevDn = true;
								ind.drawShapeRelative(0, ind.high() + (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BearRevC.html", bearArrowColor, 2, (CBRTotalBars + "BearRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
						} // End Volume Reversals

						// Records what detection found. Where a 1B and a 2B hit the same bar, the
						// 2B blocks run later, so their sequence number and levels win.
						if (CBRShortRevUp) {
							// The extra marker one offset beyond the extreme is drawn only while
							// the confirm and void steps are switched off.
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.low() - offset,
									32,
									"http://www.chart-guide.example/esignal/1BullRevV.html", bullArrowColor, 2, CBRTotalBars + "BullR");
							}
							bullRevSeq = 1;
						}
						if (CBRShortRevUp2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(0, ind.low() - offset, 32, "http://www.chart-guide.example/esignal/2BullRevV.html", bullArrowColor, 2, CBRTotalBars + "BullR2");
							}
							bullRevSeq = 2;
						}
						if (CBRShortRevUp) {
							// 1B levels are the flagged bar's own high and low.
							prRevUp = ind.high();
							prRevDn = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							// Stamping the index blocks further detection on it and records where
							// the void step must look back to.
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevUp = CBRTotalBars;
							bullRevActive = true;
						}
						if (CBRShortRevUp2) {
							prRevUp = ind.high();
							// 2B levels take the lower low of this bar and the previous one; for
							// example, lows of 98 and 97 give a prRevDn of 97.
							prRevDn = Math.Min(ind.low(), ind.low(-1));
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevUp = CBRTotalBars;
							bullRevActive = true;
						}

						if (CBRShortRevDn) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.high() + offset,
									32,
									"http://www.chart-guide.example/esignal/1BearRevV.html",
									bearArrowColor,
									2, CBRTotalBars + "BearR");
							}
							bearRevSeq = -1;
						}
						if (CBRShortRevDn2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.high() + offset,
									32,
									"http://www.chart-guide.example/esignal/2BearRevV.html",
									bearArrowColor,
									2, CBRTotalBars + "BearR2");
							}
							bearRevSeq = -2;
						}
						if (CBRShortRevDn) {
							prRevUp2 = ind.high();
							prRevDn2 = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevDn = CBRTotalBars;
							bearRevActive = true;
						}
						if (CBRShortRevDn2) {
							// 2B bear: the void and exit level is the higher of this bar's high
							// and the previous bar's high.
							prRevUp2 = Math.Max(ind.high(), ind.high(-1));
							prRevDn2 = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevDn = CBRTotalBars;
							bearRevActive = true;
						}
					}
				}

				// Runs the same sequence of steps as the Quick block above. Only one of the two runs
				// because methodRunMode holds a single value.
				if (methodRunMode == VRunMode.Long) {
					// Clears per-pass results so flags left by the previous call cannot leak into
					// this pass.
					Last_msg_dayCount = CurrentBar;
					CBRShortRevUp = false;
					CBRShortRevDn = false;
					CBRShortRevUp2 = false;
					CBRShortRevDn2 = false;
					threeBarUpTrend = false;
					threeBarDownTrend = false;
					fourBarUpTrend = false;
					fourBarDownTrend = false;
					priceWaveUpTrendPrior = false;
					priceWaveUpTrend = false;
					if (flagCheckBoxDrawDots) {
						// Confirmation uses the same rule and stamps as in the Quick pass; only
						// the alert text differs in its ending.
						if (ind.high() > prRevUp && bullRevActive || ind.open() > prRevUp && bullRevActive) {
							revBarOffset = globLastRevUp - Last_msg_dayCount;
							bullRevSeq = 0;
							bullRevActive = false;
							exitPrice = prRevDn;
							Rev_Active = false;
							last_exitMSG_dayCount = CBRTotalBars;
							confirmedDirection = 1;
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("confirm.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BullConfirm.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BullConfirm.wav");
							}
							ind.Alert_addToList("CONFIRM Bullish Reversal Bar");
						}
						if (ind.low() < prRevDn2 && bearRevActive || ind.open() < prRevDn2 && bearRevActive) {
							revBarOffset = globLastRevDn - Last_msg_dayCount;
							bearRevSeq = 0;
							bearRevActive = false;
							exitPrice = prRevUp2;
							Rev_Active = false;
							last_exitMSG_dayCount = CBRTotalBars;
							confirmedDirection = -1;
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("confirm.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BearConfirm.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BearConfirm.wav");
							}
							ind.Alert_addToList("CONFIRM Bearish Reversal Bar");
						}
						// The void step redraws the flagged bar at its offset from CBRTotalBars,
						// using the same keys the detection wrote.
						if (ind.low() < prRevDn && bullRevActive) {
							bullRevActive = false;
							revBarOffset = globLastRevUp - CBRTotalBars;
							if (bullRevSeq == 1) {
								ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BullRC");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.low(revBarOffset) - (3.0 * offset), "1B", bullBarColor, bearBarColor, 421, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
							if (bullRevSeq == 2) {
								ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BullR2C");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.low(revBarOffset) - (3.0 * offset), "2B", bullBarColor, bearBarColor, 421, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
						}
						if (ind.high() > prRevUp2 && bearRevActive) {
							bearRevActive = false;
							revBarOffset = globLastRevDn - CBRTotalBars;
							if (bearRevSeq == -1) {
								ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BearRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BearRC");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.high(revBarOffset) + (3.0 * offset), "1B", bullBarColor, bearBarColor, 229, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
							if (bearRevSeq == -2) {
								ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BearRevC.html", bullBarColor, 2, (CBRTotalBars + revBarOffset) + "BearR2C");
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(revBarOffset, ind.high(revBarOffset) + (3.0 * offset), "2B", bullBarColor, bearBarColor, 229, null, fontSal, CBRLabel);
								} else {
									ind.clearText(CBRLabel);
								}
							}
						}
						// One exit alert per confirmation, gated by Rev_Active as in the Quick
						// pass.
						if (!Rev_Active) {
							if (confirmedDirection > 0 && ind.low() < exitPrice) {
								Rev_Active = true;
								if (soundVoice == VVoice.Off) {
									if (sound) {
										ind.Alert_playSound("r.void.wav");
									}
								} else if (soundVoice == VVoice.Male) {
									ind.Alert_playSound("BullVoid.wav");
								} else if (soundVoice == VVoice.Female) {
									ind.Alert_playSound("W_BullVoid.wav");
								}
								ind.Alert_addToList("Bullish Reversal Bar Exit");
							}
							if (confirmedDirection < 0 && ind.high() > exitPrice) {
								Rev_Active = true;
								if (soundVoice == VVoice.Off) {
									if (sound) {
										ind.Alert_playSound("r.void.wav");
									}
								} else if (soundVoice == VVoice.Male) {
									ind.Alert_playSound("BearVoid.wav");
								} else if (soundVoice == VVoice.Female) {
									ind.Alert_playSound("W_BearVoid.wav");
								}
								ind.Alert_addToList("Bearish Reversal Bar Exit");
							}
						}
					}
					// The gate counts dates through CBRTotalBars, so detection waits for the sixth
					// distinct date.
					if (CBRTotalBars > 5 && last_exitMSG_dayCount != CBRTotalBars) {
						if (ind.high(-4) > ind.high(-3) && ind.high(-3) > ind.high(-2)
							&& ind.low(-4) > ind.low(-3) && ind.low(-3) > ind.low(-2)
							&& ind.high(-2) > ind.high(-1) && ind.low(-2) > ind.low(-1)) {
							fourBarDownTrend = true;
						}
						if (ind.high(-3) > ind.high(-2) && ind.high(-2) > ind.high(-1)
							&& ind.low(-3) > ind.low(-2) && ind.low(-2) > ind.low(-1)) {
							threeBarDownTrend = true;
						}
						if (ind.high(-4) < ind.high(-3) && ind.high(-3) < ind.high(-2)
							&& ind.low(-4) < ind.low(-3) && ind.low(-3) < ind.low(-2)
							&& ind.high(-2) < ind.high(-1) && ind.low(-2) < ind.low(-1)) {
							fourBarUpTrend = true;
						}
						if (ind.high(-3) < ind.high(-2) && ind.high(-2) < ind.high(-1)
							&& ind.low(-3) < ind.low(-2) && ind.low(-2) < ind.low(-1)) {
							threeBarUpTrend = true;
						}
						medianPrice = (ind.high() + ind.low()) / 2.0;
						bullishBarSetup = false;
						bearishBarSetup = false;
						if (medianPrice < ind.close() || (medianPrice == ind.close() && ind.open() < ind.close())) {
							bullishBarSetup = true;
						}
						if (medianPrice > ind.close() || (medianPrice == ind.close() && ind.open() > ind.close())) {
							bearishBarSetup = true;
						}
						// Volume waves are needed for confirmation of
						// Rev Bar
						if (ind.volume(-4) == ind.volume(-3)
							&& ind.volume(-3) == ind.volume(-2)
							&& ind.volume(-2) == ind.volume(-1)) {
							volWave = false;
						} else {
							volWave = true;
						}
						if (volWave) {
							if (ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)
								|| ind.volume(-1) < ind.volume(0)) {
								priceWaveUpTrend = true;
							}
							if (ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)
								|| ind.volume(-1) < ind.volume(0)) {
								priceWaveUpTrendPrior = true;
							}
						}

						// Same look-back windows as before: bars -1 to -4 and -2 to -5.
						double revLo4 = ind.low(-1);
						double revHi4 = ind.high(-1);
						double revLo51 = ind.low(-2);
						double revHi51 = ind.high(-2);
						i = -1;
						while (i >= -3) {
							revLo4 = Math.Min(revLo4, ind.low(i - 1));
							revHi4 = Math.Max(revHi4, ind.high(i - 1));
							revLo51 = Math.Min(revLo51, ind.low(i - 2));
							revHi51 = Math.Max(revHi51, ind.high(i - 2));
							i--;
						}

						// Pattern tests with volume conditions, followed by the same patterns
						// without them in the else branch.
						if (volWave) {
							if (priceWaveUpTrend
								&& !lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Conservative
								&& fourBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"2B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (priceWaveUpTrend
								&& !lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Aggressive
								&& threeBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"2B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (priceWaveUpTrendPrior
								&& bullishBarSetup
								&& revLo4 > ind.low()
								&& threeBarDownTrend) // Bullish Reversal Bar
							{
								CBRShortRevUp = true;
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"1B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (priceWaveUpTrend
								&& !lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Conservative
								&& fourBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (priceWaveUpTrend
								&& !lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Aggressive
								&& threeBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (priceWaveUpTrendPrior
								&& bearishBarSetup
								&& revHi4 < ind.high()
								&& threeBarUpTrend) // Bearish Reversal Bar
							{
								CBRShortRevDn = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									4,
									"http://www.chart-guide.example/esignal/1BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
						} else {
							if (!lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Conservative
								&& fourBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"2B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (!lastShortRevUp
								&& ind.low(-1) <= ind.low()
								&& bullishBarSetup // Bullish Reversal Bar
								&& revLo51 > ind.low(-1)
								&& barType == VBarType.Aggressive
								&& threeBarDownTrend) {
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"2B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
								CBRShortRevUp2 = true;
							}
							if (bullishBarSetup && revLo4 > ind.low()
								&& threeBarDownTrend) {
								CBRShortRevUp = true;
								ind.drawShapeRelative(0, ind.low() - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (CBRTotalBars + "BullRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(
										0,
										ind.low() - (3.0 * offset),
										"1B",
										bullArrowColor,
										bearBarColor, 421, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (!lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Conservative
								&& fourBarUpTrend) {
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (!lastShortRevDn
								&& ind.high(-1) >= ind.high()
								&& bearishBarSetup
								&& revHi51 < ind.high(-1)
								&& barType == VBarType.Aggressive
								&& threeBarUpTrend) {
								CBRShortRevDn2 = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									1,
									"http://www.chart-guide.example/esignal/2BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearR2C"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
							if (bearishBarSetup && revHi4 < ind.high()
								&& threeBarUpTrend) {
								CBRShortRevDn = true;
								ind.drawShapeRelative(
									0,
									ind.high() + (2.0 * offset),
									4,
									"http://www.chart-guide.example/esignal/1BearRevC.html",
									bearArrowColor,
									2, (CBRTotalBars + "BearRC"));
								if (flagCheckBoxDrawNumbers) {
									ind.drawTextRelative(0, ind.high() + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (CBRTotalBars + "1B"));
									CBRLabel = (CBRTotalBars + "1B");
								} else {
									ind.clearText(CBRTotalBars + "1B");
								}
							}
						} // End Volume Reversals

						// Sequence numbers and levels are recorded in the same order, so a 2B on
						// the same bar overrides a 1B.
						if (CBRShortRevUp) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(0, ind.low() - offset, 32, "http://www.chart-guide.example/esignal/1BullRevV.html", bullArrowColor, 2, CBRTotalBars + "BullR");
							}
							bullRevSeq = 1;
						}
						if (CBRShortRevUp2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.low() - offset,
									32,
									"http://www.chart-guide.example/esignal/2BullRevV.html",
									bullArrowColor,
									2, CBRTotalBars + "BullR2");
							}
							bullRevSeq = 2;
						}
						if (CBRShortRevUp) {
							prRevUp = ind.high();
							prRevDn = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevUp = CBRTotalBars;
							bullRevActive = true;
						}
						// A 2B bullish signal's void and exit level spans two bars: the lower of
						// this bar's and the previous bar's lows.
						if (CBRShortRevUp2) {
							prRevUp = ind.high();
							prRevDn = Math.Min(ind.low(), ind.low(-1));
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevUp = CBRTotalBars;
							bullRevActive = true;
						}

						if (CBRShortRevDn) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.high() + offset,
									32,
									"http://www.chart-guide.example/esignal/1BearRevV.html",
									bearArrowColor,
									2, CBRTotalBars + "BearR");
							}
							bearRevSeq = -1;
						}
						if (CBRShortRevDn2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									0,
									ind.high() + offset,
									32,
									"http://www.chart-guide.example/esignal/2BearRevV.html",
									bearArrowColor,
									2, CBRTotalBars + "BearR2");
							}
							bearRevSeq = -2;
						}
						if (CBRShortRevDn) {
							prRevUp2 = ind.high();
							prRevDn2 = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevDn = CBRTotalBars;
							bearRevActive = true;
						}
						if (CBRShortRevDn2) {
							prRevUp2 = Math.Max(ind.high(), ind.high(-1));
							prRevDn2 = ind.low();
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = CBRTotalBars;
							globLastRevDn = CBRTotalBars;
							bearRevActive = true;
						}
					}
				}

			} else {

				// Intraday Quick pass, run on the first call of each new CurrentBar; later calls
				// for the same bar go straight to the settlement step below. All patterns are read
				// one bar further back than in the non-intraday path, so the candidate is bar -1.
				if (methodRunMode == VRunMode.Quick && Last_msg_dayCount != CurrentBar) {
					Last_msg_dayCount = CurrentBar;
					CBRShortRevUp = false;
					CBRShortRevDn = false;
					CBRShortRevUp2 = false;
					CBRShortRevDn2 = false;
					threeBarUpTrend = false;
					threeBarDownTrend = false;
					fourBarUpTrend = false;
					fourBarDownTrend = false;
					priceWaveUpTrendPrior = false;
					priceWaveUpTrend = false;
					// Saves the setup computed on the previous call, which describes bar -1,
					// before the flags are cleared for this pass.
					lastBullishBarSetup = bullishBarSetup;
					lastBearishBarSetup = bearishBarSetup;
					bullishBarSetup = false;
					bearishBarSetup = false;
					// The gate uses CurrentBar. A confirmation during the previous bar stamped
					// this bar's index, so detection skips the bar right after a confirmation.
					if (Last_msg_dayCount > 5 && last_exitMSG_dayCount != Last_msg_dayCount) {
						// The trend tests are shifted back one bar: bars -5 to -2 for four-bar
						// trends and -4 to -2 for three-bar trends.
						if (ind.high(-5) > ind.high(-4) && ind.high(-4) > ind.high(-3)
							&& ind.low(-5) > ind.low(-4) && ind.low(-4) > ind.low(-3)
							&& ind.high(-3) > ind.high(-2) && ind.low(-3) > ind.low(-2)) {
							fourBarDownTrend = true;
						}
						if (ind.high(-4) > ind.high(-3) && ind.high(-3) > ind.high(-2)
							&& ind.low(-4) > ind.low(-3) && ind.low(-3) > ind.low(-2)) {
							threeBarDownTrend = true;
						}
						if (ind.high(-5) < ind.high(-4) && ind.high(-4) < ind.high(-3)
							&& ind.low(-5) < ind.low(-4) && ind.low(-4) < ind.low(-3)
							&& ind.high(-3) < ind.high(-2) && ind.low(-3) < ind.low(-2)) {
							fourBarUpTrend = true;
						}
						if (ind.high(-4) < ind.high(-3) && ind.high(-3) < ind.high(-2)
							&& ind.low(-4) < ind.low(-3) && ind.low(-3) < ind.low(-2)) {
							threeBarUpTrend = true;
						}

						// Volume waves are needed for confirmation of Rev
						// Bar
						if (ind.volume(-5) == ind.volume(-4)
							&& ind.volume(-4) == ind.volume(-3)
							&& ind.volume(-3) == ind.volume(-2)) {
							volWave = false;
						} else {
							volWave = true;
						}
						// Volume tests are shifted the same way: bars -5 to -1 for
						// priceWaveUpTrend and -4 to -1 for the Prior flag.
						if (volWave) {
							if (ind.volume(-5) < ind.volume(-4)
								|| ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)) {
								priceWaveUpTrend = true;
							}
							if (ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)) {
								priceWaveUpTrendPrior = true;
							}
						}

						// revLo4 and revHi4 cover bars -2 to -5, and revLo51 and revHi51 cover
						// bars -3 to -6. Here i runs -2, -3 and -4, reading i - 1 and i - 2.
						double revLo4 = ind.low(-2);
						double revHi4 = ind.high(-2);
						double revLo51 = ind.low(-3);
						double revHi51 = ind.high(-3);
						i = -2;
						while (i >= -4) {
							revLo4 = Math.Min(revLo4, ind.low(i - 1));
							revHi4 = Math.Max(revHi4, ind.high(i - 1));
							revLo51 = Math.Min(revLo51, ind.low(i - 2));
							revHi51 = Math.Max(revHi51, ind.high(i - 2));
							i--;
						}

						if (volWave) {
							// Unlike the non-intraday path, a new bullish bar is looked for only
							// while no bullish signal is pending.
							if (!bullRevActive) {
								// 1B bull on bar -1: its low is under the lowest low of bars -2 to
								// -5, after a three-bar decline, with the bullish setup saved for
								// it on the previous call.
								if (priceWaveUpTrendPrior
									&& lastBullishBarSetup
									&& revLo4 > ind.low(-1)
									&& threeBarDownTrend) { // Bullish Reversal Bar
									CBRShortRevUp = true;
									// Drawn at offset -1 with keys built from CurrentBar. The
									// settlement step later rebuilds this same key from the stored
									// index.
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"1B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								// 2B bull on bar -1: bar -2's low is under every low of bars -3 to
								// -6, and bar -1 holds at or above it.
								if (priceWaveUpTrend
									&& !lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Conservative
									&& fourBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
								if (priceWaveUpTrend
									&& !lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Aggressive
									&& threeBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
							}

							// Bearish detection is likewise skipped while a bearish signal is
							// pending.
							if (!bearRevActive) {
								// 1B bear on bar -1: its high is above the highest high of bars -2
								// to -5, after a three-bar rise, with the bearish setup saved for
								// it.
								if (priceWaveUpTrendPrior
									&& lastBearishBarSetup
									&& revHi4 < ind.high(-1)
									&& threeBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										4,
										"http://www.chart-guide.example/esignal/1BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (priceWaveUpTrend
									&& !lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Conservative
									&& fourBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (priceWaveUpTrend
									&& !lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Aggressive
									&& threeBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
							}
						} else {
							// Equal volumes: the same patterns on bar -1 without the volume flags.
							if (!bullRevActive) {
								if (lastBullishBarSetup && revLo4 > ind.low(-1)
									&& threeBarDownTrend) // Bullish Reversal Bar
								{
									CBRShortRevUp = true;
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"1B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Conservative
									&& fourBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
								if (!lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Aggressive
									&& threeBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
							}

							if (!bearRevActive) {
								if (lastBearishBarSetup && revHi4 < ind.high(-1)
									&& threeBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										4,
										"http://www.chart-guide.example/esignal/1BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Conservative
									&& fourBarUpTrend) {
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Aggressive
									&& threeBarUpTrend) {
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
							}
						} // End Volume Reversals

						// Records the outcome. A 2B found alongside a 1B overrides the 1B's
						// sequence number and levels because its blocks run later.
						if (CBRShortRevUp) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.low(-1) - offset,
									32,
									"http://www.chart-guide.example/esignal/1BullRevV.html", bullArrowColor, 2, Last_msg_dayCount + "BullR");
							}
							bullRevSeq = 1;
						}
						if (CBRShortRevUp2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(-1, ind.low(-1) - offset, 32, "http://www.chart-guide.example/esignal/2BullRevV.html", bullArrowColor, 2, Last_msg_dayCount + "BullR2");
							}
							bullRevSeq = 2;
						}
						if (CBRShortRevUp) {
							// Levels come from bar -1, the bar that was flagged, not from the bar
							// now forming.
							prRevUp = ind.high(-1);
							prRevDn = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							// globLastRevUp holds the flagged bar's own index, CurrentBar minus
							// one, while the detection stamp goes on CurrentBar itself.
							globLastRevUp = Last_msg_dayCount - 1;
							bullRevActive = true;
						}
						if (CBRShortRevUp2) {
							prRevUp = ind.high(-1);
							// 2B bullish low level: the lower of the lows of bars -1 and -2.
							prRevDn = Math.Min(ind.low(-1), ind.low(-2));
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevUp = Last_msg_dayCount - 1;
							bullRevActive = true;
						}

						if (CBRShortRevDn) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.high(-1) + offset,
									32,
									"http://www.chart-guide.example/esignal/1BearRevV.html",
									bearArrowColor,
									2, Last_msg_dayCount + "BearR");
							}
							bearRevSeq = -1;
						}
						if (CBRShortRevDn2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.high(-1) + offset,
									32,
									"http://www.chart-guide.example/esignal/2BearRevV.html",
									bearArrowColor,
									2, Last_msg_dayCount + "BearR2");
							}
							bearRevSeq = -2;
						}
						if (CBRShortRevDn) {
							prRevUp2 = ind.high(-1);
							prRevDn2 = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevDn = Last_msg_dayCount - 1;
							bearRevActive = true;
						}
						if (CBRShortRevDn2) {
							// 2B bearish high level: the higher of the highs of bars -1 and -2.
							prRevUp2 = Math.Max(ind.high(-1), ind.high(-2));
							prRevDn2 = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevDn = Last_msg_dayCount - 1;
							bearRevActive = true;
						}
					}
				}

				// Runs the same sequence of steps as the intraday Quick block above, once per new
				// bar.
				if (methodRunMode == VRunMode.Long && Last_msg_dayCount != CurrentBar) {
					// Long-mode pass: the same reset, save of the setup flags, and detection on
					// bar -1 as the intraday Quick pass.
					Last_msg_dayCount = CurrentBar;
					CBRShortRevUp = false;
					CBRShortRevDn = false;
					CBRShortRevUp2 = false;
					CBRShortRevDn2 = false;
					threeBarUpTrend = false;
					threeBarDownTrend = false;
					fourBarUpTrend = false;
					fourBarDownTrend = false;
					priceWaveUpTrendPrior = false;
					priceWaveUpTrend = false;
					lastBullishBarSetup = bullishBarSetup;
					lastBearishBarSetup = bearishBarSetup;
					bullishBarSetup = false;
					bearishBarSetup = false;
					// Same gate: CurrentBar over 5, and no stamp left by a flag or by a
					// confirmation during the previous bar.
					if (Last_msg_dayCount > 5 && last_exitMSG_dayCount != Last_msg_dayCount) {
						if (ind.high(-5) > ind.high(-4) && ind.high(-4) > ind.high(-3)
							&& ind.low(-5) > ind.low(-4) && ind.low(-4) > ind.low(-3)
							&& ind.high(-3) > ind.high(-2) && ind.low(-3) > ind.low(-2)) {
							fourBarDownTrend = true;
						}
						if (ind.high(-4) > ind.high(-3) && ind.high(-3) > ind.high(-2)
							&& ind.low(-4) > ind.low(-3) && ind.low(-3) > ind.low(-2)) {
							threeBarDownTrend = true;
						}
						if (ind.high(-5) < ind.high(-4) && ind.high(-4) < ind.high(-3)
							&& ind.low(-5) < ind.low(-4) && ind.low(-4) < ind.low(-3)
							&& ind.high(-3) < ind.high(-2) && ind.low(-3) < ind.low(-2)) {
							fourBarUpTrend = true;
						}
						if (ind.high(-4) < ind.high(-3) && ind.high(-3) < ind.high(-2)
							&& ind.low(-4) < ind.low(-3) && ind.low(-3) < ind.low(-2)) {
							threeBarUpTrend = true;
						}

						// Volume waves are needed for confirmation of Rev
						// Bar
						if (ind.volume(-5) == ind.volume(-4)
							&& ind.volume(-4) == ind.volume(-3)
							&& ind.volume(-3) == ind.volume(-2)) {
							volWave = false;
						} else {
							volWave = true;
						}
						if (volWave) {
							if (ind.volume(-5) < ind.volume(-4)
								|| ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)) {
								priceWaveUpTrend = true;
							}
							if (ind.volume(-4) < ind.volume(-3)
								|| ind.volume(-3) < ind.volume(-2)
								|| ind.volume(-2) < ind.volume(-1)) {
								priceWaveUpTrendPrior = true;
							}
						}

						// Look-back windows again cover bars -2 to -5 and -3 to -6.
						double revLo4 = ind.low(-2);
						double revHi4 = ind.high(-2);
						double revLo51 = ind.low(-3);
						double revHi51 = ind.high(-3);
						i = -2;
						while (i >= -4) {
							revLo4 = Math.Min(revLo4, ind.low(i - 1));
							revHi4 = Math.Max(revHi4, ind.high(i - 1));
							revLo51 = Math.Min(revLo51, ind.low(i - 2));
							revHi51 = Math.Max(revHi51, ind.high(i - 2));
							i--;
						}

						if (volWave) {
							// New bullish bars are looked for only while none is pending; the
							// bearish side below follows the same rule.
							if (!bullRevActive) {
								if (priceWaveUpTrendPrior
									&& lastBullishBarSetup
									&& revLo4 > ind.low(-1)
									&& threeBarDownTrend) { // Bullish Reversal Bar
									CBRShortRevUp = true;
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"1B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (priceWaveUpTrend
									&& !lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Conservative
									&& fourBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
								if (priceWaveUpTrend
									&& !lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Aggressive
									&& threeBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
							}

							if (!bearRevActive) {
								if (priceWaveUpTrendPrior
									&& lastBearishBarSetup
									&& revHi4 < ind.high(-1)
									&& threeBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										4,
										"http://www.chart-guide.example/esignal/1BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (priceWaveUpTrend
									&& !lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Conservative
									&& fourBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (priceWaveUpTrend
									&& !lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Aggressive
									&& threeBarUpTrend) // Bearish Reversal Bar
								{
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
							}
						} else {
							if (!bullRevActive) {
								if (lastBullishBarSetup && revLo4 > ind.low(-1)
									&& threeBarDownTrend) // Bullish Reversal Bar
								{
									CBRShortRevUp = true;
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"1B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Conservative
									&& fourBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
								if (!lastShortRevUp
									&& ind.low(-2) <= ind.low(-1)
									&& lastBullishBarSetup // Bullish Reversal Bar
									&& revLo51 > ind.low(-2)
									&& barType == VBarType.Aggressive
									&& threeBarDownTrend) {
									ind.drawShapeRelative(-1, ind.low(-1) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullArrowColor, 2, (Last_msg_dayCount + "BullR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(
											-1,
											ind.low(-1) - (3.0 * offset),
											"2B",
											bullArrowColor, bearBarColor, 421, null, fontSal,
											(Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
									CBRShortRevUp2 = true;
								}
							}

							if (!bearRevActive) {
								if (lastBearishBarSetup && revHi4 < ind.high(-1)
									&& threeBarUpTrend) {
									CBRShortRevDn = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										4,
										"http://www.chart-guide.example/esignal/1BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearRC"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "1B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Conservative
									&& fourBarUpTrend) {
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
								if (!lastShortRevDn
									&& ind.high(-2) >= ind.high(-1)
									&& lastBearishBarSetup
									&& revHi51 < ind.high(-2)
									&& barType == VBarType.Aggressive
									&& threeBarUpTrend) {
									CBRShortRevDn2 = true;
									ind.drawShapeRelative(
										-1,
										ind.high(-1) + (2.0 * offset),
										1,
										"http://www.chart-guide.example/esignal/2BearRevC.html",
										bearArrowColor,
										2, (Last_msg_dayCount + "BearR2C"));
									if (flagCheckBoxDrawNumbers) {
										ind.drawTextRelative(-1, ind.high(-1) + (3.0 * offset), "2B", bearArrowColor, bearBarColor, 229, null, fontSal, (Last_msg_dayCount + "1B"));
									} else {
										ind.clearText(Last_msg_dayCount + "1B");
									}
								}
							}
						} // End Volume Reversals

						// Records sequence numbers, levels and stamps for the flagged bar -1, as
						// in the Quick pass.
						if (CBRShortRevUp) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.low(-1) - offset,
									32,
									"http://www.chart-guide.example/esignal/1BullRevV.html", bullArrowColor, 2, Last_msg_dayCount + "BullR");
							}
							bullRevSeq = 1;
						}
						if (CBRShortRevUp2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(-1, ind.low(-1) - offset, 32, "http://www.chart-guide.example/esignal/2BullRevV.html", bullArrowColor, 2, Last_msg_dayCount + "BullR2");
							}
							bullRevSeq = 2;
						}
						if (CBRShortRevUp) {
							prRevUp = ind.high(-1);
							prRevDn = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevUp = Last_msg_dayCount - 1;
							bullRevActive = true;
						}
						if (CBRShortRevUp2) {
							prRevUp = ind.high(-1);
							prRevDn = Math.Min(ind.low(-1), ind.low(-2));
							rPriceH = ind.formatPriceNumber(prRevUp) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevUp = Last_msg_dayCount - 1;
							bullRevActive = true;
						}

						if (CBRShortRevDn) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.high(-1) + offset,
									32,
									"http://www.chart-guide.example/esignal/1BearRevV.html",
									bearArrowColor,
									2, Last_msg_dayCount + "BearR");
							}
							bearRevSeq = -1;
						}
						if (CBRShortRevDn2) {
							if (!flagCheckBoxDrawDots) {
								ind.drawShapeRelative(
									-1,
									ind.high(-1) + offset,
									32,
									"http://www.chart-guide.example/esignal/2BearRevV.html",
									bearArrowColor,
									2, Last_msg_dayCount + "BearR2");
							}
							bearRevSeq = -2;
						}
						if (CBRShortRevDn) {
							prRevUp2 = ind.high(-1);
							prRevDn2 = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevDn = Last_msg_dayCount - 1;
							bearRevActive = true;
						}
						if (CBRShortRevDn2) {
							prRevUp2 = Math.Max(ind.high(-1), ind.high(-2));
							prRevDn2 = ind.low(-1);
							rPriceH = ind.formatPriceNumber(prRevUp2) ?? "";
							rPriceL = ind.formatPriceNumber(prRevDn2) ?? "";
							last_exitMSG_dayCount = Last_msg_dayCount;
							globLastRevDn = Last_msg_dayCount - 1;
							bearRevActive = true;
						}
					}
				}

				// Intraday settlement runs on every call, including repeated calls within one bar,
				// so confirm, void and exit fire as soon as the bar being processed crosses a
				// level.
				if (flagCheckBoxDrawDots) {
					// Bull confirm: the current high or open is above the flagged high.
					if (ind.high() > prRevUp && bullRevActive || ind.open() > prRevUp && bullRevActive) {
						bullRevSeq = 0;
						bullRevActive = false;
						exitPrice = prRevDn;
						Rev_Active = false;
						// Stamps the next index. For example, a confirmation during bar 50 stamps
						// 51, so the detection pass for bar 51 is skipped.
						last_exitMSG_dayCount = Last_msg_dayCount + 1;
						confirmedDirection = 1;
						if (soundVoice == VVoice.Off) {
							if (sound) {
								ind.Alert_playSound("confirm.wav");
							}
						} else if (soundVoice == VVoice.Male) {
							ind.Alert_playSound("BullConfirm.wav");
						} else if (soundVoice == VVoice.Female) {
							ind.Alert_playSound("W_BullConfirm.wav");
						}
						ind.Alert_addToList("CONFIRM Bullish Reversal Bar on");
					}

					// Bear confirm: the current low or open is below the flagged low, with the
					// flagged high kept as the exit level.
					if (ind.low() < prRevDn2 && bearRevActive || ind.open() < prRevDn2 && bearRevActive) {
						bearRevSeq = 0;
						bearRevActive = false;
						exitPrice = prRevUp2;
						Rev_Active = false;
						last_exitMSG_dayCount = Last_msg_dayCount + 1;
						confirmedDirection = -1;
						if (soundVoice == VVoice.Off) {
							if (sound) {
								ind.Alert_playSound("confirm.wav");
							}
						} else if (soundVoice == VVoice.Male) {
							ind.Alert_playSound("BearConfirm.wav");
						} else if (soundVoice == VVoice.Female) {
							ind.Alert_playSound("W_BearConfirm.wav");
						}
						ind.Alert_addToList("CONFIRM Bearish Reversal Bar on");
					}

					// Void: for example, bar 40 was flagged on the pass for CurrentBar 41, and at
					// bar 43 the offset is -3. The key adds revBarOffset + 1 as integers, giving
					// 41, so the marker and label keys match those written at flag time.
					if (ind.low() < prRevDn && bullRevActive) {
						bullRevActive = false;
						// Measured from CurrentBar, as saved in Last_msg_dayCount by the pass for
						// this bar.
						revBarOffset = globLastRevUp - Last_msg_dayCount;
						if (bullRevSeq == 1) {
							ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BullRevC.html", bullBarColor,
								2, (Last_msg_dayCount + (revBarOffset + 1)) + "BullRC");
							if (flagCheckBoxDrawNumbers) {
								ind.drawTextRelative(
									revBarOffset,
									ind.low(revBarOffset) - (3.0 * offset),
									"1B",
									bullBarColor, bearBarColor, 421,
									null, fontSal,
									(Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							} else {
								ind.clearText((Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							}
						}
						if (bullRevSeq == 2) {
							ind.drawShapeRelative(revBarOffset, ind.low(revBarOffset) - (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BullRevC.html", bullBarColor, 2, (Last_msg_dayCount + (revBarOffset + 1)) + "BullR2C");
							if (flagCheckBoxDrawNumbers) {
								ind.drawTextRelative(
									revBarOffset,
									ind.low(revBarOffset) - (3.0 * offset),
									"2B",
									bullBarColor, bearBarColor, 421,
									null, fontSal,
									(Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							} else {
								ind.clearText((Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							}
						}
					}

					// Bear void: a high above the flagged bearish high before confirmation. Keys
					// are rebuilt the same way as in the bull case.
					if (ind.high() > prRevUp2 && bearRevActive) {
						bearRevActive = false;
						revBarOffset = globLastRevDn - Last_msg_dayCount;
						if (bearRevSeq == -1) {
							ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 4, "http://www.chart-guide.example/esignal/1BearRevC.html", bullBarColor, 2, (Last_msg_dayCount + (revBarOffset + 1)) + "BearRC");
							if (flagCheckBoxDrawNumbers) {
								ind.drawTextRelative(
									revBarOffset,
									ind.high(revBarOffset) + (3.0 * offset),
									"1B",
									bullBarColor, bearBarColor, 229, null, fontSal,
									(Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							} else {
								ind.clearText((Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							}
						}
						if (bearRevSeq == -2) {
							ind.drawShapeRelative(revBarOffset, ind.high(revBarOffset) + (2.0 * offset), 1, "http://www.chart-guide.example/esignal/2BearRevC.html", bullBarColor, 2, (Last_msg_dayCount + (revBarOffset + 1)) + "BearR2C");
							if (flagCheckBoxDrawNumbers) {
								ind.drawTextRelative(
									revBarOffset,
									ind.high(revBarOffset) + (3.0 * offset),
									"2B",
									bullBarColor, bearBarColor, 229, null, fontSal,
									(Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							} else {
								ind.clearText((Last_msg_dayCount + (revBarOffset + 1)) + "1B");
							}
						}
					}
					// One exit alert per confirmation, checked against the live bar on every call.
					if (!Rev_Active) {
						// A confirmed bullish signal exits when a low breaks below the flagged
						// bar's low saved in exitPrice.
						if (confirmedDirection > 0 && ind.low() < exitPrice) {
							Rev_Active = true;
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("r.void.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BullVoid.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BullVoid.wav");
							}
							ind.Alert_addToList("Bullish Reversal Bar Exit");
						}
						if (confirmedDirection < 0 && ind.high() > exitPrice) {
							Rev_Active = true;
							if (soundVoice == VVoice.Off) {
								if (sound) {
									ind.Alert_playSound("r.void.wav");
								}
							} else if (soundVoice == VVoice.Male) {
								ind.Alert_playSound("BearVoid.wav");
							} else if (soundVoice == VVoice.Female) {
								ind.Alert_playSound("W_BearVoid.wav");
							}
							ind.Alert_addToList("Bearish Reversal Bar Exit");
						}
					}
				}
			}

			//-----------------------------------------------------------------
			// SetupBarCalcs
			//-----------------------------------------------------------------

			// For Evaluation of Bar and Price Action
			medianPrice = (ind.high() + ind.low()) / 2.0;
			// This step runs on every call in every mode, since the method has no early return.
			// Intraday, the first call of the next bar copies these flags into lastBullishBarSetup
			// and lastBearishBarSetup before clearing them.
			bullishBarSetup = false;
			bearishBarSetup = false;
			// At most one flag is set. Neither is set only when the close sits exactly on the
			// midpoint and equals the open.
			if (medianPrice < ind.close() || (medianPrice == ind.close() && ind.open() < ind.close())) {
				bullishBarSetup = true;
			}
			if (medianPrice > ind.close() || (medianPrice == ind.close() && ind.open() > ind.close())) {
				bearishBarSetup = true;
			}

			// Carries this call's 1B results into the next call's 2B tests. Intraday, later calls
			// within the same bar keep that bar's results because the flags are reset only inside
			// the pass.
			lastShortRevUp = CBRShortRevUp;
			lastShortRevDn = CBRShortRevDn;
		}
	}
}
