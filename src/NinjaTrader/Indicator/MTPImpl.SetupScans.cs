/*
 * Builds five-point candidates (BeforeA, A, B, C, D, E) from the newest three entries of the
 * primary or alternate pivot arrays and passes each to a validator. Each Scan method picks the
 * high or low arrays by the sign of previousPivotDirection or altDirection. It maps index 2 to
 * BeforeA and A, index 1 to B and C, and index 0 to D and E, and returns Invalid for any other
 * direction value. ValidateSetup2 applies bar-spacing, bar-proportion and price-shape filters,
 * then defers to ValidateSetup. ScanLowerPattern also finds the primary E bar inside the alternate
 * arrays and copies the matching alternate pivots into the lower_ fields before calling the one-
 * or two-level validator.
 */
#region Using declarations
using System;
#endregion

namespace NinjaTrader.Indicator
{
    public partial class MTPImpl 
    {
						/// <summary>
						/// Screens a candidate in stages and returns Invalid at the first stage
						/// that fails. Only a candidate that passes every enabled stage and the
						/// shape test for its direction reaches ValidateSetup, whose result is
						/// returned unchanged. Status must be 1 or -1, or the method returns
						/// Invalid.
						/// </summary>
						private SetupStatus ValidateSetup2(TSObject ts) {
							// The leg-ratio stage runs only when barCount equals 1; any other
							// value skips it.
							if (barCount == 1) {
								// Ratio of the C-to-D leg to the B-to-C leg. For example, B=100,
								// C=110 and D=104 give 6/10 = 0.6. If B equals C, the divisor is
								// zero and legRatio becomes infinity or NaN; NaN fails both comparisons
								// and is not rejected here.
								double legRatio = Math.Abs(ts.PointD - ts.PointC) / Math.Abs(ts.PointB - ts.PointC);
								// Both bounds are inclusive: a ratio equal to minLegRatio or
								// maxLegRatio passes.
								if (legRatio > this.maxLegRatio || legRatio < this.minLegRatio) {
									return SetupStatus.Invalid;
								}
							}
							// The spacing stage runs only when lastBarIndex equals 1. Each gap
							// counts the bars strictly between two pivots, so Abar=10 and Bbar=15
							// give barsAB = 4, and adjacent bars give 0.
							if (lastBarIndex == 1) {
								int barsAB = Math.Abs(ts.Abar - ts.Bbar) - 1;
								if (barsAB < this.minBarsAB || barsAB > this.maxBarsAB) {
									return SetupStatus.Invalid;
								}
								int barsBC = Math.Abs(ts.Bbar - ts.Cbar) - 1;
								if (barsBC < this.minBarsBC || barsBC > this.maxBarsBC) {
									return SetupStatus.Invalid;
								}
								// B-E spans the C and D pivots, so these bounds limit the whole
								// B-to-E stretch rather than a single leg.
								int barsBE = Math.Abs(ts.Bbar - ts.Ebar) - 1;
								if (barsBE < this.minBarsBE || barsBE > this.maxBarsBE) {
									return SetupStatus.Invalid;
								}
								int barsCD = Math.Abs(ts.Cbar - ts.Dbar) - 1;
								// Like the other four spacing checks, the C-D gap is bounded by
								// minBarsCD and maxBarsCD.
								if (barsCD < this.minBarsCD || barsCD > this.maxBarsCD) {
									return SetupStatus.Invalid;
								}
								int barsDE = Math.Abs(ts.Dbar - ts.Ebar) - 1;
								if (barsDE < this.minBarsDE || barsDE > this.maxBarsDE) {
									return SetupStatus.Invalid;
								}
							}
							// The proportion stage runs only when pendingCount equals 1, and it
							// compares raw bar distances without the minus one. For example, an
							// A-B distance of 8 bars lets B-E range from 2 to 80 bars.
							if (pendingCount == 1) {
								if ((Math.Abs(ts.Bbar - ts.Ebar) < 0.25 * Math.Abs(ts.Abar - ts.Bbar))
									|| (Math.Abs(ts.Bbar - ts.Ebar) > 10 * Math.Abs(ts.Abar - ts.Bbar))) {
									return SetupStatus.Invalid;
								}
								// C-D and D-E are both measured against the B-C distance and must
								// lie within 0.25 to 3 times it; with B-C at 4 bars, each must be
								// 1 to 12 bars. If B-C is zero, any nonzero C-D or D-E distance
								// fails.
								if ((Math.Abs(ts.Dbar - ts.Cbar) < 0.25 * Math.Abs(ts.Bbar - ts.Cbar))
									|| (Math.Abs(ts.Dbar - ts.Cbar) > 3 * Math.Abs(ts.Bbar - ts.Cbar))) {
									return SetupStatus.Invalid;
								}
								if ((Math.Abs(ts.Ebar - ts.Dbar) < 0.25 * Math.Abs(ts.Bbar - ts.Cbar))
									|| (Math.Abs(ts.Ebar - ts.Dbar) > 3 * Math.Abs(ts.Bbar - ts.Cbar))) {
									return SetupStatus.Invalid;
								}
							}
							// Status 1 expects a high A, low B, high C, low D and high E; Status
							// -1 mirrors it with lows and highs swapped.
							if (ts.Status == 1) {
								bool major_ok = true;
								// When isActive is set, the candidate must line up with the mjr
								// points: mjrC on the E bar, mjrB on the B bar, and mjrC priced
								// below mjrA. When isActive is false this check is skipped and
								// major_ok stays true.
								if (ts.isActive) {
									if (ts.mjrC.bar == ts.Ebar && ts.mjrB.bar == ts.Bbar && ts.mjrC.price < ts.mjrA.price) {
										major_ok = true;
									} else { major_ok = false; }
								}
								// Shape test for Status 1: B sits below A and BeforeA, C above B,
								// D between B (inclusive) and C, and E at or above both C and A.
								// The D-E leg must also be shorter than 1.4 times B-C.
								// BeforeA=105, A=120, B=100, C=115, D=105, E=121 passes, since 16
								// < 21; with C=110 the limit drops to 14 and it fails.
								if (major_ok && ts.PointB < ts.PointA && ts.PointC > ts.PointB && ts.PointD < ts.PointC && ts.PointD >= ts.PointB && ts.PointE >= ts.PointC && ts.PointE >= ts.PointA
									&& ts.BeforeA > ts.PointB && ts.PointE - ts.PointD < (ts.PointC - ts.PointB) * 1.4) {
									// Logging happens only for candidates that passed the shape
									// test, before ValidateSetup decides.
									if (this.enableDebugLog == 1) {
										var dbg = "TS4 ";
										dbg += "A=" + ts.PointA;
										dbg += ",B=" + ts.PointB;
										dbg += ",C=" + ts.PointC;
										dbg += ",D=" + ts.PointD;
										dbg += ",E=" + ts.PointE;
										LogMessage(dbg);
									}
									return ValidateSetup(ts);
								}
							} else if (ts.Status == -1) {
								// Mirror of the Status 1 branch: mjrC must be priced above mjrA,
								// and every price comparison flips so lows and highs swap roles,
								// with the D-E leg measured as D minus E.
								bool major_ok = true;
								if (ts.isActive) {
									if (ts.mjrC.bar == ts.Ebar && ts.mjrB.bar == ts.Bbar && ts.mjrC.price > ts.mjrA.price) {
										major_ok = true;
									} else { major_ok = false; }
								}
								// Example for Status -1: BeforeA=95, A=80, B=100, C=85, D=95, E=79
								// passes, since D minus E is 16 and the limit is 15 * 1.4 = 21.
								if (major_ok && ts.PointB > ts.PointA && ts.PointC < ts.PointB && ts.PointD > ts.PointC && ts.PointD <= ts.PointB && ts.PointE <= ts.PointC && ts.PointE <= ts.PointA
									&& ts.BeforeA < ts.PointB && ts.PointD - ts.PointE < (ts.PointB - ts.PointC) * 1.4) {
									if (this.enableDebugLog == 1) {
										var dbg = "TS4 ";
										dbg += "A=" + ts.PointA;
										dbg += ",B=" + ts.PointB;
										dbg += ",C=" + ts.PointC;
										dbg += ",D=" + ts.PointD;
										dbg += ",E=" + ts.PointE;
										LogMessage(dbg);
									}
									return ValidateSetup(ts);
								}
							}
							// Reached when the shape test fails or Status is neither 1 nor -1.
							return SetupStatus.Invalid;
						}

						/// <summary>
						/// Builds a candidate from the primary pivot arrays with isActive false, so
						/// ValidateSetup2 skips the mjr alignment check.
						/// </summary>
						private SetupStatus ScanPrimarySetup() {
							if (previousPivotDirection == 1) {
								// Only the index-2 price is tested for NaN; the other prices are
								// copied as they are.
								if (double.IsNaN(highPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = lowPrices[2];
								ts.PointA = highPrices[2];
								ts.PointB = lowPrices[1];
								ts.PointC = highPrices[1];
								ts.PointD = lowPrices[0];
								ts.PointE = highPrices[0];
								ts.BeforeAbar = lowBars[2];
								ts.Abar = highBars[2];
								ts.Bbar = lowBars[1];
								ts.Cbar = highBars[1];
								ts.Dbar = lowBars[0];
								ts.Ebar = highBars[0];
								ts.isActive = false;
								return ValidateSetup2(ts);
							} else if (previousPivotDirection == -1) {
								if (double.IsNaN(lowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = highPrices[2];
								ts.PointA = lowPrices[2];
								ts.PointB = highPrices[1];
								ts.PointC = lowPrices[1];
								ts.PointD = highPrices[0];
								ts.PointE = lowPrices[0];
								ts.BeforeAbar = highBars[2];
								ts.Abar = lowBars[2];
								ts.Bbar = highBars[1];
								ts.Cbar = lowBars[1];
								ts.Dbar = highBars[0];
								ts.Ebar = lowBars[0];
								ts.isActive = false;
								return ValidateSetup2(ts);
							}
							return SetupStatus.Invalid;
						}

						/// <summary>
						/// Uses the same primary-array mapping as ScanPrimarySetup but routes the
						/// candidate to ValidatePatternThree instead of ValidateSetup2, and does
						/// not assign isActive.
						/// </summary>
						private SetupStatus ScanPrimarySetupUnfiltered() {
							if (previousPivotDirection == 1) {
								if (double.IsNaN(highPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = lowPrices[2];
								ts.PointA = highPrices[2];
								ts.PointB = lowPrices[1];
								ts.PointC = highPrices[1];
								ts.PointD = lowPrices[0];
								ts.PointE = highPrices[0];
								ts.BeforeAbar = lowBars[2];
								ts.Abar = highBars[2];
								ts.Bbar = lowBars[1];
								ts.Cbar = highBars[1];
								ts.Dbar = lowBars[0];
								ts.Ebar = highBars[0];
								return ValidatePatternThree(ts);
							} else if (previousPivotDirection == -1) {
								if (double.IsNaN(lowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = highPrices[2];
								ts.PointA = lowPrices[2];
								ts.PointB = highPrices[1];
								ts.PointC = lowPrices[1];
								ts.PointD = highPrices[0];
								ts.PointE = lowPrices[0];
								ts.BeforeAbar = highBars[2];
								ts.Abar = lowBars[2];
								ts.Bbar = highBars[1];
								ts.Cbar = lowBars[1];
								ts.Dbar = highBars[0];
								ts.Ebar = lowBars[0];
								return ValidatePatternThree(ts);
							}
							return SetupStatus.Invalid;
						}
						
						/// <summary>
						/// Uses the same primary-array mapping with isActive false, routed to
						/// ValidateMomentum.
						/// </summary>
						private SetupStatus ScanPrimarySetupFiltered() {
							if (previousPivotDirection == 1) {
								if (double.IsNaN(highPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = lowPrices[2];
								ts.PointA = highPrices[2];
								ts.PointB = lowPrices[1];
								ts.PointC = highPrices[1];
								ts.PointD = lowPrices[0];
								ts.PointE = highPrices[0];
								ts.BeforeAbar = lowBars[2];
								ts.Abar = highBars[2];
								ts.Bbar = lowBars[1];
								ts.Cbar = highBars[1];
								ts.Dbar = lowBars[0];
								ts.Ebar = highBars[0];
								ts.isActive = false;
								return ValidateMomentum(ts);
							} else if (previousPivotDirection == -1) {
								if (double.IsNaN(lowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = previousPivotDirection;
								ts.BeforeA = highPrices[2];
								ts.PointA = lowPrices[2];
								ts.PointB = highPrices[1];
								ts.PointC = lowPrices[1];
								ts.PointD = highPrices[0];
								ts.PointE = lowPrices[0];
								ts.BeforeAbar = highBars[2];
								ts.Abar = lowBars[2];
								ts.Bbar = highBars[1];
								ts.Cbar = lowBars[1];
								ts.Dbar = highBars[0];
								ts.Ebar = lowBars[0];
								ts.isActive = false;
								return ValidateMomentum(ts);
							}
							return SetupStatus.Invalid;
						}

						/// <summary>
						/// Builds the candidate from the alternate pivot arrays and sets isActive,
						/// so ValidateSetup2 requires the alternate pattern to line up with the
						/// newest primary pivots.
						/// </summary>
						private SetupStatus ScanAltSetup() {
							if (altDirection == 1) {
								if (double.IsNaN(altHighPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								ts.isActive = true;
								// For altDirection 1 the mjr points come from the primary arrays:
								// mjrC is highs index 0, mjrB is lows index 0 and mjrA is highs
								// index 1. ValidateSetup2 then needs the alternate E on
								// highBars[0], the alternate B on lowBars[0], and highPrices[0]
								// below highPrices[1].
								ts.mjrC = new BPoint(highBars[0], highPrices[0]);
								ts.mjrB = new BPoint(lowBars[0], lowPrices[0]);
								ts.mjrA = new BPoint(highBars[1], highPrices[1]);
								return ValidateSetup2(ts);
							} else if (altDirection == -1) {
								if (double.IsNaN(altLowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								ts.isActive = true;
								// Mirror for altDirection -1: lows take the place of highs, and
								// ValidateSetup2 requires lowPrices[0] above lowPrices[1].
								ts.mjrC = new BPoint(lowBars[0], lowPrices[0]);
								ts.mjrB = new BPoint(highBars[0], highPrices[0]);
								ts.mjrA = new BPoint(lowBars[1], lowPrices[1]);
								return ValidateSetup2(ts);
							}
							return SetupStatus.Invalid;
						}

						/// <summary>
						/// Uses the same mapping as ScanAltSetup but routes the candidate to
						/// ValidatePatternThree, with no isActive or mjr points assigned.
						/// </summary>
						private SetupStatus ScanAltSetupUnfiltered() {
							if (altDirection == 1) {
								if (double.IsNaN(altHighPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								return ValidatePatternThree(ts);
							} else if (altDirection == -1) {
								if (double.IsNaN(altLowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								return ValidatePatternThree(ts);
							}
							return SetupStatus.Invalid;
						}

						/// <summary>
						/// Routes the alternate-array candidate to ValidateMomentum; isActive is
						/// set here, but the mjr points are not assigned.
						/// </summary>
						private SetupStatus ScanAltSetupFiltered() {
							if (altDirection == 1) {
								if (double.IsNaN(altHighPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								ts.isActive = true;
								return ValidateMomentum(ts);
							} else if (altDirection == -1) {
								if (double.IsNaN(altLowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = altDirection;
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
								ts.isActive = true;
								return ValidateMomentum(ts);
							}
							return SetupStatus.Invalid;
						}
						
						/// <summary>
						/// Matches the newest primary pivots against the alternate pivot history
						/// and returns Invalid when the primary E bar is not found there.
						/// lowerLevel 1 selects ValidatePatternOne and 2 selects
						/// ValidatePatternTwo; any other value returns Invalid after the lower_
						/// fields are filled.
						/// </summary>
						private SetupStatus ScanLowerPattern(int lowerLevel) {
							if (previousPivotDirection == 1) {
								// Both the primary and the alternate index-2 highs must be
								// present.
								if (double.IsNaN(highPrices[2]) || double.IsNaN(altHighPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = 1;
								ts.BeforeA = lowPrices[2];
								ts.PointA = highPrices[2];
								ts.PointB = lowPrices[1];
								ts.PointC = highPrices[1];
								ts.PointD = lowPrices[0];
								ts.PointE = highPrices[0];
								ts.BeforeAbar = lowBars[2];
								ts.Abar = highBars[2];
								ts.Bbar = lowBars[1];
								ts.Cbar = highBars[1];
								ts.Dbar = lowBars[0];
								ts.Ebar = highBars[0];
								bool alreadyExist = false;
								int j=0;
								// Searches at most the first ten alternate high bars, and stops
								// without a match at the first entry whose bar number is below
								// highBars[0]. The index j of the match then offsets every
								// alternate read, so indexes up to 2+j are used.
								for (j = 0; j < 10; j++) {
									if (altHighBars[j] < highBars[0]) { break; }
									if (altHighBars[j] == highBars[0]) { alreadyExist = true;  break;}
								}
								if (!alreadyExist) { return SetupStatus.Invalid; }
								if (altDirection == 1) {
									// With altDirection 1, the alternate low one slot after the
									// match must sit on the primary D bar. lower_d and lower_b
									// come from the alternate lows at j and j+1.
									if (lowBars[0] != altLowBars[1 + j]) { return SetupStatus.Invalid; }
									ts.lower_e = altHighPrices[0 + j];
									ts.lower_c = altHighPrices[1 + j];
									ts.lower_a = altHighPrices[2 + j];
									ts.lower_d = altLowPrices[0 + j];
									ts.lower_b = altLowPrices[1 + j];
									ts.lower_ebar = altHighBars[0 + j];
									ts.lower_cbar = altHighBars[1 + j];
									ts.lower_abar = altHighBars[2 + j];
									ts.lower_dbar = altLowBars[0 + j];
									ts.lower_bbar = altLowBars[1 + j];
								} else if (altDirection == -1) {
									// With altDirection -1, the lows are read one slot further
									// back: the D bar must match altLowBars[2+j], and lower_d and
									// lower_b come from j+1 and j+2. If altDirection is neither
									// value, no lower_ field is assigned, but validation still
									// proceeds.
									if (lowBars[0] != altLowBars[2 + j]) { return SetupStatus.Invalid; }
									ts.lower_e = altHighPrices[0 + j];
									ts.lower_c = altHighPrices[1 + j];
									ts.lower_a = altHighPrices[2 + j];
									ts.lower_d = altLowPrices[1 + j];
									ts.lower_b = altLowPrices[2 + j];
									ts.lower_ebar = altHighBars[0 + j];
									ts.lower_cbar = altHighBars[1 + j];
									ts.lower_abar = altHighBars[2 + j];
									ts.lower_dbar = altLowBars[1 + j];
									ts.lower_bbar = altLowBars[2 + j];
								}
								if (lowerLevel == 1) {
									return ValidatePatternOne(ts);
								} else if (lowerLevel == 2) {
									return ValidatePatternTwo(ts);
								}
							} else if (previousPivotDirection == -1) {
								// Mirror for previousPivotDirection -1: the primary E is a low, so
								// the search runs over altLowBars, and the D check uses the
								// alternate highs.
								if (double.IsNaN(lowPrices[2]) || double.IsNaN(altLowPrices[2])) { return SetupStatus.Invalid; }
								TSObject ts = new TSObject();
								ts.Status = -1;
								ts.BeforeA = highPrices[2];
								ts.PointA = lowPrices[2];
								ts.PointB = highPrices[1];
								ts.PointC = lowPrices[1];
								ts.PointD = highPrices[0];
								ts.PointE = lowPrices[0];
								ts.BeforeAbar = highBars[2];
								ts.Abar = lowBars[2];
								ts.Bbar = highBars[1];
								ts.Cbar = lowBars[1];
								ts.Dbar = highBars[0];
								ts.Ebar = lowBars[0];
								bool alreadyExist = false;
								int j=0;
								// Stops at the first alternate low bar below lowBars[0] or after
								// ten entries; j then offsets the alternate reads as in the high
								// branch.
								for (j = 0; j < 10; j++) {
									if (altLowBars[j] < lowBars[0]) { break; }
									if (altLowBars[j] == lowBars[0]) { alreadyExist = true;  break;}
								}
								if (!alreadyExist) { return SetupStatus.Invalid; }
								// Here altDirection -1 is the case that checks the alternate high
								// one slot after the match, while altDirection 1 shifts the high
								// reads back one slot.
								if (altDirection == -1) {
									if (highBars[0] != altHighBars[1 + j]) { return SetupStatus.Invalid; }
									ts.lower_e = altLowPrices[0 + j];
									ts.lower_c = altLowPrices[1 + j];
									ts.lower_a = altLowPrices[2 + j];
									ts.lower_d = altHighPrices[0 + j];
									ts.lower_b = altHighPrices[1 + j];
									ts.lower_ebar = altLowBars[0 + j];
									ts.lower_cbar = altLowBars[1 + j];
									ts.lower_abar = altLowBars[2 + j];
									ts.lower_dbar = altHighBars[0 + j];
									ts.lower_bbar = altHighBars[1 + j];
								} else if (altDirection == 1) {
									if (highBars[0] != altHighBars[2 + j]) { return SetupStatus.Invalid; }
									ts.lower_e = altLowPrices[0 + j];
									ts.lower_c = altLowPrices[1 + j];
									ts.lower_a = altLowPrices[2 + j];
									ts.lower_d = altHighPrices[1 + j];
									ts.lower_b = altHighPrices[2 + j];
									ts.lower_ebar = altLowBars[0 + j];
									ts.lower_cbar = altLowBars[1 + j];
									ts.lower_abar = altLowBars[2 + j];
									ts.lower_dbar = altHighBars[1 + j];
									ts.lower_bbar = altHighBars[2 + j];
								}
								if (lowerLevel == 1) {
									return ValidatePatternOne(ts);
								} else if (lowerLevel == 2) {
									return ValidatePatternTwo(ts);
								}
							}
							// Reached for a direction other than 1 or -1, or for a lowerLevel
							// other than 1 or 2.
							return SetupStatus.Invalid;
						}
    }
}
