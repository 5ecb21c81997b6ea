using System;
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
            // Create the monitor class if needed
            if (_vzdtMonitor == null)
            {
                _vzdtMonitor = new Helpers.StockViewCtrl();
                string fileName = NinjaTrader.Cbi.Core.UserDataDir + String.Format("templates\\{0}.xml", "VZDashboard");
                _vzdtMonitor.DataFile = fileName;
                _vzdtMonitor.LoadData();
                _vzdtMonitor.Show();
            }

            // need to register this bar stream first
            if (!barRegistered)
            {
                _barKey = Bars.Instrument.FullName + " " + Bars.Period;
                _vzdtMonitor.Register(_barKey, Bars.Instrument.MasterInstrument.TickSize);
                _vzdtMonitor.MatchPerfectSize();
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
