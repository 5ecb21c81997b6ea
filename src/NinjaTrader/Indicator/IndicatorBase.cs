#region Using declarations
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.ComponentModel;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Gui.Design;
using SeriesHelpers;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	public class IndicatorBase : IDataSeries
	{
		#region DataSeriesHelper

		private bool inUpdate;
		private int barsRequired;
		private bool calculateOnBarClose;
		[XmlIgnore()]
		private ChartControl chartControl;
		[XmlIgnore()]
		private DataSeriesHelper helperClose;
		[XmlIgnore()]
		private bool drawHorizontalGridLines;
		[XmlIgnore()]
		private Plot plot;
		private int lastBarPainted;
		private bool displayInPriceLine;
		private bool drawVerticalGridLines;
		internal bool barUpdateFailed;
		[XmlIgnore()]
		private DataSeriesHelper helperHigh;
		private bool horizontalGridLines;
		private bool inInitialize;
		[XmlIgnore()]
		private DataSeriesHelper input;
		[XmlIgnore()]
		private LineCollection lines;
		private bool displayInDataBox;
		[XmlIgnore()]
		private DataSeriesHelper helperLow;
		[XmlIgnore()]
		private DataSeriesHelper helperMedian;
		private string name;
		[XmlIgnore()]
		private DataSeriesHelper helperOpen;
		private bool paintPriceMarkers;
		private bool plotModeAuto;
		public int panel;
		[XmlIgnore()]
		private PlotCollection plots;
		private bool plotPresent;
		private bool priceTypeSupported;
		[XmlIgnore()]
		private System.Collections.Hashtable objects;
		private double minimumDelta;
		[XmlIgnore()]
		private ITimeSeries time;
		[XmlIgnore()]
		private DataSeriesHelper helperTypical;
		[XmlIgnore()]
		internal IndicatorSeriesCollection values;
		private bool verticalGridLines;
		[XmlIgnore()]
		private VolumeHelper volume;
		[XmlIgnore()]
		private StreamWriter loggingStream;

		public bool Disposed = false;

		protected Color CandleOutlineColor = Color.Black;
		private Color currBarColor = Color.Empty;
		private	bool						historical	= true;

		public int BarsInProgress = 0;                            
		public ITimeSeries[] Times;
		public Instrument[] Instruments;
		public IndicatorCollection Indicators = new IndicatorCollection();
		protected bool				FirstTickOfBar				= true;	
		private int					firstTickBar				= -1;
		private bool autoScale = true;
		private MarketData marketDataInternal = new MarketData();

		public bool						ChartOnly					= true;
		public MaximumBarsLookBack		ForceMaximumBarsLookBack256	= MaximumBarsLookBack.Infinite;
		public MaximumBarsLookBack		MaximumBarsLookBack			= MaximumBarsLookBack.Infinite;
		public Color					PriceMarkerInactive			= Color.Blue;

		#endregion

		public bool Enabled = true;

		#region Constructor

		protected IndicatorBase()
		{
			// Plot related
			minimumDelta				= 0.0001;
			autoScale					= true;
			barsRequired				= 20;
			calculateOnBarClose			= false;
			chartControl				= null;
      
			drawHorizontalGridLines		= true;
			displayInPriceLine			= true;			
			drawVerticalGridLines		= true;
			helperClose					= new DataSeriesHelper((IDataSeries)null, PriceType.Close);
			lastBarPainted				= 0;

			// Indicator Price handler					
			helperHigh					= new DataSeriesHelper((IDataSeries)null, PriceType.High);
			horizontalGridLines			= true;

			input						= null;
			displayInDataBox			= true;
			priceTypeSupported			= false;
			helperLow					= new DataSeriesHelper((IDataSeries)null, PriceType.Low);
			helperMedian				= new DataSeriesHelper((IDataSeries)null, PriceType.Median);
			name						= null;
			helperOpen					= new DataSeriesHelper((IDataSeries)null, PriceType.Open);
			paintPriceMarkers			= false;
			lines						= new LineCollection();
			plotModeAuto				= true;
			panel						= 0;			
			plotPresent					= true;
			plots						= new PlotCollection();			
			objects						= new System.Collections.Hashtable();
			time						= null;
			
			helperTypical				= new DataSeriesHelper((IDataSeries)null, PriceType.Typical); 
			values						= new IndicatorSeriesCollection();				
			verticalGridLines			= true;					
			volume						= new VolumeHelper(null);

			// inInitialize is raised so that this placeholder input does not run Initialize. The
			// first real Input assignment does that.
			inInitialize = true;
			Input = new DataSeriesHelper(new DataSeries((IndicatorBase)null, false));
			inInitialize = false;
			
			name = this.GetType().Name;

			// Subscribed last, so each later Plots.Add creates a matching DataSeries in values.
			this.Plots.InsertComplete += new CollectionEventHandler(OnPlotAdded);
		}
		
		#endregion
	
		#region Alerts

		/// <summary>
		/// Issues an alert.
		/// </summary>
		/// <param name="id">
		/// This allows for a unique identification of the alert. You can use this value to reset the alert status.
		/// Uniqueness is based upon the indicator object instance per instrument.
		/// </param>
		/// <param name="priority">Valid values are: .High, .Medium, and .Low.</param>
		/// <param name="message">Sets the message for the alerted notification.</param>
		/// <param name="soundLocation">
		/// Specify the full location to the .wav audio file that you would like to play when alert is triggered.
		/// Be sure to use fully qualified paths such as C:\Program Files\NinjaTrader 5\sounds\alert1.wav
		/// </param>
		/// <param name="rearmSeconds">When using bar close calculations, alerts will only fire once. Set this number to the number of seconds to re-arm the alert after it has fired.</param>
		public void Alert(string id, Priority priority, string message, string soundLocation, int rearmSeconds, Color backColor, Color foreColor)
		{
		}

		/// <summary>
		/// Resets the specified alert.
		/// </summary>
		/// <param name="id">This allows for a unique identification of the alert. You can use this value to reset the alert status.</param>
		public void ResetAlert(string id)
		{
		}
		
		#endregion
	
		protected void Add(Line line)
		{
			Lines.Add(line);
		}

		protected void Add(Plot plot)
		{
			Plots.Add(plot);
		}

		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Opens
		{
			get 
			{ 
				return null;
			}
		}

		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Highs
		{
			get 
			{ 
				return null;
			}
		}

		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Lows
		{
			get 
			{ 
				return null;
			}
		}

		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Closes
		{
			get 
			{ 
				return null;
			}
		}

		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Volumes
		{
			get 
			{ 
				return null;
			}
		}

		#region BarsPeriod
		/// <summary>
		/// Gets the bars period of the primary data series.
		/// </summary>
		public Period BarsPeriod
		{
			get { return this.Bars.Period; }
		}
		#endregion

		#region BarsPeriods
		/// <summary>
		/// Gets the bars period collection of the strategy if it is a multi time frame and multi instrument strategy. 
		/// Assignable
		/// </summary>
		public Period[] BarsPeriods
		{
			get { Period[] bp=new Period[1]; bp[0]=BarsPeriod; return bp; }
			set {  }
		}
		#endregion

		// Add a new instrument that needs its historical market data
		protected internal void Add(string instrumentName, PeriodType periodType, double period)
		{

		}

		// Add a new instrument that needs its historical market data
		protected internal void Add(string instrumentName, PeriodType periodType, double period,  MarketDataType marketDataType)
		{

		}

		public void Break()
		{
			Debugger.Break();
		}

		public void Terminate()
		{
			OnTermination();
		}

		protected virtual void OnTermination()
		{
		}
		
		/// <summary>
		/// Every Draw method follows the same pattern. It does nothing without a chart control. Bar
		/// arguments are bars ago and must lie in 0..Count-1, or an exception is thrown. The tag is
		/// a key in objects: an existing object of the same type is updated in place, while one of
		/// a different type under that tag is removed from both the map and the chart, then
		/// recreated.
		/// </summary>
		public void DrawArrowDown(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawArrowDown: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawArrowDown: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				// A Hashtable indexer returns null for a missing tag, which leads into the create
				// branch.
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartArrowDown) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}

				if (o == null)
				{
					if (o == null) 
						o = new ChartArrowDown(DrawOnPricePanel ? 0 : panel,color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					// New objects are marked non-persistent.
					o.Persist = false;
				}
				else
				{
					ChartArrowDown cd = (ChartArrowDown)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws up arrow on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the arrow should be drawn at.</param>
		/// <param name="y">The price the arrow should be drawn at.</param>
		/// <param name="color">The color of the arrow.</param>
		public void DrawArrowUp(string tag, bool autoScal, int bar, double y, Color color)
		{
			this.DrawArrowUp(tag,bar,y,color);
		}

		/// <summary>
		/// Draws down arrow on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the arrow should be drawn at.</param>
		/// <param name="y">The price the arrow should be drawn at.</param>
		/// <param name="color">The color of the arrow.</param>
		public void DrawArrowDown(string tag, bool autoScal, int bar, double y, Color color)
		{
			this.DrawArrowDown(tag,bar,y,color);
		}

		/// <summary>
		/// Draws up arrow on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the arrow should be drawn at.</param>
		/// <param name="y">The price the arrow should be drawn at.</param>
		/// <param name="color">The color of the arrow.</param>
		public void DrawArrowUp(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawArrowUp: bar must be greater/equal 0 but was " + bar); 

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawArrowUp: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartArrowUp) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartArrowUp(DrawOnPricePanel ? 0 : panel, color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);     
					objects.Add(tag, o);  
					o.Persist = false;
				}
				else
				{
					ChartArrowUp cd = (ChartArrowUp)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a diamond on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the diamond should be drawn at.</param>
		/// <param name="y">The price the diamond should be drawn at.</param>
		/// <param name="color">The color of the diamond.</param>
		public void DrawDiamond(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawDiamond: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawDiamond: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartDiamond) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}

				if (o == null)
				{
					if (o == null) 
						o = new ChartDiamond(DrawOnPricePanel ? 0 : panel,color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartDiamond cd = (ChartDiamond)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a dot on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the dot should be drawn at.</param>
		/// <param name="y">The price the dot should be drawn at.</param>
		/// <param name="color">The color of the dot.</param>
		public void DrawDot(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawDot: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawDot: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartDot) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}

				if (o == null)
				{
					if (o == null) 
						o = new ChartDot(DrawOnPricePanel ? 0 : panel,color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartDot cd = (ChartDot)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}		

		/// <summary>
		/// Draws an ellipse on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the ellipse should begin to be drawn at.</param>
		/// <param name="startY">The price the ellipse should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the ellipse should be drawn to.</param>
		/// <param name="endY">The price the ellipse should be drawn to.</param>
		/// <param name="color">The color of the ellipse.</param>
		public void DrawEllipse(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawEllipse(tag, startBar, startY, endBar, endY, color, Color.Empty, 0);
		}

		/// <summary>
		/// Draws an ellipse on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the ellipse should begin to be drawn at.</param>
		/// <param name="startY">The price the ellipse should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the ellipse should be drawn to.</param>
		/// <param name="endY">The price the ellipse should be drawn to.</param>
		/// <param name="color">The color of the ellipse.</param>
		/// <param name="backColor">The color used to fill the body of the ellipse.</param>
		/// <param name="opacity">The opacity of the ellipse fill color.</param>
		public void DrawEllipse(string tag, int startBar, double startY, int endBar, double endY, Color color, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawEllipse: startBar must be greater/equal 0 but was " + startBar);

				if (startBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawEllipse: startBar out of valid range 0 through " + (this.Count-1) + ", was " + startBar + ".");

				if (endBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawEllipse: endBar must be greater/equal 0 but was " + endBar);

				if (endBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawEllipse: endBar out of valid range 0 through " + (this.Count-1) + ", was " + endBar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartEllipse) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartEllipse(DrawOnPricePanel ? 0 : panel, new Pen(color), CurrentBar-startBar, startY, CurrentBar-endBar, endY, backColor, Math.Min(255, Math.Max(0, 255 * opacity / 10)));
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartEllipse cd = (ChartEllipse)o;
					cd.Alpha = Math.Min(255, Math.Max(0, 255 * opacity / 10));
					cd.BackColor = backColor;
					cd.Bar = CurrentBar - startBar;
					cd.EndBar = CurrentBar - endBar;
					cd.EndValue = endY;
					cd.Value = startY;
				}
			}
		}

		/// <summary>
		/// Draws an extended line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the line should begin to be drawn at.</param>
		/// <param name="startY">The price the line should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the line should be drawn to.</param>
		/// <param name="endY">The price the line should be drawn to.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawExtendedLine(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawExtendedLine(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}

		/// <summary>
		/// Draws an extended line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the line should begin to be drawn at.</param>
		/// <param name="startY">The price the line should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the line should be drawn to.</param>
		/// <param name="endY">The price the line should be drawn to.</param>
		/// <param name="color">The color of the line.</param>
		/// <param name="dashStyle">The dash style of the line.</param>
		/// <param name="width">The width in pixels of the line.</param>
		public void DrawExtendedLine(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawExtendedLine: startBar must be greater/equal 0 but was " + startBar);

				if (startBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawExtendedLine: startBar out of valid range 0 through " + (this.Count-1) + ", was " + startBar + ".");

				if (endBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawExtendedLine: endBar must be greater/equal 0 but was " + endBar);

				if (endBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawExtendedLine: endBar out of valid range 0 through " + (this.Count-1) + ", was " + endBar + ".");

				if (width <= 0)
					throw new Exception(this.GetType().Name +  ".DrawExtendedLine: width must be greater than 0 but was " + width);

				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartExtendedLine) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartExtendedLine(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar-startBar, startY, CurrentBar-endBar, endY);

					((ChartExtendedLine)o).Pen.DashStyle = dashStyle;
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartExtendedLine cd = (ChartExtendedLine)o;
					cd.Pen.Color = color;
					cd.Pen.DashStyle = dashStyle;
					cd.Pen.Width = width;
					cd.EndBar = CurrentBar - endBar;
					cd.EndValue = endY;
					cd.Bar = CurrentBar - startBar;
					cd.Value = startY;
				}
			}
		}
		
		public void DrawFibonacciLevels(string tag, int startBar, double startY, int endBar, double endY)
		{
		}

		/// <summary>
		/// Draws a horizontal line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="y">The price the line should be drawn at.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawHorizontalLine(string tag, double y, Color color)
		{		
			DrawHorizontalLine(tag, y, color, DashStyle.Solid, 1);
		}

		public void DrawHorizontalLine(string tag, double y, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (width <= 0)
					throw new Exception(this.GetType().Name +  ".DrawVerticalLine: width must be greater than 0 but was " + width);
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartHorizontalLine) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartHorizontalLine(DrawOnPricePanel ? 0 : panel, new Pen(color, width), y);
                        
					((ChartHorizontalLine)o).Pen.DashStyle = dashStyle;
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartHorizontalLine cd = (ChartHorizontalLine)o;
					cd.Pen.Color = color;
					cd.Pen.DashStyle = dashStyle;
					cd.Pen.Width = width;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the line should begin to be drawn at.</param>
		/// <param name="startY">The price the line should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the line should be drawn to.</param>
		/// <param name="endY">The price the line should be drawn to.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawLine(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawLine(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}

		/// <summary>
		/// Draws a line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the line should begin to be drawn at.</param>
		/// <param name="startY">The price the line should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the line should be drawn to.</param>
		/// <param name="endY">The price the line should be drawn to.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawLine(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawLine: startBar must be greater/equal 0 but was " + startBar);

				if (startBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawLine: startBar out of valid range 0 through " + (this.Count-1) + ", was " + startBar + ".");

				if (endBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawLine: endBar must be greater/equal 0 but was " + endBar);

				if (endBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawLine: endBar out of valid range 0 through " + (this.Count-1) + ", was " + endBar + ".");

				if (width <= 0)
					throw new Exception(this.GetType().Name +  ".DrawLine: width must be greater than 0 but was " + width);
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartLine) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartLine(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar-startBar, startY, CurrentBar-endBar, endY);
                        
					((ChartLine)o).Pen.DashStyle = dashStyle;
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartLine cd = (ChartLine)o;
					cd.Pen.Color = color;
					cd.Pen.DashStyle = dashStyle;
					cd.Pen.Width = width;
					cd.EndBar = CurrentBar - endBar;
					cd.EndValue = endY;
					cd.Bar = CurrentBar - startBar;
					cd.Value = startY;
				}
			}
		}

		/// <summary>
		/// Draws a ray on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the ray should begin to be drawn at.</param>
		/// <param name="startY">The price the ray should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the ray should be drawn to.</param>
		/// <param name="endY">The price the ray should be drawn to.</param>
		/// <param name="color">The color of the ray.</param>
		public void DrawRay(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawRay(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}

		/// <summary>
		/// Draws a ray on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the ray should begin to be drawn at.</param>
		/// <param name="startY">The price the ray should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the ray should be drawn to.</param>
		/// <param name="endY">The price the ray should be drawn to.</param>
		/// <param name="color">The color of the ray.</param>
		/// <param name="dashStyle">The dash style of the ray.</param>
		/// <param name="width">The width in pixels of the ray.</param>
		public void DrawRay(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawRay: startBar must be greater/equal 0 but was " + startBar);

				if (startBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawRay: startBar out of valid range 0 through " + (this.Count-1) + ", was " + startBar + ".");

				if (endBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawRay: endBar must be greater/equal 0 but was " + endBar);

				if (endBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawRay: endBar out of valid range 0 through " + (this.Count-1) + ", was " + endBar + ".");

				if (width <= 0)
					throw new Exception(this.GetType().Name +  ".DrawRay: width must be greater than 0 but was " + width);
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartRay) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartRay(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar-startBar, startY, CurrentBar-endBar, endY);
                        
					((ChartRay)o).Pen.DashStyle = dashStyle;
					chartControl.ChartObjects.Add(o);   
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartRay cd = (ChartRay)o;
					cd.Pen.Color = color;
					cd.Pen.DashStyle = dashStyle;
					cd.Pen.Width = width;
					cd.EndBar = CurrentBar - endBar;
					cd.EndValue = endY;
					cd.Bar = CurrentBar - startBar;
					cd.Value = startY;
				}
			}
		}

		/// <summary>
		/// Draws a rectangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the rectangle should begin to be drawn at.</param>
		/// <param name="startY">The price the rectangle should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the rectangle should be drawn to.</param>
		/// <param name="endY">The price the rectangle should be drawn to.</param>
		/// <param name="color">The color of the rectangle.</param>
		public void DrawRectangle(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawRectangle(tag, false, startBar, startY, endBar, endY, color, Color.Empty, 0);
		}

		/// <summary>
		/// Draws a rectangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="startBar">The number of bars ago that the rectangle should begin to be drawn at.</param>
		/// <param name="startY">The price the rectangle should begin to be drawn at.</param>
		/// <param name="endBar">The number of bars ago that the rectangle should be drawn to.</param>
		/// <param name="endY">The price the rectangle should be drawn to.</param>
		/// <param name="color">The color of the rectangle.</param>
		/// <param name="backColor">The color used to fill the body of the rectangle.</param>
		/// <param name="opacity">The opacity of the rectangle fill color.</param>
		public void DrawRectangle(string tag, bool autoScale, int startBar, double startY, int endBar, double endY, Color color, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawRectangle: startBar must be greater/equal 0 but was " + startBar);

				if (startBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawRectangle: startBar out of valid range 0 through " + (this.Count-1) + ", was " + startBar + ".");

				if (endBar < 0)
					throw new Exception(this.GetType().Name +  ".DrawRectangle: endBar must be greater/equal 0 but was " + endBar);

				if (endBar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawRectangle: endBar out of valid range 0 through " + (this.Count-1) + ", was " + endBar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartRectangle) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartRectangle(DrawOnPricePanel ? 0 : panel, new Pen(color), CurrentBar-startBar, startY, CurrentBar-endBar, endY, backColor, Math.Min(255, Math.Max(0, 255 * opacity / 10)));
                        
					chartControl.ChartObjects.Add(o);   
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartRectangle cd = (ChartRectangle)o;
					cd.Alpha = Math.Min(255, Math.Max(0, 255 * opacity / 10));
					cd.BackColor = backColor;
					cd.EndBar = CurrentBar - endBar;
					cd.EndValue = endY;
					cd.Bar = CurrentBar - startBar;
					cd.Value = startY;
				}
			}
		}
	
		/// <summary>
		/// Draws a square on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the square should be drawn at.</param>
		/// <param name="y">The price the square should be drawn at.</param>
		/// <param name="color">The color of the square.</param>
		public void DrawSquare(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawSquare: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawSquare: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartSquare) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartSquare(DrawOnPricePanel ? 0 : panel, color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartSquare cd = (ChartSquare)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a text string on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="text">The text string.</param>
		/// <param name="bar">The number of bars ago that the text should be drawn at.</param>
		/// <param name="y">The price the text should be drawn at.</param>
		/// <param name="textColor">The color of the text.</param>
		public void DrawText(string tag, string text, int bar, double y, Color textColor)
		{
			DrawText(tag, true, text, bar, y, textColor, (Font)null, StringAlignment.Center, Color.Empty, Color.Empty, 0);
		}

		/// <summary>
		/// Draws a text string on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="text">The text string.</param>
		/// <param name="bar">The number of bars ago that the text should be drawn at.</param>
		/// <param name="y">The price the text should be drawn at.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="alignment">The alignment of the text.</param>
		/// <param name="outlineColor">The color of the outline around the text.</param>
		/// <param name="backColor">The color of the background behind the text.</param>
		/// <param name="opacity">The opacity of the text background.</param>
		public void DrawText(string tag, string text, int bar, double y, Color textColor, Font font, StringAlignment alignment, Color outlineColor, Color backColor, int opacity)
		{
			DrawText(tag, true, text, bar, y, textColor, font, alignment, outlineColor, backColor, opacity);
		}

		/// <summary>
		/// Draws a text string on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="text">The text string.</param>
		/// <param name="bar">The number of bars ago that the text should be drawn at.</param>
		/// <param name="y">The price the text should be drawn at.</param>
		/// <param name="yPixelOffset">The number of pixels the text should be offset on the y axis.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="alignment">The alignment of the text.</param>
		/// <param name="outlineColor">The color of the outline around the text.</param>
		/// <param name="backColor">The color of the background behind the text.</param>
		/// <param name="opacity">The opacity of the text background.</param>
		public void DrawText(string tag, bool autoScale, string text, int barsAgo, double y, int yPixelOffset, Color textColor, Font font, StringAlignment alignment, Color outlineColor, Color backColor, int opacity)
		{		
			this.DrawText(tag, autoScale, text, barsAgo, y, textColor, font, alignment, outlineColor, backColor, opacity);
		}

		/// <summary>
		/// Draws a text string on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="text">The text string.</param>
		/// <param name="bar">The number of bars ago that the text should be drawn at.</param>
		/// <param name="y">The price the text should be drawn at.</param>
		/// <param name="textColor">The color of the text.</param>
		/// <param name="font">The font of the text.</param>
		/// <param name="alignment">The alignment of the text.</param>
		/// <param name="outlineColor">The color of the outline around the text.</param>
		/// <param name="backColor">The color of the background behind the text.</param>
		/// <param name="opacity">The opacity of the text background.</param>
		public void DrawText(string tag, bool autoScale, string text, int bar, double y, Color textColor, Font font, StringAlignment alignment, Color outlineColor, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawText: startBar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawText: startBar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartText) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartText(DrawOnPricePanel ? 0 : panel, text, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);   
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartText cd = (ChartText)o;
					cd.Bar = CurrentBar - bar;
					cd.Text = text;
					cd.Value = y;
				}
				((ChartText)o).Alignment = alignment;
				((ChartText)o).Alpha = Math.Min(255, Math.Max(0, 255 * opacity / 10));
				((ChartText)o).Color = textColor;
				if (font != null)
					((ChartText)o).Font = font;
				if (outlineColor != Color.Empty)
					((ChartText)o).Pen.Color = outlineColor;
				if (backColor != Color.Empty)
					((ChartText)o).BackColor = backColor;
			}
		}

		/// <summary>
		/// Draws a downward pointing triangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the triangle should be drawn at.</param>
		/// <param name="y">The price the triangle should be drawn at.</param>
		/// <param name="color">The color of the triangle.</param>
		public void DrawTriangleDown(string tag, int bar, double y, Color color)
		{
			DrawTriangleDown(tag, true, bar, y, color);
		}

		/// <summary>
		/// Draws a downward pointing triangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the triangle should be drawn at.</param>
		/// <param name="y">The price the triangle should be drawn at.</param>
		/// <param name="color">The color of the triangle.</param>
		public void DrawTriangleDown(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawTriangleDown: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawTriangleDown: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartTriangleDown) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}

				if (o == null)
				{
					if (o == null) 
						o = new ChartTriangleDown(DrawOnPricePanel ? 0 : panel,color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);    
					o.Persist = false;
				}
				else
				{
					ChartTriangleDown cd = (ChartTriangleDown)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a upward pointing triangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the triangle should be drawn at.</param>
		/// <param name="y">The price the triangle should be drawn at.</param>
		/// <param name="color">The color of the triangle.</param>
		public void DrawTriangleUp(string tag, int bar, double y, Color color)
		{
			DrawTriangleUp(tag, true, bar, y, color);
		}

		/// <summary>
		/// Draws a upward pointing triangle on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the triangle should be drawn at.</param>
		/// <param name="y">The price the triangle should be drawn at.</param>
		/// <param name="color">The color of the triangle.</param>
		public void DrawTriangleUp(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawTriangleUp: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawTriangleUp: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartTriangleUp) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}

				if (o == null)
				{
					if (o == null) 
						o = new ChartTriangleUp(DrawOnPricePanel ? 0 : panel, color, CurrentBar-bar, y);
                        
					chartControl.ChartObjects.Add(o);    
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartTriangleUp cd = (ChartTriangleUp)o;
					cd.Color = color;
					cd.Bar = CurrentBar - bar;
					cd.Value = y;
				}
			}
		}

		/// <summary>
		/// Draws a vertical line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the line should be drawn at.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawVerticalLine(string tag, int bar, Color color)
		{
			DrawVerticalLine(tag, bar, color, DashStyle.Solid, 1);
		}

		/// <summary>
		/// Draws a vertical line on chart.
		/// </summary>
		/// <param name="tag">This allows for a unique identification of the line. You can use this value to reset the alert status.</param>
		/// <param name="bar">The number of bars ago that the line should be drawn at.</param>
		/// <param name="color">The color of the line.</param>
		public void DrawVerticalLine(string tag, int bar, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(this.GetType().Name +  ".DrawVerticalLine: bar must be greater/equal 0 but was " + bar);

				if (bar >= this.Count)
					throw new Exception(this.GetType().Name + ".DrawVerticalLine: bar out of valid range 0 through " + (this.Count-1) + ", was " + bar + ".");

				if (width <= 0)
					throw new Exception(this.GetType().Name +  ".DrawVerticalLine: width must be greater than 0 but was " + width);
                        
				ChartObject o = (ChartObject)(objects[tag]);
				if (o != null)
				{
					if ((o is ChartVerticalLine) == false)
					{
						objects.Remove(tag);
						chartControl.ChartObjects.Remove(o);
						o = null;                                             
					}
				}
                
				if (o == null)
				{
					if (o == null) 
						o = new ChartVerticalLine(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar-bar);
                        
					((ChartVerticalLine)o).Pen.DashStyle = dashStyle;
					chartControl.ChartObjects.Add(o);   
					objects.Add(tag, o);
					o.Persist = false;
				}
				else
				{
					ChartVerticalLine cd = (ChartVerticalLine)o;
					cd.Pen.Color = color;
					cd.Pen.DashStyle = dashStyle;
					cd.Pen.Width = width;
					cd.Bar = CurrentBar - bar;
				}
			}
		}

		public bool EqualsInput(IDataSeries series)
		{
			// Matches either the helper wrapper itself or the series it wraps.
			return input == series || input.DataSeries == series;
		}

		public virtual void GetMinMaxLastValues(ChartControl chartControl, ref double min, ref double max, ref double minLast, ref double maxLast)
		{
		}

		/// <summary>
		/// Widens min and max by every set value of every series within the painted bars. The
		/// caller must seed min and max, for example with double.MaxValue and double.MinValue.
		/// </summary>
		public virtual void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
		{
			for (int i = 0; i < this.Values.Count; i++)
			{
				DataSeries ds = Values[i];
				
				for (int j = 0; j < chartControl.BarsPainted; ++j)
				{
					int idx = chartControl.LastBarPainted - chartControl.BarsPainted + 1 + j;
					
					if (ds.HasValueAt(idx))
					{
						double val = ds.Get(idx);

						max = Math.Max(max, val);
						min = Math.Min(min, val);
					}					
				}
			}
		}

		protected virtual void Initialize()
		{
		}

		public void Log(string message, LogLevel logLevel)
		{
		}

		protected virtual void OnBarUpdate()
		{
		}
		
		/// <summary>
		/// Keeps Values in step with Plots: one DataSeries is appended per plot added. A subclass
		/// can still add extra series, so Values.Count can exceed Plots.Count.
		/// </summary>
		private void OnPlotAdded(object sender, CollectionEventArgs e)
		{
			this.values.Add(new DataSeries(this, true));
		}

		public void PlaySound(string file)
		{
		}

		// This is only to be used by Array objects - do not call it or overwrite it i.e.: access the DataSeries instead
		public virtual void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			// Guards the scaling divisions below against a zero or negative range. A flat range of
			// 5.0 to 5.0 becomes 5.0 to 5.00000001.
			if (max - min < 0.00000001)
				max = min + 0.00000001;

			// Without a chart control, nothing is drawn.
			if (chartControl != null) // if we do not need to plot (we are in between updates) we are done
			{
				int barWidth	= chartControl.ChartStyle.GetBarPaintWidth(chartControl.BarWidth);

				for (int i = 0; i < this.Values.Count; i++)
				{
					int    iLastPixelX = -1;	// needed for lines
					int    iLastPixelY = -1;	// needed for lines

					SmoothingMode mode = graphics.SmoothingMode;
					GraphicsPath gp = null;

					Plot plot = this.plot;
					DataSeries ds = Values[i];

					// Plots.Count is typically equal to Values.Count
					// but it might differ - e.g. in case of an one plot Sma indicator
					// where two values, sum and sma will be added increasing the values count to two
					if (this.Plots.Count > i)
						plot = Plots[i];

					for (int j = 0; j < chartControl.BarsPainted; ++j)
					{
						// Maps the visible slot j to a bar index. With LastBarPainted 199 and
						// BarsPainted 50, j runs over bars 150 through 199.
						int idx = chartControl.LastBarPainted - chartControl.BarsPainted + 1 + j;

						// Skips slots that, after displacement, fall outside the input's bars.
						if (idx-this.Displacement < 0 || idx-this.Displacement >= this.input.Count)
							continue;

						// The warm-up bars before BarsRequired are hidden unless the chart is set
						// to show them.
						if (!this.chartControl.ShowBarsRequired && idx-this.Displacement < this.BarsRequired)
							continue;

						double yVal = ds.Get(idx);

						// A gap, NaN or infinite value closes the current line path and starts a
						// new one. Lines therefore break at gaps instead of bridging them.
						if (!ds.HasValueAt(idx) || double.IsInfinity(yVal) || double.IsNaN(yVal))
						{
							if (gp != null)
							{
								graphics.SmoothingMode = SmoothingMode.AntiAlias;
								graphics.DrawPath(plot.Pen, gp);
								graphics.SmoothingMode = mode;
								gp = new GraphicsPath();
								
								iLastPixelX = -1;
								iLastPixelY = -1;
							}

							continue; 
						}
	
						// Pixel x of bar j. The rightmost bar's center sits at CanvasRight -
						// BarMarginRight - barWidth/2, and each earlier bar is one BarSpace
						// further left.
						int xPixel		= chartControl.CanvasRight - chartControl.BarMarginRight - barWidth / 2	// => x-coordinate of the center of this bar, to be refined in one of the plotStyle below
											- (chartControl.BarsPainted - 1) * chartControl.BarSpace			// => x-coordinate of the center of the first bar
											+  j * chartControl.BarSpace										// => x-coordinate of the center of this bar
											+ 1;															// => small Optical center offset
						
						// Linear scale with y growing downward. With min 10, max 20, bounds.Y 0
						// and height 100, the value 15 maps to pixel 50.
						int yPixel		= bounds.Y + bounds.Height - (int)((yVal - min) / (max - min) * bounds.Height);
						// Baseline for bar-style plots. When 0 lies outside min..max it falls
						// outside bounds.
						int yZeroPixel	= bounds.Y + bounds.Height - (int)((0.0 - min) / (max - min) * bounds.Height);
						// using the just calculated coordinates (i.e. one pixel is one bar above the close) now render the plot at these positions
						if (plot.PlotStyle == PlotStyle.Bar)
						{
							// For vertical bars only
							graphics.DrawLine(plot.Pen, xPixel - 1, yZeroPixel, xPixel - 1, yPixel);
						}
						else if(plot.PlotStyle == PlotStyle.Dot)
						{
							// Bounding  rectangle for the filled ellipse
							graphics.FillEllipse(plot.FillBrush, xPixel - (plot.Pen.Width + 2), yPixel - (plot.Pen.Width + 2), 2 * (plot.Pen.Width + 2) - 1, 2 * (plot.Pen.Width + 2) - 1);  
						}
						else if(plot.PlotStyle == PlotStyle.Hash)
						{
							graphics.DrawLine(plot.Pen, xPixel-(chartControl.BarSpace / 2), yPixel, xPixel+(chartControl.BarSpace / 2) - 1, yPixel);
						}
						else if(plot.PlotStyle == PlotStyle.Line)
						{
							// For all method lines
							if (iLastPixelX >= 0)
							{
								// A line segment is only added once a previous point exists. The
								// first valid bar after a gap contributes no segment.
								if (gp == null)
									gp = new GraphicsPath();
				
								gp.AddLine(iLastPixelX - plot.Pen.Width / 2, iLastPixelY, xPixel - plot.Pen.Width / 2, yPixel);
							}
						}
						else if(plot.PlotStyle == PlotStyle.Square)
						{
							// Step style: each bar adds a horizontal stub, joined to the previous
							// bar by a vertical riser.
							if (gp == null)
								gp = new GraphicsPath();

							if (iLastPixelX >= 0)
								gp.AddLine(iLastPixelX + chartControl.BarSpace/2, iLastPixelY, iLastPixelX+ chartControl.BarSpace/2, yPixel);
							gp.AddLine(xPixel - chartControl.BarSpace / 2, yPixel, xPixel + chartControl.BarSpace / 2, yPixel);
						}

						// Remembered even for styles that do not use it. After a gap the reset to
						// -1 comes before this, in the gap branch.
						iLastPixelX = xPixel;
						iLastPixelY = yPixel;
					}

					// Draws whatever path is left once the visible bars are done. Smoothing is
					// switched on only for the path and then restored.
					if (gp != null)
					{
						graphics.SmoothingMode = SmoothingMode.AntiAlias;
						graphics.DrawPath(plot.Pen, gp);
						graphics.SmoothingMode = mode;
					}			
				}
			}
		}

		public void Print(string message)
		{
			// Output only goes somewhere when a LoggingStream is set. Otherwise Print does
			// nothing.
			if (LoggingStream != null)
			{
				LoggingStream.WriteLine(message);

				// We flush to have this data available immediately
				LoggingStream.Flush();
			}
		}

		public void Print(int val)
		{
			Print(val.ToString());
		}

		public void Print(double val)
		{
			Print(val.ToString());
		}

		public void Print(bool val)
		{
			Print(val.ToString());
		}

		public StreamWriter LoggingStream
		{
			get { return this.loggingStream; }
			set { this.loggingStream = value; }
		}

		/// <summary>
		/// Removes an object by identity rather than by tag. The loop breaks right after Remove, so
		/// the enumeration is not continued over a changed Hashtable.
		/// </summary>
		internal void RemoveChartObject(ChartObject o)
		{
			if (this.chartControl != null)
			{
				foreach (System.Collections.DictionaryEntry e in this.objects)
				{
					if (e.Value == o)
					{
						this.objects.Remove(e.Key);
						break;
					}
				}
                    
				if (this.chartControl.ChartObjects.Contains(o))
					this.chartControl.ChartObjects.Remove(o); 
			}
		}

		public void RemoveDrawObject(string tag)
		{
			if (chartControl != null)
			{
				ChartObject o = null;
				if (objects.Contains(tag))
				{
					o = (ChartObject)(objects[tag]);
					objects.Remove(tag);
					if (chartControl.ChartObjects.Contains(o))
						chartControl.ChartObjects.Remove(o);
				}
			}
		}

		public void RemoveDrawObjects()
		{
			if (chartControl != null)
			{
				// Every tracked object is removed from the chart before the map is cleared.
				// Objects on the chart that are not in the map stay in place.
				foreach (ChartObject o in objects.Values)
				{
					if (chartControl.ChartObjects.Contains(o))
						chartControl.ChartObjects.Remove(o);
				}

				this.objects.Clear();
			}
		}

		/// <summary>
		/// Passes the bar index down the input chain to whatever object owns the position: Bars,
		/// the price or volume series, or another indicator's input. Unknown input types throw.
		/// </summary>
		internal void SetCurrentBar(int currentBar)
		{		
			if (input.DataSeries == null)
				return;

			if (input.DataSeries is Bars)
			{
				((Bars)input.DataSeries).CurrentBar = currentBar;
			}
			else if (input.DataSeries is DataSeries)
			{
				((DataSeries)input.DataSeries).Indicator.SetCurrentBar(currentBar);
			}
			else if (input.DataSeries is PriceSeries)
			{				
				((PriceSeries)input.DataSeries).CurrentBarIndex = currentBar;
			}
			else if (input.DataSeries is VolumeSeries)			
			{
                ((VolumeSeries)input.DataSeries).CurrentBarIndex = currentBar;
			}
			else if (input.DataSeries is IndicatorBase)			
			{
				((IndicatorBase)input.DataSeries).SetCurrentBar(currentBar);
			}
			else throw new Exception("IndicatorBase.SetCurrentBar: Unexpected 'DataSeries' type: " + input.ToString());
		}

		public virtual void SetUp()
		{
		}

		public void Update()
		{
			ProcessBars(Bars.Count-1);
		}

		public void UpdateMarketData(MarketDataEventArgs evnt)
		{
			marketDataInternal.emitEvent(evnt);
			OnMarketData(evnt);
		}

		/// <summary>
		/// Brings the indicator up to bar idx. Every bar after the last one set on Values[0] is run
		/// through OnBarUpdate in order, so bars skipped between ticks are still calculated. idx
		/// must lie in 0..Count-1, or an exception is thrown. Values[0].lastSetBar decides which
		/// bars count as done, so an indicator with no Values entry fails here.
		/// </summary>
		internal void ProcessBars(int idx)
		{						
			if (!(idx >= 0 && idx < this.Count))
				throw new Exception("IndicatorSeries.Update: index out of range 0 - " + (this.Count-1));

			// Update the bar at which the indicator was updated with handleTick/Bar
			int iIdx = Math.Max(idx, CurrentBar);

			// When lastSetBar is already at or past iIdx, nothing runs. A repeat call for the same
			// bar therefore does no work until OnBarUpdate(sender, e) below lowers lastSetBar.
			if (Values[0].lastSetBar < iIdx) 
			{
				// we update all bars which were (a) skiped or (b) are the current (applicable to series with fast updates like time series).				
				for (int i = Values[0].lastSetBar + 1; i <= iIdx; i++)
				{					
					// The input chain is moved to bar i first, so that [0] indexing inside
					// OnBarUpdate and the default fill below both read bar i.
					SetCurrentBar(i);

					// Create the default list of values.  If the indicator isn't plotted, reset the value to zero.					
					for (int j = 0; j < Values.Count; j++) 
					{
						// A series whose Plot flag is false is zeroed and marked as having no
						// value for this bar. A plotted series is marked as set, so the fallback
						// after OnBarUpdate leaves it alone.
						if (Values[j].Plot == false) 
						{
							Values[j].Set(0);
							Values[j].Plot = false;
							Values[j].BarHasValue = false;
						} 
						else 
						{
							Values[j].BarHasValue = true;
						}
					}					
															
					// Call this just in case our indicator subclass is updating itself.
					if (this.barUpdateFailed == false && this.inUpdate == false)
					{
						try
						{
							this.inUpdate = true;
							FirstTickOfBar = (i != firstTickBar);
							firstTickBar = i;
							OnBarUpdate();
						}
						catch(Exception exception)
						{
							// We fault the indicator for the backtest, so 2000 errors do now show up
							this.barUpdateFailed = true;
							// The exception is rethrown after the flag is set, so the caller still
							// sees it. The finally block clears inUpdate either way.
							throw exception;
						}
						finally
						{
							this.inUpdate = false;
						}
					}
					
					// The indicator could have updated the Values, we recheck whether this is the case
					for (int j = 0; j < Values.Count; j++)
					{					
						// The below acts for the built-in Indicator, if not updated it assignes the value of the main input
						// to the values to give the indicator some default value 
						if (!Values[j].BarHasValue)	// Indicator subclass didn't set something
						{
							// Any series the subclass left unset gets the current input value and
							// is hidden. That way it holds a number without being painted.
							Values[j].Set(input[0]);
							Values[j].Plot = false;
						}
						// lastSetBar advances only after the bar is fully processed. If
						// OnBarUpdate throws, the bar stays pending.
						Values[j].lastSetBar = i;										
					}
				}
			}
		}

		#region AutoScale
		/// <summary>
		/// When false, will exclude the indicator plot value as part of the chart 
		/// vertical scale range.
		/// </summary>
		[NinjaTrader.Gui.Design.DisplayName("Auto scale")]
		[VisualizationOnly]
		[Category("General")]
		[Description("When false, will exclude the indicator plot value as part of the chart vertical scale range.")]
		public bool AutoScale
		{
			get { return autoScale; }
			set { autoScale = value; }
		}
		#endregion

		#region BackColor
		/// <summary>
		/// The color of the background.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		protected Color BackColor
		{
			get { return Color.Empty; }
			set { ; }
		}
		#endregion

		#region BackColorAll
		/// <summary>
		/// The color of the background.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		protected Color BackColorAll
		{
			get { return Color.Empty; }
			set { ; }
		}
		#endregion

		#region BarColor
		[Browsable(false)]
		[XmlIgnore()] // CANNOT be persisted
		protected Color BarColor
		{
			get { return currBarColor; }

			set
			{
				// Setting BarColor places a dot at the current bar's high. It is tagged per bar,
				// so each bar keeps its own dot and repeated sets on one bar recolour it.
				this.DrawDot("barColor" + CurrentBar.ToString(), false, 0, High[0], value);
				currBarColor = value;
			}
		}
		#endregion

		/// <summary>
		/// Gets the instrument symbol of the primary data series.
		/// </summary>
		public Instrument Instrument
		{
			get { return Bars.Instrument; }
		}

		#region Bars
		/// <summary>
		/// Gets the price bars.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public Bars Bars
		{
			get 
			{
				// Resolves the underlying Bars through the same chain of input types as
				// CurrentBar. A DataSeries without an indicator yields null.
				if (input == null || input.DataSeries == null)
					return null;

				if (input.DataSeries is Bars)
					return (Bars)input.DataSeries;
				else if (input.DataSeries is DataSeries)							
				{
					if (((DataSeries)input.DataSeries).Indicator != null)
						return ((DataSeries)input.DataSeries).Indicator.Bars;
					else
						return null;
				} else if (input.DataSeries is PriceSeries)
					return ((PriceSeries)input.DataSeries).Bars;
				else if (input.DataSeries is VolumeSeries)
					return ((VolumeSeries)input.DataSeries).Bars;
				else if (input.DataSeries is IndicatorBase)			
					return ((IndicatorBase)input.DataSeries).Bars;
				else
					throw new Exception("IndicatorBase.get_Bars: Unexpected 'DataSeries' type: " + input.ToString());                  
			}
			set { input.DataSeries = value; }
		}
		#endregion

		#region BarsRequired
		/// <summary>
		/// Indicators will only calculate after the specified number of bars. Use this to ensure there are sufficient bars to calculate properly.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public int BarsRequired
		{
			get { return barsRequired; }
			set { barsRequired = value; }
		}
		#endregion

		#region CalculateOnBarClose
		/// <summary>
		/// When false, indicators values are calculated on any incoming tick. 
		/// Else, only as a bar closes.
		/// </summary>
		[NinjaTrader.Gui.Design.DisplayName("Calculate on bar close")]
		[Description("When false, indicators values are calculated on any incoming tick. Else, only as a bar closes.")]
		[VisualizationOnly]
		[Category("General")]
		public bool CalculateOnBarClose
		{
			get { return calculateOnBarClose; }
			set { calculateOnBarClose = value; }
		}
		#endregion

		#region ChartControl
		[XmlIgnore()]
		[Browsable(false)]
		public ChartControl ChartControl
		{
			get { return chartControl; }
		}
		#endregion

		#region ZOrder
		[XmlIgnore()]
		[Browsable(false)]
		public int ZOrder
		{
			get { return 0; }
			set { ; }
		}
		#endregion

		/// <summary>
		/// Gets close price data series.
		/// </summary>
		public IDataSeries Close
		{
			get { return helperClose; }
		}

		#region Count
		/// <summary>
		/// The number of elements in a group.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public int Count
		{
			get { return input.Count; }
		}
		#endregion

		#region CurrentBar
		/// <summary>
		/// The current bar number.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public int CurrentBar
		{
			get 
			{
				// -1 means no input is bound yet.
				if (input.DataSeries == null)
					return -1;

				if (input.DataSeries is Bars)
					return ((Bars)input.DataSeries).CurrentBar;
				else if (input.DataSeries is DataSeries)							
					return ((DataSeries)input.DataSeries).Indicator.CurrentBar;
				else if (input.DataSeries is PriceSeries)
					return ((PriceSeries)input.DataSeries).CurrentBarIndex;
				else if (input.DataSeries is VolumeSeries)
					return ((VolumeSeries)input.DataSeries).CurrentBarIndex;
				else if (input.DataSeries is IndicatorBase)			
					return ((IndicatorBase)input.DataSeries).CurrentBar;
				else throw new Exception("IndicatorBase.get_CurrentBar: Unexpected 'DataSeries' type: " + input.ToString());
			}
		}
		#endregion

		[Browsable(false)]
		public bool DayBreakLines
		{
			get { return true; }
			set { ; }
		}

		#region Displacement
		/// <summary>
		/// Displace the indicators by n bars. E.g. displacement = 1 means, that the indicator value of the previous bar is plotted.
		/// </summary>
		[Category("General")]
		[VisualizationOnly]
		[Description("Displace the indicators by n bars. E.g. displacement = 1 means, that the indicator value of the previous bar is plotted.")]
		public int Displacement
		{
			get { return 0; }
			set { ; }
		}
		#endregion

		#region DisplayInDataBox
		/// <summary>
		/// When false, will exclude the indicator plot from the data box.
		/// </summary>
		[NinjaTrader.Gui.Design.DisplayName("Display in Data Box")]
		[Category("General")] 
		[Description("When false, will exclude the indicator plot from the data box.")]
		[VisualizationOnly]
		public bool DisplayInDataBox
		{
			get { return false; }
			set { ; }
		}
		#endregion

		[Browsable(false)]
		public bool DrawOnPricePanel
		{
			get { return false; }
			set { ; }
		}

		#region High
		/// <summary>
		/// Gets high price data series.
		/// </summary>
		public IDataSeries High
		{
			get { return helperHigh; }
		}
		#endregion

		[Browsable(false)]
		public bool HorizontalGridLines
		{
			get 
			{ 
				return false;
			}
			set 
			{ 
			} 
		}

		/// <summary>
		/// Handler for the host's bar event, not the virtual OnBarUpdate(). When bars from e.First
		/// onward change on the bound Bars, lastSetBar is pulled back to e.First-1, so the next
		/// ProcessBars recalculates them. Events from other Bars are ignored.
		/// </summary>
		private void OnBarUpdate(object sender, BarUpdateEventArgs e)
		{
			if (e.Bars == Bars)
				foreach (DataSeries ds in Values)
					ds.lastSetBar = Math.Min(ds.lastSetBar, e.First-1);
		}

		#region Input
		[XmlIgnore()]
		[Browsable(false)]
		public IDataSeries[] Inputs
		{
			get {IDataSeries[] data = new IDataSeries[1]; data[0] = Input; return data;}
		}

		[XmlIgnore()]
		[Browsable(false)]
		public virtual IDataSeries Input
		{
			get { return input; }
			// Order matters here. The handler is detached from the old Bars before the input
			// changes and attached to the new Bars afterwards. Otherwise the old series would keep
			// resetting this indicator.
			set 
			{ 
				if (Bars != null)
					Bars.Bar -= new BarUpdateEventHandler(OnBarUpdate); // remove the event when switching inputs

				// A helper instance replaces the input object itself. Any other series is wrapped
				// by setting it into the existing helper, which keeps that helper's PriceType.
				if (value is VolumeHelper || value is DataSeriesHelper)
					input = (DataSeriesHelper)value;
				else
					input.DataSeries = value;
				
				// All price helpers follow the same underlying series, so
				// Open/High/Low/Close/Median/Typical always refer to the current input.
				helperClose.DataSeries = helperHigh.DataSeries = helperLow.DataSeries = helperMedian.DataSeries = helperOpen.DataSeries = helperTypical.DataSeries = input.DataSeries;

				// Volume and Time are only available when the input is raw Bars. For any derived
				// series they are null.
				volume.DataSeries = input.DataSeries is Bars ? (Bars)input.DataSeries : null;
                time = input.DataSeries is Bars ? ((Bars)input.DataSeries).Time : null;

				if (Bars != null)
					Bars.Bar += new BarUpdateEventHandler(OnBarUpdate);				
				
				// Here is where the built-in indicators setup the variables, series, etc.
				if (inInitialize == false) // 'inInitialize' makes us enter this only the first time, 'Input' is assigned
				{
					inInitialize			= true;

					this.Plots.Clear();
					this.Lines.Clear();
					this.Values.Clear();

					this.Initialize();

					// Fake dummy render so we have it not for HLOC Indiciators
					if (this.Plots.Count == 0)
					{
						this.Plots.Add(new Plot(Color.Orange, "Dummy"));
						this.DisplayInDataBox = false;
						this.PlotsConfigurable = false;
					}
				}
			}
		}
		#endregion 

		[XmlIgnore()]
		[Browsable(false)]
		public double this[int barsAgo]
		{
			get { return Values[0][barsAgo]; }
		} 

		#region Lines
		/// <summary>
		/// The straight lines associated with this Indicator and when used as a placeholder.
		/// </summary>
		[Browsable(false)]
		public LineCollection Lines
		{
			get { return lines; }
		}
		#endregion

		/// <summary>
		/// Gets lines configurable boolean object.
		/// </summary>
		[Browsable(false)]
		public bool LinesConfigurable
		{
			get 
			{ 
				return false;
			}
			set 
			{ 
			} 
		}

		#region Low
		/// <summary>
		/// Gets low price data series.
		/// </summary>
		public IDataSeries Low
		{
			get { return helperLow; }
		}
		#endregion

        // Used with tick replay to pass market data to indicator
        [XmlIgnore()]
        [Browsable(false)]
        public MarketData MarketData
        {
            get
            {
                return this.marketDataInternal;
            }
        }


		#region Median
		/// <summary>
		/// Gets median price data series.
		/// </summary>
		public IDataSeries Median
		{
			get { return helperMedian; }
		}
		#endregion

		#region Name
		/// <summary>
		/// A text label attached to this plot.
		/// </summary>
		[NinjaTrader.Gui.Design.DisplayName("Label")]
		[Category("General")]
		[VisualizationOnly]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		#endregion

		#region Open
		/// <summary>
		/// Gets open price data series.
		/// </summary>
		public IDataSeries Open
		{
			get { return helperOpen; }
		}
		#endregion

		public void DrawRegion(string tag, int barsAgoStart, int barsAgoEnd, IDataSeries series1, IDataSeries series2, Color outLine, Color fill, int opach)
		{
		}
		
		#region Overlay
		[Browsable(false)]
		public bool Overlay
		{
			get { return false; }
			set { ; }
		}
		#endregion

		#region PaintPriceMarkers
		/// <summary>
		/// Paint price markers at y-axis
		/// </summary>
		[VisualizationOnly]
		[Category("General")]
		[Description("Paint price markers at y-axis")]
		[NinjaTrader.Gui.Design.DisplayName("Price marker(s)")]
		public bool PaintPriceMarkers
		{
			get { return false; }
			set { ; }
		}
		#endregion

		#region Panel
		[Browsable(false)]
		public int Panel
		{
			get { return 0; }
			set { ; }
		}
		#endregion

		#region PanelUI
		public int PanelUI
		{
			get { return 1; }
			set { ; }
		}
		#endregion

		#region Plots
		/// <summary>
		/// The plots of this TechPlot.
		/// </summary>
		[Browsable(false)]
		public PlotCollection Plots
		{
			get { return plots; }
		}
		#endregion

		/// <summary>
		/// Gets plots configurable boolean object.
		/// </summary>
		[Browsable(false)]
		public bool PlotsConfigurable
		{
			get 
			{ 
				return false;
			}
			set 
			{ 
			}
		}

		#region PriceType
		/// <summary>
		/// The price type of the price series to be used for any calculation.
		/// </summary>
		[NinjaTrader.Gui.Design.DisplayName("Price type")]
		[Category("Parameters")]
		[VisualizationOnly]
		[Description("Price type used for indicator calculations")]
		public PriceType PriceType
		{
			get { return input.PriceType; }
			set 
			{ 
				// The price type change is carried into a chained indicator input, so the whole
				// chain reads the same price component.
				this.input.PriceType = value;
                if (input.DataSeries is IndicatorBase)			
					((IndicatorBase)this.input.DataSeries).PriceType = value;
			}
		}
		#endregion

		[Browsable(false)]
		public bool PriceTypeSupported
		{
			get { return priceTypeSupported; }
			set { priceTypeSupported = value; }
		}

		#region TickSize
		[XmlIgnore()]
		[Browsable(false)]
		public double TickSize
		{
			get { return Bars.Instrument.MasterInstrument.TickSize; }
		}
		#endregion

		/// <summary>
		/// Gets time series.
		/// </summary>
		public ITimeSeries Time
		{
			get { return time; }
		}

		/// <summary>
		/// Gets typical price (HLC/3) series.
		/// </summary>
		protected IDataSeries Typical
		{
			get { return helperTypical; }
		}

		#region Value
		[XmlIgnore()]
		[Browsable(false)]
		public DataSeries Value
		{
			get { return Values[0]; }
		}
		#endregion

		#region Values
		/// <summary>
		/// A list of the values to be output.
		/// </summary>
		[XmlIgnore()]
		[Browsable(false)]
		public IndicatorSeriesCollection Values
		{
			get { return values; }
		}
		#endregion

		[Browsable(false)]
		public bool VerticalGridLines
		{
			get 
			{ 
				return false;
			}
			set 
			{ 
			} 
		}

        public bool Historical
        {
            get
            {
                return this.historical;
            }
            set
            {
                this.historical = value;
            }
        }

		#region Volume
		/// <summary>
		/// Gets price volume data series.
		/// </summary>
		protected IDataSeries Volume
		{
			get { return volume; }
		}
		#endregion
		
		public bool CrossAbove(IDataSeries series1, double series2, int lookBackPeriod)
		{
			if (lookBackPeriod != 1)
				throw new Exception("Not supported");

			// Only a one-bar lookback is supported: the current value is above and the previous
			// one at or below. CurrentBar > 0 makes sure series1[1] exists.
			return CurrentBar > 0 && series1[0] > series2 && series1[1] <= series2;
		}
				
		public bool CrossAbove(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			if (lookBackPeriod != 1)
				throw new Exception("Not supported");

			return CurrentBar > 0 && series1[0] > series2[0] && series1[1] <= series2[1];
		}
		
		public bool CrossBelow(IDataSeries series1, double series2, int lookBackPeriod)
		{
			if (lookBackPeriod != 1)
				throw new Exception("Not supported");

			return CurrentBar > 0 && series1[0] < series2 && series1[1] >= series2;
		}

		public bool CrossBelow(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			if (lookBackPeriod != 1)
				throw new Exception("Not supported");

			return CurrentBar > 0 && series1[0] < series2[0] && series1[1] >= series2[1];
		}

		protected void VendorLicense(string vendorName, string module, string url, string email)
		{
		}

		public void SendMail(string from, string to, string subject, string text)
		{
		}

		/// <summary>
		/// Returns the barsAgo value at which a certain condition was fulfilled.
		/// </summary>
		/// <param name="condition">A delegate of Conditions to check for</param>
		/// <param name="instance">
		/// The occurrence. Currently only value of 1 is allowed. An example:
		/// price is making a low 5 bars ago, than rallies up to 3 bars ago
		/// and again reach for a low but this time only 2 bars ago
		/// </param>
		/// <param name="lookBackPeriod">How many bars could back to check for the condition</param>
		/// <returns>
		/// The barsAgo value that occurred or -1 if no BarsAgo could be found
		/// </returns>
		public int MRO(DataSeries.Condition condition, int instance, int lookBackPeriod)
		{
			// condition takes no arguments and i is not passed to it, so each pass evaluates the
			// same condition. instance is not used.
			for (int i = 0; i < lookBackPeriod; i ++)
			{
				if (condition())
					return i;
			}
			return -1;	
		}

		public double GetCurrentBid()
		{
			// The bid is the last close minus one tick, and the ask is the last close.
			return this.Close[0] - this.TickSize;
		}
		
		public double GetCurrentAsk()
		{
			return this.Close[0];
		}

		protected virtual void OnMarketData(MarketDataEventArgs e)
		{
		}

		/// <summary>
		/// Called by the framework.
		/// </summary>
		public void SetChartControl(ChartControl chartControl)
		{
			this.chartControl = chartControl;
		}

		/// <summary>
		/// Indicates when a given series has been rising over a number of bars.  
		/// Returns true if most current value is greater than the previous value.
		/// </summary>
		public bool Rising(IDataSeries series)
		{
			return series[1] < series[0];
		}

		/// <summary>
		/// Draws text directly to a chart panel.
		/// </summary>
		public void DrawTextFixed(string tag, string text, TextPosition textPosition)
		{
		}
		
		/// <summary>
		/// Draws text directly to a chart panel.
		/// </summary>
		public void DrawTextFixed(string tag, string text, TextPosition textPosition, Color textColor, Font font, Color outlineColor, Color backColor, int opacity)
		{
		}

		/// <summary>
		/// Indicates when a given series has been falling over a number of bars.  
		/// Returns true if most current value is less than the previous value.
		/// </summary>
		public bool Falling(IDataSeries series)
		{
			return series[1] > series[0];
		}

		public void ClearOutputWindow()
		{			
		}

		public int HighestBar(IDataSeries series, int lookBackPeriod)
		{
			// Bar 0 is the starting candidate. A later bar only wins on a strict comparison, so
			// ties keep the most recent bar.
			int highestBarsAgo = 0;

			// The period is capped at CurrentBar so indexing stays within loaded bars. At
			// CurrentBar 0 or 1 the loop does not run and 0 is returned.
			lookBackPeriod = Math.Min(CurrentBar, lookBackPeriod);
			for (int i = 1; i < lookBackPeriod; i ++)
			{
				if (series[i] > series[highestBarsAgo])
					highestBarsAgo = i;
			}

			return highestBarsAgo;
		}

		public int LowestBar(IDataSeries series, int lookBackPeriod)
		{
			int lowestBarsAgo = 0;

			lookBackPeriod = Math.Min(CurrentBar, lookBackPeriod);
			for (int i = 1; i < lookBackPeriod; i ++)			
			{
				if (series[i] < series[lowestBarsAgo])
					lowestBarsAgo = i;
			}

			return lowestBarsAgo;
		}

		public Bars[] BarsArray
		{ 
				get { Bars[] bars = new Bars[1]; bars[0] = Bars; return bars;}
		}
		public int[] CurrentBarArray
		{ 
			get { int[] cb = new int[1]; cb[0] = CurrentBar; return  cb;}                
		}

		public int FirstBarIndexPainted
		{
			get { return this.chartControl.FirstBarPainted; }
		}

		public int LastBarIndexPainted
		{
			get 
			{ 
				int firstIdxFirstPage = this.chartControl.FirstBarPainted;				
				int barsPainted = this.chartControl.BarsPainted;

				// Capped at the last loaded bar index, so the result can never exceed Bars.Count -
				// 1.
				return Math.Min(firstIdxFirstPage + barsPainted, Bars.Count - 1);
			}
		}

		protected void Add(PeriodType periodType, int period)
		{
		}

		public void TriggerCustomEvent(CustomEvent customEvent, int barsInProgress, object state)
		{
			// The callback runs at once on the calling thread. barsInProgress is not used.
			customEvent(state);
		}

		public delegate void CustomEvent(object state);

		/// <summary>
		/// Gets the index number of the bar that is represented by the specified x-coordinate, 
		/// calculated relative to the left of the panel.
		/// </summary>
		/// <param name="x">The x-coordinate of the bar.</param>
		/// <returns>The index number of the bar, or -1 if the method failed.</returns>
		public int GetBarIdxByX(int x)
		{
			return 0;
		}

		public ColorSeries[] PlotColors
		{
			get { return null; }
		}

		#region LastVisibleBar
		[XmlIgnore()]
		[Browsable(false)]
		public int LastVisibleBar
		{
			get { return 0; }
		}
		#endregion
	}

}
