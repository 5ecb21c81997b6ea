/*
 * Base class for trading strategies that reads one input price series and replays it bar by bar.
 * The Input setter stores that series inside a DataSeriesHelper and points the Open, High, Low,
 * Close, Median and Typical helpers at it. When the series is a Bars it also sets up Volume and
 * Time, and it moves the Bar event subscription; it runs Initialize() once while managesOwnUpdate
 * is false. Run() and UpdateToBar() then move the current bar forward and call the overridable
 * OnBarUpdate(), so derived code reads the price helpers against whichever bar is current. The
 * Draw methods share a tag-keyed table of chart objects and turn bars-ago offsets into absolute
 * bar indexes with CurrentBar - bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
using SeriesHelpers;

namespace NinjaTrader.Strategy
{
	public class StrategyBase
	{
		#region Private
		/// <summary>
		/// Target of Print(); while it is null, Print() writes nothing.
		/// </summary>
		private StreamWriter loggingStream;
		/// <summary>
		/// Backs the BarsRequired property and defaults to 20.
		/// </summary>
		private int						barsBack						= 20;
		private bool					calculateOnBarClose				= false;
		/// <summary>
		/// Chart that the Draw methods add objects to. While it is null, every Draw method returns
		/// at once, without checking its bar arguments. The ChartControl property has no setter, so
		/// this is assigned directly as a public field.
		/// </summary>
		[XmlIgnore]
		public ChartControl				chartControl					= null;
		/// <summary>
		/// Backs the Historical property and starts true.
		/// </summary>
		private bool historical = true;
		/// <summary>
		/// The price helpers below are built with no series in the constructor. The Input setter
		/// points them at the input series, and the Close, High, Low, Open, Median and Typical
		/// properties return them.
		/// </summary>
		[XmlIgnore]
		private DataSeriesHelper		dhClose;
		[XmlIgnore]
		private DataSeriesHelper		dhHigh;
		[XmlIgnore]
		private DataSeriesHelper		dhLow;
		[XmlIgnore]
		private DataSeriesHelper		dhMedian;
		/// <summary>
		/// Overwritten in the constructor with the runtime type name, so this initializer does not
		/// survive construction.
		/// </summary>
		private string					name							= "Unknown";
		[XmlIgnore]
		private DataSeriesHelper		dhOpen;
		/// <summary>
		/// Time series of the input Bars; it is null whenever the input is not a Bars, and Time
		/// then returns null.
		/// </summary>
		[XmlIgnore]
		private ITimeSeries				dhTime;
		[XmlIgnore]
		private DataSeriesHelper		dhTypical;
		/// <summary>
		/// Helper wrapping the current input series; Count, CurrentBar, Bars and SetCurrentBar all
		/// go through its DataSeries. The constructor gives it a value before anything else can
		/// read it, and the else branch of the Input setter depends on that.
		/// </summary>
		[XmlIgnore]
		private DataSeriesHelper		input;

		// Index of the last bar that UpdateToBar() has passed to OnBarUpdate().
		private int lastIndexProcessed = -1;

		/// <summary>
		/// While false, the next assignment to Input runs Initialize() and sets this to true. Run()
		/// sets it to true first, so the setter skips Initialize() and Run() can call it itself
		/// after the input is bound.
		/// </summary>
		private bool managesOwnUpdate = false;

		/// <summary>
		/// Maps each drawing tag to the one chart object drawn under it, so a repeat call with the
		/// same tag moves or restyles that object instead of adding another.
		/// </summary>
		[XmlIgnore]
		private Hashtable nuHashTable;
		[XmlIgnore]
		internal IndicatorSeriesCollection indicatorSeries;

		/// <summary>
		/// Volume helper; the Input setter gives it the input only when the input is a Bars, and
		/// null otherwise.
		/// </summary>
		[XmlIgnore]
		private VolumeHelper dhVolume;

		private bool useHistoricalBarData = true;
		#endregion

		/// <summary>
		/// Panel index given to every new chart object. DrawOnPricePanel returns false, so panel 0
		/// is never chosen over this value.
		/// </summary>
		public int panel;

		/// <summary>
		/// When true, UpdateToBar() still walks the bars and records them as processed but skips
		/// OnBarUpdate(), so those bars are not replayed after the flag is cleared. Run() does not
		/// look at it.
		/// </summary>
		internal bool suppressBarUpdate = false;

		#region Public
		public delegate void CustomEvent(object state);

		public Color BarColor;
		public Color BackColorAll;

		public NinjaTrader.Cbi.Account Account = new NinjaTrader.Cbi.Account();
		public double AccountSize;

		/// <summary>
		/// True from construction until Initialize() has been run by the Input setter or by Run();
		/// the constructor sets it back to true at its end.
		/// </summary>
		public bool InInitialize = true;

		public Bars[] BarsArray;

		public Position[] Positions;

		public Color BackColor;

		public bool Unmanaged;

		/// <summary>
		/// This class only writes to and flushes the writer and never closes it, so whoever assigns
		/// it keeps ownership.
		/// </summary>
		public StreamWriter LoggingStream
		{
			set { loggingStream = value; }
			get { return loggingStream; }
		}

		public NinjaTrader.Cbi.Position Position = new NinjaTrader.Cbi.Position();

		public string AccountName = "Back101";

		/// <summary>
		/// GetCurrentBid() subtracts this from the current close.
		/// </summary>
		public double TickSize = 0.25;

		public TimeInForce TimeInForce;

		public bool TraceOrders;

		public int DefaultQuantity = 8;

		public QuantityType QuantityType = QuantityType.DefaultQuantity;

		public EntryHandling EntryHandling;

		public int EntriesPerDirection = 1;

		protected bool ExitOnClose = true;

		public StopTargetHandling StopTargetHandling;

		public Period BarsPeriod;

		public bool IncludeCommission = false;
		public bool FirstTickOfBar;
		public int BarsInProgress;

		public ITimeSeries[] Times;

		public Instrument[] Instruments;
		#endregion

		/// <summary>
		/// Builds each price helper with no series, then assigns Input a helper around an empty
		/// DataSeries. Because managesOwnUpdate is still false at that assignment, the setter runs
		/// Initialize() here, during construction, so a derived override runs before the derived
		/// constructor body. The lines after it reset managesOwnUpdate to false and InInitialize to
		/// true, so the next assignment to Input runs Initialize() again.
		/// </summary>
		protected StrategyBase()
		{
			useHistoricalBarData = true;
			nuHashTable		= new Hashtable();

			dhClose				= new DataSeriesHelper(null, PriceType.Close);
			dhHigh				= new DataSeriesHelper(null, PriceType.High);
			// With input null, the Bars getter used at the start of the Input setter returns null,
			// so nothing is detached on this first assignment.
			input				= null;
			dhLow				= new DataSeriesHelper(null, PriceType.Low);
			dhMedian			= new DataSeriesHelper(null, PriceType.Median);
			name				= null;
			dhOpen				= new DataSeriesHelper(null, PriceType.Open);
			dhTime				= null;
			dhTypical			= new DataSeriesHelper(null, PriceType.Typical);
			dhVolume			= new VolumeHelper(null);
			// The value is a DataSeriesHelper, so the setter takes its helper branch and stores
			// this object itself as input.
			Input				= new DataSeriesHelper(new DataSeries(null, false));
			this.managesOwnUpdate = false;
			// GetType() gives the runtime type, so a subclass named MyStrategy gets Name
			// "MyStrategy".
			Name				= GetType().Name;
			this.panel = 0;
			suppressBarUpdate	= false;

			InInitialize = true;
		}
		
		/// <summary>
		/// Replays every loaded bar of bars through OnBarUpdate() in order, from index 0 to Count -
		/// 1, after binding bars as input and running Initialize(). It sets CurrentBar on bars
		/// directly instead of going through UpdateToBar(), so lastIndexProcessed is not advanced,
		/// and a later Update() starts again from lastIndexProcessed + 1.
		/// </summary>
		public void Run(Bars bars)
		{
			// This goes through the Input setter, so the price helpers and the Volume and Time
			// series are repointed here. Initialize() is left to the call below.
			this.managesOwnUpdate = true;
			Input = bars;
			// Called explicitly because managesOwnUpdate was set to true above, which makes the
			// setter skip it; Initialize() therefore already sees the new series bound.
			Initialize();
			InInitialize = false;
			// Bars resolves to the same object as bars here, since the setter stored bars as the
			// input's series. With zero bars the body never runs and OnBarUpdate() is not called.
			for(int i = 0; i < Bars.Count; ++i)
			{
				bars.CurrentBar = i;
				OnBarUpdate();
			}
		}

		#region Private
		
		/// <summary>
		/// Handler that the Input setter attaches to the Bar event of the current Bars and detaches
		/// before the input changes.
		/// </summary>
		private void bars_Bar(object sender, BarUpdateEventArgs e)
		{
			Bars bars = e.Bars;
			Bars thisBars = this.Bars;
		}

		// Moves the input series to the given bar.
		private void SetCurrentBar(int idx)
		{
			// Moves the current bar of whatever series the input wraps, dispatching on its runtime
			// type in the same order as the Bars and CurrentBar getters. A Bars sets CurrentBar, a
			// DataSeries delegates to its owning indicator, PriceSeries and VolumeSeries set
			// CurrentBarIndex, and an IndicatorBase forwards the call. With no series nothing
			// happens, and any other type throws.
			if (this.input.DataSeries != null)
			{
				if (this.input.DataSeries is Bars)
				{
					((Bars) this.input.DataSeries).CurrentBar = idx;
					return;
				}
				if (this.input.DataSeries is DataSeries)
				{
					((DataSeries) this.input.DataSeries).Indicator.SetCurrentBar(idx);
					return;
				}
				if (this.input.DataSeries is PriceSeries)
				{
					((PriceSeries) this.input.DataSeries).CurrentBarIndex = idx;
					return;
				}
				if (this.input.DataSeries is VolumeSeries)
				{
					((VolumeSeries) this.input.DataSeries).CurrentBarIndex = idx;
					return;
				}
				if (!(this.input.DataSeries is IndicatorBase))
					throw new Exception("IndicatorBase.SetCurrentBar: Unexpected 'DataSeries' type: " + this.input.ToString());

				((IndicatorBase) this.input.DataSeries).SetCurrentBar(idx);
			}
		}
		#endregion

		#region Public

		/// <summary>
		/// Override point for setup. The Input setter calls it while managesOwnUpdate is false, and
		/// Run() calls it before its bar loop.
		/// </summary>
		protected virtual void Initialize()
		{
		}
		
		/// <summary>
		/// Override point that Run() and UpdateToBar() call once per bar, after moving the input to
		/// that bar, so CurrentBar equals the bar being processed.
		/// </summary>
		protected virtual void OnBarUpdate()
		{
		}
		
		/// <summary>
		/// Writes one line and flushes straight away, so the text is on the stream when Print()
		/// returns. With no LoggingStream set, the message is dropped.
		/// </summary>
		public void Print(string message)
		{
			if (LoggingStream != null) {
				LoggingStream.WriteLine(message);
				LoggingStream.Flush();
			}
		}

		/// <summary>
		/// The int, double and bool overloads format with ToString() and go through the string
		/// overload; double.ToString() follows the current culture, so 1.5 may come out as 1,5.
		/// </summary>
		public void Print(int val)
		{
			this.Print(val.ToString());
		}
		
		public void Print(double val)
		{
			this.Print(val.ToString());
		}

		public void Print(bool val)
		{
			this.Print(val.ToString());
		}
		
		protected void Add(IndicatorBase indicator)
		{}
		
		protected internal void Add(PeriodType periodType, int period)
		{
		}

		protected internal void Add(string instrumentName, PeriodType periodType, double period)
		{
		}
		
		public void Alert(string id, Priority priority, string message, string soundLocation, int rearmSeconds, Color backColor, Color foreColor)
		{
		}
		
		protected int BarsSinceEntry()
		{
			return 0;
		}
		
		protected int BarsSinceEntry(string signalName)
		{
			return 0;
		}
		
		protected int BarsSinceEntry(int barsInProgressIndex, string signalName, int entriesAgo)
		{
			return 0;
		}
		
		protected int BarsSinceExit()
		{
			return 0;
		}

		protected int BarsSinceExit(string signalName)
		{
			return 0;
		}

		protected int BarsSinceExit(int barsInProgressIndex, string signalName, int exitsAgo)
		{
			return 0;
		}

		public void CancelAllOrders()
		{
		}

		public void CancelAllOrders(bool entries, bool exits)
		{
		}
		
		private void ClearOrders()
		{
		}
		
		/// <summary>
		/// The autoScale flag is not passed on: only tag, bar, y and color reach the four-argument
		/// form.
		/// </summary>
		public void DrawArrowDown(string tag, bool autoScale, int bar, double y, Color color)
		{
			DrawArrowDown(tag, bar, y, color);
		}
		/// <summary>
		/// Places a down arrow bar bars ago at price y, or moves the arrow already drawn under tag.
		/// Bar must lie in 0 through Count - 1. The stored position is the absolute index
		/// CurrentBar - bar: with CurrentBar 100 and bar 3 the arrow sits at bar 97 and stays there
		/// as later bars arrive. The other single-point shapes below follow this same flow.
		/// </summary>
		public void DrawArrowDown(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawArrowDown: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawArrowDown: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				
				// The Hashtable indexer yields null for an unknown tag, which sends the call down
				// the create path.
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				// A tag reused for a different shape replaces the old object. It leaves both the
				// table and the chart before a new arrow is made, because the update branch below
				// casts to ChartArrowDown.
				if (chartObject != null && !(chartObject is ChartArrowDown))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartArrowDown(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					// Added to the chart and the table together, so both hold the same object
					// under this tag. Hashtable.Add throws on a duplicate key, which the null
					// lookup above has ruled out.
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					// Every Draw method clears Persist on the objects it creates.
					chartObject.Persist = false;
				}
				else
				{
					// For an existing arrow only color and position change; the panel picked when
					// it was created is kept.
					ChartArrowDown arrow	= (ChartArrowDown) chartObject;

					arrow.Color				= color;
					arrow.Bar				= CurrentBar - bar;
					arrow.Value				= y;
				}
			}
		}
		
		public void DrawArrowUp(string tag, bool autoScale, int bar, double y, Color color)
		{
			DrawArrowUp(tag, bar, y, color);
		}
		/// <summary>
		/// Mirrors DrawArrowDown with ChartArrowUp as the shape; the overload above drops autoScale
		/// in the same way.
		/// </summary>
		public void DrawArrowUp(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawArrowUp: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawArrowUp: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartArrowUp))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartArrowUp(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartArrowUp arrow	= (ChartArrowUp) chartObject;

					arrow.Color			= color;
					arrow.Bar			= CurrentBar - bar;
					arrow.Value			= y;
				}
			}
		}
		
		/// <summary>
		/// Same validate, look-up, then replace-or-update flow as DrawArrowDown, for a
		/// ChartDiamond; autoScale is accepted but not read.
		/// </summary>
		public void DrawDiamond(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawDiamond: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawDiamond: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");

				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartDiamond))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartDiamond(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartDiamond	diamond = (ChartDiamond) chartObject;
					diamond.Color	= color;
					diamond.Bar		= CurrentBar - bar;
					diamond.Value	= y;
				}
			}
		}

		/// <summary>
		/// Same flow as DrawArrowDown, for a ChartDot; autoScale is accepted but not read.
		/// </summary>
		public void DrawDot(string tag, bool autoScale, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawDot: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawDot: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartDot))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartDot(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartDot	dot = (ChartDot) chartObject;
					dot.Color		= color;
					dot.Bar			= CurrentBar - bar;
					dot.Value		= y;
				}
			}
		}
		
		/// <summary>
		/// Uses no fill color and opacity 0, which maps to alpha 0.
		/// </summary>
		public void DrawEllipse(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawEllipse(tag, startBar, startY, endBar, endY, color, Color.Empty, 0);
		}
		
		/// <summary>
		/// Both corners are checked against 0 through Count - 1 and stored as CurrentBar - startBar
		/// and CurrentBar - endBar. Opacity is on a 0 to 10 scale: 255 * opacity / 10 in integer
		/// math, clamped to 0 through 255. So 3 gives 76, 10 gives 255, 12 clamps to 255 and -1
		/// clamps to 0.
		/// </summary>
		public void DrawEllipse(string tag, int startBar, double startY, int endBar, double endY, Color color, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(GetType().Name + ".DrawEllipse: startBar must be greater/equal 0 but was " + startBar);
				if (startBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawEllipse: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + startBar + ".");
				if (endBar < 0)
					throw new Exception(GetType().Name + ".DrawEllipse: endBar must be greater/equal 0 but was " + endBar);
				if (endBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawEllipse: endBar out of valid range 0 through " + (this.Count - 1) + ", was " + endBar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartEllipse))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartEllipse(DrawOnPricePanel ? 0 : panel, new Pen(color), CurrentBar - startBar, startY, CurrentBar - endBar, endY, backColor, Math.Min(255, Math.Max(0, 255 * opacity / 10)));
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					// The update path rewrites fill, alpha and both corners in place.
					ChartEllipse ellipse	= (ChartEllipse) chartObject;

					ellipse.Alpha			= Math.Min(255, Math.Max(0, 255 * opacity / 10));
					ellipse.BackColor		= backColor;
					ellipse.Bar				= CurrentBar - startBar;
					ellipse.EndBar			= CurrentBar - endBar;
					ellipse.EndValue		= endY;
					ellipse.Value			= startY;
				}
			}
		}
		
		/// <summary>
		/// Uses a solid line with width 1.
		/// </summary>
		public void DrawExtendedLine(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawExtendedLine(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}
		
		/// <summary>
		/// Checks both points and requires width &gt; 0 before touching the chart. A new line gets
		/// its dash style after construction, because its Pen is built from color and width only.
		/// An existing line has color, dash style, width and both points rewritten in place.
		/// </summary>
		public void DrawExtendedLine(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(GetType().Name + ".DrawExtendedLine: startBar must be greater/equal 0 but was " + startBar);
				if (startBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawExtendedLine: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + startBar + ".");
				if (endBar < 0)
					throw new Exception(GetType().Name + ".DrawExtendedLine: endBar must be greater/equal 0 but was " + endBar);
				if (endBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawExtendedLine: endBar out of valid range 0 through " + (this.Count - 1) + ", was " + endBar + ".");
				if (width <= 0)
					throw new Exception(GetType().Name + ".DrawExtendedLine: width must be greater than 0 but was " + width);
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartExtendedLine))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						// The int width converts implicitly to the float width the Pen takes.
						chartObject = new ChartExtendedLine(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar - startBar, startY, CurrentBar - endBar, endY);
					}
					ChartExtendedLine chartExtendedLine = (ChartExtendedLine) chartObject;
					chartExtendedLine.Pen.DashStyle = dashStyle;

					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartExtendedLine	chartExtendedLine	= (ChartExtendedLine) chartObject;

					chartExtendedLine.Pen.Color				= color;
					chartExtendedLine.Pen.DashStyle			= dashStyle;
					chartExtendedLine.Pen.Width				= (float) width;

					chartExtendedLine.EndBar				= CurrentBar - endBar;
					chartExtendedLine.EndValue				= endY;
					chartExtendedLine.Bar					= CurrentBar - startBar;
					chartExtendedLine.Value					= startY;
				}
			}
		}

		public void DrawFibonacciLevels(string tag, int startBar, double startY, int endBar, double endY)
		{
		}
		
		/// <summary>
		/// Uses a solid line with width 1.
		/// </summary>
		public void DrawHorizontalLine(string tag, double y, Color color)
		{
			DrawHorizontalLine(tag, y, color, DashStyle.Solid, 1);
		}
		
		/// <summary>
		/// Has no bar argument, so only width is checked; the line is placed by y alone and moved
		/// by changing Value.
		/// </summary>
		public void DrawHorizontalLine(string tag, double y, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (width <= 0)
					throw new Exception(GetType().Name + ".DrawHorizontalLine: width must be greater than 0 but was " + width);

				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartHorizontalLine))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartHorizontalLine(DrawOnPricePanel ? 0 : panel, new Pen(color, (float) width), y);
					}
					ChartHorizontalLine chartHorizontalLine = (ChartHorizontalLine) chartObject;
					chartHorizontalLine.Pen.DashStyle = dashStyle;

					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);
					
					chartObject.Persist = false;
				}
				else
				{
					ChartHorizontalLine	chartHorizontalLine	= (ChartHorizontalLine) chartObject;

					chartHorizontalLine.Pen.Color			= color;
					chartHorizontalLine.Pen.DashStyle		= dashStyle;
					chartHorizontalLine.Pen.Width			= (float) width;
					chartHorizontalLine.Value			= y;
				}
			}
		}

		/// <summary>
		/// Uses a solid line with width 1.
		/// </summary>
		public void DrawLine(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawLine(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}
		
		/// <summary>
		/// Same checks and the same create-or-update steps as DrawExtendedLine, drawing a ChartLine
		/// through the two points.
		/// </summary>
		public void DrawLine(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(GetType().Name + ".DrawLine: startBar must be greater/equal 0 but was " + startBar);
				if (startBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawLine: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + startBar + ".");
				if (endBar < 0)
					throw new Exception(GetType().Name + ".DrawLine: endBar must be greater/equal 0 but was " + endBar);
				if (endBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawLine: endBar out of valid range 0 through " + (this.Count - 1) + ", was " + endBar + ".");
				if (width <= 0)
					throw new Exception(GetType().Name + ".DrawLine: width must be greater than 0 but was " + width);
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartLine))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartLine(DrawOnPricePanel ? 0 : panel, new Pen(color, (float) width), CurrentBar - startBar, startY, CurrentBar - endBar, endY);
					}
					ChartLine chartLine = (ChartLine) chartObject;
					chartLine.Pen.DashStyle = dashStyle;

					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartLine	chartLine	= (ChartLine) chartObject;

					chartLine.Pen.Color		= color;
					chartLine.Pen.DashStyle	= dashStyle;
					chartLine.Pen.Width		= (float) width;

					chartLine.EndBar		= CurrentBar - endBar;
					chartLine.EndValue		= endY;
					chartLine.Bar			= CurrentBar - startBar;
					chartLine.Value			= startY;
				}
			}
		}

		/// <summary>
		/// Uses a solid line with width 1.
		/// </summary>
		public void DrawRay(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawRay(tag, startBar, startY, endBar, endY, color, DashStyle.Solid, 1);
		}
		
		/// <summary>
		/// Same flow as DrawLine, creating or updating a ChartRay through the same two points.
		/// </summary>
		public void DrawRay(string tag, int startBar, double startY, int endBar, double endY, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(GetType().Name + ".DrawRay: startBar must be greater/equal 0 but was " + startBar);
				if (startBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawRay: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + startBar + ".");
				if (endBar < 0)
					throw new Exception(GetType().Name + ".DrawRay: endBar must be greater/equal 0 but was " + endBar);
				if (endBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawRay: endBar out of valid range 0 through " + (this.Count - 1) + ", was " + endBar + ".");
				if (width <= 0)
					throw new Exception(GetType().Name + ".DrawRay: width must be greater than 0 but was " + width);
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartRay))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartRay(DrawOnPricePanel ? 0 : panel, new Pen(color, width), CurrentBar - startBar, startY, CurrentBar - endBar, endY);
					}
					ChartRay chartRay = (ChartRay) chartObject;
					chartRay.Pen.DashStyle = dashStyle;

					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartRay	chartRay	= (ChartRay) chartObject;

					chartRay.Pen.Color		= color;
					chartRay.Pen.DashStyle	= dashStyle;
					chartRay.Pen.Width		= (float) width;

					chartRay.EndBar			= CurrentBar - endBar;
					chartRay.EndValue		= endY;
					chartRay.Bar			= CurrentBar - startBar;
					chartRay.Value			= startY;
				}
			}
		}
		
		/// <summary>
		/// Passes autoScale true, no fill and opacity 0, so the fill alpha is 0.
		/// </summary>
		public void DrawRectangle(string tag, int startBar, double startY, int endBar, double endY, Color color)
		{
			DrawRectangle(tag, true, startBar, startY, endBar, endY, color, Color.Empty, 0);
		}
		
		/// <summary>
		/// Same bar checks and opacity mapping as DrawEllipse, with autoScale accepted but not
		/// read; opacity 5 gives 255 * 5 / 10 = 127.
		/// </summary>
		public void DrawRectangle(string tag, bool autoScale, int startBar, double startY, int endBar, double endY, Color color, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (startBar < 0)
					throw new Exception(GetType().Name + ".DrawRectangle: startBar must be greater/equal 0 but was " + startBar);
				if (startBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawRectangle: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + startBar + ".");
				if (endBar < 0)
					throw new Exception(GetType().Name + ".DrawRectangle: endBar must be greater/equal 0 but was " + endBar);
				if (endBar >= this.Count)
					throw new Exception(GetType().Name + ".DrawRectangle: endBar out of valid range 0 through " + (this.Count - 1) + ", was " + endBar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartRectangle))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartRectangle(DrawOnPricePanel ? 0 : panel, new Pen(color), CurrentBar - startBar, startY, CurrentBar - endBar, endY, backColor, Math.Min(255, Math.Max(0, 255 * opacity / 10)));
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartRectangle	chartRect	= (ChartRectangle) chartObject;

					chartRect.Alpha				= Math.Min(255, Math.Max(0, 255 * opacity / 10));
					chartRect.BackColor			= backColor;
					chartRect.EndBar			= CurrentBar - endBar;
					chartRect.EndValue			= endY;
					chartRect.Bar				= CurrentBar - startBar;
					chartRect.Value				= startY;
				}
			}
		}
		
		/// <summary>
		/// Same flow as DrawArrowDown, for a ChartSquare.
		/// </summary>
		public void DrawSquare(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawSquare: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawSquare: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartSquare))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartSquare(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartSquare	square	= (ChartSquare) chartObject;

					square.Color		= color;
					square.Bar			= CurrentBar - bar;
					square.Value		= y;
				}
			}
		}
		
		public void DrawTextFixed(string tag, string text, TextPosition textPosition)
		{	
		}
		
		public void DrawTextFixed(string tag, string text, TextPosition textPosition, Color textColor, Font font, Color outlineColor, Color backColor, int opacity)
		{
		}

		/// <summary>
		/// Leaves the font unset, centers the text and uses no outline or back color, with opacity
		/// 0.
		/// </summary>
		public void DrawText(string tag, string text, int bar, double y, Color textColor)
		{
			DrawText(tag, text, bar, y, textColor, null, StringAlignment.Center, Color.Empty, Color.Empty, 0);
		}

		/// <summary>
		/// Checks and positions its bar like the single-point shapes. Text and position go in
		/// through the create or update branch; the shared settings below are then applied in both
		/// cases.
		/// </summary>
		public void DrawText(string tag, string text, int bar, double y, Color textColor, Font font, StringAlignment alignment, Color outlineColor, Color backColor, int opacity)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawText: startBar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawText: startBar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				
				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartText))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartText(DrawOnPricePanel ? 0 : panel, text, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartText	chartText		= (ChartText) chartObject;

					chartText.Bar				= CurrentBar - bar;
					chartText.Text				= text;
					chartText.Value				= y;
				}

				// Runs after both branches, so alignment, alpha and color apply to new and reused
				// text alike; the alpha uses the same 0 to 10 mapping as DrawEllipse.
				ChartText chartTextCommon		= (ChartText) chartObject;
				chartTextCommon.Alignment		= alignment;
				chartTextCommon.Alpha			= Math.Min(255, Math.Max(0, 255 * opacity / 10));
				chartTextCommon.Color			= textColor;

				// A null font, or Color.Empty for outline or back color, leaves the value the
				// object already has.
				if (font != null)
					chartTextCommon.Font		= font;

				if (outlineColor != Color.Empty)
					chartTextCommon.Pen.Color	= outlineColor;

				if (backColor != Color.Empty)
					chartTextCommon.BackColor	= backColor;
			}
		}
		
		/// <summary>
		/// Same flow as DrawArrowDown, for a ChartTriangleDown.
		/// </summary>
		public void DrawTriangleDown(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawTriangleDown: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawTriangleDown: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");

				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartTriangleDown))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartTriangleDown(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartTriangleDown triangleDown	= (ChartTriangleDown) chartObject;

					triangleDown.Color				= color;
					triangleDown.Bar				= CurrentBar - bar;
					triangleDown.Value				= y;
				}
			}
		}
		
		/// <summary>
		/// Same flow as DrawArrowDown, for a ChartTriangleUp.
		/// </summary>
		public void DrawTriangleUp(string tag, int bar, double y, Color color)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawTriangleUp: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawTriangleUp: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");

				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartTriangleUp))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartTriangleUp(DrawOnPricePanel ? 0 : panel, color, CurrentBar - bar, y);
					}
					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);

					chartObject.Persist = false;
				}
				else
				{
					ChartTriangleUp triangleUp	= (ChartTriangleUp) chartObject;

					triangleUp.Color			= color;
					triangleUp.Bar				= CurrentBar - bar;
					triangleUp.Value			= y;
				}
			}
		}

		/// <summary>
		/// Uses a solid line with width 1.
		/// </summary>
		public void DrawVerticalLine(string tag, int bar, Color color)
		{
			DrawVerticalLine(tag, bar, color, DashStyle.Solid, 1);
		}
		
		/// <summary>
		/// Checks bar and width; the only position stored is the bar, as CurrentBar - bar.
		/// </summary>
		public void DrawVerticalLine(string tag, int bar, Color color, DashStyle dashStyle, int width)
		{
			if (chartControl != null)
			{
				if (bar < 0)
					throw new Exception(GetType().Name + ".DrawVerticalLine: bar must be greater/equal 0 but was " + bar);
				if (bar >= this.Count)
					throw new Exception(GetType().Name + ".DrawVerticalLine: bar out of valid range 0 through " + (this.Count - 1) + ", was " + bar + ".");
				if (width <= 0)
					throw new Exception(GetType().Name + ".DrawVerticalLine: width must be greater than 0 but was " + width);

				ChartObject chartObject = (ChartObject) nuHashTable[tag];

				if (chartObject != null && !(chartObject is ChartVerticalLine))
				{
					nuHashTable.Remove(tag);
					chartControl.ChartObjects.Remove(chartObject);
					chartObject = null;
				}

				if (chartObject == null)
				{
					if(chartObject == null)
					{
						chartObject = new ChartVerticalLine(DrawOnPricePanel ? 0 : panel, new Pen(color, (float) width), CurrentBar - bar);
					}
					ChartVerticalLine chartVerticalLine = (ChartVerticalLine) chartObject;
					chartVerticalLine.Pen.DashStyle = dashStyle;

					chartControl.ChartObjects.Add(chartObject);
					nuHashTable.Add(tag, chartObject);
					
					chartObject.Persist = false;
				}
				else
				{
					ChartVerticalLine	chartVerticalLine	= (ChartVerticalLine) chartObject;

					chartVerticalLine.Pen.Color				= color;
					chartVerticalLine.Pen.DashStyle			= dashStyle;
					chartVerticalLine.Pen.Width				= (float) width;
					chartVerticalLine.Bar					= CurrentBar - bar;
				}
			}
		}

		protected void ChangeOrder(IOrder iOrder, int quantity, double limitPrice, double stopPrice)
		{
		}

		protected IOrder SubmitOrder(int barsInProgressIndex, OrderAction orderAction, OrderType orderType, int quantity, double limitPrice, double stopPrice, string ocoId, string signalName)
		{
			return null;
		}

		protected IOrder EnterLong()
		{
			return null;
		}
		
		protected IOrder EnterLong(int quantity)
		{
			return null;
		}
		
		protected IOrder EnterLong(string signalName)
		{
			return null;
		}

		protected IOrder EnterLong(int quantity, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongLimit(double limitPrice)
		{
			return null;
		}

		protected IOrder EnterLongLimit(double limitPrice, string signalName)
		{
			return null;
		}
		
		protected IOrder EnterLongLimit(int quantity, double limitPrice)
		{
			return null;
		}
		
		protected IOrder EnterLongLimit(int quantity, double limitPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongStop(double stopPrice)
		{
			return null;
		}

		protected IOrder EnterLongStop(double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongStop(int quantity, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterLongStop(int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongStopLimit(double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterLongStopLimit(double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongStopLimit(int quantity, double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterLongStopLimit(int quantity, double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterLongStopLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShort()
		{
			return null;
		}

		protected IOrder EnterShort(int quantity)
		{
			return null;
		}

		protected IOrder EnterShort(string signalName)
		{
			return null;
		}

		protected IOrder EnterShort(int quantity, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortLimit(double limitPrice)
		{
			return null;
		}

		protected IOrder EnterShortLimit(double limitPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortLimit(int quantity, double limitPrice)
		{
			return null;
		}

		protected IOrder EnterShortLimit(int quantity, double limitPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortStop(double stopPrice)
		{
			return null;
		}

		protected IOrder EnterShortStop(double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortStop(int quantity, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterShortStop(int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		public IOrder EnterLong(int barsInProgressIndex, int quantity, string signalName)
		{
			return null;
		}

		public IOrder EnterShort(int barsInProgressIndex, int quantity, string signalName)
		{
			return null;
		}

		public IOrder EnterLongStop(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		public IOrder EnterShortStop(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		public IOrder EnterLongLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		public IOrder EnterShortLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName)
		{
			return null;
		}

		public IOrder ExitLong(int barsInProgressIndex, int quantity, string signalName, string fromEntrySignal)
		{
			return null;
		}

		public IOrder ExitShort(int barsInProgressIndex, int quantity, string signalName, string fromEntrySignal)
		{
			return null;
		}

		public IOrder ExitLongStop(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		public IOrder ExitShortStop(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder EnterShortStopLimit(double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterShortStopLimit(double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortStopLimit(int quantity, double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder EnterShortStopLimit(int quantity, double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder EnterShortStopLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, double stopPrice, string signalName)
		{
			return null;
		}

		protected IOrder ExitLong()
		{
			return null;
		}

		protected IOrder ExitLong(int quantity)
		{
			return null;
		}

		protected IOrder ExitLong(string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLong(string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLong(int quantity, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongLimit(double limitPrice)
		{
			return null;
		}

		protected IOrder ExitLongLimit(double limitPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongLimit(int quantity, double limitPrice)
		{
			return null;
		}

		protected IOrder ExitLongLimit(double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongLimit(int quantity, double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStop(double stopPrice)
		{
			return null;
		}

		protected IOrder ExitLongStop(double stopPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStop(int quantity, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitLongStop(double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStop(int quantity, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(double limitPrice, double stopPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(int quantity, double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(int quantity, double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitLongStopLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShort()
		{
			return null;
		}

		protected IOrder ExitShort(int quantity)
		{
			return null;
		}

		protected IOrder ExitShort(string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShort(string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShort(int quantity, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortLimit(double limitPrice)
		{
			return null;
		}

		protected IOrder ExitShortLimit(double limitPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortLimit(int quantity, double limitPrice)
		{
			return null;
		}

		protected IOrder ExitShortLimit(double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortLimit(int quantity, double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStop(double stopPrice)
		{
			return null;
		}

		protected IOrder ExitShortStop(double stopPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStop(int quantity, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitShortStop(double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStop(int quantity, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(double limitPrice, double stopPrice, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(int quantity, double limitPrice, double stopPrice)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(int quantity, double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		protected IOrder ExitShortStopLimit(int barsInProgressIndex, bool liveUntilCancelled, int quantity, double limitPrice, double stopPrice, string signalName, string fromEntrySignal)
		{
			return null;
		}

		public bool Falling(IDataSeries series)
		{
			return false;
		}

		public string[] GetAsmStrategyEntryOrderStatus(string orderId)
		{
			return null;
		}

		public MarketPosition GetAsmStrategyMarketPosition(string asmStrategyId)
		{
			return MarketPosition.Flat;
		}

		public double GetAsmStrategyPositionAveragePrice(string asmStrategyId)
		{
			return 0;
		}

		public int GetAsmStrategyPositionQuantity(string asmStrategyId)
		{
			return 0;
		}

		public double GetAsmStrategyRealizedProfitLoss(string asmStrategyId)
		{
			return 0;
		}

		public string[,] GetAsmStrategyStopTargetOrderStatus(string orderName, string asmStrategyId)
		{
			return null;
		}

		public string GetAsmStrategyUniqueId()
		{
			return null;
		}

		public double GetAsmStrategyUnrealizedProfitLoss(string asmStrategyId)
		{
			return 0;
		}

		public bool CrossAbove(IDataSeries series1, double series2, int lookBackPeriod)
		{
			return false;
		}
		
		public bool CrossBelow(IDataSeries series1, double series2, int lookBackPeriod)
		{
			return false;
		}

		/// <summary>
		/// Only a look-back of 1 is handled; any other period throws. The result is true when
		/// series1 is at or below series2 at index 1 and strictly above it at index 0. For example,
		/// series1 at 3 then 5 against series2 at 4 and 4 gives true. CurrentBar &gt; 0 is tested
		/// first, so on bar 0 the result is false and index 1 is never read.
		/// </summary>
		public bool CrossAbove(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			if(lookBackPeriod!=1)
				throw new Exception("Not supported");
			return (CurrentBar>0 && (series1[0] > series2[0] && series1[1] <= series2[1]));
		}

		/// <summary>
		/// Mirror of CrossAbove: series1 at or above series2 at index 1 and strictly below it at
		/// index 0, with the same look-back rule and the same bar-0 guard.
		/// </summary>
		public bool CrossBelow(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			if(lookBackPeriod!=1)
				throw new Exception("Not supported");
			return (CurrentBar>0 && (series1[0] < series2[0] && series1[1] >= series2[1]));
		}

		protected virtual void OnExecutionUpdate(ExecutionUpdateEventArgs e)
		{
		}

		protected virtual void OnOrderStatus(OrderStatusEventArgs e)
		{
		}

		protected virtual void OnOrderTrace(DateTime timestamp, string message)
		{
		}

		protected virtual void OnMarketData(MarketDataEventArgs e)
		{
		}

		/// <summary>
		/// Runs OnBarUpdate() for every bar up to the last loaded bar that has not been processed yet.
		/// </summary>
		public void Update()
		{
			// Processes up to the last loaded bar. With no bars loaded the index is -1 and
			// UpdateToBar() throws.
			UpdateToBar(Bars.Count - 1);
		}

		/// <summary>
		/// Runs OnBarUpdate() for each bar after lastIndexProcessed, up to idx or up to CurrentBar
		/// if that is further. Example: with lastIndexProcessed 4, CurrentBar 5 and idx 7 it
		/// processes bars 5, 6 and 7. A second call with idx 7, or with idx 2, does nothing,
		/// because the loop would start at 8.
		/// </summary>
		internal void UpdateToBar(int idx)
		{
			if (idx < 0 || idx >= Count)
				throw new Exception("IndicatorSeries.Update: index out of range 0 - " + (Count - 1));

			// Taking the larger value keeps bars that the input has already been moved to from
			// being left out when idx lags behind.
			int lastBar = Math.Max(idx, CurrentBar);
			for (int i = lastIndexProcessed + 1; i <= lastBar; i++)
			{
				// Moves the input first, so OnBarUpdate() sees this bar as CurrentBar.
				SetCurrentBar(i);

				if (!suppressBarUpdate)
					OnBarUpdate();

				// Recorded even when OnBarUpdate() was suppressed. An exception from OnBarUpdate()
				// skips this line, so the failing bar is tried again on the next call.
				lastIndexProcessed = i;
			}
		}

		public IndicatorBase[] Indicators
		{
			get { return null; }
		}

		protected virtual void OnTermination()
		{
		}

		protected void VendorLicense(string vendorName, string module, string url, string email)
		{
		}

		/// <summary>
		/// The constructor sets this to the runtime type name; Browsable(false) hides it from the
		/// property grid.
		/// </summary>
		[Browsable(false)]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		protected int GetQuantity()
		{
			return 0;
		}
		
		protected int GetQuantity(int quantity)
		{
			return 0;
		}

		private bool ShouldInitUpdateManager(DateTime time)
		{
			return true;
		}
		
		public void Log(string message, LogLevel logLevel)
		{
		}
				
		public void PlaySound(string fileName)
		{
		}

		public void RemoveDrawObject(string tag)
		{
		}
		
		public void RemoveDrawObjects()
		{
		}

		public void ResetAlert(string id)
		{
		}
		
		public void ResetAlerts()
		{
		}

		public bool Rising(IDataSeries series)
		{
			return false;
		}
		
		private void RunOnce()
		{
		}
		
		public void RunBackTest(Bars[] bars)
		{
		}

		public void RunOptimizer()
		{
		}

		public void SendMail(string from, string to, string subject, string text)
		{
		}
		
		protected void SetProfitTarget(double currency)
		{
		}
		
		protected void SetProfitTarget(CalculationMode mode, double value)
		{
		}
		
		protected void SetProfitTarget(string fromEntrySignal, CalculationMode mode, double value)
		{
		}
		
		protected void SetStopLoss(double currency)
		{
		}

		protected void SetStopLoss(CalculationMode mode, double value)
		{
		}

		protected void SetStopLoss(double currency, bool simulated)
		{
		}

		protected void SetStopLoss(string fromEntrySignal, CalculationMode mode, double value, bool simulated)
		{
		}

		protected void SetTrailStop(double currency)
		{
		}
		
		protected void SetTrailStop(CalculationMode mode, double value)
		{
		}
		
		protected void SetTrailStop(double currency, bool simulated)
		{
		}

		protected void SetTrailStop(string fromEntrySignal, CalculationMode mode, double value, bool simulated)
		{
		}

		public virtual void SetUp()
		{
		}
		
		public int ToDay(DateTime time)
		{
			return 0;
		}

		public int ToDay(int year, int month, int day)
		{
			return 0;
		}
		
		public int ToTime(DateTime time)
		{
			return 0;
		}

		public int ToTime(int hour, int minute, int second)
		{
			return 0;
		}

		public bool AtmStrategyCreate(OrderAction action, OrderType orderType, double limitPrice, double stopPrice,
			TimeInForce timeInForce, string orderId, string strategyTemplateName, string atmStrategyId)
		{
			return false;
		}

		public bool AtmStrategyClose(string atmStrategyId)
		{
			return false;
		}
		
		public bool AtmStrategyChangeStopTarget(double limitPrice, double stopPrice, string orderName, string atmStrategyId)
		{
			return false;
		}

		public bool AtmStrategyChangeEntryOrder(double limitPrice, double stopPrice, string orderId)
		{
			return false;
		}
		
		public bool AtmStrategyCancelEntryOrder(string orderId)
		{
			return false;
		}
		
		public string GetAtmStrategyUniqueId()
		{
			return null;
		}

		public string[] GetAtmStrategyEntryOrderStatus(string orderId)
		{
			return null;
		}

		public MarketPosition GetAtmStrategyMarketPosition(string atmStrategyId)
		{
			return MarketPosition.Long;
		}
		
		public double GetAtmStrategyPositionAveragePrice(string atmStrategyId)
		{
			return 0;
		}

		public int GetAtmStrategyPositionQuantity(string atmStrategyId)
		{
			return 0;
		}

		public double GetAtmStrategyRealizedProfitLoss(string atmStrategyId)
		{
			return 0;
		}
		
		public string[,] GetAtmStrategyStopTargetOrderStatus(string orderName, string atmStrategyId)
		{
			return null;
		}

		public double GetAtmStrategyUnrealizedProfitLoss(string atmStrategyId)
		{
			return 0;
		}
		
		/// <summary>
		/// Finds the Bars behind whatever the input wraps, checking types in the same order as
		/// CurrentBar and SetCurrentBar.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public Bars Bars
		{
			// Returns null when there is no input series, or when a DataSeries has no owning
			// indicator; a series of any other type throws.
			get
			{
				if (input == null || input.DataSeries == null)
					return null;

				if (input.DataSeries is Bars)
					return (Bars) input.DataSeries;

				if (input.DataSeries is DataSeries)
				{
					if(((DataSeries)input.DataSeries).Indicator!=null)
						return ((DataSeries) input.DataSeries).Indicator.Bars;
					else
						return null;
				}

				if (input.DataSeries is PriceSeries)
					return ((PriceSeries) input.DataSeries).Bars;

				if (input.DataSeries is VolumeSeries)
					return ((VolumeSeries) input.DataSeries).Bars;

				if (input.DataSeries is IndicatorBase)
					return ((IndicatorBase) input.DataSeries).Bars;

				throw new Exception("IndicatorBase.get_Bars: Unexpected 'DataSeries' type: " + this.input.ToString());
			}
			set
			{
				// Writes the input's series directly, not through the Input setter. So the price
				// helpers, Volume, Time, the Bar event handler and Initialize() are not touched by
				// this path.
				input.DataSeries = value;
			}
		}
		
		/// <summary>
		/// Reads and writes barsBack, which defaults to 20.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public int BarsRequired
		{
			get { return barsBack; }
			set { barsBack = value; }
		}
		
		[NinjaTrader.Gui.Design.VisualizationOnly]
		[NinjaTrader.Gui.Design.DisplayName("Calculate on bar close")]
		[Description("When false, indicators values are calculated on any incoming tick. Else, only as a bar closes.")]
		[Category("General")]
		public bool CalculateOnBarClose
		{
			set	{ calculateOnBarClose = value; }
			get	{ return calculateOnBarClose; }
		}
		
		/// <summary>
		/// Read-only view of the chartControl field, which decides whether the Draw methods do
		/// anything.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public ChartControl ChartControl
		{
			get { return chartControl; }
		}
		
		[XmlIgnore]
		[Browsable(false)]
		public int ZOrder
		{
			set	{ }
			get	{ return 0; }
		}

		/// <summary>
		/// Helper that the Input setter points at the input series; GetCurrentBid() and
		/// GetCurrentAsk() read its index 0.
		/// </summary>
		protected IDataSeries Close
		{
			get	{ return(dhClose); }
		}

		/// <summary>
		/// Length of the input helper; the Draw methods and UpdateToBar() check bar indexes against
		/// it.
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public int Count
		{
			get	{ return input.Count; }
		}
		
		/// <summary>
		/// Current bar of the wrapped series. It is -1 when there is no series, or when a
		/// DataSeries has no indicator. The Draw methods use it to turn bars-ago into absolute
		/// indexes, and CrossAbove and CrossBelow use it for their bar-0 guard.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public int CurrentBar
		{
			get
			{
				// Reads input without a null check, relying on the constructor having assigned it.
				if (input.DataSeries == null)
					return -1;

				if (input.DataSeries is Bars)
					return ((Bars) input.DataSeries).CurrentBar;

				if (input.DataSeries is DataSeries)
					return ((DataSeries) input.DataSeries).Indicator != null ? ((DataSeries) input.DataSeries).Indicator.CurrentBar : -1;

				if (input.DataSeries is PriceSeries)
					return ((PriceSeries) input.DataSeries).CurrentBarIndex;

				if (input.DataSeries is VolumeSeries)
					return ((VolumeSeries) input.DataSeries).CurrentBarIndex;

				if (input.DataSeries is IndicatorBase)
					return ((IndicatorBase) input.DataSeries).CurrentBar;

				throw new Exception("IndicatorBase.get_CurrentBar: Unexpected 'DataSeries' type: " + this.input.ToString());
			}
		}

		/// <summary>
		/// The getter returns false and the setter discards its value, so the Draw methods put new
		/// objects on panel rather than on 0.
		/// </summary>
		[Browsable(false)]
		public bool DrawOnPricePanel
		{
			set	{ }
			get	{ return false; }
		}

		/// <summary>
		/// Builds a new one-element array around Input on every read.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public IDataSeries[] Inputs
		{
			get	{ return new IDataSeries[]{Input};}
		}

		/// <summary>
		/// Binds a new input series and rewires everything that reads it: the helpers, the Bar
		/// event handler and, while managesOwnUpdate is false, Initialize().
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public virtual IDataSeries Input
		{
			get	{ return(input); }
			set
			{
				// The handler is removed from the old Bars before the input changes. When the same
				// Bars is kept, the -= here and the += below leave a single subscription.
				if (Bars != null)
					Bars.Bar -= new BarUpdateEventHandler(bars_Bar);
			
				// A helper replaces input outright; any other series is stored inside the existing
				// helper, which is why input must already be non-null.
				if (value is VolumeHelper || value is DataSeriesHelper)
				{
					input = (DataSeriesHelper) value;
				}
				else
				{
					input.DataSeries = value;
				}
			
				IDataSeries dataSeries = input.DataSeries;
				this.dhTypical.DataSeries = dataSeries;
				this.dhOpen.DataSeries = dataSeries;
				this.dhMedian.DataSeries = dataSeries;
				this.dhLow.DataSeries = dataSeries;
				this.dhHigh.DataSeries = dataSeries;
				this.dhClose.DataSeries = dataSeries;
				// Volume and Time need a Bars: for a DataSeries, PriceSeries or indicator input,
				// the volume helper gets null and dhTime becomes null.
				this.dhVolume.DataSeries = this.input.DataSeries is Bars ? (Bars)this.input.DataSeries : null;
				this.dhTime = this.input.DataSeries is Bars ? ((Bars) this.input.DataSeries).Time : null;			
				
				// Bars is read again after the change, so the handler goes onto the new Bars.
				if (Bars != null)
					Bars.Bar += new BarUpdateEventHandler(bars_Bar);
		
				// Runs Initialize() only on an assignment made while managesOwnUpdate is false;
				// later assignments just rebind the series.
				if (!managesOwnUpdate)
				{
					this.managesOwnUpdate = true;
					// Initialize might of course be overriden here in user
					// code, so we can't suppose this has ran unless we check it.
					Initialize();
					this.InInitialize = false;
				}
			}
		}

		protected IDataSeries Low
		{
			get	{ return(dhLow); }
		}

		protected IDataSeries High
		{
			get	{ return(dhHigh); }
		}

		protected IDataSeries Open
		{
			get	{ return(dhOpen); }
		}

		protected IList<IDataSeries> Opens
		{
			get	{ return null; }
		}

		protected IList<IDataSeries> Closes
		{
			get	{ return null; }
		}

		protected IList<IDataSeries> Highs
		{
			get	{ return null; }
		}

		protected IList<IDataSeries> Lows
		{
			get	{ return null; }
		}

		protected IList<IDataSeries> Volumes
		{
			get	{ return null; }
		}

		/// <summary>
		/// Null unless the input is a Bars.
		/// </summary>
		protected ITimeSeries Time
		{
			get	{ return(dhTime); }
		}
		
		protected IDataSeries Typical
		{
			get	{ return(dhTypical); }
		}

		public IDataSeries Median
		{
			get	{ return(dhMedian); }
		}

		/// <summary>
		/// Plain flag backed by historical; neither Run() nor UpdateToBar() changes it.
		/// </summary>
		public bool Historical
		{
			set { historical = value; }
			get { return historical; }
		}
		
		/// <summary>
		/// Helper whose series is the input Bars, or null when the input is another kind of series.
		/// </summary>
		protected IDataSeries Volume
		{
			get	{ return(dhVolume); }
		}

		protected virtual void OnOrderUpdate(IOrder order)
		{
		}

		public int[] CurrentBarArray
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Goes through the resolved Bars, so it throws NullReferenceException when Bars is null,
		/// for example for a DataSeries without an indicator.
		/// </summary>
		public Instrument Instrument
		{
			get
			{
				return Bars.Instrument;
			}
		}

		protected virtual void OnExecution(IExecution execution)
		{
		}
		
		protected void CancelOrder(IOrder order)
		{
		}
		
		public void ClearOutputWindow()
		{
		}
		
		/// <summary>
		/// Returns one tick below Close[0]: a close of 100.00 with TickSize 0.25 gives 99.75.
		/// </summary>
		public double GetCurrentBid()
		{
			return Close[0] - TickSize;
		}

		/// <summary>
		/// Returns Close[0] unchanged, so ask minus bid equals TickSize; with a close of 100.00 and
		/// TickSize 0.25 that is 100.00 against 99.75.
		/// </summary>
		public double GetCurrentAsk()
		{
			return Close[0]; 
		}

		protected virtual void OnPositionUpdate(IPosition position)
		{
		}

		public void TriggerCustomEvent(CustomEvent customEvent, int barsInProgress, object state)
		{
		}
		#endregion
	}
}
