/*
 * Flags bars whose high-to-low range is at most a set number of ticks. It colours those bars,
 * marks them in RangeSeries and can raise a sound alert. OnBarUpdate does that work only after a
 * licence check, and with CalculateOnBarClose set it runs once per closed bar.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using System.Xml.Serialization;

namespace NinjaTrader.Indicator
{
	[Description(" Range Finder")]
	public class RangeFinder : Indicator
	{
		#region Variables
		private string		_sound				= "Alert4.wav";
		private bool		_paintBar			= true;
		private Color		_lowRangeColor		= Color.Blue;
		/// <summary>
		/// Narrow-range threshold in ticks, turned into a price by multiplying by TickSize.
		/// </summary>
		private double		_lowRange			= 10;
		private bool		_enableAlert		= false;
		#endregion

		#region Initialize
		protected override void Initialize()
		{
			Name						= " Range Finder";
			rangeSeries					= new DataSeries(this);
			CalculateOnBarClose			= true;
			Overlay						= true;
		}
		#endregion

		#region RangeSeries
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries RangeSeries
		{
			get { return rangeSeries; }
		}
		#endregion

		#region IsSetOnBarClick
		private DataSeries rangeSeries; 
		#endregion

		#region OnBarUpdate
		protected override void OnBarUpdate()
		{
			if (!CheckLicense("AldaVik", "RangeFinder", "support@rangetools.example", "www.rangetools.example", 1.0))
			{
				return;
			}
			OnLicensedBarUpdate();
		}

		/// <summary>
		/// The narrow-range colour, series and alert, run once the licence check has passed.
		/// </summary>
		internal void OnLicensedBarUpdate()
		{
			// Reset first, so the series is 0 on every bar that is not painted.
			rangeSeries.Set(0);
			// With LowRange 10 and TickSize 0.25 the limit is 2.5, so a bar spanning 2.25
			// qualifies and one spanning 2.75 does not.
			if (High[0]-Low[0] <= LowRange*TickSize)
			{
				// RangeSeries becomes 1 only when painting is on. The alert below is raised
				// whether or not the bar is painted.
				if (PaintBar)
				{
					rangeSeries.Set(1);
					BarColor = LowRangeColor;
				}
				AlertSubRoutine("Low Range Alert");
			}
		}
		#endregion

		#region SoundAlertName
		[Description("Sound Alert File Name")]
		[GridCategory("Alert")]	
		[Gui.Design.DisplayName("Sound Alert File Name")]
		public string SoundAlertName
		{
			get{ return _sound; }
			set{ _sound = value; }
		}
		#endregion

		#region EnableAlert
		[Description("Enable Alert")]
		[GridCategory("Alert")]	
		[Gui.Design.DisplayName("Enable Alert")]
		public bool EnableAlerts
		{
			get{ return _enableAlert; }
			set{ _enableAlert = value; }
		}
		#endregion

		#region AlertSubRoutine
		/// <summary>
		/// Bar of the last alert, so at most one alert fires per bar.
		/// </summary>
		private int lastBar;
		private void AlertSubRoutine(string strMessage)
		{
			// An alert needs EnableAlerts, real-time data and a bar that has not alerted yet.
			// Historical bars never alert.
			if (EnableAlerts && lastBar != this.CurrentBar && !Historical)
			{
				// The message is prefixed with the bar period in brackets, and the sound file
				// comes from SoundAlertName.
				Alert(
                        GetHashCode().ToString()
						, NinjaTrader.Cbi.Priority.Medium
						, string.Format("[{0}] {1}",Bars.Period.ToString(),strMessage)
						, this._sound
						, 10
						, System.Drawing.Color.White
						, System.Drawing.Color.Black
					);
        
				this.lastBar = this.CurrentBar;
			}
		}
		#endregion

		#region Paint Bar
		[Description("Paint Bar")]
		[GridCategory("Parameters")]	
		[Gui.Design.DisplayName("Paint Bar")]
		public bool PaintBar
		{
			get{ return _paintBar; }
			set{ _paintBar = value; }
		}
		#endregion

		#region Low Range Color
		[Description("Low Range Color")]
		[GridCategory("Display")]	
		[Gui.Design.DisplayName("Low Range Color")]
		[Gui.Design.VisualizationOnly()]
		[XmlIgnore()]
		public Color LowRangeColor
		{
			get{ return _lowRangeColor; }
			set{ _lowRangeColor = value; }
		}
		/// <summary>
		/// The colour is XmlIgnore, so it is saved and loaded as a string through this property.
		/// </summary>
		[Browsable(false)]
		public string LowRangeColorSerialize
		{
			get { return NinjaTrader.Gui.Design.SerializableColor.ToString(LowRangeColor); }
			set { LowRangeColor = NinjaTrader.Gui.Design.SerializableColor.FromString(value); }
		}
		#endregion

		#region Low Range (ticks)
		[Description("Low Range (Ticks)")]
		[Gui.Design.DisplayName("Low Range (Ticks)")]
		[GridCategory("Parameters")]	
		public double LowRange
		{
			get{ return _lowRange; }
			set{ _lowRange = value; }
		}
		#endregion
	}
}
