/*
 * Turns clicks on the price chart into a trade setup with entry, stop and one or two targets. It
 * sizes the position from balance, risk percent, point value, commission and exchange rate, draws
 * each level with its risk/reward text, and can send the entry together with protective stop and
 * target orders. The first licensed tick builds everything: the ATR stop indicator, the drawing
 * layer, the menu and toolbar items, the broker link and the symbol setup read from an instruments
 * CSV file. Clicks advance a small state machine held in mode and points; once the last point is
 * in, CalcRRValues and CalcMoreValues compute prices, contract counts and labels, and UpdateValues
 * draws them. TradePosition copies the setup into the trade fields and places the entry. Matched
 * fills create OCO stop/target pairs, which the ATR values can move or close on each new real-time
 * bar, and exchange rates come from a static cache filled by a background web lookup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
    /// <summary>
    /// Computes position size, risk and reward from entry, stop and target prices picked on the chart.
    /// </summary>
    [Description("AldaVik")]
    public class AldaVik : Indicator , IndicatorHosting.IIndicatorHost
    {
        internal const bool ShowDebugLines = false;

        private const bool DEBUG_NO_IB = true;
        private const bool DEVMODE = false;


        /// <summary>
        /// Runs before any data arrives. CalculateOnBarClose false makes OnBarUpdate run on every
        /// tick, which the FirstTickOfBar branch and the per-tick extreme tracking depend on.
        /// Overlay puts the drawings on the price panel. The bold font is derived from TextFont as
        /// it stands at this point.
        /// </summary>
        protected override void Initialize()
        {
            Name		= " AldaVik";
            font 		= new Font(TextFont, FontStyle.Bold);
            CalculateOnBarClose = false;
            Overlay		= true;
        }

        /// <summary>
        /// Called on each bar update event (incoming tick)
        /// </summary>
        protected override void OnBarUpdate()
        {
            // CheckLicense gates all work. When it returns false the tick is dropped, so nothing
            // is set up and plotObject stays null, which ButtonOp tests before doing anything.
            if (!CheckLicense("AldaVik", "AldaVik", "support@vendor.example", "www.vendor.example", 1))
                return;
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The bar work, run once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
            try
            {
                // Refreshed on every tick. CalcMoreValues compares the entry with lastClose.
                currentBarNo = CurrentBar;
                lastClose = Close[0];
                // plotObject doubles as the initialised flag: the block below runs once, on the
                // first licensed tick, and OnTermination sets it back to null.
                if (plotObject == null)
                {
                    // The ATR stop indicator is built once, with the NumberOfAtrs, PAtrBase and
                    // Period values current at this point; later property changes do not rebuild
                    // it.
                    atrInd = ATRStop3(numberOfAtrs, PAtrBase, atrPeriod);
                    atrInd.CalculateOnBarClose = CalculateOnBarClose;

                    plotObject = new PlotObjects(this, ChartControl);
                    plotObject.IsTracking = indicatorComActive;
                    plotObject.ClearObjects ();
                    EnableTrace = debugMode || indicatorComActive;
                    // The account that trades the setup is the one named in AccountName.
                    account = new Account();
                    account.Name = AccountName;

                    log("AldaVik Init (OnBarUpdate) - ersion 2");
                    // Menu items, the mouse hook and the toolbar need a chart. Without
                    // ChartControl the setup can only be driven through ButtonOp and
                    // SetMouseClick.
                    if (ChartControl != null)
                    {
                        RemoveMenuItems ();

                        AddMenuItem (0, "AldaVik", StartAldaVik);
                        // btn keeps the Trade Position menu item so that CheckButtons can enable
                        // and disable it together with the toolbar button.
                        if (EnableTradePositionButton)
                            btn = AddMenuItem (1, "Trade Position", TradePosition);

                        AddMenuItem (2, "Clear", ClearAll);
                        AddMenuItem (3, "-", null);

                        // Subscribed only here and removed in OnTermination with the same method,
                        // so the later -= finds this delegate.
                        ChartControl.ChartPanel.MouseDown += new System.Windows.Forms.MouseEventHandler( ChartControl_MouseDown);
                        // Must run before CheckButtons, which reads toolStripButton2 created here.
                        CreateWindowsToolStripItem ();
                        CheckButtons ();
                    }

                    log("AldaVik Init (OnBarUpdate (2))");
                    if (EnableTradePositionButton)
                    {
                        log("Call register");
                        // RegisterIB runs before SymbolConfigure, so the untradable prefix that
                        // symbolChange may set replaces the connection status prefix set by
                        // RegisterIB.
                        RegisterIB ();
                    }

                    // Sets point value, tick size and currencies, and starts the exchange rate
                    // lookup; the sizing in CalcMoreValues depends on all of these.
                    SymbolConfigure ();

                }
                // The drawing layer gets the current bar before anything is drawn, because
                // LineFromEntryBar and DrawLineText turn bar numbers into offsets from
                // plotObject.CurrentBar.
                plotObject.SetBar (CurrentBar);
                lastPrice = Close[0];

                // Brings the ATR indicator up to date so its stop series hold values for this bar
                // when the new-bar branch below reads them.
                atrInd.Update();

                // tradeEntryPrice is set only by TradePosition, and ClearAll does not reset it, so
                // once a trade has been sent the extreme since the setup bar keeps being tracked
                // on every tick.
                if (! double.IsNaN (tradeEntryPrice))
                {
                    // The side comes from where the stop sits: a stop below the entry means long.
                    bool isLong = tradeStopPrice < tradeEntryPrice;
                    if (isLong)	lowStopHighAfter = High[0];
                    else		lowStopHighAfter = Low[0];
                    // Scans from the entry click's bar (start) up to the bar before the current
                    // one, so barsAgo runs from CurrentBar - start down to 1. Example: start 100
                    // and CurrentBar 105 check 5, 4, 3, 2 and 1 bars ago, plus the current bar
                    // used as the seed above.
                    for (int p = start; p < CurrentBar ; p++)
                    {
                        if (isLong)	lowStopHighAfter = Math.Max(High[CurrentBar - p], lowStopHighAfter);
                        else		lowStopHighAfter = Math.Min(Low[CurrentBar - p], lowStopHighAfter);
                    }
                    // A distance in price units between the entry and the best price since the
                    // start; no point value or exchange rate is applied.
                    atrStopInCurrency = Math.Abs (tradeEntryPrice - lowStopHighAfter);

                    UpdateValues ();
                }

                // Runs once per new bar, only in real time and only after more than 10 bars, so
                // historical processing never moves stops or exits positions.
                if (FirstTickOfBar && CurrentBar > 10 && Historical == false)
                {
                    //new bar
                    adjustStopBarUpdate = FirstTickOfBar;
                    // adjustStopBarUpdate is true only inside this block, and it is what lets
                    // AdjustStopOrder close positions on the bar-close test. A side whose ATR
                    // series has no value for this bar gets NaN.
                    newStopLongValue =  atrInd.StopSeriesLong.ContainsValue(0) ? atrInd.StopSeriesLong[0] : double.NaN;
                    newStopShortValue = atrInd.StopSeriesShort.ContainsValue(0) ? atrInd.StopSeriesShort[0] : double.NaN;
                    log("{0} FirstTickOfBar {1} {2} {3} {4} (v1.1)", Time[0], FirstTickOfBar, newStopLongValue , newStopShortValue , Time[0]);
                    AdjustStopOrders ();

                    // Reset so that calls from OnUseATRStop only move stops and never trigger
                    // exits.
                    adjustStopBarUpdate = false;
                }
                debugTag = 3;
                // Refreshes the balance/risk message at most once every 10 seconds, and only on
                // the last two bars of the series, so historical bars do not redraw it.
                if (CurrentBar > Bars.Count - 3 && (dtLastCheckUpdate.AddSeconds (10) < DateTime.Now ))
                {
                    UpdateValues2 ();
                    dtLastCheckUpdate	= DateTime.Now;
                }
                debugTag = 4;
            }
            catch (Exception e)
            {
                // The exception is logged, then rethrown to the platform.
                LogException("bar", e );
                throw e;
            }
        }

        /// <summary>
        /// Passes the ATR stop for the open trade's side to AdjustStopOrder. Nothing happens unless
        /// ATR handling is on and orderDict holds stops, which only the platform-account path of
        /// CreateStopAndTarget adds. stopAdjustArmed latches true on the first non-NaN value after
        /// TradePosition cleared it. From then on a NaN value is passed on as well, and on a bar
        /// update AdjustStopOrder treats NaN as an exit.
        /// </summary>
        private void AdjustStopOrders ()
        {
            log("AdjustStopOrders {0} {1} {2} {3} {4} entry {5}", adjustStopOrder, orderDict.Count , buyOrder, newStopLongValue , newStopShortValue , tradeEntryPrice );
            if (adjustStopOrder && orderDict.Count >0 )
            {
                // buyOrder is the direction recorded by the last CreateStopAndTarget call.
                if (buyOrder)
                {
                    if (! double.IsNaN(newStopLongValue )) stopAdjustArmed = true;
                    if (stopAdjustArmed)
                    {
                        currentStopValue = newStopLongValue;
                        AdjustStopOrder ();
                    }
                }
                else
                {
                    if (! double.IsNaN(newStopShortValue )) stopAdjustArmed = true;
                    if (stopAdjustArmed)
                    {
                        currentStopValue = newStopShortValue;
                        AdjustStopOrder ();
                    }
                }
            }
        }

        #region SymbolConfigure
        /// <summary>
        /// Looks up the chart instrument in the instruments file and writes its point value and
        /// tick size into the platform instrument. It then builds the broker contract, derives
        /// realTimePointValue and the instrument currency, and finally requests the exchange rate
        /// into the account currency.
        /// </summary>
        private void SymbolConfigure ()
        {

            log("SymbolConfigure");
            string ntSymbol;
            CurrencyName symbolType;
            double pointValue, tickSize;
            string ib, exchange;
            DateTime expiry;
            string nt;
            CurrencyName symbolCurrency;
            // ReadInstruments also writes the currency field directly through its out parameter,
            // marking rows from the currencies section of the file.
            if (ReadInstruments(Bars.Instrument.FullName , out ntSymbol, out symbolType, out pointValue, out tickSize, out currency, out ib , out exchange, out expiry ))
            {
                nt = ntSymbol;
                symbolCurrency = symbolType;
                // Overwrites the platform's point value and tick size, so the TickSize used later
                // in offsets, stop prices and the message follows the file.
                Bars.Instrument.MasterInstrument.PointValue = pointValue;
                Bars.Instrument.MasterInstrument.TickSize = tickSize;
                symbolChange(ib , exchange , symbolCurrency.ToString() , expiry , currency, false);
                log("Found instrument in database NT Name: {0} Currency:{1} Point Value: {2} TickSize:{3} IB:{4}",
                    nt,  symbolCurrency , pointValue , tickSize , ib);
            }
            else
            {
                // An instrument that is not found is treated as a USD stock with point value 1 and
                // a 0.01 tick, and symbolChange builds an equity contract from the full name.
                currency = false;
                nt = Bars.Instrument.FullName ;
                symbolCurrency = CurrencyName.USD;
                ib = nt;

                pointValue= 1;
                Bars.Instrument.MasterInstrument.PointValue = pointValue;
                Bars.Instrument.MasterInstrument.TickSize = .01;
                symbolChange(ib , "" , symbolCurrency.ToString() , expiry , false , true);
                log("NOT Found instrument in database NT Name: {0} Currency:{1} Point Value: {2} TickSize:{3} IB:{4}",
                    nt,  symbolCurrency , pointValue , tickSize , ib);
            }

            // Forex point values are scaled by lot size: Standard keeps 1, Mini gives 0.1 and
            // Micro gives 0.01. Example: a file point value of 10 with Mini lots gives a
            // realTimePointValue of 1.
            double pointValueAdjusted = 1;
            if (currency )
            {
                if(  PForexLotSize == ForexLotSize.Mini )
                    pointValueAdjusted = 0.1;
                else if( PForexLotSize == ForexLotSize.Micro )
                    pointValueAdjusted = 0.01;
                log("factor Forex point value {0}", pointValueAdjusted);
            }
            realTimePointValue = pointValue * pointValueAdjusted;

            //we check the  currency name: risk calucaltion are done on the currency side, not instrument 

            if (currency)
            {
                // The quote currency is taken from the last three characters of the platform
                // symbol, so EURJPY gives JPY; any code not listed falls back to USD.
                string cur = nt.Substring(nt.Length - 3, 3);
                if( cur == "USD" ) instrumentCurrency = CurrencyName.USD ;
                else  if( cur == "EUR" ) instrumentCurrency = CurrencyName.EUR ;
                else  if( cur == "AUD" ) instrumentCurrency = CurrencyName.AUD;
                else  if( cur == "CAD" ) instrumentCurrency = CurrencyName.CAD ;
                else  if( cur == "CHF" ) instrumentCurrency = CurrencyName.CHF ;
                else  if( cur == "GBP" ) instrumentCurrency = CurrencyName.GBP ;
                else  if( cur == "JPY" ) instrumentCurrency = CurrencyName.JPY ;
                else  if( cur == "HKD" ) instrumentCurrency = CurrencyName.HKD ;
                else  if( cur == "MXN" ) instrumentCurrency = CurrencyName.MXN ;
                else  if( cur == "SEK" ) instrumentCurrency = CurrencyName.SEK ;
                else instrumentCurrency = CurrencyName.USD;
            }
            else 
                instrumentCurrency = symbolCurrency;

            // Requests the rate from the instrument's currency into the account currency. The
            // result lands in realTimeExchangeRate, possibly later, from a background thread.
            FillCurrencyTable(instrumentCurrency, AccountBaseCurrency);

        }
        #endregion

        #region Clear, OnClear2
        /// <summary>
        /// Click button Clear
        /// </summary>
        public void ClearAll(object sender, EventArgs e)
        {
            ClearAll(true);
        }

        /// <summary>
        /// Clear the stop line, target, and components
        /// </summary>
        public void ClearAll (bool depressButton)
        {
            // internalChange stops OnAldaVik from reacting to this unchecking, which would
            // otherwise start a new setup.
            if (depressButton && toolStripButton1 != null)
            {
                internalChange = true;
                toolStripButton1.Checked = false;
                internalChange = false;
            }
            // Only the setup being drawn is reset. The trade fields and orderDict of a trade
            // already sent are kept, so extreme tracking and ATR stop handling continue.
            entryPrice	= double.NaN;
            targetPrice1 = double.NaN;
            targetPrice2 = double.NaN;
            stopPrice = double.NaN;
            contractsT1 = 0;
            contractsT2 = 0;
            // With mode at -1, chart clicks are ignored until a new setup is started.
            mode = -1;
            // With both contract counts at 0, CheckButtons disables the trade buttons.
            CheckButtons ( );
            plotObject.ClearObjects ();
            UpdateValues2 ();
            log("Clear state");
        }
        #endregion

        /// <summary>
        /// Click button Trade Shares
        /// </summary>
        public void TradePosition(object sender, EventArgs e)
        {
            TradePosition ();

        }

        /// <summary>
        /// Toolbar button Define T3
        /// </summary>
        public void DefineT3(object sender, EventArgs e)
        {
            // Uses the pixel position of the last chart click rather than a position of its own;
            // the price is mapped through the bounds saved by the last Plot.
            t3 = GetValueByY (myYBarMouse );
            UpdateValues ();
        }

        /// <summary>
        /// Toolbar button StartAldaVik
        /// </summary>
        public void StartAldaVik(object sender, EventArgs e)
        {
            // Starting from the menu uses the last clicked position as the entry point. mode 0 is
            // set and that position is fed to the state machine, which stores it and moves on to
            // asking for the stop.
            mode = 0;
            ChartControl_MouseDown_2 (GetBar (myXBarMouse), GetValueByY (myYBarMouse));
        }

        #region OnTermination
        /// <summary>
        /// Undoes the first-bar setup only if it ran, that is when plotObject is not null: menu
        /// items, the mouse hook and the toolbar items are removed, and the broker execution
        /// handler is detached. plotObject is nulled only inside the chart branch.
        /// </summary>
        protected override void OnTermination()
        {
            if (plotObject != null)
            {
                if (ChartControl != null)
                {
                    RemoveMenuItems ();
                    ChartControl.ChartPanel.MouseDown -= new System.Windows.Forms.MouseEventHandler(ChartControl_MouseDown);
                    plotObject = null;
                    // The -= lines remove the handlers added in CreateWindowsToolStripItem.
                    // Delegates compare equal by target and method, so fresh delegate instances
                    // still match.
                    if (   toolStrip != null && ChartControl != null )
                    {
                        toolStripButton1.CheckedChanged -= new System.EventHandler(OnAldaVik);
                        toolStripButton2.CheckedChanged -= new System.EventHandler(OnTradePosition);
                        toolStripButton4.Click -= new System.EventHandler(OnClear2);
                        toolStrip.Items.Remove (toolStripButton1);
                        if (EnableTradePositionButton)
                            toolStrip.Items.Remove (toolStripButton2);
                        toolStrip.Items.Remove (label3);
                        toolStrip.Items.Remove (toolStripButton3);
                        toolStrip.Items.Remove (label3_1);
                        toolStrip.Items.Remove (toolStripButton3_1);
                        toolStrip.Items.Remove (toolStripButton4);
                        toolStrip.Items.Remove (toolStripSeparator1);
                        toolStrip.Items.Remove (toolStripSplitButton1);
                        toolStrip.Items.Remove (toolStripButton_UseATR);

                        toolStrip = null;

                    }
                }
                // Detaches only this instance's handler from the shared static broker adapter.
                if (EnableTradePositionButton)
                    UnRegisterIB ();
            }
        }
        #endregion

        #region ChartControl_MouseDown

        /// <summary>
        /// Respond to a mouse button down event in the chart. Manages state for current position (e.g, usage mode and count indicator)
        /// </summary>
        private void ChartControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                // The pixel coordinates are kept for menu commands such as StartAldaVik and
                // DefineT3, which run later and reuse the last clicked position.
                myXBarMouse	= e.X;
                myYBarMouse = e.Y;
                log("OnMouseDown {0} {1}", e.X, e.Y);
                ChartControl_MouseDown_2 (GetBar (myXBarMouse), GetValueByY (myYBarMouse));
            }
            catch (Exception e2)
            {
                // Errors are logged and not rethrown, so a failing click stays inside this
                // handler.
                LogException("Mouse", e2 );
            }
        }
        #endregion

        #region UpdateValues2
        /// <summary>
        /// Draw message box to display account size and risk in curreny terms
        /// </summary>
        private void UpdateValues2 ()
        {
            log("TickSize {0} * Bars.Instrument.MasterInstrument.PointValue {1} * realTimeExchangeRate {2}",
                TickSize , realTimePointValue, realTimeExchangeRate);
            // Format argument {0} is an empty string and {8} is the broker status or untradable
            // prefix. Risk is the risk percent of the balance, e.g. 1% of 50000 = 500.00. The tick
            // value is TickSize × point value × rate, e.g. 0.25 × 50 × 1 = 12.500000.
            if (ShowValuesMessage)
            {
                DrawMessage(string.Format(" {8}{0}Balance {1:F2} {3} : Instrument Currency {2} : Exchange Rate {4:F6} : Tick/Pips Value {5:F6} {3} : Risk {6} {7:F2}",
                    "" ,AccountSizeN (), instrumentCurrency, AccountBaseCurrency ,realTimeExchangeRate,
                    TickSize * realTimePointValue * realTimeExchangeRate, GetAccountCurrencyName (AccountBaseCurrency),   risk * AccountSizeN ()/100, unTradableInstrument ));
                return;
            }
            // With the message switched off, any message on the chart is removed.
            DrawMessage (null);
        }
        #endregion

        #region DrawMessage
        /// <summary>
        /// A null message removes the text tagged msg; otherwise the text is added under that same
        /// tag. Prompts and the values message all share this tag.
        /// </summary>
        private void DrawMessage (string msg)
        {
            log("SetMessage {0}", msg);
            if (msg == null) { plotObject.RemoveByTag ("msg"); return; }
            plotObject.AddAlignedText ("msg" , msg , 2 , 10 , Color.White , TextFont , StringAlignment.Near , StringAlignment.Near , StringAlignment.Far , Color.White , LineColor , 10 );

            // Forces a repaint, because messages also change outside bar updates, from mouse
            // clicks or from the rate thread.
            if (ChartControl != null) ChartControl.ChartPanel.Invalidate();

        }
        #endregion
        #region ChartControl_MouseDown_2
        /// <summary>
        /// Respond to a mouse button down event in the chart. Manages state for current position (e.g, usage mode and count indicator)
        /// </summary>
        /// <param name="barNo"></param>
        /// <param name="price"></param>
        private void ChartControl_MouseDown_2(int barNo, double price)
        {
            log("OnMouseDown_Internal: {0} {1} {2}", barNo, price, mode);
            // mode counts the points collected: 0 is the entry, 1 the stop, 2 the first target or
            // direction click, and 3 the second target, while -1 ignores clicks. Each click is
            // stored in points[mode] before the prompt for the next one is shown.
            if (mode != -1)
            {
                points[mode]= new ClickPoint (barNo, price);
                if (mode == 0)
                {
                    DrawMessage ("Select Stop Price");
                    mode ++;
                }
                else if (mode == 1) 
                {
                    // With no profit targets a third click is still taken. It becomes points[2],
                    // and in Bar mode it decides the direction.
                    if (NumberOfProfitTargets == 0) DrawMessage ("Select Trade Direction");
                    else DrawMessage ("Select Target Price");
                    mode ++;
                }
                else if (mode == 2 && NumberOfProfitTargets == 2) 
                {
                    DrawMessage ("Select Target 2 Price");
                    mode ++;
                }
                else if (mode == 3 || (mode==2 && NumberOfProfitTargets != 2))
                {
                    // The setup completes on the third click, or on the fourth when two targets
                    // are configured. Example with one target: entry, stop and target clicks, and
                    // CalcRRValues runs on the third, after which mode returns to -1.
                    CalcRRValues ();
                    UpdateValues2();
                    mode = -1;
                }

            }
        }
        #endregion

        #region CalcRRValues

        /// <summary>
        /// Perform trade setup calculations after stop and target set
        /// </summary>
        private void CalcRRValues ()
        {
            log("Calc RR");
            // If the button is still checked, unchecking it raises CheckedChanged. OnAldaVik then
            // runs ClearAll(false) and sets mode to 0 before the new prices are filled in below,
            // and the caller afterwards sets mode to -1.
            if (toolStripButton1 != null) toolStripButton1.Checked = false;
            debugTag = 1;
            // start is the bar of the entry click. Level lines are drawn from it, and the extreme
            // tracking in OnLicensedBarUpdate scans from it.
            start			= points [0].barNo;
            // points[2] is read even with zero targets, so the direction click becomes
            // targetPrice1.
            targetPrice1	= RoundPrice(points[2].price);
            // Screen mode takes the clicked prices as they are.
            if ( PPointingType == PointingType.Screen )
            {
                entryPrice	= points[0].price;
                stopPrice	= points[1].price;
            }
            else
            {
                // Bar mode uses the clicked bars, and the trade is long when the entry bar closes
                // below the target. A long entry is that bar's high plus EntryOffset ticks, and
                // the stop is the stop bar's low minus StopOffset ticks; a short mirrors this.
                // Example with 0.25 ticks: a high of 100 with offset 1 gives 100.25, and a low of
                // 98 with offset 3 gives 97.25.
                if (Bars.Get (points [0].barNo).Close  < targetPrice1)
                {
                    entryPrice	=   Bars.Get (points [0].barNo).High + (double) entryOffset * this.TickSize;
                    stopPrice	=   Bars.Get (points [1].barNo).Low - (double) stopOffset * this.TickSize;
                }
                else
                {
                    entryPrice	=   Bars.Get (points [0].barNo).Low  - (double) entryOffset * this.TickSize;
                    stopPrice	=   Bars.Get (points [1].barNo).High + (double) stopOffset * this.TickSize;
                }
            }
            entryPrice = RoundPrice (entryPrice);
            stopPrice = RoundPrice (stopPrice);
            log("Calc RR {0} {1} {2}", entryPrice, stopPrice,  targetPrice1);
            // A second target is read only when two are configured; otherwise it is NaN, which
            // LineFromEntryBar skips.
            if (NumberOfProfitTargets == 2) targetPrice2	=  RoundPrice (points[3].price);
            else targetPrice2	= double.NaN;

            debugTag = 2;

            // Held at 0 until the next tick recomputes the distance for a trade that has been
            // sent.
            atrStopInCurrency = 0;

            if (!(stopPrice < entryPrice))
                minPrice = double.MaxValue;

            int x = 0;
            for (int p = 0; p < 2 + NumberOfProfitTargets ; p++)
                x = Math.Max(points[p].barNo, x);
            x = x + this.LineLength;

            debugTag = 3;

            debugTag = 4;

            debugTag = 5;

            // CalcMoreValues sizes the position and builds the label strings that UpdateValues
            // then draws.
            CalcMoreValues ();
            UpdateValues ();
        }

        /// <summary>
        /// Update the visual indicators on the price and volume axes
        /// </summary>
        private void UpdateValues ()
        {
            if (! double.IsNaN (point1))
                InSync ( point1, "t2" , "T2 [" + String.Format ("{0:F1}" , GetR(point1) ) + "]"  ,2 , lineSpace , Color.Gold, Color.Black ,  Color.Gold , DashStyle.Dash);
            // t3 is drawn only after DefineT3 has set it, labelled with its R multiple from GetR.
            if (! double.IsNaN (t3))
                InSync ( t3, "t3" ,  "T3 [" + String.Format ("{0:F1}" , GetR(t3) ) + "]", 2 , lineSpace , Color.Brown,  Color.White , Color.Brown, DashStyle.Dash);

            // Each level is drawn with its label from CalcMoreValues. NaN levels, such as an
            // unused second target, are skipped inside LineFromEntryBar.
            if (! double.IsNaN (entryPrice)) 
            {
                LineFromEntryBar ("entry",entryPrice  , LineColor, DashStyle.Dash, 2 , sEntry );
                LineFromEntryBar ("stop", stopPrice,  LineColor, DashStyle.Dash, 2 , sStop);
                LineFromEntryBar ("target1",targetPrice1, LineColor, DashStyle.Dash, 2 , sTarget1);
                LineFromEntryBar ("target2",targetPrice2, LineColor, DashStyle.Dash, 2 , sTarget2);

            }
        }
        #endregion
        #region high level functions
        /// <summary>
        /// Price that lies the given number of R from the entry
        /// </summary>
        private double GetPriceByR (double r)
        {
            // Works for both sides, because the sign of entry minus stop sets the direction.
            // Example: entry 100, stop 98 and r 2 give 104, while entry 100, stop 102 and r 2 give
            // 96.
            return (entryPrice - stopPrice) * r + entryPrice;
        }

        /// <summary>
        /// Calculate the trade R value for a price
        /// </summary>
        private double GetR (double price)
        {
            // Returns 0 when the entry equals the stop, which avoids a division by zero.
            double val = 0.0;
            if (entryPrice != stopPrice)
            {
                // The distance from the entry in units of the stop distance, made negative when
                // the price lies on the stop side. Example with entry 100 and stop 98: a price of
                // 104 gives 2, and 97 gives -1.5.
                val = Math.Abs(price - entryPrice)/ Math.Abs(entryPrice - stopPrice);
                if (Math.Sign(entryPrice - stopPrice) != Math.Sign (price - entryPrice))
                    val *= -1;
            }
            return val;
        }
        #endregion

        #region plotting helper
        #region InSync
        /// <summary>
        /// Draws a marker line and its label at one price, under tags built from textID, so each
        /// level has one tag for its line and one for its text.
        /// </summary>
        private void InSync (double price, string textID , string text,  int barLength  , int offset, Color color , Color color2 , Color colorLine , DashStyle dashStyle)
        {
            int start = 1;
            // The line colour is made half transparent with an alpha of 128 out of 255, and
            // barLength becomes the pen width below.
            PlotObjects.LineObject tag = plotObject.AddLine( "TAG:"+ textID , -start , price  ,  -offset , price , Color.FromArgb (128, color ));
            tag.PenWidth	= barLength;
            tag.LineDashStyle	= dashStyle;

            plotObject.AddText ("TEXT:"+ textID , " " +text + " " , -offset , price  , color , TextFont ,  StringAlignment.Far , Color.Empty , Color.Transparent , 0);
        }
        #endregion
        #region GetValueByY
        public double GetValueByY (int y)
        {
            // Maps a pixel row to a price with the Y axis flipped, using the min, max and bounds
            // stored by the last Plot call. Example: bounds Y 0, height 400, minimum 100 and a
            // span of 20 give, for y 100, (400 − 100) × 20 / 400 + 100 = 115.
            return (plotBounds.Y + plotBounds.Height - y) * ChartControl.MaxMinusMin(maxPrice, minPrice) / plotBounds.Height + minPrice;
        }
        /// <summary>
        /// Converts a pixel column to a bar index through the platform's own lookup.
        /// </summary>
        public int GetBar (int x)
        {
            return GetBarIdxByX (x);
        }
        /// <summary>
        /// Pixel width of the given number of bars at the chart's current bar spacing.
        /// </summary>
        float EdgeDistanceX (int barsAgo)
        {
            return barsAgo * ChartControl.BarSpace;
        }
        /// <summary>
        /// Pixel height of a price above the panel minimum. It is the inverse of the scaling in
        /// GetValueByY, without the Y flip.
        /// </summary>
        float EdgeDistanceY (double dis)
        {
            return (float)((dis - minPrice) / ChartControl.MaxMinusMin(maxPrice, minPrice) * plotBounds.Height);
        }
        #endregion

        #region Plot

        /// <summary>
        /// Draws the stored objects first, then saves min, max and bounds. Mouse conversions
        /// between paints use these saved values.
        /// </summary>
        public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
        {
            if (plotObject != null) plotObject.Plot (graphics , bounds , min , max);
            minPrice			= min;
            maxPrice			= max;
            plotBounds			= bounds;
        }

        /// <summary>
        /// Draws a level as a line that starts at the setup bar and runs LineLength bars to the
        /// right, with its label over the same span. Example: CurrentBar 200, start 180 and
        /// LineLength 60 give a line from 20 bars ago to bars-ago -40, which lies 40 bars to the
        /// right of the current bar.
        /// </summary>
        public void LineFromEntryBar (string textID , double price , Color color, DashStyle dashStyle , double penWidth , string str)
        {
            // A NaN price draws nothing, which is how unset levels are skipped.
            if (! double.IsNaN (price))
            {
                Font f = TextFont;
                StringAlignment sa = StringAlignment.Far;
                PlotObjects.TextObject textTag = plotObject.AddText (
                    "TEXT_LINE:"+ textID , str ,
                    plotObject.CurrentBar - start - lineSpace  , price , color , f ,  sa , Color.Empty , Color.Transparent , 0);
                textTag.EndBar = start + lineSpace;
                textTag.TextFormat.Alignment = StringAlignment.Far;

                plotObject.AddStyledLine ("LINE_TEXT:"+ textID , plotObject.CurrentBar - start , price  ,  plotObject.CurrentBar - start - lineSpace, price , color , dashStyle , penWidth);
            }
        }


        /// <summary>
        /// Draws a solid 1-pixel line between two absolute bar numbers at one price, turning each
        /// into bars ago from plotObject.CurrentBar. The text is anchored three bars to the right
        /// of toBarNo.
        /// </summary>
        public void DrawLineText(string textID, int fromBarNo,  int toBarNo , double price, string str,  Color color)
        {
            Font f = TextFont;
            StringAlignment sa = StringAlignment.Far;
            PlotObjects.TextObject textTag = plotObject.AddText ("TEXT_LINE:"+ textID , str , plotObject.CurrentBar  - toBarNo - 3, 
                price , color , f ,  sa , Color.Empty , Color.Transparent , 0);
            textTag.EndBar = toBarNo;
            textTag.TextFormat.Alignment = StringAlignment.Far;


            plotObject.AddStyledLine ("LINE_TEXT:"+ textID ,  plotObject.CurrentBar - fromBarNo, price  ,  plotObject.CurrentBar - toBarNo, price , color , DashStyle.Solid , 1);
            log("Draw line text , textID {0}, price {1}, color {2} bars Ago {3} po.CurrentBar {4}",
                textID, price, plotObject.CurrentBar - fromBarNo   , plotObject.CurrentBar - toBarNo  , plotObject.CurrentBar);
        }
        #endregion
        #endregion

        #region properties

        /// <summary>
        /// Read only when the first bar creates the platform account object, so later changes are
        /// not applied to it.
        /// </summary>
        [Description("Account Name")]
        [NinjaTrader.Gui.Design.DisplayName("Account Name")]
        [GridCategory("Parameters")]
        public string AccountName
        {
            get { return account_Name; }
            set { account_Name = value; }
        }
        /// <summary>
        /// Returns the AccountSize setting unchanged; all sizing and risk amounts read the balance
        /// through here.
        /// </summary>
        double AccountSizeN ()
        {
            return AccountSize;
        }
        [Description("Account Balance, use 0 to use broker account size, set any other number to override account size")]
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Account Balance")]
        public double AccountSize
        {
            get { return accountSize; }
            set { accountSize = value; }
        }
        /// <summary>
        /// A percent of the balance, so 1 means 1%. Sizing reads the toolbar text box instead
        /// whenever that box exists and parses.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("% Risk")]
        [Description("% Risk")]
        [GridCategory("Parameters")]
        public double Risk
        {
            get { return risk; }
            set { risk = value; }
        }

        /// <summary>
        /// Stores lineSpace, the number of bars that level lines extend to the right of the setup
        /// bar.
        /// </summary>
        [Description("Line Length")]
        [GridCategory("Display")]
        [NinjaTrader.Gui.Design.DisplayName("Line Length")]
        public int LineLength
        {
            get { return lineSpace; }
            set { lineSpace = value; }
        }
        [XmlIgnore()]
        [Gui.Design.DisplayName ("Font")]
        [GridCategory("Display")]
        [Description("Text Font")]
        [Gui.Design.VisualizationOnly()]
        public Font TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }
        /// <summary>
        /// Font is not XML-serialisable, so this hidden twin saves and restores TextFont as a
        /// SerializableFont.
        /// </summary>
        [Browsable(false)]
        public Gui.Design.SerializableFont FontSerializable
        {
            get { return Gui.Design.SerializableFont.FromFont(TextFont); }
            set { TextFont = Gui.Design.SerializableFont.ToFont(value); }
        }
        /// <summary>
        /// Whole ticks added beyond the entry bar's high or low in Bar mode; Screen mode does not
        /// use it.
        /// </summary>
        [GridCategory("Parameters")]
        [Description("Entry Plus (Ticks/Pips)")]
        [NinjaTrader.Gui.Design.DisplayName("Entry Plus (Ticks/Pips)")]
        public int EntryOffset
        {
            get { return entryOffset; }
            set { entryOffset = value; }
        }
        /// <summary>
        /// Whole ticks placed beyond the stop bar's low or high in Bar mode; Screen mode does not
        /// use it.
        /// </summary>
        [Description("Stop Plus (Ticks/Pips)")]
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Stop Plus (Ticks/Pips)")]
        public int StopOffset
        {
            get { return stopOffset; }
            set { stopOffset = value;}
        }
        /// <summary>
        /// Screen uses the clicked prices directly, while Bar snaps the entry and stop to the
        /// clicked bars' highs and lows plus the offsets.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("Bar or Screen Mode")]
        [Description("Bar or Screen Mode")]
        [GridCategory("Misc")]
        public PointingType PPointingType
        {
            get { return pointingType; }
            set
            {
                pointingType = value;
            }
        }
        /// <summary>
        /// When false, FillCurrencyTable uses the fixed ExchangeRate and makes no web lookup.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("Real-Time Currency Rates")]
        [Description("Real-Time Currency Rates")]
        [GridCategory("Misc")]
        public bool RealTimeCurrencyRates
        {
            get { return realTimeCurrencyRate; }
            set
            {
                realTimeCurrencyRate = value;
            }
        }
        /// <summary>
        /// Values above 2 are stored as 2. Both the click sequence and the contract split read this
        /// count.
        /// </summary>
        [Description("Profit Targets")]
        [NinjaTrader.Gui.Design.DisplayName("Profit Targets")]
        [GridCategory("Misc")]
        public int NumberOfProfitTargets
        {
            get { return numberOfProfitTargets; }
            set { numberOfProfitTargets = Math.Min (2, Math.Min (2, value));}
        }
        /// <summary>
        /// Read during first-bar setup to decide on the trade menu item, the toolbar layout and
        /// broker registration; changing it later does not redo that setup.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("Enable Trade Position Button")]
        [GridCategory("Misc")]
        [Description("Enable Trdae Position Button")]
        public bool EnableTradePositionButton
        {
            get { return enableTradePositionButton; }
            set { 
                enableTradePositionButton = value; 
            }
        }
        #endregion

        #region WindowsToolStripItem
        /// <summary>
        /// Adds the indicator's controls to the chart's existing toolbar, found by the control name
        /// tsrTool. Nothing happens when no such control exists or when a toolbar is already held.
        /// </summary>
        private void CreateWindowsToolStripItem()
        {
            if (toolStrip == null)
            {
                foreach (System.Windows.Forms.Control c in ChartControl.Controls)
                {
                    if (c.Name == "tsrTool")
                    {
                        toolStrip = (ToolStrip) c;

                        toolStripButton1 = new System.Windows.Forms.ToolStripButton();
                        toolStripButton2 = new System.Windows.Forms.ToolStripButton();
                        label3 = new System.Windows.Forms.ToolStripLabel();
                        toolStripButton3 = new System.Windows.Forms.ToolStripTextBox();
                        label3_1 = new System.Windows.Forms.ToolStripLabel();
                        toolStripButton3_1 = new System.Windows.Forms.ToolStripTextBox();
                        toolStripButton4 = new System.Windows.Forms.ToolStripButton();
                        toolStripSeparator1 = new ToolStripSeparator();
                        toolStripSplitButton1 = new ToolStripSplitButton();
                        toolStripButton_UseATR = new ToolStripButton();
                        toolStrip.SuspendLayout();
                        ChartControl.SuspendLayout();

                        // when we change things from dev mode to release mode,
                        // we might have records of items already added, we use this to delete them
                        List<ToolStripItem> itemAlreadyExists = new List<ToolStripItem>();
                        // Every item this indicator adds is named with the FINAL_TM prefix, so
                        // leftovers from an earlier instance on the same chart can be found by
                        // that prefix and removed before new ones are added.
                        foreach (ToolStripItem item in toolStrip.Items) {
                            if (item.Name.StartsWith ("FINAL_TM"))
                                itemAlreadyExists.Add (item);
                        }
                        foreach (ToolStripItem item in itemAlreadyExists) {
                            toolStrip.Items.Remove (item);
                            Print ("item already exists, will Remove " + item.Name);
                        }

                        // Without the trade button, the order type and ATR stop buttons are still
                        // built and wired, but they are not placed on the toolbar.
                        if (EnableTradePositionButton)
                        {
                            toolStrip.Items.AddRange(new ToolStripItem[] {
                                toolStripSeparator1 , toolStripButton1  ,toolStripButton2 , toolStripButton4, 
                                label3  , toolStripButton3 ,label3_1 ,  toolStripButton3_1 , toolStripSplitButton1, toolStripButton_UseATR });
                        }
                        else
                        {

                            toolStrip.Items.AddRange(new ToolStripItem[] {
                                toolStripSeparator1 , toolStripButton1 , toolStripButton4, 
                                label3  , toolStripButton3 ,label3_1 ,  toolStripButton3_1});
                        }
                        // 
                        // toolStripButton1
                        // 
                        this.toolStripButton1.CheckOnClick = true;
                        this.toolStripButton1.Checked = false;
                        this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                        this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
                        this.toolStripButton1.Name = "FINAL_TM_1";
                        this.toolStripButton1.Size = new System.Drawing.Size(23, 22);
                        this.toolStripButton1.Text = "AldaVik";
                        // CheckOnClick toggles the button on each click, and every toggle raises
                        // CheckedChanged, which OnAldaVik handles.
                        this.toolStripButton1.CheckedChanged += new System.EventHandler(this.OnAldaVik);
                        // 
                        // toolStripButton2
                        // 
                        this.toolStripButton2.CheckOnClick = false;
                        this.toolStripButton2.Checked = false;
                        this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                        this.toolStripButton2.ImageTransparentColor = System.Drawing.Color.Magenta;
                        this.toolStripButton2.Name = "FINAL_TM_2";
                        this.toolStripButton2.Size = new System.Drawing.Size(23, 22);
                        this.toolStripButton2.Text = "Trade Position";
                        // Uses Click rather than CheckedChanged because this button does not
                        // toggle.
                        this.toolStripButton2.Click += new System.EventHandler(this.OnTradePosition);
                        // 
                        // label3
                        // 
                        this.label3.IsLink = false;
                        this.label3.Name = "FINAL_TM_3.1";
                        this.label3.Size = new System.Drawing.Size(71, 22);
                        this.label3.Text = "Risk %";
                        // 
                        // toolStripButton3
                        // 
                        this.toolStripButton3.AcceptsReturn = true;
                        this.toolStripButton3.AcceptsTab = false;
                        this.toolStripButton3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        this.toolStripButton3.CharacterCasing = CharacterCasing.Upper;
                        this.toolStripButton3.HideSelection = false;
                        this.toolStripButton3.MaxLength = 6;
                        this.toolStripButton3.Name = "FINAL_TM_3";
                        this.toolStripButton3.ShortcutsEnabled = false;
                        this.toolStripButton3.Size = new System.Drawing.Size(45, 25);
                        // Starts from the Risk property with four decimals, so 1 shows as 1.0000.
                        this.toolStripButton3.Text = Risk.ToString("F4");
                        this.toolStripButton3.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        // The percent box accepts at most six characters; its value is committed
                        // on Validated, which rewrites both risk boxes.
                        this.toolStripButton3.Validated += new EventHandler(toolStripButton_3_Validated);
                        // 
                        // label3_1
                        // 
                        this.label3_1.IsLink = false;
                        this.label3_1.Name = "FINAL_TM_4.1";
                        this.label3_1.Size = new System.Drawing.Size(71, 22);
                        this.label3_1.Text = "Risk " + GetAccountCurrencyName (AccountBaseCurrency);
                        // 
                        // toolStripButton3_1
                        // 
                        this.toolStripButton3_1.AcceptsReturn = true;
                        this.toolStripButton3_1.AcceptsTab = false;
                        this.toolStripButton3_1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                        this.toolStripButton3_1.CharacterCasing = CharacterCasing.Upper;
                        this.toolStripButton3_1.HideSelection = false;
                        this.toolStripButton3_1.MaxLength = 6;
                        this.toolStripButton3_1.Name = "FINAL_TM_4";
                        this.toolStripButton3_1.ShortcutsEnabled = false;
                        this.toolStripButton3_1.Size = new System.Drawing.Size(65, 25);
                        // Starts at balance × risk / 100, e.g. 50000 × 1 / 100 = 500.00.
                        this.toolStripButton3_1.Text = ( AccountSizeN()*Risk/100).ToString("F2");
                        this.toolStripButton3_1.TextBoxTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        this.toolStripButton3_1.Validated += new System.EventHandler(this.toolStripButton3_1_Validated);
                        // 
                        // toolStripButton4
                        // 
                        this.toolStripButton4.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                        this.toolStripButton4.ImageTransparentColor = System.Drawing.Color.Magenta;
                        this.toolStripButton4.Name = "FINAL_TM_4";
                        this.toolStripButton4.Size = new System.Drawing.Size(23, 22);
                        this.toolStripButton4.Text = "Clear";
                        this.toolStripButton4.Click += new System.EventHandler(this.OnClear2);
                        // 
                        // toolStripSplitButton1
                        // 
                        this.toolStripSplitButton1.Name = "FINAL_TM_ORDERTYPE";
                        this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                        this.toolStripSplitButton1.Click += new System.EventHandler(this.toolStripSplitButton1_Click);
                        this.toolStripSplitButton1.ToolTipText = "Entry Order Type";
                        this.toolStripSplitButton1.Text = "OrderType: " + OrderTypeText (this.pOrderType );
                        // myOrderType is the type actually used for entries. It starts from the
                        // property and then follows the drop-down or the risk dialog.
                        this.myOrderType = pOrderType;
                        int tag = 0;
                        // Tag holds the position, 0 to 3, in this list. ItemClicked casts it
                        // straight to EOrderType, so this order must match that enum's numeric
                        // values.
                        foreach( string s in new string [] { "MKT" , "LMT", "STP", "STP LMT" })
                        {
                            ToolStripMenuItem item = new ToolStripMenuItem ();
                            item.Text = s;
                            item.Tag = tag;
                            item.Name = string.Format ("FINAL_TM_{0}", item.Tag);
                            item.Click += new EventHandler(ItemClicked);
                            toolStripSplitButton1.DropDownItems.Add (item);
                            tag ++;
                        }

                        // adjustStopOrder takes the EnableATRStop setting only here. If no toolbar
                        // is found, it keeps its initial value of true.
                        this.adjustStopOrder = this.EnableATRStop;
                        // 
                        // toolStripButton_UseATR
                        // 
                        this.toolStripButton_UseATR.CheckOnClick = true;
                        this.toolStripButton_UseATR.Checked = this.adjustStopOrder;
                        this.toolStripButton_UseATR.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
                        this.toolStripButton_UseATR.ImageTransparentColor = System.Drawing.Color.Magenta;
                        this.toolStripButton_UseATR.Name = "FINAL_TM_USEATR";
                        this.toolStripButton_UseATR.Size = new System.Drawing.Size(23, 22);
                        // UseATRString reads the button's Checked state, so it must be called
                        // after Checked has been set above.
                        this.toolStripButton_UseATR.Text = this.UseATRString ();
                        this.toolStripButton_UseATR.CheckedChanged += new EventHandler(OnUseATRStop);
                        // 
                        // toolStripSeparator1
                        // 
                        this.toolStripSeparator1.Name = "FINAL_TM_5";
                        this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);

                        // Layout was suspended while the items were added; here it is resumed and
                        // redone once for both the toolbar and the chart.
                        toolStrip.ResumeLayout(false);
                        toolStrip.PerformLayout ();
                        ChartControl.ResumeLayout(false);
                        ChartControl.PerformLayout();
                        // Only the first control named tsrTool is used.
                        break;
                    }
                }
            }
        }
        private string UseATRString ()
        {
            if (! this.toolStripButton_UseATR.Checked)
                return "ATR Stop Off";
            else
                return "ATR Stop On";
        }
        /// <summary>
        /// Text for the split button. Any value not listed shows ERR.
        /// </summary>
        internal static string OrderTypeText (EOrderType ot)
        {
            if (ot == EOrderType.LMT) return "LMT";
            if (ot == EOrderType.MKT) return "MKT";
            if (ot == EOrderType.STP) return "STP";
            if (ot == EOrderType.STPLMT) return "STP LMT";
            return "ERR";

        }
        /// <summary>
        /// Clicking the main part of the split button opens the same list as its arrow.
        /// </summary>
        private void toolStripSplitButton1_Click(object sender, EventArgs e)
        {
            ((ToolStripSplitButton)sender).ShowDropDown();

        }

        private void ItemClicked (object sender, EventArgs e) {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // The tag is the item's list position, cast to the order type; the split button text
            // is then refreshed to match.
            int orderType = (int) item.Tag;
            this.myOrderType = (EOrderType) orderType;
            log ("Menu Item selected {0} {1}", orderType, item.Text, this.myOrderType);
            toolStripSplitButton1.Text  = "OrderType: " + OrderTypeText (this.myOrderType);

        }
        private void toolStripButton_3_Validated(object sender, EventArgs e)
        {
            log("toolStripButton_3_Validated");
            // Text that does not parse falls back to the Risk property, so the box reverts to the
            // last accepted percentage. Example: typing 2 with a 50000 balance shows 2.0000 and
            // 1000.00 and sets risk to 2.
            toolStripButton3.Text = GetRiskPercentageFromTextBox ().ToString("F4");
            toolStripButton3_1.Text = (( AccountSizeN () * GetRiskPercentageFromTextBox () ) / 100).ToString ("F2");
            risk = GetRiskPercentageFromTextBox ();
            UpdateValues2 ();
        }
        private  void toolStripButton3_1_Validated(object sender, EventArgs e)
        {
            log("toolStripButton_4_Validated");
            // Converts a currency amount into a percentage and back. Example: 750 on a 50000
            // balance gives 1.5000 and a risk of 1.5. Text that does not parse counts as 0, which
            // gives 0%.
            toolStripButton3_1.Text= GetRiskCurrencyFromTextBox ().ToString("F2");
            riskDollar = GetRiskCurrencyFromTextBox ();
            toolStripButton3.Text= (100 * riskDollar / AccountSizeN ()).ToString("F4");
            risk = GetRiskPercentageFromTextBox ();
            // The currency box is rewritten from the rounded percentage, so the amount shown
            // matches what sizing will use.
            toolStripButton3_1.Text = ((risk* AccountSizeN ())/100).ToString("F2");
            UpdateValues2 ();
        }
        /// <summary>
        /// Handle state of Use ATR Stop button
        /// </summary>
        public void OnUseATRStop (object sender, EventArgs e)
        {
            // This runs outside a bar update, so adjustStopBarUpdate is false and AdjustStopOrder
            // can move stops but not exit positions.
            adjustStopOrder = toolStripButton_UseATR.Checked;
            AdjustStopOrders ();
            toolStripButton_UseATR.Text = UseATRString ();
        }

        /// <summary>
        /// Handle activation of AldaVik mode (button down)
        /// </summary>
        public void OnAldaVik(object sender, EventArgs e)
        {
            // Runs on every toggle, checked or unchecked, except while ClearAll is changing the
            // button itself. It clears the old setup and waits for the entry click.
            if ( ! internalChange)
            {
                ClearAll (false);
                DrawMessage ("Select Entry Price");
                mode = 0;
            }
        }

        /// <summary>
        /// Handle click of Trade Position button
        /// </summary>
        public void OnTradePosition(object sender, EventArgs e)
        {
            TradePosition ();
        }

        /// <summary>
        /// Handle click of Clear button
        /// </summary>
        public void OnClear2(object sender, EventArgs e)
        {
            ClearAll (true);
        }
        #endregion

        /// <summary>
        /// After the setup is completed,  calculate the stop, target, number of contracts, and R values
        /// </summary>
        private void CalcMoreValues ()
        {
            log ("Calc more");
            // Long when the entry is above the stop.
            orderIsLong = entryPrice > stopPrice  ;
            int s = orderIsLong ? 1 : - 1;
            orderSameSide = entryPrice * s < lastClose * s;

            double commission = 	Commission;
            // A commission given in the instrument currency is converted with the same rate as the
            // point value.
            if (commissionCalculationBase == CommissionCalculationBase.Instrument)
                commission *= realTimeExchangeRate;
            double pointValue = realTimePointValue * realTimeExchangeRate ;
            // The cost per contract is the commission plus the stop distance times the
            // account-currency point value. Example: commission 2, entry 100, stop 98, point value
            // 50 and rate 1 give 2 + 2 × 50 = 102.
            double costPerContractX = commission + ( Math.Abs (entryPrice - stopPrice) ) * pointValue;
            // The contract count is the risk budget divided by that cost, rounded down. Example:
            // 50000 × 1 / (102 × 100) = 4.9, which becomes 4. The risk percent comes from the text
            // box, not from the risk field.
            int positionSizeX = (int) Math.Floor (  AccountSizeN () * GetRiskPercentageFromTextBox ()  /(costPerContractX * 100));

            log ("pointValue {0} riskDollar {1} positionSize {2} commission {3}", pointValue, costPerContractX, positionSizeX , commission );

            // Profit per contract at target 1 in account currency, e.g. a target of 104 gives 4 ×
            // 50 = 200.
            double risk2 = Math.Abs(entryPrice - targetPrice1) * pointValue ;

            double rr	= 	Math.Abs(entryPrice - targetPrice1) / Math.Abs (entryPrice - stopPrice);
            // Total money at risk for the whole position, commission included, e.g. 4 × 102 = 408.
            double tTotal = positionSizeX * costPerContractX;

            double risk3, rr2;
            if (NumberOfProfitTargets < 2)
            {
                contractsT1 = positionSizeX;
                contractsT2 = 0;
                risk3 = 0;
                rr2 = 0;
            }
            else
            {
                // With two targets the second gets the smaller half: 4 splits into 2 and 2, while
                // 5 gives 3 for T1 and 2 for T2.
                contractsT2 =  (int) Math.Floor (positionSizeX/2.0);
                contractsT1 = positionSizeX - contractsT2;
                risk3 = Math.Abs(entryPrice - targetPrice2) * pointValue ;
                rr2	= 	Math.Abs(entryPrice - targetPrice2) / Math.Abs (entryPrice - stopPrice);

            }
            double profitAmes = contractsT1 * risk2;
            double profitAmes2 = contractsT2 * risk3;
            int lotsToCurrencyMultiplier = 1;
            // For forex in Dollar mode, lot counts become units by multiplying by the lot size
            // enum value, so 3 Standard lots become 300000. The profits above were computed per
            // lot, before this multiplier.
            if( ( currency) && PQntMode == QntMode.Dollar)
                lotsToCurrencyMultiplier = (int) PForexLotSize ;//100k if its dollar value
            contractsT1 *= lotsToCurrencyMultiplier;
            contractsT2 *= lotsToCurrencyMultiplier;


            sTarget1	= String.Format ("Risk/Reward = {0:F2} Profit = {1} {2:F2}" , rr , GetAccountCurrencyName (AccountBaseCurrency) , profitAmes);
            sTarget2	= String.Format ("Risk/Reward = {0:F2} Profit = {1} {2:F2}" , rr2 , GetAccountCurrencyName (AccountBaseCurrency) , profitAmes2);
            // The entry label shows the total contracts after the lot multiplier.
            sEntry	= String.Format ("{0} {1} Contract / Entry Price = {2}" , orderIsLong ? "Long" : "Short" , contractsT1+contractsT2 , FormatPrice(entryPrice) );
            sStop		= String.Format("Risk = {0} {1:F2} / Stop Price = {2}" , GetAccountCurrencyName (AccountBaseCurrency) , tTotal, FormatPrice(stopPrice));
            log ("Calc: risk: {0} {1} {2} {3} {4}", GetRiskPercentageFromTextBox (), sEntry, sStop, sTarget1, sTarget2);
            log ("Calc: New: {0} {1} {2} {3} lastLast {4}", profitAmes, profitAmes2, entryPrice, stopPrice, lastClose);


            // Refreshes the trade buttons now that the contract counts are known.
            CheckButtons ();

        }

        private void CheckButtons ( )
        {
            log ("CheckButtons: {0} {1} {2}", EnableTradePositionButton, contractsT1, contractsT2);
            if (EnableTradePositionButton)
            {
                // The trade button is enabled only when there are contracts to trade, an account
                // object exists, and no platform order is still working, meaning there is none or
                // it was cancelled, filled or rejected.
                bool returnValue = (contractsT1 + contractsT2) > 0 
                    && account != null 
                        && (
                            orderSubmitted  == null || 
                                orderSubmitted.OrderState == OrderState.Cancelled || 
                                orderSubmitted.OrderState == OrderState.Filled || 
                                orderSubmitted.OrderState == OrderState.Rejected);
                if ( toolStripButton2 != null)
                {
                    toolStripButton2.Enabled = returnValue ;
                    // btn is the context-menu item. It exists whenever toolStripButton2 does,
                    // because both are created only with a chart, and this branch runs only with
                    // the trade button enabled.
                    btn.Enabled = returnValue ;
                }
            }
        }

        /// <summary>
        /// Get the current value of the Risk currency text box
        /// </summary>
        private double GetRiskCurrencyFromTextBox ()
        {
            // Any failure, a missing text box included, gives 0. Parsing uses the current culture.
            double ret = 0.0;
            try
            {
                string val = toolStripButton3_1.Text;
                ret = System.Convert.ToDouble (val);
            }
            catch (System.Exception)
            {
                ret = 0.0;
            }
            return ret;
        }

        /// <summary>
        /// Get the current value of the Risk percentage text box
        /// </summary>
        private double GetRiskPercentageFromTextBox ()
        {
            // Starts from the Risk property, which stands whenever there is no toolbar or the text
            // does not parse.
            double ret =Risk;
            try
            {
                if (toolStripButton3 != null)
                {
                    string val = toolStripButton3.Text;
                    ret = System.Convert.ToDouble (val);
                }
            }
            catch (System.Exception )
            {
                ret = Risk;
            }
            return ret;
        }

        #region realTimeExchangeRate
        [NinjaTrader.Gui.Design.DisplayName("Account Base Currency")]
        [GridCategory("Parameters")]
        [Description("Account Currency")]
        public CurrencyName AccountBaseCurrency
        {
            get { return accountBaseCurrency; }
            set
            {
                accountBaseCurrency = value;
            }
        }
        [Description("Exchange Rate, Will be used if Real-Time Currency Rates = false")]
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Exchange Rate")]
        public double ExchangeRate
        {
            get { return exchangeRate; }
            set
            {
                exchangeRate = value;
            }
        }
        private void FillCurrencyTable (CurrencyName currencyFrom , CurrencyName currencyTo)
        {
            fromCurrency = currencyFrom;
            toCurrency = currencyTo;
            // The same currency uses the configured ExchangeRate, which defaults to 1, rather than
            // a fixed 1.
            if (currencyFrom == currencyTo)
            {
                realTimeExchangeRate = exchangeRate;
                UpdateValues2 ();
                return;
            }
            if (! RealTimeCurrencyRates)
            {
                realTimeExchangeRate = exchangeRate;
                UpdateValues2 ();
                return;
            }

            // The static cache is emptied whenever the date or the clock hour changes, so a cached
            // rate is reused only within the same hour.
            if (lastCheckExrate.Date != DateTime.Now.Date || lastCheckExrate.Hour != DateTime.Now.Hour)
            {
                exchangeRencyRateTable.Clear ();
                lastCheckExrate = DateTime.Now;
            }


            // The key is the two enum names joined, so EUR and USD give EURUSD.
            String  key = currencyFrom.ToString () + currencyTo.ToString ();
            if (exchangeRencyRateTable.ContainsKey (key))
            {
                realTimeExchangeRate = exchangeRencyRateTable [key];
                UpdateValues2 ();
            }
            else
            {
                // The lookup runs on a lowest-priority thread so the web request does not block
                // the chart. That thread reads fromCurrency and toCurrency when it runs, so a
                // later call can change the pair it fetches.
                System.Threading.Thread t = new System.Threading.Thread(GetExchangeRate2);
                t.Name = "GetExchangeRate";
                t.Priority = System.Threading.ThreadPriority.Lowest;
                t.Start ();
            }
        }
        private void GetExchangeRate2 ()
        {
            try
            {
                // GetExchangeRate returns 0 when nothing could be parsed. Then the configured
                // ExchangeRate is used and nothing is cached, so the next lookup tries again.
                double rate = GetExchangeRate (fromCurrency, toCurrency);
                String key = fromCurrency.ToString () + toCurrency.ToString ();
                if (rate > 0)
                    exchangeRencyRateTable [key] = rate;
                else
                    rate = exchangeRate;
                realTimeExchangeRate = rate;
                UpdateValues2 ();
            } catch (Exception xxx)
            {
                // Errors are only logged, and realTimeExchangeRate then keeps its previous value.
                msglog ("PFG", "Exception {0}", xxx.Message);
            }
        }
        /// <summary>
        /// Checks for live rates of 2 currencies. The currencies can then be used for risking in the account currency size, but trading in a different currency
        /// </summary>
        /// <param name="fromCurrency"></param>
        /// <param name="toCurrency"></param>
        /// <returns></returns>
        private double GetExchangeRate (CurrencyName fromCurrency, CurrencyName toCurrency)
        {
            // The source is set to Google here, so only the first case runs.
            RateSource which = RateSource.Google;
            double rate = 0;
            String queryString = null;
            switch (which)
            {
                case RateSource.Google:

                    queryString = "http://www.google.com/search?q=" + fromCurrency.ToString () + "+to+" + toCurrency.ToString () ;

                    log("GetExchangeRate Geting : {0}", queryString);
                    try
                    {

                        System.Net.HttpWebRequest req = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(queryString);

                        req.ContentType   = "application/x-www-form-urlencoded";
                        req.UserAgent     = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.0)";
                        req.Method        = "GET";

                        System.Net.HttpWebResponse r = (System.Net.HttpWebResponse)req.GetResponse();
                        System.IO.StreamReader sr = new System.IO.StreamReader (r.GetResponseStream ());

                        // The page is read line by line. A marker counts only when it does not
                        // start the line, because the tests use > 0.
                        string temp = sr.ReadLine ();
                        while (temp != null)
                        {
                            if (temp.IndexOf ("<font size=+1><b>") > 0) 
                            {
                                // <td rowspan="2" valign="bottom"><font size=+1><b>1 U.S. dollar = <span class=bld>0.6632 British pounds</span></b></font></td>

                                temp = temp.Substring (temp.IndexOf ("<font size=+1><b>") +  17);
                                // After the 17-character marker, takes the first space-delimited
                                // token after the first = and parses it with the current culture;
                                // a match ends the scan.
                                temp = temp.Substring (temp.IndexOf ("=") + 1);
                                temp = temp.Trim();
                                temp = temp.Substring (0, temp.IndexOf (" "));
                                rate = double.Parse (temp);

                                break;
                            }
                            // Looks up to 100 characters back from this marker for " = " and
                            // parses the next token, which is 6.32 in the sample line. The scan
                            // goes on, so a later match replaces it. A marker fewer than 100
                            // characters into the line throws, which ends the scan but keeps any
                            // rate already parsed.
                            if (temp.IndexOf ("Rates provided") > 0)
                            {
                                // 10 US Dollars = 6.32 British Pounds Sterling.<br> Rates provided by ...

                                temp = temp.Substring (temp.IndexOf ("Rates provided") - 100 , 100);
                                int start = temp.IndexOf (" = ");
                                temp = temp.Substring (start + 3);
                                temp = temp.Trim();
                                temp = temp.Substring (0, temp.IndexOf (" "));
                                rate = double.Parse (temp);
                            }
                            temp = sr.ReadLine ();
                        }

                    }
                    catch (Exception e)
                    {
                        // A network or parse error leaves rate at its last value, which is 0 if
                        // nothing was parsed.
                        LogException ("GetExchangeRate", e);
                    }
                    break;

                case RateSource.Yahoo:
                    queryString = "http://finance.yahoo.com/currency/convert?amt=10&from="+ fromCurrency.ToString () +"&to="+ toCurrency.ToString () +"&submit=Convert";

                    log("GetExchangeRate Geting : {0}", queryString);
                    try
                    {
                        WebBrowser doc1 = new WebBrowser ();
                        doc1.Navigate (queryString);
                        while (WebBrowserReadyState.Complete != doc1.ReadyState)
                            Application.DoEvents ();
                        System.Text.RegularExpressions.Regex reRate  = new System.Text.RegularExpressions.Regex (@"Using an exchange rate of 1 .* = (.*?) .* for");
                        System.Text.RegularExpressions.Match mc = reRate.Match (doc1.Document.Body.InnerHtml);
                        if (mc.Success)
                        {
                            rate = System.Convert.ToDouble (mc.Groups[1].Value);
                            doc1.Stop ();
                        }
                    }
                    catch (Exception e)
                    {
                        LogException("GetExchangeRate", e);
                    }
                    break;
            }
            log("GetExchangeRate Finished : {1} {0}", queryString, rate);
            // 0 means no rate was found, and GetExchangeRate2 then falls back to ExchangeRate.
            return rate;
        }
        #endregion

        /// <summary>
        /// Convert account type currency name value to a string
        /// </summary>
        private string GetAccountCurrencyName (CurrencyName currencyName)
        {
            // Four currencies get a symbol; the rest show their code, e.g. CHF.
            if (currencyName == CurrencyName.USD)		return "$";
            if (currencyName == CurrencyName.EUR)		return "€";
            if (currencyName == CurrencyName.JPY)		return "¥";
            if (currencyName == CurrencyName.GBP)		return "£";

            return currencyName.ToString ();
        }

        #region IB connect
        /// <summary>
        /// set the text of the status display
        /// </summary>
        private void symbolNameString (string str)
        {
        }

        /// <summary>
        /// Builds the broker contract for the chart instrument: exchange names from the file are
        /// mapped to the broker's codes, then an equity, forex or future contract is made. A null
        /// contract blocks TradePosition and the broker path of CreateStopAndTarget.
        /// </summary>
        private void symbolChange (string aSymbol , string exchange , string symbolTypeFinam , DateTime exDate , bool currency, bool stockIfNotFound)
        {
            // Names not listed pass through unchanged, and the futures branch upper-cases them.
            if (exchange == "Default" ) exchange = "SMART";
            if (exchange == "ECbot" ) exchange = "ECBOT";
            if (exchange == "Eurex" ) exchange = "DTB";
            if (exchange == "EurexSW" ) exchange = "SOFFEX";
            if (exchange == "IBIdeal" ) exchange = "IDEAL";
            if (exchange == "IBTmbr" ) exchange = "TMBR";
            if (exchange == "Meff" ) exchange = "MEFFRV";
            if (exchange == "Ose" ) exchange = "OSE.JPN";
            if (exchange == "Soes" ) exchange = "SUPERSOES";
            if (exchange == "Tse" ) exchange = "TSE.JPN";
            if (exchange == "Tsx" ) exchange = "TSE";
            if (exchange == "TsxV" ) exchange = "VENTURE";
            if (exchange == "Xetra" ) exchange = "IBIS";
            if (exchange == "IBIdealPro" ) exchange = "IDEALPRO";
            if (exchange == "Hkex" ) exchange = "SEHK";
            if (exchange == "LiffeCommodities" ) exchange = "LIFFE_NF";

            if (stockIfNotFound)
            {
                this.contract = new Calrivio.Ats.IBNet.Contracts.Equity (aSymbol);
                log ("IB contract: Stock {0}", aSymbol);
            }
            else if (currency)
            {
                // Forex symbols need a separator at index 3: characters 0 to 2 are the base and 4
                // to 6 the quote, so EUR/USD gives EUR and USD.
                this.contract = new Calrivio.Ats.IBNet.Contracts.Forex(aSymbol.Substring (0,3),aSymbol.Substring(4,3));
                log ("IB contract: Forex {0}.{1}", aSymbol.Substring (0,3), aSymbol.Substring(4,3));
            }
            else 
            {
                // A future without a parsed expiry gets no contract, and the values message shows
                // the untradable prefix.
                if (exDate == DateTime.MinValue)
                {
                    unTradableInstrument = "Untradable Instrument - ";
                    this.contract = null;
                    return;
                }
                // The expiry is written as the year followed by a two-digit month, so month 9
                // becomes 09 after the year.
                string t = exDate.Month.ToString();
                if (t.Length == 1) t = "0" + t;
                this.contract = new Calrivio.Ats.IBNet.Contract(aSymbol , exchange.ToUpper() ,  Calrivio.Ats.IBNet.SecurityType.Future, symbolTypeFinam , exDate.Year.ToString() + t);
                log ("IB contract: Future {0} {1} {2} {3}", aSymbol, exchange.ToUpper(), symbolTypeFinam, exDate.Year.ToString() + t);
            }
        }


        private void RegisterIB ()
        {
            log("Not NT code");
            // The adapter is static, so every instance shares one connection, and only the first
            // caller creates it.
            if (ibAccount == null){
                log("Create IBAccount");
                ibAccount = new IbAccountAdapter ();}
            // A null client means the connection failed. The status text then appears at the start
            // of the values message.
            if (ibAccount.IbClient != null)
            {
                // Each registering instance adds its own handler, and client_ExecDetails keeps
                // only fills whose id matches that instance's ibOrderId.
                ibAccount.IbClient.ExecDetails += new EventHandler<Calrivio.Ats.IBNet.ExecDetailsEventArgs>(client_ExecDetails);
                log("Create IBAccount.client != null, IB success");
                symbolNameString ("Connected to IB");
                this.unTradableInstrument = "IB Connected - ";
            }
            else
            {
                log("Create IBAccount.client = null, failed to connect to IB");
                symbolNameString ("Connection to IB TWS Failed");
                this.unTradableInstrument = "IB Disconnected - ";
            }

        }

        private void UnRegisterIB ()
        {
            if (ibAccount != null )
            {
                if ( (ibAccount.IbClient) != null ) 
                    ibAccount.IbClient.ExecDetails -= new EventHandler<Calrivio.Ats.IBNet.ExecDetailsEventArgs>(client_ExecDetails);
            }
        }

        void client_ExecDetails(object sender, Calrivio.Ats.IBNet.ExecDetailsEventArgs e)
        {
            log("ExecDetails: {0},{1},{2},{3},{4},{5},OrderID:{6},PermId:{7},Price:{8},Qnt:{9},Side: {10},{11}",
                e.Contract.Symbol, 
                e.Execution.AccountNumber, 
                e.Execution.ClientId, 
                e.Execution.Exchange, 
                e.Execution.ExecutionId, 
                e.Execution.Liquidation, 
                e.Execution.OrderId, 
                e.Execution.PermId, 
                e.Execution.Price, 
                e.Execution.Shares, 
                e.Execution.Side, 
                e.Execution.Time);
            // Only fills of this instance's last entry order are used.
            if (ibOrderId == e.Execution.OrderId)
            {
                log("Found match order {0}" , orderSubmitted);
                tradeToExec = e.Execution.Shares;
                // Spreads the fill over the target groups in order, creating one OCO stop/target
                // pair per slice; CreateStopAndTarget raises executedForEntry and lowers
                // tradeToExec. Example with ibT1 3 and ibT2 2: a fill of 4 makes a group-1 pair
                // for 3 and a group-2 pair for 1, and a later fill of 1 adds another group-2 pair.
                // Shares beyond the 5 planned are ignored.
                while(tradeToExec > 0)
                {
                    if(executedForEntry < ibT1)
                    {
                        CreateStopAndTarget((e.Execution.Side == Calrivio.Ats.IBNet.ExecutionSide.Bought),"1", tradeTarget1,Math.Min(ibT1-executedForEntry,tradeToExec));
                    }
                    else if(executedForEntry < ibT1 + ibT2  && ibT2 > 0)
                    {
                        CreateStopAndTarget((e.Execution.Side == Calrivio.Ats.IBNet.ExecutionSide.Bought),"2", tradeTarget2,Math.Min(ibT2 + ibT1 - executedForEntry,tradeToExec));

                    }
                    else break;
                }
            }
        }

        private OrderType ConvertOrderType ()
        {
            if (myOrderType == EOrderType.LMT) return OrderType.Limit;
            if (myOrderType == EOrderType.MKT) return OrderType.Market;
            if (myOrderType == EOrderType.STP) return OrderType.Stop;
            if (myOrderType == EOrderType.STPLMT) return OrderType.StopLimit;
            // Any other type falls back to a market order.
            return OrderType.Market;
        }
        #endregion

        private void TradePosition ()
        {
            log("TradePosition");

            // The setup is copied into the trade fields so that clearing it or drawing a new one
            // does not change the stops and targets of the trade being sent. The copies are made
            // even when no order is placed below.
            tradeEntryPrice = entryPrice;
            tradeTarget1 = targetPrice1;
            tradeTarget2 = targetPrice2;
            tradeStopPrice = stopPrice;
            ibT1 = contractsT1;
            ibT2 = contractsT2;
            // Disarms the ATR stop until a fresh ATR value arrives for this trade.
            stopAdjustArmed = false;
            // Orders go out only when there are contracts, a connected broker client and a
            // contract built by symbolChange.
            if(contractsT1 + contractsT2 > 0 && ibAccount != null && ibAccount.IbClient !=null && this.contract != null)
            {
                executedForEntry = 0;
                // The limit price is set for LMT and STP LMT, and the stop price for STP and STP
                // LMT, both at the entry; unused prices are NaN. The returned id is what
                // client_ExecDetails matches fills against.
                ibOrderId = ibAccount.PlaceOrder(this.contract, orderIsLong , ConvertOrderType(), contractsT1 + contractsT2, myOrderType == EOrderType.LMT || myOrderType == EOrderType.STPLMT ? entryPrice: double.NaN, myOrderType == EOrderType.STP || myOrderType == EOrderType.STPLMT ? entryPrice: double.NaN, "Entry", null);
                log("IB Create orders: {0}", ibOrderId);

                CheckButtons ();
            }
        }

        /// <summary>
        /// Handle execution events
        /// </summary>
        private void Account_OnExecution (object sender, ExecutionUpdateEventArgs e)
        {

            try
            {
                debugTag = 30;
                log("On execution {0}", e);
                debugTag = 31;
                if (orderSubmitted != null )
                {
                    log("Match to order IDs {0} {1}", orderSubmitted.OrderId , e.OrderId);
                    log("Match to order {0} {1}", orderSubmitted, account);
                }
                debugTag = 32;

                if (orderSubmitted != null && account != null )
                    log("Match to order2 {0} {1} {2} {3}", orderSubmitted.Account.Name == account.Name , orderSubmitted.Token == e.OrderId ,
                        orderSubmitted.Token, e.OrderId);
                else
                    log("Failed to Match to order2 {0} {1}", orderSubmitted == null, account == null);
                debugTag = 33;

                // A fill on the platform account is matched by account name and by the submitted
                // order id starting with the event's id. It is then split over the target groups
                // the same way as in client_ExecDetails.
                if( orderSubmitted != null && account != null && orderSubmitted.Account.Name == account.Name  && orderSubmitted.OrderId.StartsWith (e.OrderId) )
                {
                    debugTag = 34;
                    log("Found match order {0}" , orderSubmitted);

                    tradeToExec = e.Quantity;
                    debugTag = 35;

                    while (tradeToExec > 0)
                    {
                        debugTag = 36;
                        if (executedForEntry < contractsT1)
                        {
                            debugTag = 37;
                            CreateStopAndTarget (e.MarketPosition == MarketPosition.Long , "1",  tradeTarget1 , Math.Min (ibT1 - executedForEntry , tradeToExec));
                        }
                        else if (executedForEntry < contractsT1+contractsT2 && contractsT2 > 0)
                        {
                            debugTag = 38;
                            CreateStopAndTarget (e.MarketPosition == MarketPosition.Long , "2", tradeTarget2 , Math.Min (ibT2 + ibT1 - executedForEntry , tradeToExec));
                        }
                        else
                        {
                            debugTag = 39;
                            break;
                        }
                    }
                    debugTag = 40;
                }
            }
            catch (Exception e2)
            {
                LogException("OnExecution",e2);
            }
        }

        /// <summary>
        /// 32 upper-case hex digits from a new GUID. It serves as the OCO group that links one stop
        /// with its target.
        /// </summary>
        public string NewOrderId ()
        {
            return Guid.NewGuid().ToString("N").ToUpper ();
        }

        private void CreateStopAndTarget (bool isLong, string id , double priceT , int qnt)
        {
            // Records the direction for the ATR stop logic in AdjustStopOrder.
            buyOrder =  isLong ;
            log("CteateStopAndTarget(isLong {0}, id {1}, target {2}, qnt {3})" , isLong , id , priceT , qnt);
            string oco = NewOrderId ();

            int s = isLong ? 1 : - 1;

            Order o = null;
            // A target order is placed only when the target price is set and targets are enabled.
            // On the platform account it is kept in o so that it can be paired with its stop.
            if( ! double.IsNaN (priceT ) && NumberOfProfitTargets > 0)
            {
                if (ibAccount != null && ibAccount.IbClient != null && this.contract !=null)
                    ibAccount.PlaceOrder(this.contract, ! isLong , OrderType.Limit , qnt, priceT , double.NaN , "Target" +  id, oco);
                else
                {
                    o = account.CreateOrder (Bars.Instrument, isLong ? OrderAction.Sell : OrderAction.BuyToCover, OrderType.Limit, PTimeInForce, qnt, priceT , double.NaN,  oco, "Target" +  id);
                    o.Submit ();
                }

            }

            // The stop uses tradeStopPrice as its stop price and a second price 20 ticks further
            // on the losing side. Example, long: a stop of 97.25 with 0.25 ticks gives 92.25.
            if (ibAccount != null && ibAccount.IbClient != null && this.contract !=null)
                ibAccount.PlaceOrder (this.contract, ! isLong , OrderType.Stop , qnt, tradeStopPrice - 20*TickSize* s , tradeStopPrice , "Stop" + id , oco);
            else
            {
                Order o2 = account.CreateOrder (Bars.Instrument, isLong ? OrderAction.Sell : OrderAction.BuyToCover, OrderType.Stop, PTimeInForce, qnt, tradeStopPrice - 20*TickSize* s , tradeStopPrice,  oco, "Stop" + id );
                o2.Submit();
                // Only platform-account stops are stored, each keyed to its target or to null, so
                // AdjustStopOrder and ExitPosition act on these alone.
                orderDict.Add( o2 ,   o);
            }

            // Advances the fill allocation, so the callers' loops move on to the next group and
            // end.
            executedForEntry += qnt;
            tradeToExec -= qnt;
            log("Create stop & target {0} {1} qnt {2} target {3} stop {4} totalCreated {5}, leftToCreate {6}",
                isLong , id , qnt , priceT , stopPrice , executedForEntry, tradeToExec);
        }

        void AdjustStopOrder ()
        {
            // Orders to drop are collected here and removed after the loop, because a Dictionary
            // cannot be changed while its keys are being enumerated.
            List<Order> badk = new List<Order> ();
            foreach (Order o in orderDict.Keys)
            {
                lock (o)
                {
                    log("Check entry:{0} stop:{1} {2}" , tradeEntryPrice , currentStopValue , o, buyOrder, this.PAtrBase);

                    // Only live stop orders that belong to an OCO group are handled. Terminated
                    // orders, orders pending cancel, orders without an OCO group, and orders of
                    // any other type fall through to badk and are dropped from tracking.
                    if (! o.TerminatedState && o.OrderState != OrderState.PendingCancel && o.Oco != null && o.Oco.Length > 0)
                    {

                        if (o.OrderType == OrderType.StopLimit || o.OrderType == OrderType.Stop)
                        {
                            // The stop is moved when IfTouched is selected or when the stop
                            // already sits at or beyond the entry. The new level is the ATR value
                            // capped at the entry price. Example with IfTouched, long, entry 100
                            // and stop 97.25: an ATR value of 99 moves the stop to 99, while 101
                            // would be capped at 100.
                            if (! double.IsNaN (currentStopValue ))
                                if (this.PAtrBase == ATRBaseOnType3.IfTouched || (buyOrder && tradeEntryPrice <= o.StopPrice  ||  ! buyOrder && tradeEntryPrice >= o.StopPrice ) )
                                {
                                    double sv = currentStopValue ; 
                                    if (buyOrder && tradeEntryPrice < currentStopValue )  sv = RoundPrice(tradeEntryPrice);
                                    if (! buyOrder && tradeEntryPrice > currentStopValue )  sv = RoundPrice (tradeEntryPrice);
                                    AdjustStopOrder (o, sv);
                                    continue;
                                }

                            // Otherwise, and only on a new-bar update, a close is tested against
                            // the ATR value: index 1 intrabar, because bar 0 is still forming, or
                            // index 0 when calculating on bar close. A close through the value, or
                            // a missing value, exits the position.
                            if (! adjustStopBarUpdate ) continue;
                            int x = this.CalculateOnBarClose ? 0 : 1;
                            if (buyOrder && Close[x] <= currentStopValue || double.IsNaN (currentStopValue ))
                            {
                                ExitPosition (o);
                                continue;
                            }
                            if(   ! buyOrder && Close [x] >= currentStopValue || double.IsNaN (currentStopValue )) 
                            {
                                ExitPosition (o);
                                continue;
                            }
                            continue;
                        }
                    }
                    badk.Add (o);
                }
            }
            foreach (Order o in badk)
                orderDict.Remove (o);

        }
        void ExitPosition (Order current)
        {
            log("Exit position {0}" , current.ToString ());

            // current always comes from orderDict's keys, so the lookup finds it. The value is its
            // target order or null.
            Order pair = orderDict [current];
            if (pair != null)
            {
                log ("Change target order limit price to {0} in order to exit the position: {1}" , current.StopPrice , pair);
                // Moving the target's limit price to the stop price turns the target into the
                // exit, and the shared OCO group cancels the stop when the target fills.
                pair.LimitPrice = current.StopPrice;
                pair.Change ();
                return;
            }
            // Without a target, a limit order at the stop price is added in the stop's own OCO
            // group, with the same closing action and quantity.
            pair = account.CreateOrder (Bars.Instrument, current.OrderAction, OrderType.Limit, PTimeInForce, current.Quantity, current.StopPrice , double.NaN, current.Oco,
                "ATRExit");
            pair.Submit ();
            log ("Target not found, so created one {0}" , pair);
        }


        void AdjustStopOrder (Order o, double newPrice)
        {
            log("Adjust Order stop {0} {1}", newPrice, o.ToString ());
            // Stops only ever tighten: a long stop only rises and a short stop only falls.
            // Example: for a long stop at 97.25, a new value of 99 is applied and 96 is ignored.
            if (buyOrder && o.StopPrice < newPrice || ! buyOrder && o.StopPrice > newPrice)
            {
                log ("Adjust! Order stop from {0} to {1} order {2}" , o.StopPrice , newPrice , o.ToString ());
                o.StopPrice = newPrice;
                o.Change ();
            }


        }

        #region generic properties
        [Gui.Design.VisualizationOnly()]
        [Description("Line/Text Color")]
        [XmlIgnore]
        [NinjaTrader.Gui.Design.DisplayName("Line/Text Color")]
        [GridCategory("Display")]
        public System.Drawing.Color LineColor
        {
            get { return lineColor; }
            set
            {
                lineColor = value;
            }
        }
        [Browsable(false)]
        public string LineColorSerialize
        {
            // Color cannot be XML-serialised, so this hidden string form saves and restores
            // LineColor.
            get { return Gui.Design.SerializableColor.ToString(LineColor); }
            set { LineColor = Gui.Design.SerializableColor.FromString(value); }
        }
        [XmlIgnore]
        [Browsable(false)]
        public int TextFontSize {get{ return 0;}set{TextFont = new Font ("Verdana",(float) value );
                font = new Font(TextFont, FontStyle.Bold);}}
        [XmlIgnore]
        [Browsable(false)]
        public string AccountBaseCurrency_STR {get{ return "";}set{AccountBaseCurrency = (CurrencyName) Enum.Parse(typeof(CurrencyName),value) ;}}


        /// <summary>
        /// Scales the point value in SymbolConfigure and, in Dollar mode, multiplies contract
        /// counts by its numeric value.
        /// </summary>
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Forex Lot Size")]
        [Description("Forex Lot Size")]
        public ForexLotSize PForexLotSize
        {
            get { return forexLotSize; }
            set
            {
                forexLotSize = value;
            }
        }

        /// <summary>
        /// The flag is read when the first bar sets up plotObject and tracing, so calling this
        /// afterwards does not change them.
        /// </summary>
        public void SetSolraRia ()
        {
            indicatorComActive  = true;
        }
        [Browsable (false)]
        public PlotObjects PlotObject
        {
            get
            {
                return plotObject;
            }
        }

        /// <summary>
        /// Restarts collection, so the next SetMouseClick is taken as the entry.
        /// </summary>
        public void ClearMouseClicks ()
        {
            mode = 0;
        }
        /// <summary>
        /// Feeds a point given in chart terms, a bar number and a price, into the same state
        /// machine as mouse clicks.
        /// </summary>
        public void SetMouseClick (int barNo, double price)
        {
            ChartControl_MouseDown_2 (barNo, price);
        }
        /// <summary>
        /// Entry point for external control. The operation names are matched exactly.
        /// "AldaVikPre" only shows the prompt, and "AldaVik" starts collecting clicks.
        /// </summary>
        public void ButtonOp (string op)
        {
            // Nothing is set up before the first bar passes the licence check.
            if (plotObject == null) return;
            // The drawing layer is given the current bar first, because these calls can arrive
            // between bar updates.
            plotObject.SetBar (CurrentBar);
            log("Mouse OP {0}", op);
            // AldaVikPre only draws the prompt and sits outside the else-if chain below, so it
            // leaves mode unchanged.
            if ( op == "AldaVikPre" )
            {
                DrawMessage ("Select Entry Price");

            }
            if ( op == "AldaVik" )
            {
                mode = 0;
            }
            else if ( op == "Risk" )
            {
                log("Ask risk");
                // The dialog opens modally with the current balance, risk, currency sign and order
                // type. On OK all three values are taken over, and mode is cleared either way.
                RiskAsk sizeRiskForm  = new RiskAsk ( this.AccountSizeN () , this.risk  , GetAccountCurrencyName (AccountBaseCurrency) , myOrderType );
                if (sizeRiskForm.ShowDialog () == System.Windows.Forms.DialogResult.OK)
                {
                    log("Set risk {0}", risk);
                    AccountSize = sizeRiskForm.GetAccountSize ();
                    risk = sizeRiskForm.GetRisk();
                    myOrderType = sizeRiskForm.GetOrderType ();
                    UpdateValues2 ();
                }
                mode = -1;
            }
            else if ( op == "TradePosition" )
            {
                TradePosition ();
                UpdateValues2 ();
                mode = -1;
            }
            else if ( op == "Clear" )
            {
                mode = -1;
                ClearAll (true);
            }
        }
        public Color GetPaintBarColor ()
        {
            return Color.Blue;
        }
        #endregion

        private static string RemoveBaddies (string tok)
        {
            // Tabs become spaces, then one leading and one trailing double quote are stripped from
            // tokens of at least two characters. Example: a padded, quoted ES becomes ES.
            tok = tok.Replace ('\t', ' ');
            tok = tok.Trim ();
            if (tok.Length >= 2)
            {
                if (tok.Substring (0, 1) == "\"")
                    tok = tok.Substring (1);
                if (tok.Substring (tok.Length - 1, 1) == "\"")
                    tok = tok.Substring (0, tok.Length - 1);
            }

            tok = tok.Trim ();
            return tok.Trim ();
        }

        public static bool ReadInstruments (string symbol, out string ntSymbol, out CurrencyName symbolType, out double pointValue, out double tickSize, out bool currency, out string ib , out string exchange , out DateTime expiry)
        {
            // The out values start at defaults but are overwritten by each data row read, so on a
            // false return they hold whatever the last row set.
            ntSymbol = "";
            ib = "";
            exchange = "";
            symbolType = CurrencyName.USD;
            pointValue = 1;
            tickSize = 1;
            expiry = DateTime.MinValue;
            // The instruments file is a CSV under the user data folder. Each data row has exactly
            // 10 fields, and other rows are skipped.
            string instSymFile = NinjaTrader.Cbi.Core.UserDataDir + @"\bin\Final\Instruments.csv";
            msglog ("pos", "fOlder {0} {1}", instSymFile, new System.IO.FileInfo (instSymFile).Exists);
            currency = false;
            System.IO.StreamReader sr;
            int Lineindex = 0;
            using (sr = new System.IO.StreamReader(instSymFile))
            {
                do
                {
                    Lineindex ++;
                    // Fields used: 0 platform symbol, 1 description, 2 currency as a CurrencyName
                    // number, 4 point value, 5 tick size, 7 exchange, 8 broker symbol and 9 match
                    // key.
                    string[] toks = sr.ReadLine ().Split (',');
                    if (toks.Length == 10)
                    {
                        ntSymbol = RemoveBaddies (toks[0]);
                        // Rows whose first field starts with #### are section headers. Once a
                        // header mentions currencies anywhere after its first character, every
                        // later row counts as forex. Inside a do-while, continue jumps to the Peek
                        // test.
                        if (ntSymbol.StartsWith ("####") || ntSymbol.Length == 0)
                        {
                            if (ntSymbol.IndexOf ("currencies") > 0)
                                currency = true;
                            continue;
                        }
                        string desc = RemoveBaddies (toks[1]);

                        // The currency is converted by number, so the CurrencyName values must
                        // keep matching the file.
                        symbolType = (CurrencyName) Convert.ToInt32 (RemoveBaddies (toks[2]));
                        pointValue = Convert.ToDouble (RemoveBaddies (toks [4]));
                        tickSize = Convert.ToDouble (RemoveBaddies (toks [5]));
                        exchange = RemoveBaddies (toks [7]);
                        bool res = false;
                        ib = RemoveBaddies (toks [8]);
                        string ntt = RemoveBaddies (toks [9]);
                        String symbolClean = symbol.Trim ();
                        string expiryStr = "";
                        bool futures = false;

                        // A symbol with a space is split into root and expiry, so ES 09-25 gives
                        // ES and 09-25. This happens only when the match key has no space and the
                        // row is not forex.
                        if (symbolClean.Contains (" ") && ! ntt.Contains (" ") && ! currency)
                        {
                            expiryStr = symbolClean.Substring (symbolClean.IndexOf (' ') + 1);
                            symbolClean = symbolClean.Substring (0, symbolClean.IndexOf (' '));

                            futures = true;
                            string e = "";
                            if (expiryStr.Contains ("-"))
                                e = expiryStr.Substring (0, expiryStr.IndexOf ('-'));
                            else
                                e= expiryStr;


                            // The expiry token needs a month letter and at least one year digit, or
                            // the month number and year of the "09-25" form. A leading "#" means
                            // there is no month, so expiry stays DateTime.MinValue. symbolChange
                            // later reads that value as untradable.
                            if (e.Length >= 2)
                            {
                                try
                                {
                                    string monthC	= e.Substring (0, 1);
                                    // Digit form: the month comes before the dash and the year
                                    // after it, plus 2000, so 09-25 gives month 9 and year 2000 +
                                    // 25.
                                    if (Char.IsDigit (monthC [0]) && expiryStr.Contains ("-"))
                                        expiry		= new DateTime (2000 + Convert.ToInt32 (expiryStr.Substring (expiryStr.IndexOf ('-') + 1)), Convert.ToInt32 (e), 1);
                                    else if (monthC != "#")
                                    {
                                        // Letter form, e.g. Z5: the digits after the letter are
                                        // added to the current decade, and ten years are added
                                        // when the result falls before the current year. The month
                                        // is the letter's position in FGHJKMNQUVXZ plus one, so F
                                        // is 1 and Z is 12; an unknown letter gives 0 and leaves
                                        // the expiry unset.
                                        int year	= Convert.ToInt32 (e.Substring (1));

                                        int decade	= DateTime.Now.Year / 10 * 10 + year;
                                        if (decade < DateTime.Now.Year) decade += 10;

                                        int month	= "FGHJKMNQUVXZ".IndexOf (monthC) + 1;

                                        if (month >= 1 && month <= 12)
                                            expiry		= new DateTime (decade, month, 1);
                                    }
                                }
                                catch (Exception)
                                {
                                    msglog ("pos","Failed to parse expiry [{0}]" , symbol );
                                }
                            }
                        }

                        // Match rules: a key with | needs the root to equal its first part and the
                        // full symbol to end with its second part. A plain key must equal the
                        // root. An empty key matches only futures whose root equals the row's
                        // platform symbol.
                        if (ntt.Contains ("|"))
                        {
                            string [] toks2 = ntt.Split ('|');
                            res = (symbolClean == toks2 [0]  &&  	symbol.EndsWith (toks2 [1]));
                        }
                        else if (ntt.Length > 0)
                        {
                            res = (ntt == symbolClean);
                        }
                        else if (ntt.Length  == 0) 
                        {
                            if (futures)
                                res = (ntSymbol == symbolClean);
                        }

                        if (res)
                        {
                            // An empty broker symbol falls back to the platform symbol.
                            if (ib.Length == 0) ib = ntSymbol;
                            msglog ("pos", "{0} {1} {2} {3} {4} {5} eSignal: {6} IB {7} Exchange {8} Expiry {9} Line: {10}", 
                                symbol, ntSymbol, desc, symbolType, pointValue,  tickSize, ntt, ib, exchange, expiry , Lineindex);
                            return true;
                        }
                    }
                }
                while (sr.Peek() >= 0);
            }
            return false;
        }

        #region generic properties
        /// <summary>
        /// Turns tracing on or off at once, as well as storing the flag.
        /// </summary>
        [Description("Debug Mode")]
        [GridCategory("General")]
        [NinjaTrader.Gui.Design.DisplayName("Debug Mode")]
        public bool DebugMode
        {
            get { return debugMode; }
            set { 
                EnableTrace = value ; 
                debugMode = value; }
        }

        /// <summary>
        /// The default entry type. The toolbar and the risk dialog change myOrderType, not this
        /// property.
        /// </summary>
        [Description("Entry Order Type")]
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Entry Order Type")]
        public EOrderType POrderType
        {
            get { return pOrderType; }
            set
            {
                pOrderType = value;
            }
        }
        /// <summary>
        /// When false, UpdateValues2 removes the message instead of drawing it.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("Show Values Message")]
        [GridCategory("Display")]
        [Description("Show Values Message")]
        public bool ShowValuesMessage
        {
            get { return showValuesMessage; }
            set
            {
                showValuesMessage = value;

            }
        }

        /// <summary>
        /// Affects only forex rows, where Dollar multiplies the contract counts by the lot size.
        /// </summary>
        [Description("Forex: Use Lots or Dollar Value")]
        [GridCategory("Parameters")]
        [NinjaTrader.Gui.Design.DisplayName("Forex: Use Lots or Dollar Value")]
        public QntMode PQntMode
        {
            get { return qntMode; }
            set { qntMode = value; }
        }

        /// <summary>
        /// Added to the per-contract cost in sizing, and converted by the exchange rate when its
        /// currency is the instrument's.
        /// </summary>
        [GridCategory("Parameters")]
        [Description("Commission per lot/contract")]
        [NinjaTrader.Gui.Design.DisplayName("Commission per lot/contract")]
        public double Commission
        {
            get { return commission; }
            set
            {
                commission = value;

            }
        }

        [GridCategory("Parameters")]
        [Description("Commission Currency")]
        [NinjaTrader.Gui.Design.DisplayName("Commission Currency")]
        public CommissionCalculationBase PCommissionCalculationBase
        {
            get { return commissionCalculationBase; }
            set { commissionCalculationBase = value; }
        }
        #endregion

        #region ATR properties
        /// <summary>
        /// Passed to ATRStop3 at first-bar setup. IfTouched also makes AdjustStopOrder move stops
        /// without waiting for the stop to reach the entry.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("ATR Base on")]
        [Description("ATR Base on")]
        [GridCategory("ATR Stop")]
        public ATRBaseOnType3 PAtrBase
        {
            get { return atrBase; }
            set
            {
                atrBase = value;
            }
        }

        /// <summary>
        /// Values below 1 are stored as 1. The value is read once, when ATRStop3 is built.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("ATR Period")]
        [GridCategory("ATR Stop")]
        public int Period
        {
            get { return atrPeriod; }
            set { atrPeriod = Math.Max(1, value); }
        }

        [NinjaTrader.Gui.Design.DisplayName("# of ATR")]
        [GridCategory("ATR Stop")]
        public double NumberOfAtrs
        {
            get { return numberOfAtrs; }
            set
            {
                numberOfAtrs = value;
            }
        }
        /// <summary>
        /// Copied into adjustStopOrder when the toolbar is built, where it also sets the ATR
        /// button's initial state.
        /// </summary>
        [Description("Enable ATR Stop")]
        [NinjaTrader.Gui.Design.DisplayName("Enable ATR Stop")]
        [GridCategory("ATR Stop")]
        public bool EnableATRStop
        {
            get { return enableATRStop; }
            set { enableATRStop = value; }
        }
        #endregion

        /// <summary>
        /// Time in force for the target, stop and exit orders placed on the platform account.
        /// </summary>
        [NinjaTrader.Gui.Design.DisplayName("Time In Force")]
        [Description("Time In Force")]
        [GridCategory("Parameters")]
        public TimeInForce PTimeInForce
        {
            get { return timeInForce; }
            set { timeInForce = value; }
        }

        /// <summary>
        /// Type of currency names supported
        /// </summary>
        public enum CurrencyName
        {
            /// <summary>
            /// These numbers are read from the currency column of the instruments file, so they
            /// must not be renumbered.
            /// </summary>
            AUD= 0,
            CAD = 2,
            CHF=6,
            EUR=3,
            GBP=1,
            JPY=5,
            HKD =4,
            MXN = 9,
            SEK =10,
            USD=7
        };
        /// <summary>
        /// Where the live exchange rates are read from
        /// </summary>
        private enum RateSource
        {
            Google = 0,
            Yahoo = 1
        };
        public enum ForexLotSize
        {
            /// <summary>
            /// Each value is the number of units per lot, and it is used directly as the multiplier
            /// in Dollar mode.
            /// </summary>
            Standard = 100000,
            Mini = 10000,
            Micro = 1000
        }

        /// <summary>
        /// Drawing area mode
        /// </summary>
        public enum PointingType
        {
            Bar, Screen
        };
        public enum QntMode
        {
            Lots, Dollar
        }
        /// <summary>
        /// Currency the commission is given in
        /// </summary>
        public enum CommissionCalculationBase
        {
            /// <summary>
            /// Instrument means the commission is multiplied by the exchange rate before sizing.
            /// </summary>
            Account, Instrument
        }

        /// <summary>
        /// A point clicked on the chart
        /// </summary>
        internal class ClickPoint
        {
            internal double price;
            internal int barNo;
            internal ClickPoint (int barNo, double price)
            {
                this.price = price;
                this.barNo = barNo;
            }
        }

        #region fields
        /// <summary>
        /// True only while OnLicensedBarUpdate handles the first tick of a new bar; it is what
        /// enables exits in AdjustStopOrder.
        /// </summary>
        private bool adjustStopBarUpdate;
        /// <summary>
        /// ATR stop values read on the latest new bar, or NaN when the series had no value.
        /// </summary>
        private double newStopLongValue;
        private double newStopShortValue;
        private double currentStopValue;
        /// <summary>
        /// Direction of the last created stop/target pair; AdjustStopOrder applies it to every
        /// tracked order.
        /// </summary>
        private bool buyOrder;
        /// <summary>
        /// Broker id of the last entry order; fills with other ids are ignored.
        /// </summary>
        private int ibOrderId;
        /// <summary>
        /// Broker contract built by symbolChange; null blocks broker orders.
        /// </summary>
        private Calrivio.Ats.IBNet.Contract contract;
        /// <summary>
        /// True when the instrument came from the currencies section of the instruments file.
        /// </summary>
        private bool currency;
        /// <summary>
        /// Point value after the forex lot scaling, still in the instrument currency.
        /// </summary>
        private double realTimePointValue;

        System.Windows.Forms.MenuItem menuItem1;
        System.Windows.Forms.MenuItem menuItem2;
        System.Windows.Forms.MenuItem menuItem3;
        System.Windows.Forms.MenuItem menuItem5;
        private Connection _connection;

        /// <summary>
        /// Set while ClearAll unchecks the AldaVik button, so that OnAldaVik ignores that change.
        /// </summary>
        bool internalChange;
        System.Windows.Forms.ToolStripItem btn;

        // the toolbar button created
        System.Windows.Forms.ToolStrip	toolStrip;
        System.Windows.Forms.ToolStripButton	toolStripButton1;
        System.Windows.Forms.ToolStripButton toolStripButton2;
        System.Windows.Forms.ToolStripLabel label3;
        System.Windows.Forms.ToolStripTextBox toolStripButton3;
        System.Windows.Forms.ToolStripLabel label3_1;
        System.Windows.Forms.ToolStripTextBox toolStripButton3_1;
        System.Windows.Forms.ToolStripButton toolStripButton4;
        System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        System.Windows.Forms.ToolStripButton toolStripButton_UseATR;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        /// <summary>
        /// Platform account named by AccountName, created on the first bar.
        /// </summary>
        Account				account;
        /// <summary>
        /// Order state in NT
        /// </summary>
        Order		orderSubmitted;
        double lastClose;
        bool orderIsLong;
        bool orderSameSide;
        /// <summary>
        /// Contracts for each target from the last setup, after any lot multiplier.
        /// </summary>
        int contractsT1;
        int contractsT2;
        /// <summary>
        /// Contracts of the entry already covered by stop/target pairs. tradeToExec is what remains
        /// of the fill being processed.
        /// </summary>
        int executedForEntry;
        int tradeToExec;

        /// <summary>
        /// target strings writen in the target bars
        /// </summary>
        string sTarget1, sTarget2;
        /// <summary>
        /// used to write in the bars the position size and risk amounts
        /// </summary>
        string sEntry;
        /// <summary>
        /// stop string writen in the entry bar
        /// </summary>
        string sStop;
        CurrencyName instrumentCurrency;
        /// <summary>
        /// Bar number of the entry click.
        /// </summary>
        int start;
        double atrStopInCurrency;

        /// <summary>
        /// Highest high (long) or lowest low (short) since the trade start
        /// </summary>
        double lowStopHighAfter;
        double lastPrice;
        int ibT1;
        int ibT2;
        /// <summary>
        /// Latches true on the first non-NaN ATR value after TradePosition; while it is false, no
        /// stop adjustment runs.
        /// </summary>
        bool stopAdjustArmed;

        PlotObjects			plotObject;
        internal int currentBarNo;
        /// <summary>
        /// Price range and pixel bounds saved by Plot for the mouse conversions.
        /// </summary>
        internal double maxPrice;
        internal double minPrice;
        /// <summary>
        /// holds the position and shape of the chart where the drawing is implemented
        /// </summary>
        internal Rectangle plotBounds;

        int			myXBarMouse;
        int			myYBarMouse;

        /// <summary>
        /// Userdefine font objects in miltiple places
        /// </summary>
        Font font;
        ATRStop3			atrInd ;
        double accountSize;
        double riskDollar;
        CurrencyName fromCurrency;
        CurrencyName toCurrency;
        private bool debugMode;
        private double commission;
        CommissionCalculationBase commissionCalculationBase;
        ATRBaseOnType3	atrBase;
        private TimeInForce timeInForce;

        /// <summary>
        /// Time the values message was last refreshed from a bar update.
        /// </summary>
        DateTime  dtLastCheckUpdate = DateTime.MinValue;

        /// <summary>
        /// stop order and its target order
        /// </summary>
        Dictionary <Order,Order>	orderDict =  new Dictionary <Order,Order> ();

        /// <summary>
        /// for IB report
        /// </summary>
        string unTradableInstrument = "";
        /// <summary>
        /// Whether ATR stops are managed; the ATR toolbar button toggles it.
        /// </summary>
        bool adjustStopOrder = true;

        /// <summary>
        /// Current exchange rate - Exampla 1.19 for euro to dollar
        /// </summary>
        double realTimeExchangeRate = 1.0;
        double point1 = double.NaN;
        /// <summary>
        /// Optional extra level set by DefineT3; NaN hides it.
        /// </summary>
        double t3 = double.NaN;
        /// <summary>
        /// The setup being drawn; NaN means no setup.
        /// </summary>
        double entryPrice	 = double.NaN;
        double stopPrice	 = double.NaN;
        double targetPrice1	 = double.NaN;
        double targetPrice2	 = double.NaN;
        /// <summary>
        /// Snapshot of the setup taken when TradePosition ran; NaN until the first trade.
        /// </summary>
        double tradeEntryPrice	 = double.NaN;
        double tradeTarget1	 = double.NaN;
        double tradeTarget2	 = double.NaN;
        double tradeStopPrice	 = double.NaN;

        /// <summary>
        /// The current number of points requured when creating the setup
        /// </summary>
        int mode = -1;
        /// <summary>
        /// One slot per click: entry, stop, target 1 and target 2.
        /// </summary>
        ClickPoint [] points = new ClickPoint [4];

        string account_Name = "Sim101";
        double risk = 1;
        int lineSpace = 60;
        Font textFont = new Font("Verdana", 10);
        int entryOffset = 1;
        int stopOffset = 3;
        PointingType pointingType = PointingType.Screen;
        bool realTimeCurrencyRate = true;
        int numberOfProfitTargets = 1;
        bool enableTradePositionButton = true;
        CurrencyName accountBaseCurrency = CurrencyName.USD;
        double exchangeRate = 1;
        private Color lineColor = Color.Blue;
        ForexLotSize forexLotSize = ForexLotSize.Standard;
        internal bool indicatorComActive = true;
        /// <summary>
        /// The entry order type actually used; it starts as STP, like the property.
        /// </summary>
        EOrderType myOrderType = EOrderType.STP;
        EOrderType pOrderType = EOrderType.STP;
        bool showValuesMessage = true;
        QntMode qntMode = QntMode.Dollar;
        int					atrPeriod						= 14;
        double				numberOfAtrs = 1.4;
        private bool enableATRStop = true;

        /// <summary>
        /// Shared by every instance in the process.
        /// </summary>
        private static IbAccountAdapter ibAccount = null;
        /// <summary>
        /// Rate cache shared by all instances and written from lookup threads, keyed like EURUSD.
        /// </summary>
        static Dictionary <String , double> exchangeRencyRateTable = new Dictionary<string, double> ();
        /// <summary>
        /// Time the cache was last emptied.
        /// </summary>
        static DateTime lastCheckExrate = DateTime.MinValue;
        #endregion
    }
}
