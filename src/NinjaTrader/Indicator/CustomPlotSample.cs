#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// A sample of custom plotting: the chart panel gets a framed box in its lower left corner
	/// that shows the last input value.
	/// </summary>
	[Description("This indicator shows how to do custom plotting: it paints a box with the last value into the chart panel.")]
	public class CustomPlotSample : Indicator
	{
		#region Variables
		private Font textFont = new Font("Arial", 10);
		private StringFormat stringFormat = new StringFormat();
		private SolidBrush textBrush = new SolidBrush(Color.Black);
		private SolidBrush fillBrush = new SolidBrush(Color.FromArgb(70, Color.Gold));
		private Pen framePen = new Pen(Color.Goldenrod, 2);
		private double lastValue = double.NaN;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Transparent, "Value"));
			Overlay = true;
			PriceTypeSupported = true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The value is kept for the box; the plot itself is transparent.
			lastValue = Input[0];
			Value.Set(lastValue);
		}

		/// <summary>
		/// Paints the plots, then the box with the last value.
		/// </summary>
		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			base.Plot(graphics, bounds, min, max);
			if (double.IsNaN(lastValue))
				return;

			string text = "Last value: " + lastValue.ToString("0.00");
			SizeF size = graphics.MeasureString(text, textFont);
			Rectangle box = new Rectangle(bounds.X + 10, bounds.Y + bounds.Height - (int)size.Height - 20, (int)size.Width + 10, (int)size.Height + 10);

			SmoothingMode mode = graphics.SmoothingMode;
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.FillRectangle(fillBrush, box);
			graphics.DrawRectangle(framePen, box);
			graphics.DrawString(text, textFont, textBrush, box.X + 5, box.Y + 5, stringFormat);
			graphics.SmoothingMode = mode;
		}
	}
}
