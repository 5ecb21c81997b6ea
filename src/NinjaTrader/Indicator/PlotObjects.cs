/*
 * Keeps a tag-keyed set of chart drawings for an indicator and paints them with GDI+: lines,
 * curves, rectangles, ellipses, texts and markers. Each Add method turns a bars-ago offset into an
 * absolute bar through ToBars, which counts back from the bar last set by SetBar, and then passes
 * the new object to RegisterObject. RegisterObject replaces any object with the same tag and keeps
 * entry markers sorted by bar. Before scaling or painting, AdjustMarkers recomputes the stacking
 * of entry markers that share a bar and side. GetMinMaxValues then widens the price range with the
 * visible objects, and Plot renders the visible ones clipped to the full chart or the bars area.
 * Objects convert bars and prices to pixels through their Owner, which asks the IBarMapper.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
	///<summary>
	/// Holds the plot objects of an indicator and draws them onto the chart.
	///</summary>
	public class PlotObjects
	{
		/// <summary>
		/// Source of bar-to-pixel and price-to-pixel conversion and of the painted bar range;
		/// AttachIndicator replaces it.
		/// </summary>
		internal IBarMapper BarMapper;
		private bool isTracking;
		/// <summary>
		/// Cleared by SetBar on each new bar while tracking.
		/// </summary>
		internal IEnumerator<string> KeyEnumerator;
		/// <summary>
		/// Null until IsTracking is first set true. It collects objects replaced or removed while
		/// uncommitted, objects committed through CommitObject, and every object on ClearObjects.
		/// </summary>
		internal List<PlotObject> ChangedObjects;
		/// <summary>
		/// Created together with ChangedObjects the first time tracking is switched on.
		/// </summary>
		internal Dictionary<long, PlotObject> ObjectsById;
		internal Dictionary<long, long> BarIdMap;
		internal ChartControl Chart;

		internal bool IsTracking
		{
			get
			{
				return isTracking;
			}
			set
			{
				isTracking = value;
				// The tracking collections are created once and only when still null. Switching
				// tracking off keeps them, and switching it on again does not empty them. Every
				// write to ChangedObjects checks isTracking first, so the list exists there.
				if (isTracking && ChangedObjects == null)
				{
					ChangedObjects = new List<PlotObject>();
					ObjectsById = new Dictionary<long, PlotObject>();
					BarIdMap = new Dictionary<long, long>();
				}
			}
		}

		/// <summary>
		/// Stays -1 until SetBar is called.
		/// </summary>
		public int CurrentBar
		{
			get
			{
				return currentBar;
			}
		}

		/// <summary>
		/// Sets the bar that ToBars and the ENTRY/EXIT tags are relative to, so call it before the
		/// Add methods for each bar. While tracking, it also rewinds BarCursor to 0 and drops
		/// KeyEnumerator.
		/// </summary>
		internal void SetBar(int bar)
		{
			currentBar = bar;
			if (isTracking)
			{
				BarCursor = 0;
				KeyEnumerator = null;
			}
		}

		/// <summary>
		/// Master collection holding one object per tag; registering a second object with the same
		/// tag replaces the first.
		/// </summary>
		internal Dictionary<string, PlotObject> ObjectsByTag = new Dictionary<string, PlotObject>();
		/// <summary>
		/// Holds only EntryMarkerObject instances, sorted by StartBar ascending, with equal bars
		/// kept in registration order; AdjustMarkers stacks over this list.
		/// </summary>
		private List<PlotObject> orderedMarkers = new List<PlotObject>();
		/// <summary>
		/// Set whenever an entry marker is registered and cleared by AdjustMarkers; it starts true
		/// so the first pass always runs.
		/// </summary>
		private bool markersDirty = true;
		private int currentBar = -1;
		/// <summary>
		/// Markers whose label was drawn during the current Plot pass. MarkerObject.DoPlot checks
		/// it to move overlapping labels apart.
		/// </summary>
		internal List<MarkerObject> PlacedMarkers = new List<MarkerObject>();
		/// <summary>
		/// Starts at -1; SetBar resets it to 0 while tracking.
		/// </summary>
		internal int BarCursor = -1;

		internal PlotObjects(Indicator ind, ChartControl chartControl)
		{
			BarMapper = new IndicatorBarMapper(ind);
			Chart = chartControl;
		}

		/// <summary>
		/// Rebinds the mapper and chart to another indicator; registered objects are kept.
		/// </summary>
		internal void AttachIndicator(Indicator ind, ChartControl chartControl)
		{
			BarMapper = new IndicatorBarMapper(ind);
			Chart = chartControl;
		}

		/// <summary>
		/// Accepts any IBarMapper, so bar numbers can be translated differently from the
		/// indicator's own bars.
		/// </summary>
		internal PlotObjects(IBarMapper barInfo, ChartControl chartControl)
		{
			BarMapper = barInfo;
			Chart = chartControl;
		}

		///<summary>
		/// Removes all plot objects whose tag starts with the passed prefix.
		///</summary>
		internal void RemoveByPrefix(string prefix)
		{
			// Matching tags are gathered first because removing from ObjectsByTag while
			// enumerating its Keys would throw.
			List<string> tags = new List<string>();
			foreach (string tag in ObjectsByTag.Keys)
			{
				if (tag.StartsWith(prefix))
					tags.Add(tag);
			}
			foreach (string tag in tags)
			{
				RemoveByTag(tag);
			}
		}

		///<summary>
		/// Removes all plot objects.
		///</summary>
		internal void ClearObjects()
		{
			// Unlike RemoveByTag, this records every object, committed or not.
			if (isTracking)
				ChangedObjects.AddRange(ObjectsByTag.Values);
			ObjectsByTag.Clear();
			orderedMarkers.Clear();
		}

		///<summary>
		/// Removes a plot object using the tag.
		///</summary>
		internal void RemoveByTag(string tag)
		{
			// An unknown tag is ignored. Only uncommitted objects are recorded as changed, and the
			// object is also dropped from the entry-marker order.
			if (ObjectsByTag.ContainsKey(tag))
			{
				PlotObject po = ObjectsByTag[tag];

				ObjectsByTag.Remove(tag);
				orderedMarkers.Remove(po);

				if (isTracking && !po.IsCommitted)
					ChangedObjects.Add(po);
			}
		}

		///<summary>
		/// Gets the object with the passed tag.
		///</summary>
		internal PlotObject GetByTag(string tag)
		{
			// Returns null rather than throwing for an unknown tag.
			if (ObjectsByTag.ContainsKey(tag))
				return ObjectsByTag[tag];
			return null;
		}

		///<summary>
		/// Converts a bars ago index to an absolute index.
		///</summary>
		///<param name="barsAgo">The bars ago index.</param>
		///<returns>An absolute index.</returns>
		internal virtual int ToBars(int barsAgo)
		{
			// Int32.MaxValue passes through unchanged. GetXPos maps it to the canvas right edge,
			// and Plot always draws objects that start there. Otherwise, with currentBar 100,
			// barsAgo 3 gives bar 97 and barsAgo -2 gives bar 102.
			if (barsAgo == Int32.MaxValue)
			{
				return barsAgo;
			}
			else
			{
				return currentBar - barsAgo;
			}
		}

		///<summary>
		///Draws a solid line of width 1.
		///</summary>
		internal LineObject AddLine(string tag, int startBars, double startY, int endBars, double endY, Color color)
		{
			// Uses a solid one-pixel pen in the given color.
			return AddStyledLine(tag, startBars, startY, endBars, endY, color, DashStyle.Solid, 1.0);
		}

		internal LineObject AddLine(string tag, int startBars, double startY, int endBars, double endY, Pen pen)
		{
			// Copies color, dash style and width from the pen; the pen object itself is not kept.
			return AddStyledLine(tag, startBars, startY, endBars, endY, pen.Color, pen.DashStyle, pen.Width);
		}

		///<summary>
		///Draws a line.
		///</summary>
		internal LineObject AddStyledLine(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, double lineWidth)
		{
			// Both ends are converted with the same current bar, so they share one reference
			// point.
			LineObject l = new LineObject(tag, ToBars(startBars), startY, ToBars(endBars), endY, color, dashStyle, lineWidth);
			RegisterObject(l);
			return l;
		}

		///<summary>
		///Draws a curve.
		///</summary>
		internal CurveObject AddCurve(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, double lineWidth)
		{
			CurveObject l = new CurveObject(tag, ToBars(startBars), startY, ToBars(endBars), endY, color, dashStyle, lineWidth);
			RegisterObject(l);
			return l;
		}

		///<summary>
		///Draws a rectangle without fill.
		///</summary>
		internal RectangleObject AddRectangle(string tag, int startBars, double startY, int endBars, double endY, Color color)
		{
			// Color.Empty as fill makes FilledShapeObject.Create skip the brush, so only the
			// outline is drawn.
			return AddRectangle(tag, startBars, startY, endBars, endY, color, Color.Empty, 0);
		}

		///<summary>
		///Draws a rectangle.
		///</summary>
		internal RectangleObject AddRectangle(string tag, int startBars, double startY, int endBars, double endY, Color color, Color fillColor, double fillIntensity)
		{
			RectangleObject l = new RectangleObject(tag, ToBars(startBars), startY, ToBars(endBars), endY, color, fillColor, fillIntensity);
			RegisterObject(l);
			return l;
		}

		///<summary>
		///Draws an ellipse.
		///</summary>
		internal EllipseObject AddEllipse(string tag, int startBars, double startY, int endBars, double endY, Color color, Color fillColor, double fillIntensity)
		{
			EllipseObject l = new EllipseObject(tag, ToBars(startBars), startY, ToBars(endBars), endY, color, fillColor, fillIntensity);
			RegisterObject(l);
			return l;
		}

		///<summary>
		///Draws a centered 8pt text. Only the text color can be specified.
		///</summary>
		internal TextObject AddText(string tag, string text, int bars, double y, Color color)
		{
			// Passes Color.Empty for border and fill, so TextObject.DoPlot draws neither a box nor
			// a fill, only the text.
			return AddText(tag, text, bars, y, color, new Font("Ariel", 8), StringAlignment.Center, Color.Empty, Color.Empty, 0);
		}

		///<summary>
		///Draws a text to the chart.
		///</summary>
		internal TextObject AddText(string tag, string text, int bars, double y, Color textColor, Font font, StringAlignment alignment, Color color, Color fillColor, int fillIntensity)
		{
			TextObject textObject = new TextObject(tag, text, font, alignment, ToBars(bars), y, textColor, color, fillColor, fillIntensity);
			RegisterObject(textObject);
			return textObject;
		}

		///<summary>
		///Draws a fixed text to the chart, which doesn't move with the plot area.
		///</summary>
		///<remarks>
		///The X and Y coordinates are pixel distances from the border selected by the alignments.
		///</remarks>
		internal AlignedTextObject AddAlignedText(string tag, string text, int x, double y, Color textColor, Font font, StringAlignment alignment, StringAlignment xAlignment, StringAlignment yAlignment, Color color, Color fillColor, int fillIntensity)
		{
			// x and y are pixel offsets, not bars or a price. They are stored in StartBar and
			// StartPrice without ToBars, and TextX and TextY read them back.
			AlignedTextObject ft = new AlignedTextObject(tag, text, font, alignment, x, y, textColor, color, fillColor, fillIntensity);

			ft.HorizontalAlign = xAlignment;
			ft.VerticalAlign = yAlignment;
			// Also set on LabelVerticalAlign so that GetBoxTop places the box by the same vertical
			// alignment as TextY.
			ft.LabelVerticalAlign = yAlignment;

			RegisterObject(ft);
			return ft;
		}

		internal MarkerObject AddSquare(string tag, int bars, double y, Color color)
		{
			// Squares, diamonds and dots get no label and IsAbove false from their constructors.
			SquareMarkerObject square = new SquareMarkerObject(tag, ToBars(bars), y, color);
			RegisterObject(square);
			return square;
		}

		internal DiamondMarkerObject AddDiamond(string tag, int bars, double y, Color color)
		{
			DiamondMarkerObject diamond = new DiamondMarkerObject(tag, ToBars(bars), y, color);
			RegisterObject(diamond);
			return diamond;
		}

		internal DotMarkerObject AddDot(string tag, int bars, double y, Color color)
		{
			DotMarkerObject dot = new DotMarkerObject(tag, ToBars(bars), y, color);
			RegisterObject(dot);
			return dot;
		}

		internal MarkerObject AddTriangle(string tag, int bars, double y, Color color, string text, bool pointsUp)
		{
			// pointsUp is passed as both the direction and IsAbove, so the triangle sits on the
			// side it points from.
			MarkerObject triangle = new TriangleMarkerObject(tag, ToBars(bars), y, color, text, pointsUp);
			RegisterObject(triangle);
			return triangle;
		}

		///<summary>
		///Adds an entry marker, tagged by the current bar and the direction.
		///</summary>
		internal ArrowMarkerObject AddEntryMarker(string text, int bars, double price, bool isLong, double high, double low)
		{
			// The tag is built from currentBar, not from the shifted bar. A long entry on current
			// bar 250 gets "ENTRY:250L", and a second long entry on that bar replaces the first.
			return AddEntryMarkerWithTag("ENTRY:" + currentBar.ToString() + (isLong ? "L" : "S"), text, bars, price, isLong, high, low);
		}

		///<summary>
		///Adds an entry marker below the low of a long or above the high of a short, with a dot at the price.
		///</summary>
		internal ArrowMarkerObject AddEntryMarkerWithTag(string tag, string text, int bars, double price, bool isLong, double high, double low)
		{
			// A long is anchored at the low with IsAbove true, and a short at the high with
			// IsAbove false. The price is kept as DotPrice for the dot.
			ArrowMarkerObject ea = new EntryMarkerObject(tag, text, ToBars(bars), isLong ? low : high, price, isLong);
			RegisterObject(ea);
			return ea;
		}

		internal ArrowMarkerObject AddEntryMarkerColored(string tag, string text, int bars, double price, bool isLong, double high, double low, Color longColor, Color shortColor)
		{
			ArrowMarkerObject ea = new EntryMarkerObject(tag, text, ToBars(bars), isLong ? low : high, price, isLong);
			RegisterObject(ea);
			// Setting the color after registration still works because the pens and brushes are
			// built only on the first EnsureCreated.
			ea.PlotColor = isLong ? longColor : shortColor;
			return ea;
		}

		internal ArrowMarkerObject AddEntryMarkerSized(string tag, string text, int bars, double price, bool isLong, double high, double low, Color longColor, Color shortColor, int size)
		{
			ArrowMarkerObject ea = new EntryMarkerObject(tag, text, ToBars(bars), isLong ? low : high, price, isLong);
			RegisterObject(ea);
			ea.PlotColor = isLong ? longColor : shortColor;
			// Set before Create runs, so ArrowMarkerObject.Create derives BaseOffset and the
			// points from this size.
			ea.MarkerSize = size;
			return ea;
		}

		public void RemoveEntry()
		{
			// Removes the entries of both sides on the current bar.
			string EnterTag = "ENTRY:" + currentBar.ToString();
			// Relies on the same tag format as AddEntryMarker. Entries added with custom tags are
			// not removed.
			RemoveByTag(EnterTag + "L");
			RemoveByTag(EnterTag + "S");
		}

		///<summary>
		///Adds an exit marker, tagged by the current bar.
		///</summary>
		internal ArrowMarkerObject AddExitMarker(string text, int bars, double price, bool isLong, double high, double low)
		{
			// The tag has no side suffix, so each current bar holds one exit marker and a later
			// one replaces it.
			return AddExitMarkerWithTag("EXIT:" + currentBar.ToString(), text, bars, price, isLong, high, low);
		}

		///<summary>
		///Adds an exit marker above the high of a long or below the low of a short, with a dot at the price.
		///</summary>
		internal ArrowMarkerObject AddExitMarkerWithTag(string tag, string text, int bars, double price, bool isLong, double high, double low)
		{
			// Anchored at the high for a long and the low for a short, with IsAbove taken from
			// isLong.
			ArrowMarkerObject ea = new ExitMarkerObject(tag, text, ToBars(bars), isLong ? high : low, price, isLong);
			RegisterObject(ea);
			return ea;
		}

		/// <summary>
		/// The tag is checked, not the identity, so any object whose tag is registered counts.
		/// Objects start with IsCommitted true, so only those whose flag was cleared are recorded
		/// as changed.
		/// </summary>
		internal void CommitObject(PlotObject po)
		{
			if (ObjectsByTag.ContainsKey(po.Tag))
			{
				if (isTracking && !po.IsCommitted)
					ChangedObjects.Add(po);
				po.IsCommitted = true;
			}
		}

		internal void RegisterObject(PlotObject po)
		{
			// Owner must be set before rendering, since PixelX, PixelY, EndX and EndY all convert
			// through it.
			po.Owner = this;
			if (ObjectsByTag.ContainsKey(po.Tag))
			{
				PlotObject previous = ObjectsByTag[po.Tag];
				ObjectsByTag[po.Tag] = po;
				// Removing from orderedMarkers does nothing when the replaced object is not an
				// entry marker.
				orderedMarkers.Remove(previous);
				if (isTracking && !previous.IsCommitted)
					ChangedObjects.Add(previous);
			}
			else
			{
				ObjectsByTag.Add(po.Tag, po);
			}

			// Only entry markers are stacked; exit markers and the other markers are never added
			// to orderedMarkers.
			if (po is EntryMarkerObject)
			{
				markersDirty = true;
				// Fast path appends when the new bar is not before the last one. With bars [5, 8,
				// 8], a new 8 is appended. A new 6 is inserted after the 5, giving [5, 6, 8, 8],
				// and a new 3 finds no smaller bar and goes to index 0.
				if (orderedMarkers.Count == 0 || orderedMarkers[orderedMarkers.Count - 1].StartBar <= po.StartBar)
				{
					orderedMarkers.Add(po);
					return;
				}

				bool inserted = false;
				// Starts at Count - 2 because the last element was already checked above.
				for (int i = orderedMarkers.Count - 2; i >= 0; i--)
				{
					if (orderedMarkers[i].StartBar <= po.StartBar)
					{
						orderedMarkers.Insert(i + 1, po);
						inserted = true;
						break;
					}
				}
				if (!inserted)
					orderedMarkers.Insert(0, po);
			}
		}

		private int GetLastVisibleBar()
		{
			// Extends the last painted bar by the right margin measured in bars, rounded up.
			// LastBarPainted 500, BarMarginRight 25 and BarSpace 10 give 500 + ceil(2.5) = 503.
			return Chart.LastBarPainted + (int)Math.Ceiling((double)Chart.BarMarginRight / Chart.BarSpace);
		}

		///<summary>
		/// Stacks the entry markers that share a bar and a side.
		///</summary>
		public void AdjustMarkers()
		{
			// Each marker is reset to 0 and then compared with every earlier one. StackAfter
			// overwrites rather than adds, so the last earlier marker on the same bar and side
			// decides, and that one was already stacked. Three labelless long arrows of size 7 on
			// one bar have StackHeight 25 and get offsets 0, 25 and 50. EnsureCreated runs first
			// because arrows set BaseOffset in Create, and StackHeight reads it.
			if (markersDirty)
			{
				for (int i = 0; i < orderedMarkers.Count; i++)
				{
					MarkerObject marker = (MarkerObject)orderedMarkers[i];
					marker.StackOffset = 0;
					marker.EnsureCreated();
					for (int j = 0; j < i; j++)
					{
						marker.StackAfter((MarkerObject)orderedMarkers[j]);
					}
				}
				markersDirty = false;
			}
		}

		/// <summary>
		/// A segment counts if its end bar is not before the first painted bar and its start is not
		/// past the margin-extended last bar. Any other object counts only when its start lies
		/// within the painted range. Each object then applies its own IncludeInScale check.
		/// </summary>
		public virtual void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
		{
			AdjustMarkers();
			foreach (PlotObject po in ObjectsByTag.Values)
			{
				SegmentObject segment = po as SegmentObject;
				if (segment != null && chartControl.FirstBarPainted <= segment.EndBar && GetLastVisibleBar() >= BarMapper.TranslateBarNo(po.StartBar)
					|| po != null && chartControl.FirstBarPainted <= BarMapper.TranslateBarNo(po.StartBar) && chartControl.LastBarPainted >= BarMapper.TranslateBarNo(po.StartBar))
				{
					po.GetMinMaxValues(chartControl, ref min, ref max);
				}
			}
		}

		///<summary>
		///Triggers the plot objects to be plotted onto the chart.
		///</summary>
		internal virtual void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			// Antialiasing is enabled for all objects, and the caller's mode is restored at the
			// end; markers turn it off locally while drawing.
			AdjustMarkers();
			SmoothingMode smoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			// Emptied so that label collision only considers labels placed in this pass.
			PlacedMarkers.Clear();

			int lastX = GetXPos(BarMapper.LastBarIndexPainted);
			RectangleF clipBounds = graphics.ClipBounds;
			// barsArea runs from the clip's left edge to the x of the last painted bar. Objects
			// with the default ClipMode.BarsArea therefore cannot draw past the last bar.
			RectangleF barsArea = new RectangleF(clipBounds.Left, clipBounds.Top, lastX - clipBounds.Left, clipBounds.Height);
			// Indexed by ClipMode value, so ChartArea (0) uses the full clip and BarsArea (1) the
			// bars area.
			RectangleF[] clipAreas = new RectangleF[] { clipBounds, barsArea };

			foreach (PlotObject po in ObjectsByTag.Values)
			{
				int startBar = po.StartBar;
				int endBar = startBar;
				SegmentObject segment = po as SegmentObject;
				if (segment != null)
					endBar = segment.EndBar;
				// Taking min and max lets segments drawn right to left be tested the same way.
				int firstBar = Math.Min(startBar, endBar);
				int lastBar = Math.Max(startBar, endBar);

				// With UseBarIndex the earlier end is compared against the margin-extended last
				// bar; otherwise it is compared against the last painted bar translated by the
				// mapper.
				bool segmentVisible = segment != null && BarMapper.FirstBarIndexPainted <= lastBar
					&& (po.UseBarIndex && GetLastVisibleBar() >= po.ResolveBarNo(firstBar)
						|| !po.UseBarIndex && BarMapper.LastBarIndexPainted >= BarMapper.TranslateBarNo(firstBar));

				// Non-segments are drawn if their start lies between the first painted bar and 30
				// bars past the last. Aligned texts are always drawn because their StartBar is a
				// pixel offset, and objects starting at int.MaxValue are always drawn too.
				if (segmentVisible
					|| po != null && BarMapper.FirstBarIndexPainted <= BarMapper.TranslateBarNo(firstBar) && BarMapper.LastBarIndexPainted + 30 >= BarMapper.TranslateBarNo(firstBar)
					|| po is AlignedTextObject
					|| firstBar == int.MaxValue)
				{
					graphics.SetClip(clipAreas[(int)po.ClipArea]);
					po.Render(graphics, bounds, min, max);
				}
			}

			// Restores the full clip so the caller's later drawing is not limited to the last
			// object's area.
			graphics.SetClip(clipBounds);
			graphics.SmoothingMode = smoothingMode;
		}

		internal virtual int GetYPos(double price)
		{
			return BarMapper.GetY(price);
		}

		internal virtual int GetXPos(int barNo)
		{
			// int.MaxValue is the right-edge sentinel produced by ToBars.
			if (barNo == int.MaxValue)
				return Chart.CanvasRight;
			return BarMapper.GetX(BarMapper.TranslateBarNo(barNo));
		}

		///<summary>
		/// A text placed in pixels relative to a border of the chart area.
		///</summary>
		internal class AlignedTextObject : TextObject
		{
			internal StringAlignment HorizontalAlign;
			internal StringAlignment VerticalAlign;
			/// <summary>
			/// Zero means not yet measured. The first measured width is kept for later paints even
			/// if Text changes.
			/// </summary>
			internal float CachedWidth;

			internal AlignedTextObject(string tag, string text, Font font, StringAlignment alignment, int x, double y, Color textColor, Color color, Color fillColor, int fillIntensity)
				: base(tag, text, font, alignment, x, y, textColor, color, fillColor, fillIntensity)
			{
			}

			/// <summary>
			/// Near counts x from Bounds.Left and Far counts back from Bounds.Right, while Center
			/// adds x to half the width of Bounds. With Left 10, Right 410 and x 5, this gives 15,
			/// 405 and 205.
			/// </summary>
			internal int TextX
			{
				get
				{
					if (HorizontalAlign == StringAlignment.Near)
						return Bounds.Left + StartBar;
					if (HorizontalAlign == StringAlignment.Far)
						return Bounds.Right - StartBar;
					return (Bounds.Right - Bounds.Left) / 2 + StartBar;
				}
			}

			/// <summary>
			/// With Top 0, Bottom 300 and y 10, Near gives 10, Far gives 290 and Center gives 160.
			/// </summary>
			internal int TextY
			{
				get
				{
					if (VerticalAlign == StringAlignment.Near)
						return Bounds.Top + (int)StartPrice;
					if (VerticalAlign == StringAlignment.Far)
						return Bounds.Bottom - (int)StartPrice;
					return (Bounds.Top + Bounds.Bottom) / 2 + (int)StartPrice;
				}
			}

			/// <summary>
			/// Center centers the text height on TextY; Far puts the text above TextY with a
			/// 2-pixel gap; Near starts 1 pixel below it.
			/// </summary>
			private int GetBoxTop()
			{
				if (LabelVerticalAlign == StringAlignment.Center)
					return TextY - (int)(TextFont.GetHeight() / 2f);
				if (LabelVerticalAlign == StringAlignment.Far)
					return TextY - (int)TextFont.GetHeight() - 2;
				return TextY + 1;
			}

			internal RectangleF MeasureText(Graphics g, ChartControl chartControl)
			{
				SizeF size = g.MeasureString(Text, TextFont);
				if (CachedWidth == 0f)
					CachedWidth = size.Width;

				return new RectangleF(TextX, GetBoxTop(), CachedWidth, size.Height);
			}

			internal override void DoPlot(Graphics g)
			{
				// rect is the rectangle in which the text is printed
				RectangleF rect = MeasureText(g, Owner.Chart);

				// DrawString treats x as the right edge or center for Far or Center formats, so
				// textAdjustX moves x to that point in the box. boxAdjustX shifts the box left by
				// its full or half width. With width 80 and both alignments Far, the box starts at
				// TextX - 80 and the text ends at TextX.
				float textAdjustX = (TextFormat.Alignment == StringAlignment.Far ? rect.Width : TextFormat.Alignment == StringAlignment.Center ? rect.Width / 2f : 0f);
				float boxAdjustX = (HorizontalAlign == StringAlignment.Far ? -rect.Width : HorizontalAlign == StringAlignment.Center ? -rect.Width / 2f : 0f);

				if (FillBrush != null)
				{
					g.FillRectangle(FillBrush, (int)(rect.X + boxAdjustX), (int)rect.Y, (int)rect.Width, (int)rect.Height);
				}

				// The border is skipped when its color is Color.Empty, which the default text
				// overloads pass.
				if (LinePen.Width > 0f && LinePen.Color != Color.Empty)
				{
					g.DrawRectangle(LinePen, (int)(rect.X + boxAdjustX), (int)rect.Y, (int)rect.Width, (int)rect.Height);
				}

				g.DrawString(Text, TextFont, TextBrush, rect.X + textAdjustX + boxAdjustX, GetBoxTop(), TextFormat);
			}
		}

		/// <summary>
		/// YOffset and ShadowPen are not set by the constructor; they default to 0 and null.
		/// </summary>
		internal class LineObject : SegmentObject
		{
			internal int YOffset;
			internal Pen ShadowPen;

			internal override void DoPlot(Graphics g)
			{
				int startY = PixelY;
				int endY = EndY;
				int startX = PixelX;
				int endX = EndX;

				// For a vertical line the start y is capped at 3000 and the end y is raised to at
				// least -1000.
				if (startX == endX)
				{
					startY = Math.Min(3000, startY);
					endY = Math.Max(-1000, endY);
				}

				// For a horizontal line both x values are clamped into [-1000, 3000]; for example,
				// -5000 becomes -1000.
				if (startY == endY)
				{
					startX = Math.Max(-1000, Math.Min(startX, 3000));
					endX = Math.Max(-1000, Math.Min(endX, 3000));
				}

				// The shadow is drawn first so the main line paints over it.
				if (ShadowPen != null)
				{
					g.DrawLine(ShadowPen, startX + XOffset, startY + YOffset, endX + XOffset, endY + YOffset);
				}
				g.DrawLine(LinePen, startX + XOffset, startY + YOffset, endX + XOffset, endY + YOffset);
			}

			internal LineObject(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, double lineWidth)
				: base(tag, startBars, startY, endBars, endY, color, dashStyle, lineWidth)
			{
			}
		}

		internal abstract class SegmentObject : PlotObject
		{
			internal DashStyle LineDashStyle;
			internal float PenWidth;
			internal Pen LinePen;
			internal int EndBar;
			internal double EndPrice;
			internal int XOffset;

			/// <summary>
			/// Runs once, on the first EnsureCreated. Changes to PlotColor, PenWidth or
			/// LineDashStyle before then take effect; later changes do not rebuild the pen.
			/// </summary>
			internal override void Create()
			{
				LinePen = new Pen(PlotColor, PenWidth);
				LinePen.DashStyle = LineDashStyle;
			}

			internal SegmentObject(string tag, int startBars, double startY, int endBars, double endY,
									Color color, DashStyle dashStyle, double lineWidth)
				: base(tag, startBars, startY, color)
			{
				EndBar = endBars;
				EndPrice = endY;
				LineDashStyle = dashStyle;
				PenWidth = (float)lineWidth;
			}

			/// <summary>
			/// Both end prices widen the range, but only when IncludeInScale is set.
			/// </summary>
			public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
			{
				if (IncludeInScale)
				{
					base.GetMinMaxValues(chartControl, ref min, ref max);

					min = Math.Min(min, EndPrice);
					max = Math.Max(max, EndPrice);
				}
			}

			internal int EndX
			{
				get
				{
					if (UseBarIndex)
						return GetXPos(ResolveBarNo(EndBar));
					return GetXPos(EndBar);
				}
			}

			internal int EndY
			{
				get
				{
					return GetYPos(EndPrice);
				}
			}
		}

		/// <summary>
		/// The start and end are set to the same bar and price, so EndX equals PixelX and the text
		/// is anchored there.
		/// </summary>
		internal class TextObject : FilledShapeObject
		{
			internal string Text;
			internal Font TextFont;
			internal Color TextColor;
			internal StringFormat TextFormat;
			internal int LabelGap;
			internal int HorizontalOffset;
			internal SolidBrush TextBrush;
			internal StringAlignment LabelVerticalAlign;
			internal int BoxPadding;

			internal TextObject(string tag, string text, Font font, StringAlignment alignment,
								 int bars, double y, Color textColor, Color color, Color fillColor, int fillIntensity)
				: base(tag, bars, y, bars, y, color, fillColor, fillIntensity)
			{
				Text = text;
				TextFont = font;
				TextColor = textColor;
				TextFormat = new StringFormat();
				TextFormat.Alignment = alignment;
				LabelVerticalAlign = StringAlignment.Center;

				EndBar = bars;
				EndPrice = y;
				LabelGap = 0;
			}

			/// <summary>
			/// Center centers the font height on the price; Far lifts the text above it by LabelGap
			/// plus 2; Near drops it below by LabelGap plus 1.
			/// </summary>
			private int GetTextTop()
			{
				if (LabelVerticalAlign == StringAlignment.Center)
					return PixelY - (int)(TextFont.GetHeight() / 2f);
				if (LabelVerticalAlign == StringAlignment.Far)
					return PixelY - (int)TextFont.GetHeight() - LabelGap - 2;
				return PixelY + LabelGap + 1;
			}

			/// <summary>
			/// The box x is shifted by the alignment: Far gives x - width + 1, Center gives x -
			/// width / 2. HorizontalOffset moves the box, and the height is reduced by 1.
			/// </summary>
			internal RectangleF MeasureLabel(Graphics g, ChartControl chartControl)
			{
				SizeF size = g.MeasureString(Text, TextFont);
				return new RectangleF(EndX + HorizontalOffset + (TextFormat.Alignment == StringAlignment.Far ? (-size.Width + 1f) : TextFormat.Alignment == StringAlignment.Center ? -size.Width / 2f : 0f), GetTextTop(), size.Width, size.Height - 1f);
			}

			internal override void Create()
			{
				base.Create();

				TextBrush = new SolidBrush(TextColor);
			}

			internal override void DoPlot(Graphics g)
			{
				RectangleF rect = MeasureLabel(g, Owner.Chart);

				// BoxPadding enlarges the fill and the border on every side.
				if (FillBrush != null)
				{
					g.FillRectangle(FillBrush, (int)rect.X - BoxPadding, (int)rect.Y - BoxPadding, (int)rect.Width + BoxPadding * 2, (int)rect.Height + BoxPadding * 2);
				}

				if (LinePen.Width > 0f && LinePen.Color != Color.Empty)
				{
					g.DrawRectangle(LinePen, (int)rect.X - BoxPadding, (int)rect.Y - BoxPadding, (int)rect.Width + 2 * BoxPadding, (int)rect.Height + 2 * BoxPadding);
				}
				g.DrawString(Text, TextFont, TextBrush, EndX, GetTextTop(), TextFormat);
			}
		}

		/// <summary>
		/// Integer halving of MarkerSize means a size of 7 spans from x - 3 to x + 4.
		/// </summary>
		internal class DotMarkerObject : MarkerObject
		{
			internal DotMarkerObject(string tag, int bars, double y, Color color)
				: base(tag, bars, y, color, null, false)
			{
			}

			internal override void DoPlot(Graphics g)
			{
				// A hollow dot is outlined with the 2-pixel plot-color pen and not filled.
				if (IsHollow)
				{
					g.DrawEllipse(OutlinePen, PixelX - MarkerSize / 2, PixelY - MarkerSize / 2 + VerticalOffset, MarkerSize, MarkerSize);
					return;
				}

				g.FillEllipse(FillBrush, PixelX - MarkerSize / 2, PixelY - MarkerSize / 2 + VerticalOffset, MarkerSize, MarkerSize);

				if (HasOutline)
				{
					g.DrawEllipse(new Pen(Color.Black), PixelX - MarkerSize / 2, PixelY - MarkerSize / 2 + VerticalOffset, MarkerSize, MarkerSize);
				}
			}
		}

		/// <summary>
		/// Every alert shares the tag "ALERT", so registering one replaces the previous alert; it
		/// draws nothing.
		/// </summary>
		internal class AlertObject : PlotObject
		{
			internal string AlertId;
			internal Color AlertForeground;
			internal Color AlertBackground;
			internal string SoundFile;

			public AlertObject(string id, Color foreground, Color background, string sound)
				: base("ALERT", 0, 0, Color.Empty)
			{
				AlertId = id;
				AlertForeground = foreground;
				AlertBackground = background;
				SoundFile = sound;
			}

			internal override void DoPlot(Graphics g) { }
		}

		///<summary>
		/// Represents a plot object on a chart.
		///</summary>
		public abstract class PlotObject
		{
			internal string Tag;
			internal int StartBar;
			internal double StartPrice;
			internal Color PlotColor;
			internal bool UseBarIndex;
			internal Rectangle Bounds;
			internal double MinValue;
			internal double MaxValue;
			internal bool IsCreated;
			internal PlotObjects Owner;
			internal int Order;

			internal abstract void DoPlot(Graphics graphics);

			/// <summary>
			/// Defaults to BarsArea, so an object is cut off at the last painted bar unless this is
			/// changed.
			/// </summary>
			internal ClipMode ClipArea = ClipMode.BarsArea;
			internal bool IncludeInScale = true;
			internal bool IsCommitted = true;
			/// <summary>
			/// The bar on which IndicatorsEntry last handed this object to the platform; it is handed
			/// out again while that bar is updated.
			/// </summary>
			internal int PublishBar = -1;

			/// <summary>
			/// Starts uncreated, so pens and brushes are built lazily on the first render or marker
			/// adjustment.
			/// </summary>
			internal PlotObject(string tag, int startBars, double startY, Color color)
			{
				Tag = tag;
				StartBar = startBars;
				StartPrice = startY;
				PlotColor = color;
				UseBarIndex = false;
				IsCreated = false;
			}

			public virtual void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
			{
				if (IncludeInScale)
				{
					min = Math.Min(min, StartPrice);
					max = Math.Max(max, StartPrice);
				}
			}

			/// <summary>
			/// Both AdjustMarkers and Render call this; IsCreated makes Create run once per object.
			/// </summary>
			internal void EnsureCreated()
			{
				if (!IsCreated)
				{
					Create();
					IsCreated = true;
				}
			}

			///<summary>
			///Triggers the plot object to be plotted onto the chart.
			///</summary>
			internal void Render(Graphics graphics, Rectangle bounds, double min, double max)
			{
				// Bounds and the price range are kept for DoPlot; aligned texts place themselves
				// from Bounds.
				Bounds = bounds;
				MinValue = min;
				MaxValue = max;
				EnsureCreated();
				DoPlot(graphics);
			}

			internal virtual void Create()
			{
			}

			protected int GetYPos(double price)
			{
				return Owner.GetYPos(price);
			}

			protected int GetXPos(int barNo)
			{
				return Owner.GetXPos(barNo);
			}

			internal int ResolveBarNo(int barNo)
			{
				if (UseBarIndex)
					return barNo;

				return barNo;
			}

			/// <summary>
			/// StartBar int.MaxValue maps to the canvas right edge through Owner.GetXPos.
			/// </summary>
			internal int PixelX
			{
				get
				{
					if (UseBarIndex)
						return GetXPos(ResolveBarNo(StartBar));
					return GetXPos(StartBar);
				}
			}

			internal int PixelY
			{
				get
				{
					return GetYPos(StartPrice);
				}
			}

			/// <summary>
			/// Write-only alias that sets UseBarIndex.
			/// </summary>
			internal bool BarIndexMode
			{
				set
				{
					UseBarIndex = value;
				}
			}
		}

		/// <summary>
		/// The fixed tag "PLAY" means only one sound object is held at a time; it draws nothing.
		/// </summary>
		internal class PlayObject : PlotObject
		{
			internal string PlayFile;

			internal PlayObject(string sound)
				: base("PLAY", 0, 0, Color.Empty)
			{
				PlayFile = sound;
			}

			internal override void DoPlot(Graphics g) { }
		}

		internal abstract class MarkerObject : PlotObject
		{
			/// <summary>
			/// Offsets relative to the anchor point, filled in by subclasses' Create. DoPlot shifts
			/// them to the anchor and back again on each paint.
			/// </summary>
			internal Point[] Points;
			internal string Label;
			internal bool IsAbove;
			internal bool IsHollow;
			internal SolidBrush FillBrush;
			internal Pen OutlinePen;
			internal SolidBrush LabelBrush;
			internal int BaseOffset;
			/// <summary>
			/// Extra distance set by AdjustMarkers so markers on the same bar and side do not
			/// overlap.
			/// </summary>
			internal int StackOffset;
			internal int HorizontalOffset;
			internal int VerticalOffset;
			internal Rectangle LabelBounds;
			internal string Description;
			internal Bitmap MarkerImage;
			/// <summary>
			/// BaseOffset is copied from this size in the constructor. Changing it later changes
			/// the spacing only where a Create override resets BaseOffset, as ArrowMarkerObject
			/// does.
			/// </summary>
			internal int MarkerSize = 7;
			internal Font LabelFont = new Font("Arial", 8f);
			internal StringFormat LabelFormat = new StringFormat();
			internal bool HasOutline = true;

			internal MarkerObject(string tag, int bars, double y, Color color, string label, bool isAbove)
				: base(tag, bars, y, color)
			{
				Label = label;
				IsAbove = isAbove;
				LabelBrush = new SolidBrush(Color.Black);
				BaseOffset = MarkerSize;
			}

			internal override void Create()
			{
				base.Create();
				LabelFormat.Alignment = StringAlignment.Center;
				OutlinePen = new Pen(PlotColor, 2f);
				FillBrush = new SolidBrush(PlotColor);
			}

			internal override void DoPlot(Graphics g)
			{
				SmoothingMode smoothingMode = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.None;

				int markerOffset;
				int labelOffset;
				// GDI+ y grows downward, so IsAbove pushes the marker down from its anchor and
				// puts the label BaseOffset below. Otherwise the marker moves up and the label
				// goes above it by its full height. For size-7 arrows and a two-line label of font
				// height h, the label offset is -21 - 2h - 2.
				if (IsAbove)
				{
					markerOffset = 4 + VerticalOffset + StackOffset;
					labelOffset = BaseOffset;
				}
				else
				{
					markerOffset = -(4 + VerticalOffset) - StackOffset;
					// Counts label lines by '\n' to reserve enough height above the marker.
					int lineCount = 1;
					if (Label != null)
						lineCount = Label.Split('\n').Length;
					labelOffset = -BaseOffset - (int)LabelFont.GetHeight() * lineCount - 2;
				}

				int x = PixelX + HorizontalOffset;
				int y = PixelY + markerOffset;

				if (Label != null)
				{
					SizeF labelSize = g.MeasureString(Label, LabelFont, new PointF(0f, 0f), LabelFormat);
					bool overlaps;
					// The label box is padded by 2 pixels. If it hits a label already drawn in
					// this pass, y moves 5 pixels away from the anchor (down for IsAbove, up
					// otherwise) and the test repeats. Marker and label move together because both
					// use y.
					do
					{
						overlaps = false;
						LabelBounds = new Rectangle((int)(x - labelSize.Width / 2f) - 2, y + labelOffset - 2, (int)labelSize.Width + 4, (int)labelSize.Height + 4);
						foreach (MarkerObject placed in Owner.PlacedMarkers)
						{
							if (placed.LabelBounds.IntersectsWith(LabelBounds))
							{
								// move the label away from the one already placed
								if (IsAbove)
									y += 5;
								else
									y -= 5;
								overlaps = true;
								break;
							}
						}
					} while (overlaps);

					g.DrawString(Label, LabelFont, LabelBrush, x, y + labelOffset, LabelFormat);
					// Added only after drawing, so later markers avoid it; markers without a label
					// are never added.
					Owner.PlacedMarkers.Add(this);
				}

				// Points are shifted to the anchor, drawn, then shifted back so the array stays
				// relative for the next paint. Without the second loop, offsets would accumulate
				// on each repaint.
				if (MarkerImage == null)
				{
					for (int i = 0; i < Points.Length; i++)
					{
						Points[i].Offset(x, y);
					}

					if (!IsHollow)
					{
						g.FillPolygon(FillBrush, Points);
						if (HasOutline)
						{
							g.DrawPolygon(new Pen(Color.Black), Points);
						}
					}
					else
					{
						g.DrawPolygon(OutlinePen, Points);
					}

					for (int i = 0; i < Points.Length; i++)
					{
						Points[i].Offset(-x, -y);
					}
				}
				else
				{
					// The image is 2 * MarkerSize square and centered on x. It sits below the
					// anchor for IsAbove and above it otherwise.
					g.DrawImage(MarkerImage, x - MarkerSize, y + (IsAbove ? 0 : -MarkerSize * 2), MarkerSize * 2, MarkerSize * 2);
				}

				g.SmoothingMode = smoothingMode;
			}

			/// <summary>
			/// Size-7 arrows have BaseOffset 21, giving 25; a label adds the font height plus 2.
			/// </summary>
			internal int StackHeight
			{
				get
				{
					int height = BaseOffset + 4;
					if (Label != null)
						height += (int)LabelFont.GetHeight() + 2;
					return height;
				}
			}

			/// <summary>
			/// Only a marker on the same bar and side shifts this one, placing it right after the
			/// other's stack.
			/// </summary>
			internal void StackAfter(MarkerObject other)
			{
				if (StartBar == other.StartBar && IsAbove == other.IsAbove)
				{
					StackOffset = other.StackOffset + other.StackHeight;
				}
			}
		}

		internal class CurveObject : SegmentObject
		{
			internal CurveObject(string tag, int startBars, double startY, int endBars, double endY, Color color, DashStyle dashStyle, double lineWidth)
				: base(tag, startBars, startY, endBars, endY, color, dashStyle, lineWidth)
			{
			}

			internal override void DoPlot(Graphics g)
			{
				int startY = PixelY;
				int endY = EndY;
				// The curve starts and ends at the start price, at PixelX and EndX, and bows
				// toward the end price. With x from 100 to 200, the control points sit at x 125
				// and 175.
				int offset = (EndX - PixelX) / 4;
				g.DrawBezier(LinePen, PixelX + XOffset, startY, PixelX + offset + XOffset, endY, EndX - offset + XOffset, endY, EndX + XOffset, startY);
			}
		}

		internal abstract class FilledShapeObject : SegmentObject
		{
			internal Color FillColor;
			internal double Opacity;
			internal SolidBrush FillBrush;

			internal FilledShapeObject(string tag, int startBars, double startY, int endBars, double endY,
									  Color color, Color fillColor, double fillIntensity)
				: base(tag, startBars, startY, endBars, endY, color, DashStyle.Solid, 1)
			{
				this.FillColor = fillColor;
				this.Opacity = fillIntensity;
			}

			internal override void Create()
			{
				base.Create();
				this.FillBrush = null;
				// Opacity is on a 0 to 10 scale and becomes alpha 255 * opacity / 10, clamped to
				// 0–255. For example, 4 gives 102 and 12 gives 255; the fill's RGB is kept.
				if (FillColor != Color.Empty)
					FillBrush = new SolidBrush(Color.FromArgb(Math.Min(255, Math.Max(0, (int)(255.0 * this.Opacity / 10.0))), FillColor));
			}
		}

		internal class EllipseObject : FilledShapeObject
		{
			internal EllipseObject(string tag, int startBars, double startY, int endBars, double endY, Color color, Color fillColor, double fillIntensity)
				: base(tag, startBars, startY, endBars, endY, color, fillColor, fillIntensity)
			{
			}

			/// <summary>
			/// Min and Abs normalize the bounding box, so the two corners may be given in any
			/// order.
			/// </summary>
			internal override void DoPlot(Graphics g)
			{
				if (FillBrush != null)
				{
					g.FillEllipse(FillBrush, Math.Min(PixelX, EndX) + XOffset, Math.Min(PixelY, EndY), Math.Abs(EndX - PixelX), Math.Abs(EndY - PixelY));
				}
				g.DrawEllipse(LinePen, Math.Min(PixelX, EndX) + XOffset, Math.Min(PixelY, EndY), Math.Abs(EndX - PixelX), Math.Abs(EndY - PixelY));
			}
		}

		internal class RectangleObject : FilledShapeObject
		{
			internal RectangleObject(string tag, int startBars, double startY, int endBars, double endY, Color color, Color fillColor, double fillIntensity)
				: base(tag, startBars, startY, endBars, endY, color, fillColor, fillIntensity)
			{
			}

			internal override void DoPlot(Graphics g)
			{
				if (FillBrush != null)
				{
					g.FillRectangle(FillBrush, Math.Min(PixelX, EndX) + XOffset, Math.Min(PixelY, EndY), Math.Abs(EndX - PixelX), Math.Abs(EndY - PixelY));
				}
				g.DrawRectangle(LinePen, Math.Min(PixelX, EndX) + XOffset, Math.Min(PixelY, EndY), Math.Abs(EndX - PixelX), Math.Abs(EndY - PixelY));
			}
		}

		internal class ArrowMarkerObject : MarkerObject
		{
			internal double DotPrice;
			/// <summary>
			/// Selects the shape built in Create; 1 is the default arrow with a stem.
			/// </summary>
			internal int ShapeType = 1;

			internal ArrowMarkerObject(string tag, int bars, double y, double dotPrice, Color color, string label, bool isAbove)
				: base(tag, bars, y, color, label, isAbove)
			{
				DotPrice = dotPrice;
			}

			internal override void Create()
			{
				base.Create();
				// Most shapes later overwrite this 3 * size default; types 1, 3 and 7 keep it.
				// half is floor(size / 2), so 3 for size 7.
				BaseOffset = 3 * MarkerSize;
				int half = (int)Math.Floor(MarkerSize / 2d);
				int size = MarkerSize;

				// With type 1 and IsAbove, the tip is at the anchor and the stem reaches 2 * size
				// downward. The other branch mirrors it, tip at the anchor with the body above.
				if (ShapeType == 1 || ShapeType == 7)
				{
					// arrow with a stem, type 7 points the other way
					bool pointsUp = ShapeType == 1 ? IsAbove : !IsAbove;
					if (pointsUp)
					{
						Points = new Point[]
						{
							new Point(0, 0),
							new Point(size, size),
							new Point(half, size),
							new Point(half, size * 2),
							new Point(-half, size * 2),
							new Point(-half, size),
							new Point(-size, size),
							new Point(0, 0)
						};
					}
					else
					{
						Points = new Point[]
						{
							new Point(-half, -size * 2),
							new Point(half, -size * 2),
							new Point(half, -size),
							new Point(size, -size),
							new Point(0, 0),
							new Point(-size, -size),
							new Point(-half, -size),
							new Point(-half, -size * 2)
						};
					}
				}
				else if (ShapeType == 2)
				{
					// Plain triangle with its tip at the anchor and base one size away.
					if (IsAbove)
						Points = new Point[] { new Point(0, 0), new Point(-size, size), new Point(size, size) };
					else
						Points = new Point[] { new Point(0, 0), new Point(-size, -size), new Point(size, -size) };
					BaseOffset = size;
				}
				else if (ShapeType == 6)
				{
					// Base edge on the anchor with the apex one size away, the reverse of type 2.
					if (IsAbove)
						Points = new Point[] { new Point(0, size), new Point(-size, 0), new Point(size, 0) };
					else
						Points = new Point[] { new Point(0, -size), new Point(-size, 0), new Point(size, 0) };
					BaseOffset = size;
				}
				else if (ShapeType == 3)
				{
					// Two stacked triangles reaching 2 * size from the anchor.
					if (IsAbove)
					{
						Points = new Point[]
						{
							new Point(0, 0),
							new Point(-size, size),
							new Point(0, size),
							new Point(-size, 2 * size),
							new Point(size, 2 * size),
							new Point(0, size),
							new Point(size, size)
						};
					}
					else
					{
						Points = new Point[]
						{
							new Point(0, 0),
							new Point(-size, -size),
							new Point(0, -size),
							new Point(-size, -2 * size),
							new Point(size, -2 * size),
							new Point(0, -size),
							new Point(size, -size)
						};
					}
				}
				else if (ShapeType == 4)
				{
					// Box size / 2 to each side of the anchor, one size tall; size 7 gives x from
					// -3 to 3.
					if (IsAbove)
						Points = new Point[] { new Point(-size / 2, size), new Point(size / 2, size), new Point(size / 2, 0), new Point(-size / 2, 0) };
					else
						Points = new Point[] { new Point(-size / 2, 0), new Point(size / 2, 0), new Point(size / 2, -size), new Point(-size / 2, -size) };
					BaseOffset = size * 2;
				}
				else if (ShapeType == 5)
				{
					// Diamond centered on the anchor. For any other ShapeType, Points stays unset,
					// so drawing then depends on MarkerImage being set.
					Points = new Point[] { new Point(0, size), new Point(-size, 0), new Point(0, -size), new Point(size, 0) };
					BaseOffset = size * 2;
				}
			}

			internal override void DoPlot(Graphics g)
			{
				base.DoPlot(g);

				// draw a dot at the actual price
				if (!Double.IsNaN(DotPrice))
				{
					// The dot is 6 pixels wide and centered on the price, filled with the black
					// label brush.
					g.FillEllipse(LabelBrush, PixelX + HorizontalOffset - 3, GetYPos(DotPrice) - 3, 6, 6);
				}
			}
		}

		/// <summary>
		/// Blue for long and red for short; isLong also becomes IsAbove.
		/// </summary>
		internal class EntryMarkerObject : ArrowMarkerObject
		{
			internal EntryMarkerObject(string tag, string text, int bars, double y, double dotPrice, bool isLong)
				: base(tag, bars, y, dotPrice, isLong ? Color.Blue : Color.Red, text, isLong)
			{
			}
		}

		/// <summary>
		/// Always black, whatever the side.
		/// </summary>
		internal class ExitMarkerObject : ArrowMarkerObject
		{
			internal ExitMarkerObject(string tag, string text, int bars, double y, double dotPrice, bool isLong)
				: base(tag, bars, y, dotPrice, Color.Black, text, isLong)
			{
			}
		}

		internal class SquareMarkerObject : MarkerObject
		{
			internal SquareMarkerObject(string tag, int bars, double y, Color color)
				: base(tag, bars, y, color, null, false)
			{
			}

			/// <summary>
			/// Overrides the base drawing, so VerticalOffset, StackOffset and labels have no effect
			/// on squares.
			/// </summary>
			internal override void DoPlot(Graphics g)
			{
				SmoothingMode smoothingMode = g.SmoothingMode;
				g.SmoothingMode = SmoothingMode.None;

				g.FillRectangle(FillBrush, PixelX - MarkerSize / 2, PixelY - MarkerSize / 2, MarkerSize, MarkerSize);

				if (HasOutline)
				{
					g.DrawRectangle(new Pen(Color.Black), PixelX - MarkerSize / 2, PixelY - MarkerSize / 2, MarkerSize, MarkerSize);
				}

				g.SmoothingMode = smoothingMode;
			}
		}

		internal class DiamondMarkerObject : MarkerObject
		{
			internal DiamondMarkerObject(string tag, int bars, double y, Color color)
				: base(tag, bars, y, color, null, false)
			{
			}

			/// <summary>
			/// Uses the base DoPlot. With IsAbove false, the diamond is lifted 4 pixels plus
			/// VerticalOffset above the anchor.
			/// </summary>
			internal override void Create()
			{
				base.Create();
				Points = new Point[4];
				Points[0] = new Point(0, MarkerSize);
				Points[1] = new Point(-MarkerSize, 0);
				Points[2] = new Point(0, -MarkerSize);
				Points[3] = new Point(MarkerSize, 0);
			}
		}

		internal class TriangleMarkerObject : MarkerObject
		{
			internal bool PointsUp;

			internal TriangleMarkerObject(string tag, int bars, double y, Color color, string text, bool pointsUp)
				: base(tag, bars, y, color, text, pointsUp)
			{
				PointsUp = pointsUp;
			}

			/// <summary>
			/// The tip is at the anchor. When direction and side disagree, the points shift by
			/// MarkerSize to keep the triangle on its side. The constructor gives both the same
			/// value, so these shifts apply only when one is changed afterwards.
			/// </summary>
			internal override void Create()
			{
				base.Create();
				if (PointsUp)
				{
					Points = new Point[] { new Point(0, 0), new Point(-MarkerSize, MarkerSize), new Point(MarkerSize, MarkerSize) };
					if (!IsAbove)
					{
						for (int i = 0; i < Points.Length; i++)
						{
							Points[i].Offset(0, -MarkerSize);
						}
					}
				}
				else
				{
					Points = new Point[] { new Point(0, 0), new Point(-MarkerSize, -MarkerSize), new Point(MarkerSize, -MarkerSize) };
					if (IsAbove)
					{
						for (int i = 0; i < Points.Length; i++)
						{
							Points[i].Offset(0, MarkerSize);
						}
					}
				}
			}
		}

		/// <summary>
		/// Uses chart bar numbers directly, since TranslateBarNo returns its input. Pixel
		/// conversion uses the indicator's primary series, BarsArray[0].
		/// </summary>
		internal class IndicatorBarMapper : IBarMapper
		{
			internal Indicator SourceIndicator;

			internal IndicatorBarMapper(Indicator indicator)
			{
				SourceIndicator = indicator;
			}

			public int LastBar
			{
				get
				{
					// Gives -1 when the series has no bars.
					return SourceIndicator.Bars.Count - 1;
				}
			}

			public int TranslateBarNo(int barNo)
			{
				return barNo;
			}

			public int GetX(int barNo)
			{
				return SourceIndicator.ChartControl.GetXByBarIdx(SourceIndicator.BarsArray[0], barNo);
			}

			public int GetY(double price)
			{
				return SourceIndicator.ChartControl.GetYByValue(SourceIndicator.BarsArray[0], price);
			}

			public int LastBarIndexPainted
			{
				get
				{
					return SourceIndicator.LastBarIndexPainted;
				}
			}

			public int FirstBarIndexPainted
			{
				get
				{
					return SourceIndicator.FirstBarIndexPainted;
				}
			}
		}

		internal interface IBarMapper
		{
			int LastBar { get; }
			int TranslateBarNo(int barNo);
			int GetX(int barNo);
			int GetY(double price);
			int LastBarIndexPainted { get; }
			int FirstBarIndexPainted { get; }
		}

		/// <summary>
		/// The order matters because Plot indexes its clip array by these values.
		/// </summary>
		public enum ClipMode
		{
			ChartArea,
			BarsArea,
		}
	}
}
