/*
 * Holds one symbol's latest bar for a Stock View tile, together with its display state. Update
 * overwrites all bar values at once and sets Updated, while Hidden is toggled separately, for
 * example by SymbolManager when its dialog is confirmed. FormatPrice passes the current tick size
 * to StockViewCtrl, so changing TickSize changes how later prices print.
 */
using System;

namespace Helpers
{
    /// <summary>
    /// One tile of the Stock View: a bar stream's name, tick size and its latest bar.
    /// </summary>
    public class Symbol
    {
        /// <summary>
        /// Name has no setter, so it stays valid as the key that SymbolManager files the symbol
        /// under.
        /// </summary>
        private string m_strName;
        private double m_dTickSize;
        private bool m_bHidden;
        private bool m_bUpdated;

        /// <summary>
        /// Until Update runs, these hold their defaults, DateTime.MinValue and 0, so only Updated
        /// tells real zeros from no data.
        /// </summary>
        private DateTime m_dtTime;
        private double m_dOpen;
        private double m_dHigh;
        private double m_dLow;
        private double m_dClose;
        private double m_dDelta;
        private double m_dRangeHigh;
        private double m_dRangeLow;

        public Symbol(string strName, double tickSize)
        {
            m_strName = strName;
            m_dTickSize = tickSize;
            m_bHidden = false;
            m_bUpdated = false;
        }

        /// <summary>
        /// Stores the latest bar. Until the first call the tile shows "Loading...".
        /// </summary>
        public void Update(DateTime dtTime, double open, double high, double low, double close, double delta, double rangeHigh, double rangeLow)
        {
            m_dtTime = dtTime;
            m_dOpen = open;
            m_dHigh = high;
            m_dLow = low;
            m_dClose = close;
            m_dDelta = delta;
            m_dRangeHigh = rangeHigh;
            m_dRangeLow = rangeLow;
            // Updated is set last and never cleared in this class, so it stays true once the first
            // bar has arrived.
            m_bUpdated = true;
        }

        /// <summary>
        /// The price in this symbol's tick format.
        /// </summary>
        public string FormatPrice(double price)
        {
            return StockViewCtrl.FormatPrice(price, m_dTickSize);
        }

        public string Name { get { return m_strName; } }

        public double TickSize
        {
            get { return m_dTickSize; }
            set { m_dTickSize = value; }
        }

        public bool Hidden
        {
            get { return m_bHidden; }
            set { m_bHidden = value; }
        }

        public bool Updated { get { return m_bUpdated; } }
        public DateTime Time { get { return m_dtTime; } }
        public double Open { get { return m_dOpen; } }
        public double High { get { return m_dHigh; } }
        public double Low { get { return m_dLow; } }
        public double Close { get { return m_dClose; } }
        public double Delta { get { return m_dDelta; } }
        public double RangeHigh { get { return m_dRangeHigh; } }
        public double RangeLow { get { return m_dRangeLow; } }
    }
}
