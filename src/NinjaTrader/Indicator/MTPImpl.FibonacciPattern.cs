/*
 * Projects Fibonacci target zones from a chain of five alternating swing pivots and draws them on
 * the chart, as part of MTPImpl, whose pivot arrays, tag counter and per-swing id slots it shares.
 * DrawFibonacciPattern reads pivot prices and bar indices from either the intermediate (alt*) or
 * the major pivot arrays, using sell-side slots for trend_dir 1 and buy-side slots for -1. It
 * clears the lines and labels it drew earlier for the same swing index and draws new ones. It then
 * works in two phases: retracement levels off the B leg give two zones, and projections from C
 * give five more, each a band around the midpoint of a ratio level and a NearestValue pick. After
 * each zone it stores volumeLimit in a marker slot for that swing, and with debug level 2 it files
 * a trade report.
 */
#region Using declarations
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

using System.Net.NetworkInformation;
using System.Management;
using System.Web.Services;
using System.Windows.Forms;
#endregion
#pragma warning disable 1591

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{    
    #region MTP
    public partial class MTPImpl
    {
		
		
        #region MTP_DrawMTP
		/// <summary>
		/// Returns false, with nothing removed or drawn, when trend_dir is neither 1 nor -1 or when
		/// swingPrice0, swingPrice1, swingPrice1_b or swingPrice2 is NaN. Otherwise it returns true
		/// after all seven DrawZone calls. mtype "Int" reads the alt* arrays and "Mjr" the major
		/// ones. Reads reach index swingIdx+2, so every pivot array needs at least swingIdx+3
		/// entries or the indexer throws.
		/// </summary>
		private bool DrawFibonacciPattern(string mtype, int trend_dir, int swingIdx, int left_bars, int right_bars)
		{
			// Pivot prices as labelled when drawn: swingPrice0 is C, swingPrice1 is B and
			// swingPrice1_b is A. swingPrice2 and swingPrice0_b are the next two pivots in the
			// same arrays and get no label.
			double swingPrice0 = 0;
			double swingPrice1 = 0;
			double swingPrice2 = 0;			
			
			double swingPrice0_b = 0;
			double swingPrice1_b = 0;
			            
			// Bar indices of the same five pivots. Drawing x positions are left_bars minus each
			// pivot's bar distance from swingIdx0.
			int swingIdx0 = 0;
			int swingIdx1 = 0;
			int swingIdx2 = 0;
			
			int swingIdx0_b = 0;
			int swingIdx1_b = 0;
			
			
			// Both phases share these level variables, and the second phase overwrites retrace618,
			// retrace1000 and the extend levels from the first. extend1618 and extend2618 keep
			// their initial 0 through the first phase.
			double retrace618 = 0;
			double retrace1000 = 0;
			double ext1618 = 0;
			double ext2618 = 0;
			double ext4236 = 0;
			double nearest4236 = 0;
			double target4236 = 0;
			double extend272 = 0;
			double extend618 = 0;
			double extend1000 = 0;
			double extend1618 = 0;
			double extend2618 = 0;
			int mtpendoffset = 0;
			double zone_low = 0;
			
			
			// maxPivotBars is a field, so on every early return it is left at -1. It is 1 only for
			// the two first-phase DrawZone calls.
			maxPivotBars = -1;
			
			// Sell-side chain: C, A and swingPrice0_b are lows, while B and swingPrice2 are highs.
			if(trend_dir == 1)
            {
			    
                // Intermediate pivots: when altDirection is 1, the high arrays are read one slot
                // further on than the low arrays.
                if(mtype == "Int"){
					int idx1offset = 0;
					// With altDirection 1 and swingIdx 0, B is altHighPrices[1] and swingPrice2 is
					// altHighPrices[2], while C, A and swingPrice0_b stay at altLowPrices[0], [1]
					// and [2].
					if(altDirection == 1){
					    idx1offset = 1;
					}
				
				swingPrice0 = altLowPrices[swingIdx];
				swingIdx0 = altLowBars[swingIdx];
				
				swingPrice1 = altHighPrices[swingIdx + idx1offset];
				swingIdx1 = altHighBars[swingIdx + idx1offset];
				
				swingPrice1_b = altLowPrices[swingIdx + 1];
				swingIdx1_b = altLowBars[swingIdx + 1];
				
				swingPrice2 = altHighPrices[swingIdx + idx1offset + 1];
				swingIdx2 = altHighBars[swingIdx + idx1offset + 1];
				
				swingPrice0_b = altLowPrices[swingIdx + 2];
				swingIdx0_b = altLowBars[swingIdx + 2];
			
				// This return comes before any old drawing is removed, any tag number is taken or
				// any marker slot is written.
				if(double.IsNaN(swingPrice0) || double.IsNaN(swingPrice1) || double.IsNaN(swingPrice1_b) || double.IsNaN(swingPrice2))
				    return false;
				
				// suppressDrawing skips every tag clear, line, label and marker-slot write in this
				// method, but the level maths and the DrawZone calls below still run.
				if(!suppressDrawing)
				{
				// A non-zero slot holds the counter value of the line set drawn earlier for this
				// swing. All four tags are rebuilt from it and removed, and the slot is zeroed, so
				// a second call for the same swingIdx replaces those lines instead of adding more.
				if(sellRemoveIds[swingIdx] != 0)
			    {
				    int id = sellRemoveIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
					RemoveLine(sid);
					RemoveLine(tagB);
					RemoveLine(tagA);
					RemoveLine(tagAA);
					
				    sellRemoveIds[swingIdx] = 0;
					
				}
				 // When either flag blocks redrawing, the slot stays 0 after the removal above,
				 // and the next call has nothing to clear.
				 if(!hideIntSwingLines && showCalculations)
				 {
					// patternTagCounter works as a running counter for tags. Each drawing set takes a
					// fresh number, and the "B", "A" and "AA" suffixes make the tags of one set
					// distinct. Numbers are never reused here, so an old set can only be cleared
					// through the id stored in its slot.
					patternTagCounter++;
					sellRemoveIds[swingIdx] = patternTagCounter;

					string sid = patternTagCounter.ToString();
				    string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
			        // create std 2-2 swing lines

				    DrawLineIfVisible(left_bars, swingPrice0, (left_bars - (swingIdx0 - swingIdx1)), swingPrice1, 100, 1,
				                 Color.Blue, sid);

					// Each x is left_bars minus the pivot's bar distance from C. With left_bars
					// 10, swingIdx0 50 and swingIdx1 45, B sits at x 5. The four lines run C to B,
					// B to A, A to swingPrice2, then swingPrice2 to swingPrice0_b.
					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1)), swingPrice1, (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, 100, 1,
				                 Color.Blue, tagB);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, (left_bars - (swingIdx0 - swingIdx2)), swingPrice2, 100, 1,
				                 Color.Blue, tagA);

			        DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx2)), swingPrice2, (left_bars - (swingIdx0 - swingIdx0_b)), swingPrice0_b, 100, 1,
				                 Color.Blue, tagAA);
				 }
				 
				
				
				// Labels use the same slot scheme as the lines, but with three tags and no AA,
				// since only C, B and A are labelled.
				if(sellTextIds[swingIdx] != 0)
				{
					int id = sellTextIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA = sid + "A";

					ClearSignalText(sid);
					ClearSignalText(tagB);
					ClearSignalText(tagA);
					
					sellTextIds[swingIdx] = 0;	
				}
				 
				 if(!showLabels2 && showCalculations)
				{
				// A visible alert label for this swing has a positive id and a non-empty text. It
				// is cleared and its id is negated. Negation keeps the number but makes the > 0
				// test fail, so a later call does not clear it again.
				if(sellAlertIds[swingIdx] > 0 && sellAlertLabels[swingIdx].ToString() != "")
				{
					int id = sellAlertIds[swingIdx];
					ClearSignalText(id.ToString());						
					sellAlertIds[swingIdx] = sellAlertIds[swingIdx] * -1;
				}
			    				
			    // Create retrace letter bars
			    						
			    patternTagCounter++;
			    
			    // Label sets take their numbers from the same counter as line sets, so one swing's
			    // line tags and label tags never share a number.
			    sellTextIds[swingIdx] = patternTagCounter;
				string sid = patternTagCounter.ToString();
				string tagB = sid + "B";
			    string tagA= sid + "A";
						    
                // C is labelled with the pattern name TS3, the same name passed to AddTradeReport
                // at the end.
                DrawText( left_bars, swingPrice0,
			                     "C[TS3]",
			                     Color.Blue,
			                     null,
			                     49,
			                     "Arial",
			                     drawTag,
			                     sid);
			    
			    DrawText( (left_bars - (swingIdx0 - swingIdx1)), swingPrice1,
			                     "B",
			                     Color.Blue,
			                     null,
			                     81,
			                     "Arial",
			                     drawTag,
			                     tagB);
				
				DrawText( (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b,
			                     "A",
			                     Color.Blue,
			                     null,
			                     49,
			                     "Arial",
			                     drawTag, 
			                     tagA);
					
				}
            
                }
                }
                else if(mtype == "Mjr"){
                    // Major pivots use the highs and lows arrays, with previousPivotDirection in
                    // place of altDirection. The rest mirrors the intermediate branch, except for
                    // black lines and Arial Black labels.
                    int idx1offsetm = 0;
					if(previousPivotDirection == 1){
					    idx1offsetm = 1;
					}
				swingPrice0 = lowPrices[swingIdx];
				swingIdx0 = lowBars[swingIdx];
				
				swingPrice1 = highPrices[swingIdx + idx1offsetm];
				// For major pivots, the bar indices of the highs come from highBars, while the
				// bar indices of the lows come from lowBars.
				swingIdx1 = highBars[swingIdx + idx1offsetm];
				
				swingPrice1_b = lowPrices[swingIdx + 1];
				swingIdx1_b = lowBars[swingIdx + 1];
				
				swingPrice2 = highPrices[swingIdx + idx1offsetm + 1];
				swingIdx2 = highBars[swingIdx + idx1offsetm + 1 ];
				
				swingPrice0_b = lowPrices[swingIdx + 2];
				swingIdx0_b = lowBars[swingIdx + 2];
			
				if(double.IsNaN(swingPrice0) || double.IsNaN(swingPrice1) || double.IsNaN(swingPrice1_b) || double.IsNaN(swingPrice2))
				    return false;
				
				if(!suppressDrawing)
				{
				// Major sell lines have their own slot array, so intermediate and major drawings
				// for the same swingIdx are cleared independently.
				if(majorSellRemoveIds[swingIdx] != 0)
			    {
				    int id = majorSellRemoveIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
					RemoveLine(sid);
					RemoveLine(tagB);
					RemoveLine(tagA);
					RemoveLine(tagAA);
					
				    majorSellRemoveIds[swingIdx] = 0;
					
				}
				 if(!hideMjrSwingLines && showCalculations)
				 {
					patternTagCounter++;
					majorSellRemoveIds[swingIdx] = patternTagCounter;

					string sid = patternTagCounter.ToString();
				    string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
			        // create std 2-2 swing lines
			        
				    DrawLineIfVisible(left_bars, swingPrice0, (left_bars - (swingIdx0 - swingIdx1)), swingPrice1, 100, 1,
				                 Color.Black, sid);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1)), swingPrice1, (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, 100, 1,
				                 Color.Black, tagB);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, (left_bars - (swingIdx0 - swingIdx2)), swingPrice2, 100, 1,
				                 Color.Black, tagA);

			        DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx2)), swingPrice2, (left_bars - (swingIdx0 - swingIdx0_b)), swingPrice0_b, 100, 1,
				                 Color.Black, tagAA);
				 }
				
				
				
				if(majorSellTextIds[swingIdx] != 0)
				{
					int id = majorSellTextIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA= sid + "A";
			            

					ClearSignalText(sid);
					ClearSignalText(tagB);
					ClearSignalText(tagA);
					majorSellTextIds[swingIdx] = 0;	
				}
				 
				 if(!showLabels2 && showCalculations)
				{
				// For major sell setups, the alert id is paired with this swing's entry in
				// lowLabels.
				if(majorSellAlertIds[swingIdx] > 0 && lowLabels[swingIdx].ToString() != "")
				{
					int id = majorSellAlertIds[swingIdx];
					ClearSignalText(id.ToString());						
					majorSellAlertIds[swingIdx] = majorSellAlertIds[swingIdx] * -1;
				}

				// Create retrace letter bars
			    						
			    patternTagCounter++;
			    
			    // The major label set takes a fresh counter value, just as the line set above did.
			    majorSellTextIds[swingIdx] = patternTagCounter;
				string sid = patternTagCounter.ToString();
				string tagB = sid + "B";
			    string tagA = sid + "A";
				
				DrawText( left_bars, swingPrice0,
			                     "C[TS3]",
			                     Color.Blue,
			                     null,
			                     49,
			                     "Arial Black",
			                     drawTag,
			                     sid);
			    
			    DrawText( (left_bars - (swingIdx0 - swingIdx1)), swingPrice1,
			                     "B",
			                     Color.Blue,
			                     null,
			                     81,
			                     "Arial Black",
			                     drawTag,
			                     tagB);
				
				DrawText( (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b,
			                     "A",
			                     Color.Blue,
			                     null,
			                     49,
			                     "Arial Black",
			                     drawTag, 
			                     tagA);
				}
				}
                }
            
                // Calculate the fibs
        
                retrace618 = swingPrice1 - System.Math.Abs(swingPrice1_b - swingPrice2) * 0.618;
                
                // Both retracements measure the A-to-swingPrice2 leg down from B. With A 100,
                // swingPrice2 110 and B 108, the leg is 10, so retrace618 is 101.82 and
                // retrace1000 is 98.
                retrace1000 = swingPrice1 - System.Math.Abs(swingPrice1_b - swingPrice2) * 1.000;
                
                // The extension leg depends on where B sits. If B is no lower than swingPrice2
                // minus half the leg, extensions run down from A by the A-to-B distance. In the
                // example, 108 >= 105, so the distance 8 gives extend272 97.824, extend618 95.056
                // and extend1000 92.
                if(swingPrice1 >= swingPrice2 - (System.Math.Abs(swingPrice1_b - swingPrice2) * 0.50))
                {
                    extend272 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice1) * 0.272;
                    
                    extend618 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice1) * 0.618;
                    extend1000 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice1) * 1.000;
                    
                }
                else if (swingPrice1 < swingPrice2 - (System.Math.Abs(swingPrice1_b - swingPrice2) * 0.50))
                {
                    // With B at 103, which is below 105, the full leg of 10 is used instead:
                    // 97.28, 93.82 and 90.
                    extend272 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice2) * 0.272;
                    
                    extend618 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice2) * 0.618;
                    extend1000 = swingPrice1_b - System.Math.Abs(swingPrice1_b - swingPrice2) * 1.000;
                }
                
                
            }
            else if (trend_dir == -1)
            {
                // Buy-side chain, mirroring the sell side: C, A and swingPrice0_b are highs, B and
                // swingPrice2 are lows, and altDirection -1 shifts the low arrays one slot.
                if(mtype == "Int"){
					int idx1offsetm = 0;
					if(altDirection == -1){
					    idx1offsetm = 1;
					}
				swingPrice0 = altHighPrices[swingIdx];
				swingIdx0 = altHighBars[swingIdx];
				
				swingPrice1 = altLowPrices[swingIdx + idx1offsetm];
				swingIdx1 = altLowBars[swingIdx + idx1offsetm];
				
				swingPrice1_b = altHighPrices[swingIdx + 1];
				swingIdx1_b = altHighBars[swingIdx + 1];
				
				swingPrice2 = altLowPrices[swingIdx + idx1offsetm + 1];
				swingIdx2 = altLowBars[swingIdx + idx1offsetm + 1 ];
				
				swingPrice0_b = altHighPrices[swingIdx + 2];
				swingIdx0_b = altHighBars[swingIdx + 2];
			
				if(double.IsNaN(swingPrice0) || double.IsNaN(swingPrice1) || double.IsNaN(swingPrice1_b) || double.IsNaN(swingPrice2))
				    return false;
				
				if(!suppressDrawing)
				{
				// Buy-side slots are separate from the sell-side ones, so a swing index can hold a
				// drawing for each direction.
				if(buyRemoveIds[swingIdx] != 0)
			  {
				    int id = buyRemoveIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
					RemoveLine(sid);
					RemoveLine(tagB);
					RemoveLine(tagA);
					RemoveLine(tagAA);
					
				    buyRemoveIds[swingIdx] = 0;
					
				}
				 if(!hideIntSwingLines && showCalculations)
				 {
					patternTagCounter++;
					buyRemoveIds[swingIdx] = patternTagCounter;

					string sid = patternTagCounter.ToString();
				    string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
			        // create std 2-2 swing lines
			        
				    DrawLineIfVisible(left_bars, swingPrice0, (left_bars - (swingIdx0 - swingIdx1)), swingPrice1, 100, 1,
				                 Color.Blue, sid);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1)), swingPrice1, (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, 100, 1,
				                 Color.Blue, tagB);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, (left_bars - (swingIdx0 - swingIdx2)), swingPrice2, 100, 1,
				                 Color.Blue, tagA);

			        DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx2)), swingPrice2, (left_bars - (swingIdx0 - swingIdx0_b)), swingPrice0_b, 100, 1,
				                 Color.Blue, tagAA);
				 }
				
				
				
				if(buyTextIds[swingIdx] != 0)
				{
					int id = buyTextIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA = sid + "A";	        

					ClearSignalText(sid);
					ClearSignalText(tagB);
					ClearSignalText(tagA);
					buyTextIds[swingIdx] = 0;	
				}
				 
				 if(!showLabels2 && showCalculations)
				{
				// Buy-side intermediate alerts use alertIds and alertLabels, with the same
				// negate-on-clear rule as the sell side.
				if(alertIds[swingIdx] > 0 && alertLabels[swingIdx].ToString() != "")
				{
					int id = alertIds[swingIdx];
					ClearSignalText(id.ToString());						
					alertIds[swingIdx] = alertIds[swingIdx] * -1;
				}

				// Create retrace letter bars
			    						
			    patternTagCounter++;
			    
			    buyTextIds[swingIdx] = patternTagCounter;
				string sid = patternTagCounter.ToString();
				string tagB = sid + "B";
			    string tagA = sid + "A";
				
                DrawText( left_bars, swingPrice0,
			                     "C[TS3]",
			                     Color.Red,
			                     null,
			                     81,
			                     "Arial",
			                     drawTag,
			                     sid);
			    
			    DrawText( (left_bars - (swingIdx0 - swingIdx1)), swingPrice1,
			                     "B",
			                     Color.Red,
			                     null,
			                     49,
			                     "Arial",
			                     drawTag,
			                     tagB);
				
				DrawText( (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b,
			                     "A",
			                     Color.Red,
			                     null,
			                     81,
			                     "Arial",
			                     drawTag, 
			                     tagA);
				}
            
                }
                }
                else if(mtype == "Mjr"){
                    // previousPivotDirection -1 shifts the major low arrays one slot, mirroring
                    // the sell branch.
                    int idx1offset = 0;
					if(previousPivotDirection == -1){
					    idx1offset = 1;
					}
				swingPrice0 = highPrices[swingIdx];
				swingIdx0 = highBars[swingIdx];
				
				swingPrice1 = lowPrices[swingIdx + idx1offset];
				swingIdx1 = lowBars[swingIdx + idx1offset];
				
				swingPrice1_b = highPrices[swingIdx + 1];
				swingIdx1_b = highBars[swingIdx + 1];

				
				swingPrice2 = lowPrices[swingIdx + idx1offset + 1];
				swingIdx2 = lowBars[swingIdx + idx1offset + 1];
				
				
				swingPrice0_b = highPrices[swingIdx + 2];
				swingIdx0_b = highBars[swingIdx + 2];
			
				if(double.IsNaN(swingPrice0) || double.IsNaN(swingPrice1) || double.IsNaN(swingPrice1_b) || double.IsNaN(swingPrice2))
				    return false;
				
				if(!suppressDrawing)
				{
				if(majorBuyRemoveIds[swingIdx] != 0)
			    {
				    int id = majorBuyRemoveIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
					RemoveLine(sid);
					RemoveLine(tagB);
					RemoveLine(tagA);
					RemoveLine(tagAA);
					
				    majorBuyRemoveIds[swingIdx] = 0;
					
				}
				 if(!hideMjrSwingLines && showCalculations)
				 {
					patternTagCounter++;
					majorBuyRemoveIds[swingIdx] = patternTagCounter;

					string sid = patternTagCounter.ToString();
				    string tagB = sid + "B";
			        string tagA= sid + "A";
					string tagAA= sid + "AA";
					
			        // create std 2-2 swing lines

				    DrawLineIfVisible(left_bars, swingPrice0, (left_bars - (swingIdx0 - swingIdx1)), swingPrice1, 100, 1,
				                 Color.Black, sid);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1)), swingPrice1, (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, 100, 1,
				                 Color.Black, tagB);

					DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b, (left_bars - (swingIdx0 - swingIdx2)), swingPrice2, 100, 1,
				                 Color.Black, tagA);

			        DrawLineIfVisible((left_bars - (swingIdx0 - swingIdx2)), swingPrice2, (left_bars - (swingIdx0 - swingIdx0_b)), swingPrice0_b, 100, 1,
				                 Color.Black, tagAA);
				 }
				
				
				
				if(majorBuyTextIds[swingIdx] != 0)
				{
					int id = majorBuyTextIds[swingIdx];
					string sid = id.ToString();
					string tagB = sid + "B";
			        string tagA = sid + "A";
			            

					ClearSignalText(sid);
					ClearSignalText(tagB);
					ClearSignalText(tagA);
					majorBuyTextIds[swingIdx] = 0;	
				}
				 
				 if(!showLabels2 && showCalculations)
				{
				// Major buy alerts are tracked in highMarkerIds against highLabels.
				if(highMarkerIds[swingIdx] > 0 && highLabels[swingIdx].ToString() != "")
				{
					int id = highMarkerIds[swingIdx];
					ClearSignalText(id.ToString());						
					highMarkerIds[swingIdx] = highMarkerIds[swingIdx] * -1;
				}

				
			    // Create retrace letter bars
			    						
			    patternTagCounter++;
			    
			    majorBuyTextIds[swingIdx] = patternTagCounter;
				string sid = patternTagCounter.ToString();
				string tagB = sid + "B";
			    string tagA = sid + "A";
				

				
                DrawText( left_bars, swingPrice0,
			                     "C[TS3]",
			                     Color.Red,
			                     null,
			                     81,
			                     "Arial Black",
			                     drawTag,
			                     sid);
			    
			    DrawText( (left_bars - (swingIdx0 - swingIdx1)), swingPrice1,
			                     "B",
			                     Color.Red,
			                     null,
			                     49,
			                     "Arial Black",
			                     drawTag,
			                     tagB);
				
				DrawText( (left_bars - (swingIdx0 - swingIdx1_b)), swingPrice1_b,
			                     "A",
			                     Color.Red,
			                     null,
			                     81,
			                     "Arial Black",
			                     drawTag, 
			                     tagA);
				}
				}
                }
            
                // Calculate the fibs
                
                retrace618 = swingPrice1 + System.Math.Abs(swingPrice1_b - swingPrice2) * 0.618;
                
                // Mirrored upward. With A 110, swingPrice2 100 and B 102, the leg is 10, so
                // retrace618 is 108.18 and retrace1000 is 112.
                retrace1000 = swingPrice1 + System.Math.Abs(swingPrice1_b - swingPrice2) * 1.000;
                
                // Here 102 <= 105, so extensions climb from A by the A-to-B distance 8: 112.176,
                // 114.944 and 118.
                if(swingPrice1 <= swingPrice2 + (System.Math.Abs(swingPrice1_b - swingPrice2) *  0.50))
                {
                    extend272 =  swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice1) * 0.272;  
                
                    extend618 = swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice1) * 0.618;
                    extend1000 = swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice1) * 1.000;
                }
                else if (swingPrice1 > swingPrice2 + (System.Math.Abs(swingPrice1_b - swingPrice2) *  0.50))
                {
                    extend272 =  swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice2) * 0.272;   
                    
                    extend618 = swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice2) * 0.618;
                    extend1000 = swingPrice1_b + System.Math.Abs(swingPrice1_b - swingPrice2) * 1.000;
                }        
            
            }
            else
            {
                // Any trend_dir other than 1 or -1 returns here, so the code below only handles
                // those two directions.
                return false;
            }
            
            // ext targets
            double nearest618 = NearestValue(retrace618, extend272, extend618, extend1000, double.NaN, double.NaN, double.NaN, double.NaN);
            // Each retracement is passed to NearestValue with the three first-phase extension
            // levels. NaN fills the other four slots, keeping out extend1618 and extend2618, which
            // still hold 0 here.
            double nearest1000 = NearestValue(retrace1000, extend272, extend618, extend1000, double.NaN, double.NaN, double.NaN, double.NaN);
            
            
            // these are the anchor targets
            double target618 = System.Math.Min(retrace618, nearest618) + System.Math.Abs(retrace618 - nearest618) / 2;
            // The minimum plus half the gap is the midpoint of the level and its NearestValue
            // result. For example, 98 and 97.824 give 97.912.
            double target1000 = System.Math.Min(retrace1000, nearest1000) + System.Math.Abs(retrace1000 - nearest1000) / 2;
            
            // spread factors
            double spreadfactor = System.Math.Abs(swingPrice2 - swingPrice1_b) / swingPrice2;
            // spreadfactor is the leg as a fraction of swingPrice2, and each band is target ±
            // target × spreadfactor / 20. A leg of 10 on 110 gives about 0.0909, a half-width of
            // about 0.445 on 97.912, so the band runs from about 97.467 to 98.357.
            double zone_high = target1000 + (target1000 * (spreadfactor / 20)); 
            zone_low = target1000 - (target1000 * (spreadfactor / 20)); 
            

            // The first-phase x range starts at B's x plus half the B-to-A bar gap, rounded up,
            // and runs for the B-to-swingPrice2 gap. With left_bars 10 and bars C 50, B 45, A 40
            // and swingPrice2 36: offset2 = 10 - 5 + 3 = 8, offset1 = 9 and mtpendoffset = 17.
            int offset1 = swingIdx1 - swingIdx2;
            int offset2 = left_bars - (swingIdx0 - swingIdx1) + (int) System.Math.Ceiling(  (((double)swingIdx1 - (double)swingIdx1_b) / 2));
            mtpendoffset = offset2 + offset1;
            maxPivotBars = 1;
            
            Color xaxis_color = GetSignalColor();
            // The band around target1000 is drawn first, and its marker goes to the B slots. The
            // target618 band follows and goes to the A slots. Every DrawZone call in this method
            // gets a different first argument.
            DrawZone( 1, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
            
            if(!suppressDrawing)
				{
                // The marker array depends on pivot type and direction, with sell arrays for
                // trend_dir 1. An mtype other than "Int" or "Mjr" writes no slot.
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsB[swingIdx] = volumeLimit; 
		            else
		                markerIdsB[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsB[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsB[swingIdx] = volumeLimit; 
			    }
		    }
		    
            // zone_high and zone_low are reused for each band, so each DrawZone must run before
            // the next band is computed.
            zone_high = target618 + (target618 * (spreadfactor / 20)); 
            zone_low = target618 - (target618 * (spreadfactor / 20)); 
            
            
            xaxis_color = GetSignalColor();
            DrawZone( 2, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
		
			
			if(!suppressDrawing)
				{
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsA[swingIdx] = volumeLimit; 
		            else
		                markerIdsA[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsA[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsA[swingIdx] = volumeLimit; 
			    }
		    }
		    
            // The second phase projects from C over the leg from swingPrice0_b to swingPrice2.
            // With C 96, swingPrice2 110 and swingPrice0_b 94, the leg is 16: retrace618 is
            // 105.888, retrace1000 112, ext1618 121.888, ext2618 137.888 and ext4236 163.776.
            if(trend_dir == 1)
            {
                retrace618 = swingPrice0 + System.Math.Abs(swingPrice0_b - swingPrice2) * 0.618;
                
                retrace1000 = swingPrice0 + System.Math.Abs(swingPrice0_b - swingPrice2) * 1.000;
                ext1618 = swingPrice0 + System.Math.Abs(swingPrice0_b - swingPrice2) * 1.618;
                ext2618 = swingPrice0 + System.Math.Abs(swingPrice0_b - swingPrice2) * 2.618;
                ext4236 = swingPrice0 + System.Math.Abs(swingPrice0_b - swingPrice2) * 4.236;
                
                // C lies below swingPrice0_b plus half the leg (96 < 102), so extensions rise from
                // swingPrice2 by the C-to-swingPrice2 distance 14: 113.808, 118.652, 124, 132.652
                // and 146.652.
                if(swingPrice0 < swingPrice0_b + (System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.50))
                {
                    extend272 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0) * 0.272;
                    
                    extend618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0) * 0.618;
                    extend1000 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0) * 1.000;
                    extend1618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0) * 1.618;
                    extend2618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0) * 2.618;
                    
                }
                else
                {
                    // A C at 102 or above would use the leg of 16 instead: 114.352, 119.888, 126,
                    // 135.888 and 151.888.
                    extend272 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.272;
                    
                    extend618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.618;
                    extend1000 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0_b) * 1.000;
                    extend1618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0_b) * 1.618;
                    extend2618 = swingPrice2 + System.Math.Abs(swingPrice2 - swingPrice0_b) * 2.618;
                }
                
            }
            else if(trend_dir == -1)
            {
                // Buy side: projections run down from C and extensions run down from swingPrice2.
                // When C sits above swingPrice0_b minus half the leg, the extensions use the
                // C-to-swingPrice2 distance.
                retrace618 = swingPrice0 - System.Math.Abs(swingPrice0_b - swingPrice2) * 0.618;
                
                retrace1000 = swingPrice0 - System.Math.Abs(swingPrice0_b - swingPrice2) * 1.000;
                ext1618 = swingPrice0 - System.Math.Abs(swingPrice0_b - swingPrice2) * 1.618;
                ext2618 = swingPrice0 - System.Math.Abs(swingPrice0_b - swingPrice2) * 2.618;
                ext4236 = swingPrice0 - System.Math.Abs(swingPrice0_b - swingPrice2) * 4.236;
                
                if(swingPrice0 > swingPrice0_b - (System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.50))
                {
                    extend272 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0) * 0.272;
                    
                    extend618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0) * 0.618;
                    extend1000 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0) * 1.000;
                    extend1618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0) * 1.618;
                    extend2618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0) * 2.618;
                }
                else {
                extend272 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.272;
                
                extend618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0_b) * 0.618;
                extend1000 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0_b) * 1.000;
                extend1618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0_b) * 1.618;
                extend2618 = swingPrice2 - System.Math.Abs(swingPrice2 - swingPrice0_b) * 2.618;
                }
                
            }
            
            // ext targets
            nearest618 = NearestValue(retrace618, extend272, extend618, extend1000, extend1618, extend2618, double.NaN, double.NaN);
            // The second-phase search now includes extend1618 and extend2618, with NaN only in the
            // last two slots. nearest618 and nearest1000 reuse the first-phase variables.
            nearest1000 = NearestValue(retrace1000, extend272, extend618, extend1000, extend1618, extend2618, double.NaN, double.NaN);
            double nearest1618 = NearestValue(ext1618, extend272, extend618, extend1000, extend1618, extend2618, double.NaN, double.NaN);
            double nearest2618 = NearestValue(ext2618, extend272, extend618, extend1000, extend1618, extend2618, double.NaN, double.NaN);
            nearest4236 = NearestValue(ext4236, extend272, extend618, extend1000, extend1618, extend2618, double.NaN, double.NaN);
            
            // these are the anchor targets
            target618 = System.Math.Min(retrace618, nearest618) + System.Math.Abs(retrace618 - nearest618) / 2;
            // Same midpoint rule as in the first phase. For example, if retrace1000 112 drew
            // 113.808 from NearestValue, target1000 would be 112.904.
            target1000 = System.Math.Min(retrace1000, nearest1000) + System.Math.Abs(retrace1000 - nearest1000) / 2;
            double target1618 = System.Math.Min(ext1618, nearest1618) + System.Math.Abs(ext1618 - nearest1618) / 2;
            double target2618 = System.Math.Min(ext2618, nearest2618) + System.Math.Abs(ext2618 - nearest2618) / 2;
            target4236 = System.Math.Min(ext4236, nearest4236) + System.Math.Abs(ext4236 - nearest4236) / 2;
            
            // spread factors
            spreadfactor = System.Math.Abs(swingPrice2 - swingPrice0_b) / swingPrice2;
            
            // spreadfactor is recomputed on the second-phase leg. With a leg of 16 on 110 it is
            // about 0.145, so each half-width is about 0.727% of its target.
            zone_high = target618 + (target618 * (spreadfactor / 20)); 
            zone_low = target618 - (target618 * (spreadfactor / 20)); 
            double marker1;
            // marker1 to marker4 keep one edge of each of the first four second-phase bands for
            // the trade report: the lower edge for trend_dir 1 and the upper edge for -1.
            if(trend_dir == 1)
                marker1 = zone_low;
            else
                marker1 = zone_high;
            // The second-phase x range starts at left_bars plus half the C-to-swingPrice2 bar gap,
            // rounded up, and runs for the C-to-swingPrice0_b gap. With bars 50, 36 and 30:
            // offset2 = 10 + 7 = 17, offset1 = 20 and mtpendoffset = 37.
            offset1 = swingIdx0 - swingIdx0_b;
            offset2 = left_bars + (int) System.Math.Ceiling(  (((double)swingIdx0 - (double)swingIdx2) / 2));
            mtpendoffset = offset2 + offset1;
            // Stays -1 for all five second-phase zones.
            maxPivotBars = -1;
            xaxis_color = GetSignalColor();
            // Bands and marker slots pair in order: target618 with E, target1000 with F,
            // target1618 with G, target2618 with H and target4236 with I.
            DrawZone( 4, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
			if(!suppressDrawing)
				{
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsE[swingIdx] = volumeLimit; 
		            else
		                markerIdsE[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsE[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsE[swingIdx] = volumeLimit; 
			    }
		    }
			
            zone_high = target1000 + (target1000 * (spreadfactor / 20)); 
            zone_low = target1000 - (target1000 * (spreadfactor / 20)); 
            double marker2;
            if(trend_dir == 1)
                marker2 = zone_low;
            else
                marker2 = zone_high;
            xaxis_color = GetSignalColor();
            // The band around target1000 is drawn with the same x range as the other second-phase
            // bands.
            DrawZone( 6774, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
			if(!suppressDrawing)
				{
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsF[swingIdx] = volumeLimit; 
		            else
		                markerIdsF[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsF[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsF[swingIdx] = volumeLimit; 
			    }
		    }
			
            zone_high = target1618 + (target1618 * (spreadfactor / 20)); 
            zone_low = target1618 - (target1618 * (spreadfactor / 20)); 
            double marker3;
            if(trend_dir == 1)
                marker3 = zone_low;
            else
                marker3 = zone_high;
            xaxis_color = GetSignalColor();
            // The band around target1618 goes to the G slots.
            DrawZone( 6809, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
			if(!suppressDrawing)
				{
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsG[swingIdx] = volumeLimit; 
		            else
		                markerIdsG[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsG[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsG[swingIdx] = volumeLimit; 
			    }
		    }
		    
            zone_high = target2618 + (target2618 * (spreadfactor / 20)); 
            zone_low = target2618 - (target2618 * (spreadfactor / 20)); 
            double marker4;
            if(trend_dir == 1)
                marker4 = zone_low;
            else
                marker4 = zone_high;
            xaxis_color = GetSignalColor();
            // marker4 comes from this target2618 band, the last edge passed to the report.
            DrawZone( 6844, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
			// The sell-side H marker slot is written here only for the sell direction, and again
			// by the direction check below.
			if(!suppressDrawing)
				{
		       	    if(mtype == "Int" && trend_dir == 1){
						sellMarkerIdsH[swingIdx] = volumeLimit; 
                    }
                    else if(mtype == "Mjr" && trend_dir == 1){
		                majorSellMarkerIdsH[swingIdx] = volumeLimit; 

			    	}

            
					// This block sets the H slot for each pivot type and direction.
					if(mtype == "Int"){
		                if(trend_dir == 1)
			                sellMarkerIdsH[swingIdx] = volumeLimit; 
		                else
		              	    markerIdsH[swingIdx] = volumeLimit; 
			        }
			        else if(mtype == "Mjr")
			        {
			            if(trend_dir == 1)
			                majorSellMarkerIdsH[swingIdx] = volumeLimit; 
			            else
		               	    majorMarkerIdsH[swingIdx] = volumeLimit; 
			        }
				}
		    
            zone_high = target4236 + (target4236 * (spreadfactor / 20)); 
            zone_low = target4236 - (target4236 * (spreadfactor / 20)); 
		    xaxis_color = GetSignalColor();
            DrawZone( 6879, offset2, zone_high, mtpendoffset, zone_low, xaxis_color, plotIndex, left_bars);
            
            if(!suppressDrawing)
				{
                if(mtype == "Int"){
		            if(trend_dir == 1)
		                sellMarkerIdsI[swingIdx] = volumeLimit; 
		            else
		                markerIdsI[swingIdx] = volumeLimit; 
			    }
			    else if(mtype == "Mjr")
			    {
			        if(trend_dir == 1)
		                majorSellMarkerIdsI[swingIdx] = volumeLimit; 
		            else
		                majorMarkerIdsI[swingIdx] = volumeLimit; 
			    }
		    }
            
		    // The report is filed only when enableDebugLog equals 2, and it is built from bar
		    // right_bars, not left_bars.
		    if(enableDebugLog == 2)
            {   
                double clearance_dist;
                
                if(trend_dir > 0)
                {
                    // For trend_dir 1, clearance_dist is that bar's high plus entryBuffer ×
                    // pivotMultiplier, rounded to a tick; for -1 it is the low minus that amount.
                    // A high of 110.30 with buffer 2 and multiplier 0.25 gives 110.80 before
                    // rounding.
                    clearance_dist = RoundToTick(host.GetHigh(right_bars) + entryBuffer * pivotMultiplier);
                }
                else 
                {
                    clearance_dist = RoundToTick(host.GetLow(right_bars) - entryBuffer * pivotMultiplier);
                }
                
                double notrace1;
                
                double drawtrace_1;
                if(trend_dir > 0)
                {
                    // For trend_dir 1, drawtrace_1 is the lower of C and that bar's low, less the
                    // same buffer.
                    notrace1 = System.Math.Min(swingPrice0, host.GetLow(right_bars));
                    drawtrace_1 = RoundToTick(notrace1 - entryBuffer * pivotMultiplier);
                }
                else 
                {
                    // For -1, it is the higher of C and that bar's high, plus the buffer.
                    double notrace2 = System.Math.Max(swingPrice0, host.GetHigh(right_bars));
                    drawtrace_1 = RoundToTick(notrace2 + entryBuffer * pivotMultiplier);
                }
                

                
                // The report carries pattern name TS3, the direction, both distances and the four
                // second-phase band edges.
                AddTradeReport( right_bars,  "TS3",  trend_dir,  clearance_dist,  drawtrace_1, 
                    marker1, marker2, marker3, marker4) ;
            }           
           
            // Returns true even when suppressDrawing left lines, labels and marker slots
            // untouched, since the zones were still passed to DrawZone.
            return true;
        }
        #endregion
	}
}
#endregion
#pragma warning restore 1591
