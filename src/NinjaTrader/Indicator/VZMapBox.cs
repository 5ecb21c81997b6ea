/*
 * Builds a volume or TPO profile from a second bar series and plots the previous finished
 * session's point of control, value-area high and value-area low as dots on the price chart. Each
 * primary bar is mapped by its time to an index in Bars2, and every Bars2 bar not yet fed goes to
 * a ProfileCalculator, which groups bars into sessions. Once two or more sessions exist, the
 * second-to-last one's levels are written to the three plots. Nothing is computed until Bars2 has
 * been assigned from outside.
 */
namespace NinjaTrader.Indicator
{
    using TpoProfile;
    using MarketProfile;
    using NinjaTrader.Cbi;
    using NinjaTrader.Data;
    using NinjaTrader.Gui.Chart;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml.Serialization;

    [Description(" VZ Map Box")]
    public class VZMapBox : Indicator, IMarketDataHost
    {
        /// <summary>
        /// Multiplier on TickSize that gives the profile's price step; with 1, each profile row is
        /// one tick high.
        /// </summary>
        private int size = 1;
        private string _letters = "DEFGHIJKLMNPQRSTUVWXYZabcdefghijklmnopqrstuvwxyzABC";
        private bool _initialized;
        [XmlIgnore]
        private Bars _bars2;
        /// <summary>
        /// Index in Bars2 of the last bar fed with its full volume; because it starts at 0, the
        /// first bar fed on a new chart is index 1.
        /// </summary>
        private int _lastTpoBar;
        [XmlIgnore]
        private bool _shouldDispalyWarnning;
        [XmlIgnore]
        private ProfileCalculator _tpoIndicatorImpl;
        private SessionType sessionType;
        private TimeSpan sessionStartTime = TimeSpan.Zero;
        private TimeSpan sessionEndTime = TimeSpan.Zero;
        /// <summary>
        /// Default minute length of one profile when the session type is Session; the calculator
        /// raises values below 1 to 1.
        /// </summary>
        private int _sessionValue = 120;
        private ValueAreaCalculation _volumeBasedValueArea = ValueAreaCalculation.VWAP;

        protected override void Initialize()
        {
            Name = " VZ Map Box";
            // The order of these Add calls sets the Values indexes read by the POC (0), VAH (1)
            // and VAL (2) properties below.
            Add(new Plot(new Pen(Color.Gold, 2f), PlotStyle.Dot, "POC"));
            Add(new Plot(new Pen(Color.Green, 2f), PlotStyle.Dot, "VAH"));
            Add(new Plot(new Pen(Color.Green, 2f), PlotStyle.Dot, "VAL"));
            DisplayInDataBox = false;
            PaintPriceMarkers = false;
            CalculateOnBarClose = true;
            Overlay = true;
        }

        protected override void OnBarUpdate()
        {
            if (CurrentBar < 0)
            {
                return;
            }
            // Only the primary series drives the profile, so updates from any added series are
            // ignored.
            if (BarsInProgress != 0)
            {
                return;
            }

            if (!CheckLicense("Final", "ValueZone", "licensing@vendor.example", "www.vendor.example", 1.0))
            {
                return;
            }
            OnLicensedBarUpdate();
        }

        /// <summary>
        /// The previous finished session's POC, VAH and VAL, run once the licence check has passed.
        /// </summary>
        internal void OnLicensedBarUpdate()
        {
            if (!_initialized)
            {
                _initialized = true;
                sessionStartTime = TimeSpan.Zero;
                sessionEndTime = TimeSpan.Zero;
                // The calculator is built once, on the first licensed update, so changes to the
                // session settings after that have no effect. Session type Session passes bracket
                // length "1" (one-minute brackets) and every other type "30". 68.0 goes in as the
                // value-area percentage.
                _tpoIndicatorImpl = new ProfileCalculator(this, (TickSize * size), false, sessionStartTime, sessionEndTime, _letters, (this.PSessionType != SessionType.Session) ? "30" : "1", this._volumeBasedValueArea, this.PSessionType, this.SessionValue, 68.0, 2, 0);
            }
            // Without Bars2 this returns on every bar and only sets the warning flag, so the plots
            // stay empty.
            if (_bars2 == null)
            {
                _shouldDispalyWarnning = true;
                return;
            }
            Bars bars = _bars2;
            if (bars == null)
            {
                bars = Bars;
            }
            if (CurrentBar < 1)
            {
                return;
            }
            // Finds the Bars2 bar matching the current primary bar's time; the loop then feeds
            // every Bars2 bar after _lastTpoBar up to that one.
            int bar = bars.GetBar(Time[0]);
            if ((bar > 0) && (CurrentBar > 0))
            {
                for (int i = _lastTpoBar + 1; i <= bar; i++)
                {
                    IBar bar2 = bars.Get(i);
                    long newVol = bar2.Volume;
                    // In real time the newest bar may still be forming, so it goes in with zero
                    // volume and _lastTpoBar is left behind it; the next call feeds it again with
                    // its full volume.
                    if (!base.Historical && (i == bar))
                    {
                        newVol = 0L;
                    }
                    else
                    {
                        _lastTpoBar = i;
                    }
                    _tpoIndicatorImpl.ProcessBar(CurrentBar, i, bar2.Time, bar2.Open, bar2.Low, bar2.High, bar2.Close, newVol, false, i == bar);

                    // Profiles are appended in creation order, so the one at Count - 2 is the
                    // session before the one still being built.
                    if (_tpoIndicatorImpl.sessions.Count > 0 && _tpoIndicatorImpl.sessions.Count > 1)
                    {
                        ProfileSession profile = (ProfileSession)_tpoIndicatorImpl.sessions[_tpoIndicatorImpl.sessions.Count - 2];
                        // A value-area high of zero or less means the levels are not set, and
                        // nothing is written on this bar.
                        if (profile.ValueAreaHigh > 0)
                        {
                            VAL.Set(profile.ValueAreaLow);
                            VAH.Set(profile.ValueAreaHigh);
                            POC.Set(profile.PointOfControl);
                        }
                    }
                }
            }
        }

        [Description("Session Type")]
        [GridCategory("Sessions")]
        [Gui.Design.DisplayName("Session Type")]
        public SessionType PSessionType
        {
            get
            {
                return this.sessionType;
            }
            set
            {
                this.sessionType = value;
            }
        }

        [Description("Session Value"), Gui.Design.DisplayName("Session Value"), GridCategory("Sessions")]
        public int SessionValue
        {
            get
            {
                return this._sessionValue;
            }
            set
            {
                this._sessionValue = value;
            }
        }

        [Description("Volume -> Value area and POC calculation is based on volume, TPO -> Will use the traditional TPO based calculation"), Gui.Design.DisplayName("Calculation"), GridCategory("Value Area")]
        public ValueAreaCalculation VolumeBasedValueArea
        {
            get
            {
                return this._volumeBasedValueArea;
            }
            set
            {
                this._volumeBasedValueArea = value;
            }
        }

        /// <summary>
        /// Returns the time of day; for example 14:30 on any date gives 14:30:00.
        /// </summary>
        private TimeSpan GetTimeSpan(DateTime time)
        {
            return time.Subtract(time.Date);
        }

        [XmlIgnore, Browsable(false)]
        public DataSeries POC
        {
            get
            {
                return Values[0];
            }
        }

        [Browsable(false), XmlIgnore]
        public DataSeries VAL
        {
            get
            {
                return Values[2];
            }
        }

        [XmlIgnore, Browsable(false)]
        public DataSeries VAH
        {
            get
            {
                return Values[1];
            }
        }

        /// <summary>
        /// Has to be set by the host before bars arrive; OnLicensedBarUpdate reads bars only from
        /// this series.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public Bars Bars2
        {
            get
            {
                return this._bars2;
            }
            set
            {
                this._bars2 = value;
            }
        }
    }
}
