/*
 * Draws candlestick bars. Open and close are mapped to pixel offsets within the bar's high-low
 * height. A body is drawn as a bordered rectangle filled with the up or down brush, or as a flat
 * line when both offsets land on the same pixel. Wicks are then drawn above and below. An optional
 * per-bar color temporarily overrides the border pen and the body brush, and both are restored
 * afterward. Setting UpColor or DownColor replaces the matching brush so bodies follow the
 * configured colors.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
	public class CandleStyle : ChartStyle
	{
		private SolidBrush downBrush;
		private SolidBrush upBrush;

		public CandleStyle()
		{
			downBrush = new SolidBrush(Color.Red);
			upBrush = new SolidBrush(Color.LightGreen);
			DownColor = Color.Red;
			UpColor = Color.LightGreen;
		}

		public override int GetBarPaintWidth(int barWidth)
		{
			// With a 1-pixel pen and barWidth 3 this gives 1 + 6 + 2 = 9 pixels.
			return (int)(borderPen.Width + 2 * barWidth + 2f * borderPen.Width);
		}

		public override void PaintBar(Graphics graphics, Color barColor, IBar bar, int x, int y, int height, int barWidth)
		{
			// Offsets are measured up from the low: low 10, high 20, close 15 and height 100 give
			// 50. A zero high-low range puts both offsets at 0 instead of dividing by zero.
			int closeOffset = bar.High - bar.Low == 0d ? 0 : (int)((bar.Close - bar.Low) / (bar.High - bar.Low) * height);
			int openOffset = bar.High - bar.Low == 0d ? 0 : (int)((bar.Open - bar.Low) / (bar.High - bar.Low) * height);
			Color savedPenColor = borderPen.Color;
			if (barColor != Color.Empty)
				borderPen.Color = barColor;

			// Open and close on the same pixel row are drawn as a horizontal line, because a
			// zero-height rectangle would not show.
			if (openOffset == closeOffset)
			{
				graphics.DrawLine(borderPen,
					x - GetBarPaintWidth(barWidth) / 2, y + height - Math.Max(closeOffset, openOffset),
					x + GetBarPaintWidth(barWidth) / 2, y + height - Math.Max(closeOffset, openOffset));
			}
			else
			{
				graphics.DrawRectangle(borderPen,
					x - GetBarPaintWidth(barWidth) / 2, y + height - Math.Max(closeOffset, openOffset),
					GetBarPaintWidth(barWidth) - 1, Math.Abs(openOffset - closeOffset));
				// A close offset above the open offset means the close is above the open, so the
				// bar is drawn as an up bar.
				SolidBrush bodyBrush = openOffset < closeOffset ? upBrush : downBrush;
				Color savedBodyColor = bodyBrush.Color;
				if (barColor != Color.Empty)
					bodyBrush.Color = barColor;
				// Inset by one pixel so the fill sits inside the border just drawn.
				graphics.FillRectangle(bodyBrush,
					x - GetBarPaintWidth(barWidth) / 2 + 1, y + height - Math.Max(closeOffset, openOffset) + 1,
					GetBarPaintWidth(barWidth) - 2, Math.Abs(openOffset - closeOffset) - 1);
				if (barColor != Color.Empty)
					bodyBrush.Color = savedBodyColor;
			}

			// The upper wick runs from the high at y down to the body top, and is skipped when the
			// body reaches the high.
			if (Math.Max(closeOffset, openOffset) < height)
				graphics.DrawLine(borderPen, x, y, x, y + height - Math.Max(closeOffset, openOffset));
			// The lower wick runs from the low up to the body bottom, and is skipped when the body
			// starts at the low.
			if (Math.Min(closeOffset, openOffset) > 0)
				graphics.DrawLine(borderPen, x, y + height, x, y + height - Math.Min(closeOffset, openOffset));

			if (barColor != Color.Empty)
				borderPen.Color = savedPenColor;
		}

		[XmlIgnore]
		public override Color DownColor
		{
			get { return base.DownColor; }
			// Each set replaces the brush with a new one, so the next painted body uses the new
			// color.
			set
			{
				base.DownColor = value;
				downBrush = new SolidBrush(value);
			}
		}

		[XmlIgnore]
		public override Color UpColor
		{
			get { return base.UpColor; }
			set
			{
				base.UpColor = value;
				upBrush = new SolidBrush(value);
			}
		}
	}
}
