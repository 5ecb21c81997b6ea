using System;
using System.Threading;
using System.Windows.Forms;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;


namespace NinjaTrader.Indicator
{
    /// <summary>
    /// An indicator that feeds bar data to the dashboard monitor
    /// </summary>
    public class VZDashboardColumn : Indicator
    {
        /// <summary>
        /// Static, so every instance of this indicator shares one monitor window. The first
        /// instance to update creates and shows it.
        /// </summary>
        private static Helpers.StockViewCtrl _vzdtMonitor = null;
        private bool barRegistered = false;
        private string _barKey = "";

        /// <summary>
        /// The initialize call.
        /// </summary>
        protected override void Initialize()
        {
            CalculateOnBarClose = false;
        }

        /// <summary>
        /// The bar update override, produce all calculations for each new bar update.
        /// </summary>
        protected override void OnBarUpdate()
        {
            // Unlicensed use returns before any monitor is created or registered.
            if (!CheckLicense("Final", "Dashboard", "licensing@dashboard-vendor.example", "www.dashboard-vendor.example", 1.0) )
            {
                return;
            }
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// Registers this bar stream in the monitor window and sends it the bar, once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
            // Create the monitor class if needed. The window lives on a thread of its own with its
            // own message loop, so it stays live whatever thread the platform calls from; bar
            // updates only store data and its timer repaints. A window the user has closed is
            // disposed, so the next bar creates it again.
            if (_vzdtMonitor == null || _vzdtMonitor.IsDisposed)
            {
                string fileName = NinjaTrader.Cbi.Core.UserDataDir + String.Format("templates\\{0}.xml", "VZDashboard");
                Helpers.StockViewCtrl monitor = null;
                ManualResetEvent shown = new ManualResetEvent(false);
                Thread uiThread = new Thread(delegate()
                {
                    monitor = new Helpers.StockViewCtrl();
                    monitor.DataFile = fileName;
                    monitor.LoadData();
                    monitor.Load += delegate { shown.Set(); };
                    Application.Run(monitor);
                });
                uiThread.SetApartmentState(ApartmentState.STA);
                uiThread.IsBackground = true;
                uiThread.Start();
                shown.WaitOne();
                _vzdtMonitor = monitor;
            }

            // need to register this bar stream first
            if (!barRegistered)
            {
                _barKey = Bars.Instrument.FullName + " " + Bars.Period;
                double tickSize = Bars.Instrument.MasterInstrument.TickSize;
                _vzdtMonitor.Invoke((MethodInvoker)delegate
                {
                    _vzdtMonitor.Register(_barKey, tickSize);
                    _vzdtMonitor.MatchPerfectSize();
                });
                barRegistered = true;
            }

            // since indicator the display all the data, just send the last data to pass the data to the monitor.
            _vzdtMonitor.Update(_barKey, Time[0],
                                Open[0],
                                High[0],
                                Low[0],
                                Close[0],
                                Close[0]-Open[0],
                                MAX(High, 5)[0], MIN(Low, 5)[0]);
        }


        /// <summary>
        /// When the inidcator is terminated by NinjaTrader, clean the monitor registration.
        /// </summary>
        protected override void OnTermination()
        {
            // An empty key means this instance never registered. The shared monitor itself is
            // never closed here.
            if (_barKey!="" && _vzdtMonitor != null)
                _vzdtMonitor.Unregister(_barKey);
        }

    }
}
