#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Directional Movement (Welles Wilder): +DI and -DI compare the smoothed up and down moves
	/// with the smoothed true range; ADX is the smoothed spread between them.
	/// </summary>
	[Description("Same as ADX, with the addition of the two directional movement indicators +DI and -DI. +DI and -DI measure upward and downward momentum. A buy signal is generated when +DI crosses -DI to the upside. A sell signal is generated when -DI crosses +DI to the downside.")]
	public class DM : Indicator
	{
		#region Variables
		private int period = 14;	// Default setting for Period
		private DataSeries dmPlus;
		private DataSeries dmMinus;
		private DataSeries trueRange;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(new Pen(Color.DarkCyan, 2), "ADX"));
			Add(new Plot(Color.Blue, "DiPlus"));
			Add(new Plot(Color.Red, "DiMinus"));
			Add(new Line(Color.DarkViolet, 25, "Lower"));
			Add(new Line(Color.YellowGreen, 75, "Upper"));

			dmPlus = new DataSeries(this);
			dmMinus = new DataSeries(this);
			trueRange = new DataSeries(this);
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double tr = High[0] - Low[0];
			double plus = 0;
			double minus = 0;
			if (CurrentBar > 0)
			{
				tr = Math.Max(High[0], Close[1]) - Math.Min(Low[0], Close[1]);
				// Only the larger of the two moves counts, and only when it is positive.
				double upMove = High[0] - High[1];
				double downMove = Low[1] - Low[0];
				plus = upMove > downMove && upMove > 0 ? upMove : 0;
				minus = downMove > upMove && downMove > 0 ? downMove : 0;
			}

			// Plain mean while fewer than Period bars exist, then Wilder's smoothing.
			int n = Math.Min(CurrentBar + 1, Period);
			dmPlus.Set(Smooth(dmPlus, plus, n));
			dmMinus.Set(Smooth(dmMinus, minus, n));
			trueRange.Set(Smooth(trueRange, tr, n));

			double diPlus = trueRange[0] == 0 ? 0 : 100 * dmPlus[0] / trueRange[0];
			double diMinus = trueRange[0] == 0 ? 0 : 100 * dmMinus[0] / trueRange[0];
			double dx = diPlus + diMinus == 0 ? 0 : 100 * Math.Abs(diPlus - diMinus) / (diPlus + diMinus);

			Adx.Set(CurrentBar == 0 ? dx : Smooth(Adx, dx, n));
			DiPlus.Set(diPlus);
			DiMinus.Set(diMinus);
		}

		/// <summary>
		/// One smoothing step on a series: prev + (value - prev) / n, or the value itself on the
		/// first bar.
		/// </summary>
		private double Smooth(DataSeries series, double value, int n)
		{
			return CurrentBar == 0 ? value : series[1] + (value - series[1]) / n;
		}

		#region Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Adx
		{
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries DiPlus
		{
			get { return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries DiMinus
		{
			get { return Values[2]; }
		}

		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
