using System;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{	
	/// <summary>
	/// Base class for a marker on the chart
	/// </summary>
	public abstract class ChartObject
	{
		/// <summary>
		/// -1 means the object is positioned by time instead of by bar index.
		/// </summary>
		private	int				bar;				// Bar on top of which the object is plotted
		private int				panel;
	    private bool			persist;
	    private DateTime		time;
		private	double			val;
		internal Bars			bars;

		/// <summary>
		/// Initializes an instance of a ChartObject
		/// </summary>
		public ChartObject() 
		{
            this.bar 				= -1;
            this.panel 				= 0;
            this.persist 			= true;
            this.val 				= 0;
            // DateTime.MinValue means no time has been set.
            this.time				= DateTime.MinValue;
		}

		/// <summary>
		/// Initializes an instance of a ChartObject
		/// </summary>
		/// <param name="panel">Panel (0-9)</param>
		/// <param name="time">Time</param>
		/// <param name="value">Value</param>
		public ChartObject(int panel, DateTime time, double value) 
		{
            this.bar 				= -1;
            this.panel 				= 0;
            this.persist 			= true;
            this.val 				= 0;
            this.time				= DateTime.MinValue;

            this.panel 				= panel;
			this.time				= time;
            this.val 				= value;
        }

		/// <summary>
		/// Initializes an instance of a ChartObject
		/// </summary>
		/// <param name="panel">Panel (0-9)</param>
		/// <param name="bar">Bar</param>
		/// <param name="value">Value</param>
		public ChartObject(int panel, int bar, double value) 
		{
            this.bar 				= -1;
            this.panel 				= 0;
            this.persist 			= true;
            this.val 				= 0;
            this.time				= DateTime.MinValue;

            // Only bar-based construction checks the bar; time-based construction leaves the bar
            // at -1.
            if (bar < 0)
                throw new ArgumentException("Bar index needs to be greater/equal 0");

            this.bar 				= bar;
            this.panel 				= panel;
            this.val 				= value;
		}

        internal virtual void ResetBar()
        {
            // Objects anchored by time drop their cached bar so UpdateBarTime can resolve it
            // again. Bar-only objects keep their bar.
            if (this.time != DateTime.MinValue)
                this.bar = -1;
        }

		/// <summary>
		/// Updates internal time value based on bar nr or vice versa 
		/// </summary>
        internal virtual void UpdateBarTime(Bars bars)
        {
            
            // Fills whichever anchor is missing. A bar at or past bars.Count leaves the time
            // unset.
            if (Bar < 0 && Time != DateTime.MinValue)
                bar = bars.GetBar(time);
            else if (Bar >= 0 && Time == DateTime.MinValue)
				if (Bar < bars.Count)
                    time = bars.GetTime(Bar);
        }

		/// <summary>
		/// Bar on which this object is observed
		/// </summary>
		[XmlIgnore]
	    public int Bar        
		{
            get { return bar; }
            set 
            {
                if (bar != value)
                {
    			    bar = value;
                    // Setting a new bar clears the time so that the bar becomes the anchor;
                    // setting the same value changes nothing.
                    time = DateTime.MinValue;
                }
            }
        }
		
		/// <summary>
		/// Name of Object
		/// </summary>
		internal virtual string Name
		{
			get { return "Object"; }
		}
		
		/// <summary>
		/// Panel id
		/// </summary>
		public int Panel
		{
		    get { return panel; }
			// Clamped to the range 0..9; for example 12 becomes 9 and -3 becomes 0.
			set { panel = Math.Max(0, Math.Min(9, value)); } 
		}

		/// <summary>
		/// True if object will be drawn on all daily data series
		/// </summary>
		public bool Persist
		{
		    get { return persist; }
			set { persist = value; }
		}
		
		/// <summary>
		/// DateTime of Object
		/// </summary>
		public DateTime Time        
		{
            get { return time; }
            set 
            {
				time = value;
				// Setting the time always clears the bar, even when the value is unchanged, so the
				// bar has to be resolved again later.
				bar	 = -1;
        	}
        }

		/// <summary>
		/// The value of the object
		/// </summary>
		public double Value        
		{
            get { return val; }
            set { val = value; }
        }

		protected internal abstract bool IsOutlineVisible(ChartControl chartControl, int x, int y);
		protected internal abstract void Plot(ChartControl chartControl, Graphics graphics, bool outline);
    }	
}
